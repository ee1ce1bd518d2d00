/*
 * Counts down the start offer's remaining time each frame from its first-open time, then shows an
 * expiry text and stops updating.
 */
using System;
using UnityEngine;

public class PartOfferTimer : MonoBehaviour
{
	private DateTime _firstOpenTime;
	private UILabel _label;

	private void Awake()
	{
		_firstOpenTime = AppModel.StartOffer.FirstOpenTime;
		_label = GetComponent<UILabel>();
	}
	
	private void Update()
	{
		TimeSpan time = StartOfferABTest.OfferTime - (DateTime.Now- _firstOpenTime);
		if(time.TotalMilliseconds>0)
		{
			// For example, 1 day, 3 h, 5 min and 7 s shows as 1, the day word, then 3:05:07; zero
			// days and hours are dropped, giving 05:07.
			_label.text = (time.Days>0? time.Days +" "+Translator.Translate("offerDay")+" ":"") +
			              (time.Hours>0? time.Hours+":":"") +
			              (time.Minutes < 10 ? "0" : "") + time.Minutes +
			              ":" + (time.Seconds < 10 ? "0" : "") + time.Seconds;

		}
		else
		{
			_label.text = Translator.Translate("offerTimeOff");
			enabled = false;
		}
	}
}
