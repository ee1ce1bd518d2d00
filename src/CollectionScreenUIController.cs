/*
 * Shows a horizontally paged collections popup in which each page is a CollectionUIController
 * found among the children. When the popup is enabled, a flag defers the work to the next Update.
 * That Update moves the scroll snap to the first page that still has items waiting to animate,
 * then tells the current page it has focus. From then on, each page change reported by the scroll
 * snap forwards the focus call to the matching page.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class CollectionScreenUIController : BaseMatch3Popup
{
    private CollectionUIController[] _collectionUiControllers;
    /// <summary>
    /// The scroll snap must be on the same GameObject as this component, because Awake gets it with
    /// GetComponent and subscribes straight away.
    /// </summary>
    private HorizontalScrollSnap _scollSnap;
    private bool _focusPageRequired;

    void Awake()
    {
        _scollSnap = GetComponent<HorizontalScrollSnap>();
        _scollSnap.OnSelectionPageChangedEvent.AddListener(OnSelectedPageIndexChanged);

        _collectionUiControllers = GetComponentsInChildren<CollectionUIController>();
    }

    void OnEnable()
    {
        // Focus runs in Update, not here: by the first Update every enabled child has run its own
        // OnEnable and set its AnimationRequired state.
        _focusPageRequired = true;
    }

    void Update()
    {
        if (_focusPageRequired)
        {
            _scollSnap.JumpOnEnable = true;
            SelectPageWithUnshowedCollectionItems();
            // Called directly so the page shown on opening gets its focus call too, not only pages
            // reached later by scrolling.
            OnSelectedPageIndexChanged(_scollSnap.CurrentPage);
            _focusPageRequired = false;
        }
    }
    
    void SelectPageWithUnshowedCollectionItems()
    {
        // Pages are checked in child order, so the lowest-index page with pending items wins; if
        // none has any, the page is left where it is.
        for (int i = 0; i < _collectionUiControllers.Length; i++)
        {
            if (_collectionUiControllers[i].HasUnshowedCollectionItems())
            {
                _scollSnap.GoToScreen(i);
                return;
            }
        }
    }

    private void OnSelectedPageIndexChanged(int pageIndex)
    {
        // Ignores indices outside the page array, such as -1 or an index past the last child page.
        if (pageIndex >= 0 && pageIndex < _collectionUiControllers.Length)
        {
            _collectionUiControllers[pageIndex].OnCollectionFocused();    
        }
    }
}
