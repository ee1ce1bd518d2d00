/*
 * Fills one ranked row with its place, first name, score and a photo loaded through a callback,
 * plus a send-hearts icon. The icon shows only when mail data exists and the row's user has an Id,
 * is not the local user and hasn't been presented a life yet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PartRecord : PartIcon {
    [SerializeField] UILabel _place;
    [SerializeField] UILabel _name;
    [SerializeField] UILabel _score;
    [SerializeField] GameObject _sendHeartsIcon;

    SocialUserInfo _userInfo;
    bool _sendLifeAvailable;
    int _index;

    public void Init(KeyValuePair<LevelInfo, SocialUserInfo> info, int index) {
        _sendLifeAvailable = MailService.ActualMail != null
            && !string.IsNullOrEmpty(info.Value.Id)
            && info.Value.Id != SocialNetwork.Get.UserId
            && !MailService.ActualMail.LifePresented.Contains(info.Value.Id);

        _index = index;

        // Index is zero-based, so index 0 shows place 1.
        _place.text = (_index + 1).ToString();
        _userInfo = info.Value;

        _sendHeartsIcon.SetActive(_sendLifeAvailable);

        _name.text = info.Value.FirstName;
        _score.text = info.Key.Score.ToString();

        // Clears the old picture first, so it doesn't stay shown when there is no photo or while
        // the new one loads.
        SetIcon(null);
        if (!string.IsNullOrEmpty(info.Value.GetActualPhoto)) {
            ImageCashService.GetTexture(info.Value.GetActualPhoto, SetIcon);
        }
    }

    public void SetActive(bool isActive) {
        gameObject.SetActive(isActive);
    }

    void OnClick() {
        if (_sendLifeAvailable) {
            // The first click clears both the flag and the icon, so later clicks do nothing.
            _sendLifeAvailable = false;
            _sendHeartsIcon.SetActive(false);
        }
    }
}
