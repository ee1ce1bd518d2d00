/*
 * Scrolls the map vertically. A single touch drags the map camera, a quick flick starts a damped
 * glide, and a tap that stays on one map button clicks it. Each Update applies the current y to
 * the camera, lets MapViewController spawn and recycle buttons around it, and refreshes islands.
 * It then handles the first touch or advances the glide. Camera y values pass through LimitY,
 * which clamps them between the starting top-edge y and the summed island heights minus UpBorder.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapScroller
{
	public MapScroller(Camera mapCamera, Camera guiCamera, List<Island> content, Transform commingSoon)
	{
		this._mapCamera = mapCamera;
		this._guiCamera = guiCamera;
		this._mapCameraTransform = this._mapCamera.transform;
		this._commingSoon = commingSoon;
		// Starts at the world y of the top screen edge; the span down to the bottom edge is the
		// visible world height used to scale flick distances.
		this._currentYPosition = this._mapCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height)).y;
		this._screenWorldHeight = this._currentYPosition - this._mapCamera.ScreenToWorldPoint(new Vector3(0f, 0f)).y;
		this.SetCameraYPos(this._currentYPosition);
		this._content = content;
		this._minY = this._currentYPosition;
		// _maxY starts at 0, so it ends up as total island height minus _minY minus UpBorder; e.g.
		// _minY 5 with heights 400 and 400 gives 800 - 5 - 180 = 615.
		this._maxY -= this._minY;
		List<Vector3> levelsPos = new List<Vector3>();
		List<Vector3> bonusesPos = new List<Vector3>();
		List<Vector3> locksPos = new List<Vector3>();
		foreach (Island island in this._content)
		{
			island.ViewHeight = this._minY;
			this._maxY += island.Height;
			levelsPos.AddRange(island.LevelsPos);
			bonusesPos.AddRange(island.BonusesPos);
			locksPos.AddRange(island.LocksPos);
		}
		this._maxY -= MapScroller.UpBorder;
		this._mapViewController = new MapViewController(levelsPos, bonusesPos, locksPos, this._minY);
	}
	
	public void Show()
	{
		this._mapViewController.UpdateData();
		this._currentYPosition = this.LimitY(this._mapViewController.LastPosition);
		this.SetCameraYPos(this._mapViewController.LastPosition);
	}
	
	public void Update()
	{
		this.SetCameraYPos(this._currentYPosition);
		this._mapViewController.Update(this._currentYPosition);
		foreach (Island island in this._content)
		{
			island.UpdateActive(this._currentYPosition);
		}
		// Only the first touch is used; with no touch, a running glide continues.
		InputUtils.TouchInfo[] touches = InputUtils.Touches();
		if (touches.Length == 0)
		{
			if (this._isScrollWork)
			{
				this.Scroll();
			}
			return;
		}
		this.ProcessTouch(touches[0]);
	}
	
	private void ProcessTouch(InputUtils.TouchInfo touch)
	{
		switch (touch.Phase)
		{
		case TouchPhase.Began:
		{
			Ray ray = this._guiCamera.ScreenPointToRay(touch.Position);
			// A touch that hits a GUI collider never starts map dragging or a button press.
			this._isMovingStarted = !Physics.Raycast(ray);
			this._startYPosition = this._mapCameraTransform.localPosition.y;
			this._startMovingTime = Time.time;
			this._startTouchButton = (this._isMovingStarted ? this.GetMapButton(touch.Position) : null);
			this._presedButton = null;
			if (this._startTouchButton != null)
			{
				this._startTouchButton.OnPress();
			}
			// OnPress fires even for a Close button, but a Close button is dropped here and can
			// never be clicked.
			if (this._startTouchButton != null && !this._startTouchButton.IsEnabled)
			{
				this._startTouchButton = null;
			}
			this._isScrollWork = false;
			break;
		}
		case TouchPhase.Moved:
		{
			if (!this._isMovingStarted)
			{
				return;
			}
			if (this._startTouchButton != null)
			{
				// While the finger stays on the pressed button the map does not move. Leaving it
				// turns the gesture into a drag and keeps the button so OnOver can release its
				// press state later.
				if (this.GetMapButton(touch.Position) == this._startTouchButton)
				{
					return;
				}
				this._presedButton = this._startTouchButton;
				this._startTouchButton = null;
			}
			Vector3 startWorldPos = this._mapCamera.ScreenToWorldPoint(touch.StartPosition);
			Vector3 dragOffset = this._mapCamera.ScreenToWorldPoint(touch.Position) - startWorldPos;
			// Drag is measured in world units from the touch's start, so the camera follows the
			// finger, and the result is clamped.
			this._currentYPosition = this.LimitY(this._startYPosition - dragOffset.y);
			break;
		}
		case TouchPhase.Ended:
		case TouchPhase.Canceled:
		{
			if (!this._isMovingStarted)
			{
				return;
			}
			this._isMovingStarted = false;
			if (this._presedButton != null)
			{
				this._presedButton.OnOver();
				this._presedButton = null;
			}
			if (this._startTouchButton != null)
			{
				this._startTouchButton.OnClick();
				if (this._startTouchButton is Level)
				{
					return;
				}
				// Non-level buttons get a callback that reloads map data when they are unlocked.
				this._startTouchButton.UnlockAction = new System.Action(this._mapViewController.UpdateData);
			}
			else
			{
				float dragInches = Mathf.Abs(touch.TotalDeltaPosition.y) / Screen.dpi;
				// Flick test: e.g. 120 px at 160 dpi is 0.75 inch, so a release within 0.6 s
				// starts a glide; otherwise the target is reset to the current y.
				if (Time.time - this._startMovingTime < 0.6f && dragInches >= 0.4f)
				{
					this.StartScroll(touch);
				}
				else
				{
					this._toYPosition = this._currentYPosition;
				}
			}
			break;
		}
		default:
			return;
		}
	}
	
	private void StartScroll(InputUtils.TouchInfo touch)
	{
		// Speed is screen heights per second, halved and inverted: a 600 px flick on a 1200 px
		// screen over 0.3 s gives -0.5*600/(1200*0.3) ≈ -0.83, moving the target 0.83 visible
		// heights.
		float speed = -0.5f * touch.TotalDeltaPosition.y / (Screen.height * (Time.time - this._startMovingTime));
		float currentYPosition = this._toYPosition;
		this._toYPosition = this.LimitY(this._currentYPosition + speed * this._screenWorldHeight);
		// If the previous glide was heading the same way and the new target passes the old one,
		// the old glide's remaining distance is added on.
		if ((currentYPosition > this._currentYPosition && this._toYPosition > currentYPosition) || (currentYPosition < this._currentYPosition && this._toYPosition < currentYPosition))
		{
			this._toYPosition = this.LimitY(this._toYPosition + currentYPosition - this._currentYPosition);
		}
		this._isScrollWork = true;
		// Velocity starts at 5000 toward the target; SmoothDamp then slows it, and the glide stops
		// once the speed drops below 100.
		this._currentVelocity = ((this._toYPosition <= this._currentYPosition) ? -MapScroller.StartScrollVelocity : MapScroller.StartScrollVelocity);
	}
	
	private void Scroll()
	{
		this._currentYPosition = Mathf.SmoothDamp(this._currentYPosition, this._toYPosition, ref this._currentVelocity, MapScroller.ScrollingTime);
		if (Mathf.Abs(this._currentVelocity) < MapScroller.StopScrollVelocity)
		{
			this._isScrollWork = false;
		}
	}
	
	private MapButton GetMapButton(Vector2 screenPos)
	{
		Vector3 worldPos = this._mapCamera.ScreenToWorldPoint(screenPos);
		return this._mapViewController.GetMapButtonByPos(worldPos);
	}
	
	private void SetCameraYPos(float y)
	{
		Vector3 localPosition = this._mapCameraTransform.localPosition;
		localPosition.y = this.LimitY(y);
		this._mapCameraTransform.localPosition = localPosition;
		// The coming-soon marker is placed at _maxY minus the camera y in its local space.
		this._commingSoon.localPosition = new Vector3(0f, this._maxY - localPosition.y, 0f);
	}
	
	private float LimitY(float value)
	{
		return Mathf.Clamp(value, this._minY, this._maxY);
	}
	
	private const float ScrollingSpeedFactor = 0.5f;
	
	private const float ScrollingTime = 0.5f;
	
	private const float StartScrollVelocity = 5000f;
	
	private const float StopScrollVelocity = 100f;
	
	private const float MaxTouchTimeToScroll = 0.6f;
	
	private const float MinTouchInchesToScroll = 0.4f;
	
	private const float UpBorder = 180f;
	
	private readonly Transform _mapCameraTransform;

	private readonly Transform _commingSoon;
	
	private readonly Camera _mapCamera;
	
	private readonly Camera _guiCamera;
	
	private readonly float _minY;
	
	private readonly float _maxY;
	
	private readonly float _screenWorldHeight;
	
	private bool _isScrollWork;
	
	private bool _isMovingStarted;
	
	private MapButton _startTouchButton;
	
	private MapButton _presedButton;
	
	private float _currentYPosition;
	
	private float _toYPosition;
	
	private float _startYPosition;
	
	private float _startMovingTime;
	
	private float _currentVelocity;
	
	private readonly List<Island> _content;
	
	private readonly MapViewController _mapViewController;
}
