using System;
using UnityEngine;


public class LifesUpdater : MonoBehaviour {

    /// <summary>
    /// Shows the countdown to the next restored life, or the translated "maximumOfLives" text when
    /// lives are full or infinite.
    /// </summary>
    [SerializeField] private UILabel _time;
    [SerializeField] private UILabel _value;

    private TimeSpan _timeToRestore;
    private DateTime _lastRestoreTime;
    private UIButton _button;
    /// <summary>
    /// Cached copy of PlayerLifes.Lifes, refreshed only in UpdateLifes.
    /// </summary>
    private int     _lifes;

    #region MONO

    private void Awake() {
        _button = GetComponent<UIButton>();
    }

    private void Update() {
        // At full or infinite lives the countdown stops, leaving the text set by UpdateButtons or
        // Translate.
        if(_lifes == PlayerLifes.LifesMax || PlayerLifes.IsLifesInfinite) {
            return;
        }

        // Remaining time is the restore interval minus the time since the last restore, and goes
        // negative once overdue.
        _timeToRestore = PlayerLifes.OneLifeRestoreTime - (DateTime.Now - _lastRestoreTime);
        // Minutes and seconds are zero-padded and hours are dropped, so 4 minutes 7 seconds shows
        // "04:07".
        _time.text     = (_timeToRestore.Minutes > 9 ? _timeToRestore.Minutes.ToString() : "0" + _timeToRestore.Minutes)
                       + ":"
                       + (_timeToRestore.Seconds > 9 ? _timeToRestore.Seconds.ToString() : "0" + _timeToRestore.Seconds);

        if(_timeToRestore.TotalSeconds > 0) {
            return;
        }

        // Passes the number of whole intervals elapsed: with a 5-minute interval and 11 minutes
        // elapsed, (int)(660 / 300) = 2.
        PlayerLifes.RestoreLifes((int) ((DateTime.Now - _lastRestoreTime).TotalSeconds / PlayerLifes.OneLifeRestoreTime.TotalSeconds));
    }

    private void OnClick() {
        if(PlayerLifes.Lifes < PlayerLifes.LifesMax) {
            WindowManager.Instance.ShowWidget<PopupLifes>();
            return;
        }

        // At full lives, the bonus popup opens only if the shop flag allows it and lives are not
        // infinite.
        if(GameplaySettingsProvider.Instnace.Metadata.Gameplay.ShopBonusLifesAvalilable && !PlayerLifes.IsLifesInfinite) {
            WindowManager.Instance.ShowWidget<PopupBonusLifes>();
        }
    }

    private void OnEnable() {
        // Syncs the cached state first, because updates raised while disabled were not received.
        UpdateLifes();

        PlayerLifes.UpdateLifesAction += UpdateLifes;
        EventsBus.AddEventListener(typeof(LanguageChangeEvent), Translate);
    }

    private void OnDisable() {
        PlayerLifes.UpdateLifesAction -= UpdateLifes;
        EventsBus.RemoveEventListener(Translate);
    }

    #endregion



    private void UpdateLifes() {
        _lifes            = PlayerLifes.Lifes;
        _lastRestoreTime = PlayerLifes.LastLifesUpdateTime;
        UpdateButtons();
    }

    private void UpdateButtons() {
        var isInfinityLifes = PlayerLifes.IsLifesInfinite;
        var isLifesMax = (_lifes == PlayerLifes.LifesMax) || isInfinityLifes;
        _value.text = isInfinityLifes ? "∞" : _lifes.ToString();
        _button.isEnabled = !isInfinityLifes;
        if(isLifesMax) {
            _time.text = Translator.Translate("maximumOfLives");
        }
    }

    /// <summary>
    /// The optional parameter lets this method serve as the event listener and also be called
    /// without an event.
    /// </summary>
    private void Translate(IEvent _ = null) {
        if(_lifes == PlayerLifes.LifesMax || PlayerLifes.IsLifesInfinite) {
            _time.text = Translator.Translate("maximumOfLives");
        }
    }

}
