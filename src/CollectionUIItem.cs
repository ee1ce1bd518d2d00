/*
 * Shows one collectible slot inside a collection page. On enable, and when the page calls it, the
 * slot recomputes its visuals from the stored item record and the collection's build count. It
 * then flags itself for a one-time animation when it has usable copies that the record does not
 * yet mark as shown. When the page gains focus, the slot plays that animation and writes back to
 * the record through GameDbController.
 */
using UnityEngine;

public class CollectionUIItem : MonoBehaviour
{
    private UnityEngine.UI.Image _itemShadow;
    private GameObject _itemActive;
    private UnityEngine.UI.Text _amount;
    /// <summary>
    /// Set only by UpdateItemStatus and cleared by OnCollectionFocused, so the animation plays at
    /// most once until the next status update.
    /// </summary>
    private bool _animationRequired;

    /// <summary>
    /// Alpha used to dim an item that was owned but has been spent on builds.
    /// </summary>
    private const float GainedZeroAlpha = 0.4f;

    [SerializeField] private string _collectionItemID;
    private string _collectionId;

    void Awake()
    {
        var itemActive = transform.Find("ItemActive");
        _itemActive = itemActive.gameObject;

        var amountTransform = _itemActive.transform.Find("Amount");

        _itemShadow = GetComponent<UnityEngine.UI.Image>();
        if (amountTransform)
        {
            _amount = amountTransform.GetComponent<UnityEngine.UI.Text>();
        }
    }

    public string CollectionId
    {
        get
        {
            // Resolved lazily from the parent page and cached; a null result triggers another
            // parent lookup on the next read.
            if (_collectionId == null)
            {
                _collectionId = GetComponentInParent<CollectionUIController>().CollectionId;
            }

            return _collectionId;
        }
    }

    private CollectionItemInfo ItemInfo
    {
        get
        {
            return GameDbController.Instance.GetCollectionItem(_collectionItemID);
        }
    }
    
    public int ItemsCount
    {
        get
        {
            // Example: 3 copies owned and 1 build made gives 2 usable copies; the value goes
            // negative when builds exceed copies owned.
            return ItemInfo.Amount - GameDbController.Instance.GetCollectionBuildsCount(CollectionId);
        }
    }

    void OnEnable()
    {
        UpdateItemStatus();
    }

    public bool AnimationRequired
    {
        get { return _animationRequired; }
    }

    public void OnCollectionFocused()
    {
        if (!_animationRequired)
        {
            return;
        }

        // A single usable copy animates the item image itself; a larger count animates the "xN"
        // label instead, when that label exists.
        if (ItemsCount == 1)
        {
            _itemActive.GetComponent<Animation>().Play();    
        } else if (_amount)
        {
            _amount.GetComponent<Animation>().Play();
        }

        GameDbController.Instance.AddToCollection(_collectionItemID, 0, true);
        _animationRequired = false;
    }
    
    public void UpdateItemStatus()
    {
        int itemsCount = ItemsCount;

        var collectionItem = ItemInfo; 
        
        // Any copy ever owned shows the item image, even when builds have used all of them up.
        _itemActive.SetActive(collectionItem.Amount > 0);

        // Dimming and removing the shadow apply only when the collection's build metadata has
        // LooseItems set and no usable copies remain.
        if (collectionItem.Amount > 0 && itemsCount <= 0 && CollectionsProvider.Meta.Collections[CollectionId].Build.LooseItems)
        { 
            _itemActive.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, GainedZeroAlpha);
            _itemShadow.enabled = false;
        }
        else
        {
            _itemActive.GetComponent<UnityEngine.UI.Image>().color = Color.white;
            _itemShadow.enabled = true;
        }

        if (_amount)
        {
            // The count label appears only for 2 or more usable copies, for example "x2"; a single
            // copy shows the image alone.
            _amount.gameObject.SetActive(itemsCount > 1);
            if (itemsCount > 1)
            {
                _amount.text = "x" + itemsCount;
            }
        }

        _animationRequired = itemsCount > 0 && !collectionItem.CollectShowed;
    }

    public void SetActive(bool status, bool withAnimation = false)
    {
        _itemActive.SetActive(status);
        if (withAnimation)
        {
            GetComponent<Animation>().Play();
        }
    }
}
