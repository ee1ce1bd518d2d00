/*
 * Runs the main screen: the chest button, the daily-chest countdown, the badge of new collection
 * items, and the play, settings and collections buttons. The chest has three states, chosen
 * through ChestService: daily chest ready, chest ready for stars, or locked with a countdown that
 * Update ticks until the next daily open time. Opening a chest shows its awards in a dialog, adds
 * each dropped collection item to the stored collection, and animates a sprite for each drop. Each
 * button does nothing while the options, money or lives popup is showing. After a progress
 * restore, the chest is set up again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainScreenUIController : BaseMatch3Popup
{
    private const string SpritesCollectionsPath = "Sprites/Collections/";
    /// <summary>
    /// Target size in pixels for the longer side of a dropped item sprite, and also the height the
    /// drop first rises to.
    /// </summary>
    private const float CollectionDropItemSpriteSize = 200f;

    public Image ClosedBox;
    public Image OpenedBox;
    public RectTransform DropCollectionsPoint;
    public Text ChestStarsCount;
    public Text ChestDailyTimer;
    public Animation ChestSwitchTargetAnimation;
    public Text NewCollectionItemsCount;
    public GameObject CollectionDropItemPrefab;

    private const float TweenTime = 0.75f;
    /// <summary>
    /// Horizontal landing offsets for the first four drops in one chest; later drops get a random
    /// offset.
    /// </summary>
    private static float[] DropXPositions = new[] {300f, -150f, 120f, 0f};
    private bool _timerStarted = false;
    private DateTime _nextDailyChestOpenTime;
    
    void OnEnable()
    {
        // Subscribed only while the screen is enabled, and removed in OnDisable, so a restore
        // refreshes the chest only on a live screen.
        SyncGameDynamoDBService.Instance.OnRestored += OnGameProgressRestored;
    }

    void OnDisable()
    {
        SyncGameDynamoDBService.Instance.OnRestored -= OnGameProgressRestored;
    }
    

    public override void OnTop()
    {
        base.OnTop();
        SetupChest();
        SetUnshowedCollectionsText();
    }

    private void OnGameProgressRestored()
    {
        SetupChest();
    }

    void SetupChest()
    {
        ClosedBox.gameObject.SetActive(true);
        OpenedBox.gameObject.SetActive(false);
        
        var chestValues = ChestService.GetCurrentChestStars();
        // Example: 7 stars out of 10 needed shows "7/10"; the key is the current count and the
        // value the target.
        ChestStarsCount.text = chestValues.Key + "/" + chestValues.Value;

        _nextDailyChestOpenTime = ChestService.OpenNextDailyChestTime;
        SetupChestTargets();
    }

    private void SetupChestTargets()
    {
        var chestAnimation = ClosedBox.GetComponent<Animation>();
        var chestButton = ClosedBox.GetComponent<Button>();

        _timerStarted = false;
        // The daily chest takes priority over the star chest; in both ready states the chest
        // animation plays and the button is enabled.
        if (ChestService.CanOpenDailyChest)
        {
            ChestSwitchTargetAnimation.Stop();
            chestAnimation.Play();
            ChestDailyTimer.color = new Color(1, 1, 1, 1);
            ChestStarsCount.color = new Color(1, 1, 1, 0);
            // The star icon is a child Image of the star count text, and it is faded together with
            // the text.
            ChestStarsCount.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0);

            ChestDailyTimer.text = Translator.Translate("daily_chest_available");
            chestButton.enabled = true;
        }
        else if(ChestService.CanOpenChestForStars)
        {
            ChestSwitchTargetAnimation.Stop();
            chestAnimation.Play();
            ChestDailyTimer.color = new Color(1, 1, 1, 0);
            ChestStarsCount.color = new Color(1, 1, 1, 1);
            ChestStarsCount.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 1);
            chestButton.enabled = true;
        }
        else
        {
            ChestSwitchTargetAnimation.Play();
            chestAnimation.Stop();
            // Only the locked state starts the countdown, which Update runs until the next daily
            // open time passes.
            _timerStarted = true;
            chestButton.enabled = false;
        }
    }

    void Update()
    {
        if (_timerStarted)
        {
            DateTime now= DateTime.Now;
            // Once the open time has passed, the state is rechosen; if ChestService still reports
            // it locked, the countdown restarts against the stored time.
            if (now > _nextDailyChestOpenTime)
            {
                SetupChestTargets();
                return;
            }

            TimeSpan span = _nextDailyChestOpenTime - now;
            // Only the Hours, Minutes and Seconds parts of the span are formatted, as two digits
            // each: for example 3:05:09 left shows "03:05:09".
            ChestDailyTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
        }
    }

    public void OpenChest()
    {
        if (IsButtonsDisabled())
        {
            return;
        }

        var chestAward = ChestService.OpenChest();
        // A null result leaves the closed box and every text unchanged.
        if (chestAward == null)
        {
            return;
        }

        ClosedBox.gameObject.SetActive(false);
        OpenedBox.gameObject.SetActive(true);
        if (chestAward.Awards.Count > 0)
        {
            AwardsService.ApplyAwardsWithDialog(chestAward.Awards, false, "awardsPopupName", null);
        }

        if (chestAward.CollectionItems.Count > 0)
        {
            DropCollectionItemsAround(chestAward.CollectionItems);
        }

        // Runs after the drops have been added to the collection, so the badge includes them.
        SetUnshowedCollectionsText();
    }

    void DropCollectionItemsAround(List<string> collectionItems)
    {
        SetUnshowedCollectionsText();
        
        for (var i = 0; i < collectionItems.Count; i++)
        {
            var collectionItemId = collectionItems[i];
            // Each item is stored with amount 1 and false as its third argument before its sprite
            // is animated.
            GameDbController.Instance.AddToCollection(collectionItemId, 1, false);
            DropCollectionItemAround(collectionItemId, i);
        }
    }
    
    void SetUnshowedCollectionsText()
    {
        var unshowedCollectionItemsCount = GameDbController.Instance.UnshowedCollectionItemsCount();
        NewCollectionItemsCount.gameObject.SetActive(unshowedCollectionItemsCount > 0);
        // Example: 3 unshown items show the badge "+3"; with 0 the badge is hidden.
        NewCollectionItemsCount.text = "+" + unshowedCollectionItemsCount;
    }

    void DropCollectionItemAround(string collectionItemId, int dropIndex = 0)
    {
        var itemMeta = CollectionsProvider.Meta.FindCollectionItem(collectionItemId);
        if (itemMeta == null)
        {
            Debug.LogError("Collection item " + collectionItemId + " not found!");
            return;
        }

        var dropItem = Instantiate(CollectionDropItemPrefab);

        RectTransform dropItemTransform = dropItem.GetComponent<RectTransform>();
        // The drop is parented under DropCollectionsPoint and then reset to the local origin, so
        // every drop starts from that point.
        dropItemTransform.parent = DropCollectionsPoint;

        Image dropItemImage = dropItem.GetComponent<Image>();
        var sprite = Resources.Load<Sprite>(SpritesCollectionsPath + itemMeta.DropSpriteName);

        dropItemImage.sprite = sprite;
        dropItemImage.SetNativeSize();
        var spriteRect = dropItemImage.sprite.rect;

        // Example: a 400x250 sprite gives 200/400 = 0.5, so its native size becomes 200x125 and
        // the longer side equals 200.
        var relativeCoefficientScale = CollectionDropItemSpriteSize / Mathf.Max(spriteRect.width, spriteRect.height);
        dropItemTransform.sizeDelta *= relativeCoefficientScale;

        dropItemTransform.localPosition = Vector3.zero;
        dropItemTransform.localEulerAngles = Vector3.zero;

        dropItemTransform.localScale = Vector3.one;

        Sequence sq = DOTween.Sequence();
        // Vertical path: rise to 200 in 35% of 0.75 s (about 0.26 s), then fall to -300 in the
        // remaining 65% (about 0.49 s).
        sq.Append(dropItemTransform.DOLocalMoveY(CollectionDropItemSpriteSize, TweenTime * 0.35f));
        sq.Append(dropItemTransform.DOLocalMoveY(-300, TweenTime * 0.65f));

        // Drop indices 0 to 3 use 300, -150, 120 and 0; from index 4 on, an integer from -150 up
        // to but not including 300 is used.
        float xPosition = dropIndex < DropXPositions.Length ? DropXPositions[dropIndex] : UnityEngine.Random.Range(-150, 300);
        // Inserted at time 0 so the horizontal move runs alongside both vertical steps for the
        // full 0.75 s.
        sq.Insert(0, dropItemTransform.DOLocalMoveX(xPosition, TweenTime));
    }

    public void OnPlayButtonPressed()
    {
        if (IsButtonsDisabled())
        {
            return;
        }

        // Lives are checked first; with none left the lives popup opens, and the level check is
        // skipped.
        if (PlayerLifes.Lifes == 0)
        {
            WindowManager.Instance.ShowWidget<PopupLifes>();
            return;
        }

        if (!LevelDataLoader.IsHaveLevel(GameDbController.Instance.GetLastUnlockedLevelIndex(), false))
        {
            PopupMessage.MessageKey = "gui_message_box_message_no_more_levels";
            WindowManager.Instance.ShowWidget<PopupMessage>();
            return;
        }

        // Level and chapter are written to GameplaySettings before the targets popup opens, so
        // that popup has them set when shown.
        GameplaySettings.Level = GameDbController.Instance.GetLastUnlockedLevelIndex();
        GameplaySettings.Chapter = GameMapMetaManager.Instance.GetChapterForLevel(GameplaySettings.Level);

        WindowManager.Instance.ShowWidget<PopupTargets>();
    }

    public void OnSettingsButtonPressed()
    {
        if (IsButtonsDisabled())
        {
            return;
        }

        WindowManager.Instance.ShowWidget<PopupOptions>();
    }

    private bool IsButtonsDisabled()
    {
        return WindowManager.Instance.IsWidgedShowed<PopupOptions>() ||
               WindowManager.Instance.IsWidgedShowed<PopupMoney>() ||
               WindowManager.Instance.IsWidgedShowed<PopupLifes>();
    }
    
    public void OnCollectionsButtonPressed()
    {
        if (IsButtonsDisabled())
        {
            return;
        }

        BaseNavigationConroller.Instance.ShowPopup<CollectionScreenUIController>();
    }
}
