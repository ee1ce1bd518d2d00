/*
 * Regular level marker that, besides stars and label, shows a player avatar loaded from an image
 * address and cached as a sprite collection in a list supplied by the caller. SetAvatar either
 * reuses a cached collection or requests the texture, and CreateAvatar crops it to a square and
 * builds or reuses the collection, the sprite and its holder object. The state and perfect flags
 * move the avatar between three heights.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class Level : BaseLevel
{
	private readonly Vector3 _avatarPosClose = new Vector3(0, 50, 0);
	private readonly Vector3 _avatarPosNormal = new Vector3(0, 85, 0);
	private readonly Vector3 _avatarPosPerfect = new Vector3(0, 125, 0);

	#region Constants

	private const int AvatarSize = 85;
	private const int invalidSize = 8;

	#endregion

	#region Mono

	[SerializeField] 
	private GameObject _avatar;
	
	[SerializeField] 
	private Animation _avatarAnim;

	private tk2dSprite _avatarSprite;
	private GameObject _avatarGo;
	private Transform _avatarAnimTransform;

	private List<tk2dSpriteCollectionData> _collectionData;
	private tk2dSpriteCollectionData _avatarData;
	
	protected override void Awake()
	{
		base.Awake();

		_avatarAnimTransform = _avatarAnim.transform;
	}

	public override void UnLock()
	{
		CurrentState = State.Active;
	}

	public override void OnClick()
	{
		if(CurrentState == State.Close)
		{
			return;
		}
		
		GameplaySettings.Level = Id;
		GameplaySettings.Chapter = GameMapMetaManager.Instance.GetChapterForLevel(Id);
		
		GUISoundManager.PlayButtonClickEffect();
		animationBtn.Play(false);
		
		if (PlayerLifes.Lifes == 0)
		{
			WindowManager.Instance.ShowWidget<PopupLifes>();
		} 
		else 
		{
			WindowManager.Instance.ShowWidget<PopupTargets> ();
		}

	}

	public void SetAvatar(string url, List<tk2dSpriteCollectionData> data)
	{
		_avatar.SetActive(true);
		if (CurrentState == State.Active)
		{
			_avatarAnim.Play();
		}

		_collectionData = data;
		// Cached collections are matched by name against the address, so a collection that
		// CreateAvatar adds under the texture's name is found on later calls only if that name
		// equals the address.
		_avatarData = _collectionData.Find(cData => cData.spriteCollectionName == url);
		
		if (null != _avatarGo)
		{
			_avatarGo.SetActive(!string.IsNullOrEmpty(url));
		}

		if (null == _avatarData || null == _avatarSprite)
		{
			ImageCashService.GetTexture(url, CreateAvatar);
		} else {
			var texture = _avatarData.textures [0];

			_avatarSprite.SetSprite (_avatarData, 0);
			// Scales the sprite so the shorter texture side ends up AvatarSize units long, the
			// same rule CreateAvatar uses.
			_avatarSprite.scale = Vector3.one * AvatarSize / Mathf.Min (texture.width, texture.height);
		}
	}

	private void CreateAvatar(Texture2D texture)
	{
		// Textures eight pixels wide or narrower are rejected, and so is a callback that arrives
		// after this component's object was destroyed.
		if (null == texture || texture.width <= invalidSize || null == gameObject) return;

		var minSideSize = Mathf.Min(texture.width, texture.height);

		// Crops the centred square: a 200 by 120 texture gives a shorter side of 120, deltaX 40,
		// deltaY 0, a region of (40, 0, 120, 120), an anchor of (60, 60) and a scale of 85/120.
		var deltaX = minSideSize == texture.width ? 0f : (texture.width - minSideSize) / 2f;
		var deltaY = minSideSize == texture.height ? 0f : (texture.height - minSideSize) / 2f;

		var camera = FindObjectOfType<tk2dCamera>();
		var collectionSize = tk2dSpriteCollectionSize.ForTk2dCamera(camera);
		var regionRect = new Rect(deltaX, deltaY, minSideSize, minSideSize);
		var anchor = new Vector2(minSideSize / 2f, minSideSize / 2f);

		if (null == _avatarData)
		{
			_avatarData = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(texture, collectionSize, regionRect, anchor);

			if (null == _avatarData)
			{
				return;
			}

			_avatarData.spriteCollectionName = texture.name;
			_collectionData.Add(_avatarData);
		}

		if (null == _avatarGo)
		{
			_avatarGo = new GameObject { layer = gameObject.layer };
			_avatarGo.transform.parent = _avatar.transform;
			_avatarGo.transform.localPosition = _avatar.transform.GetChild(0).localPosition;
		}
		
		if (null == _avatarSprite)
		{
			_avatarSprite = tk2dBaseSprite.AddComponent<tk2dSprite>(_avatarGo, _avatarData, 0);
		}
		else
		{
			_avatarSprite.SetSprite(_avatarData, 0);
		}
		
		_avatarSprite.scale = Vector3.one * AvatarSize / minSideSize;
		// Draws one sorting step above the avatar's first child, which also supplies the holder
		// object's position.
		_avatarSprite.SortingOrder = _avatar.transform.GetChild(0).GetComponent<tk2dSprite>().SortingOrder + 1;
		_avatarSprite.Build();
	}

	#endregion

	#region Properties

	public override State CurrentState
	{
		set
		{
			base.CurrentState = value;

			LabelActive = value != State.Close;
			StarsActive = value != State.Close;
			_avatar.transform.localPosition = value == State.Close ? _avatarPosClose : _avatarPosNormal;

			ResetAnimation();

			// Any state change hides the avatar, so SetAvatar has to be called after the state is
			// set.
			_avatar.SetActive(false);
		}
	}

	private void ResetAnimation()
	{
		_avatarAnimTransform.localScale = Vector3.one;
		_avatarAnimTransform.localPosition = Vector3.zero;
	}

	public override bool IsPerfect
	{
		set
		{
			base.IsPerfect = value;
			
			_avatar.transform.localPosition = value ? _avatarPosPerfect : _avatarPosNormal;
		}
	}

	#endregion
}
