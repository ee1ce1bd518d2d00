/*
 * Main menu window that shows money and star counts and forwards other buttons to SocialButtons.
 * Init sets up the panel's slide tween. Show restores normal time speed and starts the social
 * buttons. It then fills the counters and subscribes to money updates, authorization results and
 * progress restore. Hide and Destroy undo all of these, while Close removes only the money
 * handler. The back action asks for confirmation before quitting.
 */
using UnityEngine;

public class WindowMain : BaseWindow
{
#pragma warning disable 414
	private const string FirstSessionKey = "FirstSessionKey";
#pragma warning restore
	private TweenPosition _tween;
	private bool _isFirstSession;
	
	protected override void Init()
	{
		base.Init();

		GameObject panel = Body.transform.Find("Panel").gameObject;
		_tween = panel.GetComponent<TweenPosition>();
		_tween.to = panel.transform.localPosition;
		// The panel starts at the per-resolution start position, and its tween runs to the panel's
		// layout position.
		panel.transform.localPosition = _tween.from = ConstantsForResolution.MixingStartPosition[GUIResolution.ResolutionIndex];        
    }
	
	public override void Show()
	{
	    // Time.timeScale is set to 1 on every Show, before base.Show.
	    Time.timeScale = 1;
		base.Show();
        SocialButtons.Start(Buttons);

        TaskManager.Instance.AddTask(new RunActionTask(() => {
            Statistic.FirstTimeWindowOpened("WindowMain");
        }), 0.1f, null, TaskManager.TimeoutMode.Unscaled);

        Labels["AmountMoney"].text = GameDbController.Instance.GetMoney().ToString();
		Labels["AmountStars"].text = GameDbController.Instance.GetTotalStars().ToString();

        // This counts as a first session only when the key is absent; the key is not written in
        // this class.
        _isFirstSession = !PlayerPrefs.HasKey(FirstSessionKey);

        SocialButtons.AuthorizationCompleted += SocialButtonsOnAuthorizationCompleted;
        MoneyService.UpdateMoneyAction += UpdateMoneyLabel;
        // The counters are refilled when synced game progress is restored, because the stored
        // values may have changed.
        SyncGameDynamoDBService.Instance.OnRestored += OnGameProgressRestored;
	}
    private void OnGameProgressRestored()
    {
        Labels["AmountMoney"].text = GameDbController.Instance.GetMoney().ToString();
        Labels["AmountStars"].text = GameDbController.Instance.GetTotalStars().ToString();
    }

    private void OnBuyOffer(IEvent e){
    }
    
    private void SocialButtonsOnAuthorizationCompleted(bool status)
    {
    }

	private void OnSycnhronized()
	{
	}

	protected override void Close()
	{
        MoneyService.UpdateMoneyAction -= UpdateMoneyLabel;
        base.Close();
	}

    public override void Hide()
	{
		PopupManager.HideAction -= HidePopupOptions;
        SocialButtons.AuthorizationCompleted -= SocialButtonsOnAuthorizationCompleted;
        MoneyService.UpdateMoneyAction -= UpdateMoneyLabel;
        SyncGameDynamoDBService.Instance.OnRestored -= OnGameProgressRestored;
		SocialButtons.Stop();

        EventsBus.RemoveEventListener(OnBuyOffer);
		base.Hide();
    }

    public override void Destroy()
    {
        PopupManager.HideAction -= HidePopupOptions;
        MoneyService.UpdateMoneyAction -= UpdateMoneyLabel;
        SyncGameDynamoDBService.Instance.OnRestored -= OnGameProgressRestored;
        SocialButtons.AuthorizationCompleted -= SocialButtonsOnAuthorizationCompleted;
        SocialButtons.Stop();
        base.Destroy();
    }
	
	protected override void Translate(IEvent @event = null)
	{
	}
	
	protected override void OnClick()
	{
        string name = UIButton.current.name;
		// Every button other than Money is passed to SocialButtons.OnClick.
		if (name == "Money")
		{
		    Manager.ShowWidget<PopupMoney>();
		}
		else
		    SocialButtons.OnClick();
	}
	
	private void HidePopupOptions(string name)
	{
	}
	
	public override void OnBackAction()
	{
		base.OnBackAction();
        
        // Application.Quit runs only from the PopupExit confirmation callback.
        PopupExit.Show(ConfirmType.Cloce, () =>
        {
            Application.Quit();
        });
    }

	private void UpdateMoneyLabel()
	{
		Labels["AmountMoney"].text =  GameDbController.Instance.GetMoney().ToString();
	}
}
