/*
 * Gameplay HUD window that routes touches to boosters or candies, shows the level name and
 * targets, and tracks the turn or time limit. Show spends a life, subscribes to the target and
 * time-mode events and to touch updates; Open then shows the tutor. Each touch update first
 * refreshes the time view, if one is set, then hands the touch to an active booster, and otherwise
 * to candy handling. OntargetInit builds the target widgets and picks the turn or time tracking
 * path. Hide and Destroy undo the subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowGame : BaseWindow
{
    private System.Action _updateTimeLeft;
    private PartBooster[] _boosters;
    private UISprite _timeProgress;

	private GameObject _back;

	private float _timeLimit;
    private string _targetLabelkey = string.Empty;

	protected override void Init()
	{
		base.Init();
		
        _back = Body.transform.Find("Background").gameObject;
        // The background tween runs from the per-resolution start position to the layout position,
        // and the background starts at that start position.
        Vector3 position = ConstantsForResolution.GameStartPosition[GUIResolution.ResolutionIndex];
        TweenPosition tween = _back.GetComponent<TweenPosition>();
        tween.to = _back.transform.localPosition;
        _back.transform.localPosition = tween.from = position;
        // Creates (int)Boosters.Hive + 1 booster parts, then caches every PartBooster under Body.
        CreateGroup<PartBooster>((int)Boosters.Hive + 1);
        _boosters = Body.GetComponentsInChildren<PartBooster>();
		_timeProgress = Body.transform.Find("Background").Find("TimeProgress").GetComponent<UISprite> ();
    }

    public override void Show()
    {
        base.Show();
        // Each Show of this window costs one life.
        PlayerLifes.Lifes--;
        TutorManager.LockButton(false);

        EventsBus.AddEventListener(typeof(InitTargetsEvent), OntargetInit);
        EventsBus.AddEventListener(typeof(WrongTimeModeEnabledEvent), OnWrongTimeModeEnabledEvent);

        TouchControl.Instance.Subscribers.Add(OnUpdate);

		_timeProgress.fillAmount = 0f;
        TaskManager.Instance.AddTask(new RunActionTask(() => {
            Statistic.FirstTimeWindowOpened("WindowGame");
        }), 0.1f, null, TaskManager.TimeoutMode.Unscaled);
    }
	
	protected override void Open()
	{
		base.Open();
        // The button lock is set to false in Show and to true here, just before the tutor is
        // shown.
        TutorManager.LockButton(true);
        TutorManager.Instance.Show();
	}

    private void OnUpdate()
    {
        if (_updateTimeLeft != null){
            _updateTimeLeft.Invoke();
        }
        if (ProcessTouchWithActiveBoosters()){ return; }
        ProcessTouchOnFieldObjects();
    }

    /// <summary>
    /// The first active booster takes the touch. The method returns true whenever any booster is
    /// active, even with no touch, so candy handling is skipped.
    /// </summary>
    private bool ProcessTouchWithActiveBoosters()
    {
        foreach (PartBooster booster in _boosters)
        {
            if (booster.IsActive)
            {
                GameTouchInfo touch = TouchControl.Instance.Processing(TouchContolType.Booster);
                if (touch != null && TouchControl.Instance.ContainsIndex(touch.FieldIndex))
                {
                    booster.PublishEvent(touch.FieldIndex);                    
                }
                return true;
            }
        }
        return false;
    }

    private void ProcessTouchOnFieldObjects()
    {
        GameTouchInfo touch = TouchControl.Instance.Processing(TouchContolType.Candy);
        if (touch == null){
            return;
        }
        // Double taps are published without the ContainsItem check that swipes get.
        if (touch.IsDoubleClick)
        {
	        DebugUtils.Log("Double click on index " + touch.FieldIndex, DebugLevel.Debug);
	        EventsBus.Publish(new ActivateActionEvent(touch.FieldIndex, ActivateActionResultCallback));    
        }
        else if (touch.Direction != InputUtils.TouchDirection.Undefined && TouchControl.Instance.ContainsItem(touch.FieldIndex))
        {
            EventsBus.Publish(new MoveActionEvent(touch.FieldIndex, touch.Direction, MoveActionResultCallback));
        }
    }

    private void ActivateActionResultCallback(bool activateSuccessed)
    {
	    DebugUtils.Log("Candy activation status: " + activateSuccessed, DebugLevel.Debug);
    }

    private void MoveActionResultCallback(bool moveSuccessed)
    {
        if (moveSuccessed){
            GameSoundsManager.PlayWrightUserActionEffect();
        }
        else {
            GameSoundsManager.PlayWrongUserActionEffect();            
        }
    }

    /// <summary>
    /// Clearing _updateTimeLeft stops the time refresh along with the touch subscription.
    /// </summary>
    public override void Hide()
    {
        TouchControl.Instance.Subscribers.Remove(OnUpdate);
        _updateTimeLeft = null;

        EventsBus.RemoveEventListener(OnChangeMove);
        EventsBus.RemoveEventListener(OntargetInit);
        EventsBus.RemoveEventListener(OnWrongTimeModeEnabledEvent);

        base.Hide();
    }

    public override void Destroy()
    {
        TouchControl.Instance.Subscribers.Remove(OnUpdate);
        _updateTimeLeft = null;

        EventsBus.RemoveEventListener(OnChangeMove);
        EventsBus.RemoveEventListener(OntargetInit);
        EventsBus.RemoveEventListener(OnWrongTimeModeEnabledEvent);

        base.Destroy();
    }

    protected override void Translate(IEvent @event = null)
    {
        Labels["LevelName"].text = GameMapMetaManager.Instance.LevelIsBonus(GameplaySettings.Level) ?
            Translator.Translate("gameBonusName") + " " + GameMapMetaManager.Instance.GetBonusLevelNumber(GameplaySettings.Level) :
            Translator.Translate("gameName") + " " + GameplaySettings.Level;
        
        Labels["TargetLabel"].text = Translator.Translate(_targetLabelkey);
    }

    protected override void OnClick()
    {
        string name = UIButton.current.name;
		if (name == "Pause")
		{
            Manager.ShowWidget<PopupPause>();
		}
    }

    /// <summary>
    /// Shows the moves left; this handler is subscribed only for Turn targets.
    /// </summary>
    private void OnChangeMove(IEvent @event)
    {
        Labels["TargetValue"].text = (@event as PlayerMovesCountChangedEvent).MovesCountLeft.ToString();
    }

    /// <summary>
    /// Turn and Time targets set the label key, translate, and show the starting value. Turn also
    /// follows move-count changes, and Time enables UpdateTimeView. Every other target type becomes
    /// a clone of the template, named by its numeric type. The template is destroyed after the
    /// loop, so it serves only as the source for clones.
    /// </summary>
    private void OntargetInit(IEvent @event)
    {
        List<Target> targets = (@event as InitTargetsEvent).Targets;
        
        GameObject targetTemplate = Body.GetComponentInChildren<PartTarget>().gameObject;

        foreach (Target target in targets)
        {
            switch (target.Type)
            {
                case TargetType.Turn:
                {
                    _targetLabelkey = "targetTurn";
                    Translate();
                    Labels["TargetValue"].text = target.Value.ToString();
                    EventsBus.AddEventListener(typeof(PlayerMovesCountChangedEvent), OnChangeMove);
                    break;
                }
                case TargetType.Time:
                {
                    _targetLabelkey = "targetTime";
                    Translate();
                    Labels["TargetValue"].text = target.Value.ToString();
                    _updateTimeLeft = UpdateTimeView ;
                    break;
                }
                default:
                {
                    PartTarget tmp = NGUITools.AddChild(targetTemplate.transform.parent.gameObject, targetTemplate).
                        GetComponent<PartTarget>();
                    tmp.name = ((int)target.Type).ToString();
                    tmp.Init(target);
                    break;
                }
            }                
        }
        NGUITools.Destroy(targetTemplate);
    }

    /// <summary>
    /// When enabled, the value label turns red over 0.3 seconds and pulses between scale 1 and 2 in
    /// ping-pong. When disabled, it fades back to white and scales once to 1 over 0.1 seconds.
    /// </summary>
    private void OnWrongTimeModeEnabledEvent(IEvent @event)
    {
	    if ((@event as WrongTimeModeEnabledEvent).IsEnabled)
	    {
           TweenColor timeLimit = UITweener.Begin<TweenColor>(Labels["TargetValue"].gameObject, 0.3f);
		    timeLimit.to = Color.red;
           
           TweenScale tween = (TweenScale)TweenManager.TweenScaleStart(Labels["TargetValue"].gameObject, UITweener.Method.Linear,0.3f, new Vector3(2,2,1));
           tween.style = UITweener.Style.PingPong;
	    }
	    else
	    {
           TweenColor timeLimit = UITweener.Begin<TweenColor>(Labels["TargetValue"].gameObject, 0.3f);
		    timeLimit.to = Color.white;
           
           TweenScale tween = (TweenScale)TweenManager.TweenScaleStart(Labels["TargetValue"].gameObject, UITweener.Method.Linear,  0.1f, Vector3.one);
           tween.style = UITweener.Style.Once;
	    }
    }
	
	/// <summary>
	/// _timeLimit keeps the largest of the time left, its earlier value and the level's time limit,
	/// so the bar's denominator never shrinks. Example: a limit of 60 with 44.2 seconds left shows
	/// 45 and a fill of about 0.26. With 70 seconds left, the limit becomes 70 and the fill is 0.
	/// </summary>
	private void UpdateTimeView()
	{
		_timeLimit = Mathf.Max(AppModel.LevelModel.ViewTimeLeft, Mathf.Max(_timeLimit, AppModel.LevelModel.Metadata.TimeLimit));
		
		float time = Mathf.Ceil(AppModel.LevelModel.ViewTimeLeft);
		Labels["TargetValue"].text = time.ToString();
		
		_timeProgress.fillAmount = 1 - Mathf.Clamp(((float) AppModel.LevelModel.ViewTimeLeft) / _timeLimit, 0f, 1f);
    }

	/// <summary>
	/// The back action opens the same pause popup as the Pause button.
	/// </summary>
	public override void OnBackAction()
	{
		base.OnBackAction();
		Manager.ShowWidget<PopupPause>();
	}
}
