/*
 * Credits window that shows version and license texts and scrolls its scroll view automatically
 * from top to bottom over UpdateTime seconds of unscaled time. Open resets the timer and
 * subscribes OnUpdate; Hide and Destroy unsubscribe it, and OnUpdate also removes itself.
 */
using UnityEngine;

public class WindowCredits : BaseWindow
{
	private UIScrollView _scrollView;
	private float _currentUpdateTime;
	private const float UpdateTime = 20f;
    
	protected override void Init()
	{
		base.Init();
		_scrollView = Body.GetComponentInChildren<UIScrollView>();
    }

	protected override void Open()
	{
		base.Open();
		_currentUpdateTime = UpdateTime;
        Manager.OnUpdateEvent += OnUpdate;
    }
	
	public override void Hide()
	{
		Manager.OnUpdateEvent -= OnUpdate;
		base.Hide();
	}

    public override void Destroy()
    {
        Manager.OnUpdateEvent -= OnUpdate;
        base.Destroy();
    }
	
	protected override void Translate(IEvent @event = null)
	{
        // Both the version label and the participants label replace the {version} placeholder with
        // the bundle version.
        Labels["Version"].text = Translator.Translate("creditsVersion").Replace("{version}", TrackedBundleVersion.current.version);
        Labels["Participants"].text = Translator.Translate("creditsParticipants").Replace("{version}", TrackedBundleVersion.current.version);
        
		Labels["License"].text = Translator.Translate("creditsLicense");
        Labels["Privacy"].text = Translator.Translate("creditsPrivacy");
        
        // The scrollbars are refreshed after a 0.1-second unscaled delay, once the new texts are
        // in place.
        TaskManager.Instance.AddTask(new RunActionTask(() =>
        {
             _scrollView.UpdateScrollbars(true);
        }), 0.1f, null, TaskManager.TimeoutMode.Unscaled);
	}
	
	protected override void OnClick()
	{
		string name = UIButton.current.name;
		if (name == "Back")
		{
			Manager.OpenPrevious();
		}
		else if (name == "License")
		{
			Application.OpenURL(Translator.Translate("terms_of_service"));	
		}
        else if (name == "Privacy")
        {
            Application.OpenURL(Translator.Translate("privacy_policy"));
        }
	}
	
	/// <summary>
	/// Scrolling stops for good as soon as the user drags or the timer runs out. Example: 5 seconds
	/// into 20, the timer reads 15 and the drag amount is 1 - 15/20 = 0.25.
	/// </summary>
	private void OnUpdate()
	{
		if (_scrollView.isDragging ||  _currentUpdateTime <= 0)
		{
			Manager.OnUpdateEvent -= OnUpdate;
			return;
		}
		_currentUpdateTime -= Time.unscaledDeltaTime;
		_scrollView.SetDragAmount(0f, 1f - _currentUpdateTime / UpdateTime, false);
	}

	public override void OnBackAction()
	{
		base.OnBackAction();
		Manager.OpenPrevious();
	}
}
