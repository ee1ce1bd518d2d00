/*
 * Map marker whose Close, Active or Open state picks its sprite, turns particle emission on or
 * off, and decides whether it counts as enabled. A numeric view id is kept as the label text and
 * also names the GameObject. UnLock switches to Open and fires a one-shot callback, and Rect gives
 * the world-space box used for hit tests.
 */
using System;
using UnityEngine;

public class MapButton : AdvancedGameBehaviour
{
	public virtual void UnLock()
	{
		// The callback runs at most once per assignment, because it is cleared right after being
		// invoked.
		this.CurrentState = MapButton.State.Open;
		if (this.UnlockAction == null)
		{
			return;
		}
		this.UnlockAction();
		this.UnlockAction = null;
	}
	
	public virtual void OnPress()
	{
	}
	
	public virtual void OnOver()
	{
	}
	
	public virtual void OnClick()
	{
	}
	
	public virtual MapButton.State CurrentState
	{
		get
		{
			return this._state;
		}
		set
		{
			this._state = value;
			// SpriteNames is indexed by enum value, so it needs entries for Close (0), Active (1)
			// and Open (2) in that order; particles emit only while Active.
			Body.SetSprite(this.SpriteNames[(int)this._state]);
			this._fxSystem.enableEmission = (value == MapButton.State.Active);
		}
	}
	
	public int ViewId
	{
		get
		{
			// Parses the label text, so it throws if the label holds anything other than an
			// integer.
			return int.Parse(this.Label.text);
		}
		set
		{
			base.name = string.Concat(new object[]
			{
				base.GetType(),
				"_",
				value
			});
			this.Label.text = value.ToString();
			this.Label.Commit();
			if (this.LabelShadow == null)
			{
				return;
			}
			this.LabelShadow.text = value.ToString();
			this.LabelShadow.Commit();
		}
	}
	
	public bool LabelActive
	{
		set
		{
			this.Label.gameObject.SetActive(value);
			if (this.LabelShadow != null)
			{
				this.LabelShadow.gameObject.SetActive(value);
			}
		}
	}
	
	public bool IsEnabled
	{
		get
		{
			return this._state != MapButton.State.Close;
		}
	}
	
	public Rect Rect
	{
		get
		{
			Bounds bounds = this._meshRenderer.bounds;
			Vector3 center = bounds.center;
			Vector3 size = bounds.size;
			return new Rect(center.x - size.x * 0.5f, center.y - size.y * 0.5f, size.x, size.y);
		}
	}
	
	protected virtual void Awake()
	{
		this._meshRenderer = Body.GetComponent<MeshRenderer>();
		this.animationBtn = base.GetComponent<ButtonPlayAnimation>();
	}

	public int Id;

	public Action UnlockAction;

	[SerializeField]
	protected tk2dSprite Body;
	
	[SerializeField]
	protected tk2dTextMesh Label;
	
	[SerializeField]
	protected tk2dTextMesh LabelShadow;
	
	[SerializeField]
	private ParticleSystem _fxSystem;
	
	[HideInInspector]
	[SerializeField]
	protected string[] SpriteNames;
	
	protected ButtonPlayAnimation animationBtn;

	private MeshRenderer _meshRenderer;

	private MapButton.State _state;

	public enum State
	{
		Close,
		Active,
		Open
	}
}
