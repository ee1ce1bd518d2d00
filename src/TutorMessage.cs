/*
 * Shows a tutorial popup that highlights chosen field cells and, if the step names one, a booster,
 * and accepts only the input the current tutor step asks for. Show registers the popup with
 * PopupManager, sets the touch mode and subscribes OnUpdate to touch updates. Open places cutout
 * masks over the step's cells, starts the hand animation for a candy pair, and moves the target
 * booster into the popup. Completing the step through the Ok button, the booster, or a listed cell
 * sets OpenNext and hides through TutorManager. Close then publishes StartNextTutorEvent only if
 * OpenNext is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorMessage : BaseWidget
{
	protected TutorManager TutorController;
	protected CandyFieldView  FieldView;
	
	protected TutorHand _hand;
    /// <summary>
    /// Set to true only when the step is completed, and reset to false in Show; Close reads it to
    /// decide whether the next tutor starts.
    /// </summary>
    protected bool OpenNext;

    private GameObject _mask;
    private GameObject _maskParent;
    private UIAnchor _anchor;
    private Camera _tkCamera;
    private Camera _nguiCAmera;
    private EventDelegate _click;

    private PartBooster _booster;
    private Transform _boosterParent;

    /// <summary>
    /// Folder is extended before base.Init, and every lookup after it reads Body, so base.Init has
    /// to run between them.
    /// </summary>
    protected override void Init()
    {
        Folder += "Tutors/";
        TutorController = TutorManager.Instance;

		
		base.Init();
        _anchor = Body.transform.Find("Body").GetComponent<UIAnchor>();
		_hand = Body.GetComponentInChildren<TutorHand>();
        // The tk2dUIMask found here is the template: it is cloned once per highlighted cell, and
        // its parent becomes the parent of the clones.
        _mask = Body.GetComponentInChildren<tk2dUIMask>().gameObject;
        _maskParent = _mask.transform.parent.gameObject;
        _tkCamera = Object.FindObjectOfType<tk2dCamera>().GetComponent<Camera>();
        _nguiCAmera = Object.FindObjectOfType<UICamera>().GetComponent<Camera>();
        FieldView = Object.FindObjectOfType<CandyFieldView>();
    }

    /// <summary>
    /// Passed unchanged to both PopupManager.Add and PopupManager.Remove, so the two calls stay
    /// paired; subclasses may override it.
    /// </summary>
    protected virtual bool IsPausable
    {
        get { return false; }
    }

    public override void Show()
    {
        base.Show();
        PopupManager.Add(Body, IsPausable);
        OpenNext = false;
        // The Ok button appears only for steps with no candies to act on and no booster to press,
        // where a negative BoosterToPress means no booster.
        Buttons["Ok"].gameObject.SetActive(TutorController.Data.Candies.Count == 0 && TutorController.Data.BoosterToPress < 0);

        _anchor.relativeOffset = TutorController.Data.Position;
        _anchor.enabled = true;

        // TutorBooster touch mode is used only while the step expects a booster press.
        TouchControl.Instance.State = (TutorManager.Instance.Data.BoosterToPress >= 0) ? TouchControl.StateType.TutorBooster : TouchControl.StateType.Default;
        // The handler added here is removed in both Hide and Destroy.
        TouchControl.Instance.Subscribers.Add(OnUpdate);
    }

    protected override void Translate(IEvent @event = null)
    {
        Labels["Message"].text = Translator.Translate(TutorController.Data.TextKey);
    }

    protected override void Open()
	{
		base.Open();
		InitFieldMasksAndCells();
        InitBoosters();
	}

    /// <summary>
    /// Every candy and mask cell gets a mask clone at its world position, but only candies are
    /// passed to OnShowHint. The template is active while it is cloned and is switched off at the
    /// end, so only the clones stay visible.
    /// </summary>
    private void InitFieldMasksAndCells()
    {
        if (TutorManager.Instance.Data.Candies.Count > 0 || TutorManager.Instance.Data.Masks.Count > 0)
        {
            List<Index2D> targetCells = new List<Index2D>();
            List<Vector2> targetVector = new List<Vector2>();
            _mask.SetActive(true);
            foreach (Index2D tmp in TutorController.Data.Candies) {
                targetVector.Add(CreateMask(GameFieldHelper.IndexToWorld(tmp, FieldView.FieldDimensions)));
                targetCells.Add(tmp);
            }
            foreach (Index2D tmp in TutorController.Data.Masks){
                    targetVector.Add(CreateMask(GameFieldHelper.IndexToWorld(tmp, FieldView.FieldDimensions)));
			}
            if (targetCells.Count > 0)
            {
                FieldView.OnShowHint(targetCells);
            }
            // The hand line is drawn only for exactly two candies whose x or y differs by exactly
            // one. For example, (2,3) and (3,3) pass because |2-3| = 1.
            if (TutorController.Data.Candies.Count == 2)
            {
                Index2D tmp1 = TutorController.Data.Candies[0];
                Index2D tmp2 = TutorController.Data.Candies[1];
                if (Mathf.Abs(tmp1.x-tmp2.x) == 1 || Mathf.Abs(tmp1.y-tmp2.y) == 1)
                {
                    // Candies are added to targetVector before masks, so indices 0 and 1 hold the
                    // two candies' mask positions.
                    _hand.SetLinePoints(targetVector[0], targetVector[1]);
                    _hand.Play();
                }    
            }
        }
        _mask.SetActive(false);
    }
	
	// provides highlight and point to first booster to use
	private void InitBoosters()
	{
        if (TutorManager.Instance.Data.BoosterToPress >= 0 || TutorManager.Instance.Data.Masks.Count > 0)
        {
            string tmp = TutorManager.Instance.Data.BoosterToPress.ToString();
			// Only booster ids up to Hive are looked up. They are matched by GameObject name
			// equal to the id's number.
			if(TutorManager.Instance.Data.BoosterToPress <= (int)Boosters.Hive)
            {
                // The booster is looked up under the WindowGame object by matching its name. It is
                // then moved into Body, and its old parent is kept in _boosterParent so
                // OnBoosterClick can put it back.
                PartBooster[] boosters = GameObject.Find("WindowGame").GetComponentsInChildren<PartBooster>();
                _click = new EventDelegate(OnBoosterClick);
                foreach (PartBooster booster in boosters)
                {
                    if (booster.name == tmp)
                    {
                        _booster = booster;
                        _boosterParent = _booster.transform.parent;
                        _booster.transform.parent = Body.transform;
                        // The object is switched off while TutorCount is set and UpdateItem
                        // redraws it with its own Id, then switched on again.
                        _booster.gameObject.SetActive(false);
                        _booster.TutorCount = 1;
                        _booster.UpdateItem(_booster.Id);
                        _booster.gameObject.SetActive(true);
						_booster.GetComponent<UIButton>().onClick.Add(_click);
						_booster.GetComponent<Collider>().enabled = true;
                        // The old parent's scale is copied because the booster no longer inherits
                        // it after the move into Body.
                        _booster.transform.localScale = _boosterParent.localScale;
                        _booster.transform.GetChild(0).localScale = Vector3.one;
                        break;
                    }
                }    
            }
        }
	}

    /// <summary>
    /// Only a click whose button name matches the stored booster is handled. The booster is
    /// returned to its parent with scale one, its collider is turned off and the delegate is
    /// removed. The step then counts as completed, and both fields are cleared.
    /// </summary>
    protected void OnBoosterClick()
    {
        if (UIButton.current.name != _booster.name){ return; }
        
        _booster.transform.parent = _boosterParent;
        _booster.gameObject.SetActive(false);
        _booster.gameObject.SetActive(true);
        _booster.GetComponent<Collider>().enabled = false;
		_booster.transform.localScale = Vector3.one;
		_booster.transform.GetChild(0).localScale = Vector3.one;
        UIButton.current.onClick.Remove(_click);
		
		OpenNext = true;
        TutorController.Hide();
		_booster = null;
		_boosterParent = null;
    }

    /// <summary>
    /// Only the Ok button reacts; it completes the step in the same way as a booster press.
    /// </summary>
    protected override void OnClick()
    {
        string name = UIButton.current.name;
		if (name == "Ok")
        {
			OpenNext = true;
            TutorController.Hide();     
        }
    }

    /// <summary>
    /// Every mask clone under Body is destroyed, but the template is kept for the next step. The
    /// touch mode is reset to Default whatever it was before.
    /// </summary>
    public override void Hide()
    {
        _hand.Stop();
        EventsBus.Publish(new HideHintEvent());
        TouchControl.Instance.State = TouchControl.StateType.Default;
		TouchControl.Instance.Subscribers.Remove(OnUpdate);
		
		var masks = System.Linq.Enumerable.Where(Body.GetComponentsInChildren<tk2dUIMask>(), mask => mask.gameObject != _mask);
        foreach (tk2dUIMask mask in masks)
        {
			NGUITools.Destroy(mask.gameObject);
		}
        base.Hide();
    }

    /// <summary>
    /// The next tutor event is published after base.Close, and only when the step was completed.
    /// </summary>
    protected override void Close()
    {
        PopupManager.Remove(Body, IsPausable);
        base.Close();
        if (OpenNext)
        {
            EventsBus.Publish(new StartNextTutorEvent(true));
        }
    }

    /// <summary>
    /// Destroy undoes the registration but never starts the next tutor.
    /// </summary>
    public override void Destroy()
    {
        PopupManager.Remove(Body, IsPausable);
        TouchControl.Instance.Subscribers.Remove(OnUpdate);
        base.Destroy();
    }

    /// <summary>
    /// Booster handling runs first; candy touches are checked only when no booster is active.
    /// </summary>
    protected virtual void OnUpdate()
    {
        if (ProcessTouchWithActiveBoosters()){ return; }
        ProcessTouchOnFieldObjects();
    }

    /// <summary>
    /// While any booster is active, this method consumes the touch and returns true, even when the
    /// touched cell is not listed. Only a touch on a listed candy fires the booster and completes
    /// the step.
    /// </summary>
    private bool ProcessTouchWithActiveBoosters()
    {
        if (PartBooster.CurrentActivatedBoster != null)
        {
            GameTouchInfo touch = TouchControl.Instance.Processing(TouchContolType.Booster);
            if (touch != null && TouchControl.Instance.ContainsIndex(touch.FieldIndex))
            {
                if (TutorManager.Instance.Data.Candies.Contains(touch.FieldIndex))
                {
                    PartBooster.CurrentActivatedBoster.PublishEvent(touch.FieldIndex);
                    EventsBus.Publish(new HideHintEvent());

                    OpenNext = true;
                    TutorManager.Instance.Hide();
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// A double tap on a listed candy asks for activation, and the popup hides only when the
    /// callback reports success. A swipe on a listed candy publishes a move and hides right away,
    /// whatever the result. Touches on other cells are ignored.
    /// </summary>
    private void ProcessTouchOnFieldObjects()
    {
        GameTouchInfo touch = TouchControl.Instance.Processing(TouchContolType.Candy);
        if (touch == null){
            return;
        }

		if (touch.IsDoubleClick && TouchControl.Instance.ContainsItem(touch.FieldIndex))
        {
	        if (TutorManager.Instance.Data.Candies.Contains(touch.FieldIndex))
	        {
		        EventsBus.Publish(new ActivateActionEvent(touch.FieldIndex, ActivateActionResultCallback));    
	        }
           
        }
        else if (touch.Direction != InputUtils.TouchDirection.Undefined && TouchControl.Instance.ContainsItem(touch.FieldIndex))
        {
	        if (TutorManager.Instance.Data.Candies.Contains(touch.FieldIndex))
	        {
				// The direction comes from the first entry of InputUtils.Touches(), not from
				// touch.Direction.
				EventsBus.Publish(new MoveActionEvent(touch.FieldIndex, InputUtils.Touches()[0].Direction, MoveActionResultCallback));
	        	TutorManager.Instance.Hide();	
	        }
        }
    }

    private void ActivateActionResultCallback(bool activateSuccessed)
    {
        if (activateSuccessed)
        {
            TutorManager.Instance.Hide();
        }
    }

    private void MoveActionResultCallback(bool moveSuccessed)
    {
        if (moveSuccessed) {
            GameSoundsManager.PlayWrightUserActionEffect();
        }
        else {
            GameSoundsManager.PlayWrongUserActionEffect();             
        }
    }
	
	/// <summary>
	/// The target point goes from the tk2d camera's world space to screen space, then into the NGUI
	/// camera's world space. Local z is set to 1. The size is the per-resolution mask size times
	/// the game camera's zoom, for example 0.5 × 2 = 1. The local position is returned for the hand
	/// line.
	/// </summary>
	private Vector2 CreateMask(Vector2 target)
	{
		Transform child = NGUITools.AddChild(_maskParent, _mask).GetComponent<tk2dUIMask>().transform;
        child.position = _nguiCAmera.ScreenToWorldPoint(_tkCamera.WorldToScreenPoint(target));
        child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, 1);
        float zoomFactor = Object.FindObjectOfType<GameCamera>().GetComponent<tk2dCamera>().ZoomFactor;
        child.GetComponent<tk2dUIMask>().size = ConstantsForResolution.TutorMaskSize[GUIResolution.ResolutionIndex] * zoomFactor;
        child.GetComponent<tk2dUIMask>().Build();
        return child.localPosition;		
	}

	/// <summary>
	/// Left empty, so the back action does nothing while the tutor is shown.
	/// </summary>
	public override void OnBackAction()
	{
	}
}
