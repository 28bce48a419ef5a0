/*
 * Rate-us window buttons: Rate starts an in-app store review, and its callback stops the prompt
 * from showing again and moves on to the next screen; Exit only moves on.
 */
using GooglePlayStoreReview;
using UnityEngine;

public class RateUs : MonoBehaviour
{
    PlayStoreReview playStoreReview;
    public Android_Rate_Us rateScreeen;

    private void Awake()
    {
        playStoreReview = new PlayStoreReview();
    }

    public void onClickRate()
    {
        playStoreReview.Review(() =>
        {
            GameManager.showRateus = 0;
            PlayerPrefs.SetInt("showRateUs", 0);

            // Escape takes precedence over hydraulics here, while onClickExit calls both screens
            // when both flags are set.
            if (MultiLanguageInit.escapeFromRatingWindow)
            {
                rateScreeen.Next_Screen();
            }
            else if (MultiLanguageInit.hydraulics)
            {
                rateScreeen.Next_Screen_Hydraulics();
            }
        });
    }

    public void onClickExit()
    {
        if (MultiLanguageInit.escapeFromRatingWindow)
            rateScreeen.Next_Screen();

        if (MultiLanguageInit.hydraulics)
            rateScreeen.Next_Screen_Hydraulics();
    }


}
