/*
 * Claims the daily bonus for a given day index through the signed request pipeline of
 * BaseRemoteRequest. The overrides select the Game controller's getDailyBonus endpoint, and
 * MakeRequest adds the index as "dailyBonus". OnComplete reports the first parsed award or calls
 * the error callback.
 */
using System;
using UnityEngine;

public class GetDailyBonusRequest : BaseRemoteRequest
{
    protected override string ServerUrl
    {
        get { return RemoteSettings.GetDailyBonusRequestsURL; }
    }

    protected override string Controller
    {
        get { return RemoteSettings.GameControllerName; }
    }

    protected override string Method
    {
        get { return RemoteSettings.GetDailyBonusMethodName; }
    }

    private readonly int _bonusDayIndex;
    private Action<AwardMeta> _onSuccess;
    private Action _onError;

    public GetDailyBonusRequest(int bonusDayIndex, Action<AwardMeta> onSuccess, Action onError)
    {
        _bonusDayIndex = bonusDayIndex;
        _onSuccess = onSuccess;
        _onError = onError;
    }

    protected override void MakeRequest(RequestParams form)
    {
        PostRequestBuilder.AddParamToForm(form, "dailyBonus", _bonusDayIndex);
    }

    protected override void OnComplete(string result)
    {
        var decoded = JsonUtils.ForceGetHashtable(JSON.JsonDecode(result));
        // When decoding yields no table, the error callback runs and nothing else is read.
        if (decoded == null)
        {
            if (_onError != null)
                _onError();
            return;
        }

        // With a default of 0, a missing "success" counts as failure. Only exactly 1 succeeds, so
        // a value of 2 takes the error branch.
        if (JsonUtils.TryParseInt(decoded, "success", 0) == 1)
        {
            var awards = AwardMeta.ParseFromJson(JsonUtils.ForceGetHashtable(decoded["award"]));
            // Only the first award is handed on. An empty award list is reported as an error, not
            // as success with nothing.
            if (awards.Count > 0)
            {
                if (_onSuccess != null)
                    _onSuccess(awards[0]);
            }
            else
            {
                if (_onError != null)
                    _onError();
            }
        }
        else
        {
            if (_onError != null)
                _onError();
        }
    }
}
