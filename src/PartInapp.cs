/*
 * Base booster slot. Init shows the owned count, which is the inventory plus any tutorial units,
 * or a buy button when there are none, and enables the toggle only when the booster is owned. The
 * slot refreshes on inventory changes for its Id, and a popup purchase of its Id replays OnClick
 * on the same object. Buy reads that toggle state to send clicks on unowned boosters to the
 * purchase popup.
 */
using UnityEngine;

public class PartInapp : AdvancedBehaviour 
{
	[SerializeField]
	protected UILabel _labelCount;
	[SerializeField]
	private GameObject _spriteCount;
	[SerializeField]
	private GameObject _button;
	[SerializeField]
	private GameObject _icoButton;
	[SerializeField]
	protected UISprite _ico;

	protected UIToggle _toggle;
	protected UIButton _btn;
	protected int _count;

	/// <summary>
	/// -1 means no tutorial units; 0 or more is added to the shown count and counts as owned.
	/// </summary>
	[HideInInspector] public int TutorCount = -1;

	public string Id { get; protected set; }
	public bool IsActive { get { return _toggle != null && _toggle.value; } }


	private void Awake()
	{
		_toggle = GetComponent<UIToggle>();
		_btn = GetComponent<UIButton>();
	}

	private void OnEnable()
	{
		GameDbController.Instance.UpdateInventoryAction += UpdateItem;
		PopupBooster.BuyAction += Activation;
	}

	private void OnDisable()
	{
		GameDbController.Instance.UpdateInventoryAction -= UpdateItem;
		PopupBooster.BuyAction -= Activation;
	}

	protected virtual void Init(int index)
	{
		_count = GameDbController.Instance.CountInInventory(Id);
		if (TutorCount > -1)
		{
			_count += TutorCount;
		}
		bool hasBooster = _count > 0 || TutorCount > -1;
		_spriteCount.SetActive(hasBooster);
		if (hasBooster)
		{
			_labelCount.text = _count.ToString();
		}
		_button.SetActive(!hasBooster);
		_icoButton.SetActive(!hasBooster);
		_toggle.enabled = hasBooster;
	}

	protected void DisableView()
	{
		_labelCount.text = "";
		_spriteCount.SetActive(false);
		_button.SetActive(false);
		_icoButton.SetActive(false);
	}

	public void UpdateItem(string id)
	{
		if (id != Id)
		{
			return;
		}
		Init(int.Parse(name));
	}

	private void Activation(string id)
	{
		if (Id != id)
		{
			return;
		}
		// SendMessage reaches every OnClick on this object, such as the one in PartBooster.
		SendMessage("OnClick");
	}

	protected bool Buy()
	{
		if (!_toggle.enabled)
		{
			PopupBooster.InappType = Id;
			return true;
		}
		return false;
	}
}
