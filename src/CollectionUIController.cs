/*
 * Drives one collection page. The page reads its metadata by the serialized collection ID, keeps
 * its child item views in sync, and runs the optional build button. Each item's usable count is
 * its owned amount minus the number of builds already made. The button is hidden once builds reach
 * the metadata's GrabTimes. Otherwise it is interactable only when every item has a usable count
 * above zero. Pressing it records one build, which lowers every item's usable count by one,
 * refreshes the item views and the button, and hands the build awards to the awards dialog.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class CollectionUIController : MonoBehaviour
{
    private CollectionUIItem[] _collectionItems;
    private UnityEngine.UI.Button _collectButton;
    private UnityEngine.UI.Image _collectButtonIcon;
    private UnityEngine.UI.Text _collectButtonText;
    private UnityEngine.UI.Text _collectBuildsCountText;

    /// <summary>
    /// Looked up in Awake through the CollectionsProvider dictionary indexer, so the serialized ID
    /// must exist in the metadata.
    /// </summary>
    private CollectionsMetadata.CollectionsMeta _meta;

    private const string SpritesAwardsPath = "Sprites/Awards/";
    [SerializeField] private string _collectionID;

    /// <summary>
    /// ID of collection. The same as collection icon name
    /// </summary>
    public string CollectionId
    {
        get { return _collectionID; }
    }

    void Awake()
    {
        _collectionItems = GetComponentsInChildren<CollectionUIItem>();
        // A child named "BuildesCount" with a Text is required; UpdateBuildsCount uses the text
        // without a null check.
        var collectBuildsCountTransform = transform.Find("BuildesCount");
        _collectBuildsCountText = collectBuildsCountTransform.GetComponent<UnityEngine.UI.Text>(); 
        _collectButton = GetComponentInChildren<UnityEngine.UI.Button>(); 

        _meta = CollectionsProvider.Meta.Collections[_collectionID];

        // The build button is optional; when it is absent, only the build counter and the item
        // views are maintained.
        if (_collectButton)
        {
            _collectButton.onClick.AddListener(BuildCollection);
            var collectButtonIconTransform = _collectButton.transform.Find("Icon");
            if (collectButtonIconTransform)
            {
                _collectButtonIcon = collectButtonIconTransform.GetComponent<UnityEngine.UI.Image>();
            }
            _collectButtonText = _collectButton.GetComponentInChildren<UnityEngine.UI.Text>();

            if (_collectButtonIcon)
            {
                // The icon sprite is loaded from Resources under Sprites/Awards/ using the build's
                // icon sprite name from the metadata.
                _collectButtonIcon.sprite = Resources.Load<Sprite>(SpritesAwardsPath + _meta.Build.IconSpriteName);
            }
        }
    }

    void OnEnable()
    {
        UpdateCollectButtonStatus();
        UpdateBuildsCount();
    }

    private void UpdateCollectButtonStatus()
    {
        if (!_collectButton)
        {
            return;
        }

        int itemsToCollect = GameDbController.Instance.GetCollectionBuildsCount(_collectionID);
        
        // Example: with GrabTimes 3 and 3 builds made, the button is hidden for good, because this
        // return comes before any other update.
        if (_meta.Build.GrabTimes <= itemsToCollect)
        {
            _collectButton.gameObject.SetActive(false);
            return;
        }

        bool allCollectionComponentsGained = AllCollectionComponentsGained();
        _collectButton.interactable = allCollectionComponentsGained;

        if (_collectButtonIcon)
        {
            // Icon and label are tinted with the button's own disabledColor so they fade together
            // with the button background.
            _collectButtonIcon.color = allCollectionComponentsGained ? Color.white : _collectButton.colors.disabledColor;
        }

        if (_collectButtonText)
        {
            _collectButtonText.color = allCollectionComponentsGained ? Color.white : _collectButton.colors.disabledColor;
        }
    }

    void UpdateBuildsCount()
    {
        int itemsToCollect = GameDbController.Instance.GetCollectionBuildsCount(_collectionID);
        // Example: with 2 builds the label reads "x2"; with 0 builds the label is hidden and its
        // text is left unchanged.
        _collectBuildsCountText.gameObject.SetActive(itemsToCollect > 0);
        if (itemsToCollect > 0)
        {
            _collectBuildsCountText.text = "x" + itemsToCollect;
        }
    }
    
    private void UpdateCollection()
    {
        // Items are refreshed first so the button state below reads counts that already include
        // the new build.
        foreach (var collectionItem in _collectionItems)
        {
            collectionItem.UpdateItemStatus();    
        }

        UpdateCollectButtonStatus();
        UpdateBuildsCount();
    }
    
    /// <summary>
    /// Check if player has all collection components for current collection
    /// </summary>
    public bool AllCollectionComponentsGained()
    {
        // A usable count of zero or less on any item blocks the build; a page with no item views
        // counts as complete.
        foreach (var collectionItem in _collectionItems)
        {
            if (collectionItem.ItemsCount <= 0)
            {
                return false;
            }
        }

        return true;
    }

    public void OnCollectionFocused()
    {
        foreach (var collectionItem in _collectionItems)
        {
            collectionItem.OnCollectionFocused();
        }
    }

    public bool HasUnshowedCollectionItems()
    {
        foreach (var collectionItem in _collectionItems)
        {
            if (collectionItem.AnimationRequired)
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Builds full collection from exising cards and unlock collection awards
    /// </summary>
    public void BuildCollection()
    {
        // Re-checked here because the method is public, and it is also reached from the button
        // listener.
        if (!AllCollectionComponentsGained())
        {
            return;
        }
        
        // Adding a build lowers every item's usable count by one, since ItemsCount subtracts the
        // build count.
        GameDbController.Instance.AddCollectionBuildsCount(_collectionID, 1);

        UpdateCollection();

        List<AwardMeta> buildAwards = new List<AwardMeta>();
        foreach (var award in _meta.Build.Awards)
        {
            // Each metadata award pair becomes an AwardMeta with its third argument false, and all
            // of them are passed to the dialog together.
            buildAwards.Add(new AwardMeta(award.Key, award.Value, false));
        }
        AwardsService.ApplyAwardsWithDialog(buildAwards, false, "awardsPopupName", null);
    }
}
