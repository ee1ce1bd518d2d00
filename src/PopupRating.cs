/*
 * Asks the player to rate the game and records the answer to statistics with the A/B test data.
 * When closed inside the game scene, it hands over to the level targets popup.
 */
using UnityEngine;

public class PopupRating : BasePopup
{
    protected override void Translate(IEvent @event = null)
    {
        Labels["Message"].text = Translator.Translate("ratingMessage");
        Labels["Yes"].text = Translator.Translate("ratingBtnYes");
        Labels["No"].text = Translator.Translate("ratingBtnNo");
    }

    protected override void Close()
    {
        base.Close();
        // Only in the game scene does the targets popup follow; elsewhere closing just closes.
        if (Application.loadedLevelName == GUIStarter.GameSceneName)
        {
            Manager.ShowWidget<PopupTargets>();
        }
    }

    protected override void OnClick()
    {
        switch (UIButton.current.name)
        {
            case "Yes":
                RateTheGame();
                Manager.HideWidget<PopupRating>();
                break;
            
            case "No":
                // The statistics are sent the current level minus one, together with the rating
                // test's show count and A/B index.
                Statistic.Rating(false, GameplaySettings.Level - 1, RatingABTest.ShowCount, RatingABTest.ABIndex);
                Manager.HideWidget<PopupRating>();
                break;
        }
    }

    private static void RateTheGame()
    {
        // The flag is set only on a yes; a no leaves it unset.
        RatingABTest.IsSet = true;
        Statistic.Rating(true, GameplaySettings.Level - 1, RatingABTest.ShowCount, RatingABTest.ABIndex);
        ActionsManager.LogAction("rate_the_game", 1);
        // Opens the game's store page.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzlegame");
    }
}
