/*
 * Lock marker on the map whose locked and opened sprites can be chosen per chapter and which opens
 * the unlock popup when clicked in the Active state.
 */
using System;

using UnityEngine;

[Serializable]
public class Lock : MapButton
{
    #region Fields
    /// <summary>
    /// Pair of sprite names for one lock look, editable in the inspector.
    /// </summary>
    [Serializable]
    public class LockRecord
    {
        public LockRecord(string openedState, string lockedState)
        {
            OpenedState = openedState;
            LockedState = lockedState;
        }

        [SerializeField]
        public string OpenedState;
        [SerializeField]
        public string LockedState;
    }

    private static readonly LockRecord DefaultSprites = new LockRecord("Lock_opened10", "Lock_door10");

    #endregion

    #region Mono

    [SerializeField]
    private LockRecord[] _stateSpritesByChapter;

    [SerializeField] private GameObject _lock;

    /// <summary>
    /// Index into _stateSpritesByChapter; Awake always applies DefaultSprites, and a chapter record
    /// only takes effect once LockViewId is assigned.
    /// </summary>
    private int _lockViewId = 1;

    protected override void Awake()
    {
        base.Awake();
        SpriteNames = new[]
        {
            DefaultSprites.LockedState,
            DefaultSprites.LockedState,
            DefaultSprites.OpenedState,
        };
    }

    void OnEnable()
    {
    }

    void UpdateLockSprites()
    {

        if (_stateSpritesByChapter.Length > _lockViewId)
        {
            // The first two state slots use the locked sprite and the third uses the opened one;
            // an index past the end of the array falls back to DefaultSprites.
            SpriteNames = new[]
            {
                _stateSpritesByChapter[_lockViewId].LockedState, _stateSpritesByChapter[_lockViewId].LockedState, _stateSpritesByChapter[_lockViewId].OpenedState
            };
        }
        else
        {
            SpriteNames = new[]
            {
                DefaultSprites.LockedState,
                DefaultSprites.LockedState,
                DefaultSprites.OpenedState,
            };
        }
    }

    public override void OnClick()
    {
        if(CurrentState != State.Active)
        {
            return;
         }
        // The lock id is stored as the current level before the popup opens, and the popup is
        // given UnLock as its callback.
        GameplaySettings.Level = LockId;
        GUISoundManager.PlayButtonClickEffect();
        PopupLock.ShowPopup(UnLock);
    }

    public override State CurrentState
    {
        set
        {
            base.CurrentState = value;

            LabelActive = false;
        }
    }

    #endregion

    public int LockViewId
    {
        get { return _lockViewId; }
        set
        {
            _lockViewId = value;
            UpdateLockSprites();
        }
    }

    public int LockId { private get; set; }
}
