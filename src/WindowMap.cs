/*
 * Chapter map window that loads one island prefab per chapter except the last, stacks them
 * vertically, and lets MapScroller move across them. Init builds the islands under
 * IslandsContainer, hides the container and creates the scroller with the map and UI cameras. Show
 * reactivates the container, fills the counters and the offer button, and drives the scroller from
 * Manager.OnUpdateEvent until Hide. Close resets the panel tween and hides the container again.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowMap : BaseWindow
{
	private MapScroller _mapScroller;
	private GameObject _mapParent;
	private TweenPosition _tween;

	protected override void Init()
	{
		base.Init();

		// The loop builds ChaptersCount - 1 islands. For example, 4 chapters give prefabs Island_1
		// to Island_3.
		int count = GameMapMetaManager.Instance.ChaptersCount - 1;
        List<Island> islands = new List<Island>();
        _mapParent = GameObject.Find("IslandsContainer");
        MapObjectPull.Parent = _mapParent.transform;
		for (int i = 0; i < count; i++)
        {
            islands.Add(Instantiate("Prefabs/Map/Island_" + (i + 1), _mapParent.transform).GetComponent<Island>());
            // Each island sits on top of the previous one. Heights of 10 and 12 give y positions
            // 0, 10 and 22.
            islands[i].Position = new Vector3(0, i==0 ? 0 : islands[i-1].Position.y + islands[i-1].Height);
        }
        _mapParent.SetActive(false);
        
        _mapScroller = new MapScroller(Object.FindObjectOfType<MapCamera>().GetComponent<Camera>(), Object.FindObjectOfType<UICamera>().GetComponent<Camera>(), islands, Labels["CommingSoonLabel"].transform.parent);
        
		GameObject panel = Body.transform.Find("Panel").gameObject;
		_tween = panel.GetComponent<TweenPosition>();
		_tween.to = panel.transform.localPosition;
		panel.transform.localPosition = _tween.from = ConstantsForResolution.MixingStartPosition[GUIResolution.ResolutionIndex];
    }
    
    Transform Instantiate(string prefab, Transform parent)
    {
        // Setting transform.parent keeps the new object's world position; the parent set here is
        // never reset.
        Transform tmp = (UnityEngine.Object.Instantiate(Resources.Load(prefab)) as GameObject).transform;
        tmp.parent = parent;
        return tmp;
    }

	protected override void Translate(IEvent @event = null)
	{
		Labels["CommingSoonLabel"].text = Translator.Translate("mapCommingSoon");
        base.Translate(@event);
    }

	public override void Show()
	{
        base.Show();
        _mapParent.SetActive(true);
        
		Labels["AmountMoney"].text = GameDbController.Instance.GetMoney().ToString();
        Labels["AmountStars"].text = GameDbController.Instance.GetTotalStars().ToString();
		// The offer button is visible only while the offer is shown and not timed out. A
		// BuyOfferEvent hides it.
		Buttons["Offer"].gameObject.SetActive(AppModel.StartOffer.IsOfferShow && !AppModel.StartOffer.IsTimeOff);
		GUISoundManager.PlayOpenWindowEffect();
        MoneyService.UpdateMoneyAction += UpdateMoneyLabel;
        // Scroller updates run only between Show and Hide.
        Manager.OnUpdateEvent += _mapScroller.Update;
		_mapScroller.Show();
		
		EventsBus.AddEventListener(typeof(BuyOfferEvent), OnBuyOffer);
        Statistic.FirstTimeWindowOpened("WindowChaptersSelect");
    }

	private void OnBuyOffer(IEvent e)
	{
		Buttons["Offer"].gameObject.SetActive(false);
	}

	protected override void OnClick()
	{
        string name = UIButton.current.name;
		if (name == "Back")
		{
			// Back falls back to WindowMain when there is no previous window to open.
			if (!Manager.OpenPrevious())
			{
				Manager.OpenWindow<WindowMain>();
			}
		}
		else if (name == "Shop")
		{
            Manager.ShowWidget<PopupShop>();
		}
		else if (name == "Money")
        {
            Manager.ShowWidget<PopupMoney>();
        }
		else if (name == "Mail")
        {
            Manager.ShowWidget<PopupMail>();
        }
		else if (name == "Offer")
		{
            Manager.ShowWidget<PopupOffer>();
        }
    }

	public override void Hide()
	{
        Manager.OnUpdateEvent -= _mapScroller.Update;
        EventsBus.RemoveEventListener(OnBuyOffer);
		base.Hide();
	}

	protected override void Close()
	{
        // The tween is reset so the panel starts again from its start position on the next open.
        _tween.ResetToBeginning();
        _mapParent.SetActive(false);
        MoneyService.UpdateMoneyAction -= UpdateMoneyLabel;
        base.Close();
    }

    public override void Destroy()
    {
        // MapObjectPull.Parent is cleared so it no longer refers to this window's container.
        MapObjectPull.Parent = null;
        Manager.OnUpdateEvent -= _mapScroller.Update;
        MoneyService.UpdateMoneyAction -= UpdateMoneyLabel;
        EventsBus.RemoveEventListener(OnBuyOffer);
        base.Destroy();
    }

    private void UpdateMoneyLabel()
	{
		Labels["AmountMoney"].text =  GameDbController.Instance.GetMoney().ToString();
	}
	
	public override void OnBackAction()
	{
		base.OnBackAction();
		Manager.OpenWindow<WindowMain>();
	}
}
