/*
 * Holds the game-wide counters as statics, redraws the coin and diamond texts each frame, and
 * opens the exit window on Escape. After every rateUsWindowThreshold merges it may open the rate
 * window and shows an interstitial ad. Collision counts merges in sharksMixed, and this class
 * resets the count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameManager : MonoBehaviour
{
    [Header("Texts")]
    [SerializeField]
    private Text numberOfCoins;
    [SerializeField]
    private Text numberOfDiamonds;

    public static int maxSharkLevelAchieved;
    public static int totalDiamonds;

    public GameObject sharkMerge;

    public static int showRateus;

    public static GameManager instance;

    public static int sharksMixed;

    #region Thresholds
    public static float timeToGenerateEgg = 1.5f;
    public static float timeToDropCrate = 9f;
    public static int maxNoOfBoxes = 15;
    public static int maxSharkLevel = 20;
    public static int rateUsWindowThreshold = 10;
    public static int interstitialAdThreshold = 10;
    #endregion

    public static double totalCoins;

    private void Awake()
    {
        // The first instance to wake becomes the shared one; later ones leave it unchanged.
        if (instance == null)
            instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        sharksMixed = 0;
        // A value of 1, which is also the default when nothing is stored, lets the rate window
        // open.
        showRateus = PlayerPrefs.GetInt("showRateUs", 1);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateNumberOfCoins();
        UpdateNumberOfDiamonds();

        CheckEscapeButtonActivity();
        CheckRateUsWindow();
    }

    private void UpdateNumberOfCoins()
    {
        double CoinsToShow = totalCoins;

        // Below 1000 the raw value shows; from there it is scaled and rounded to one decimal, e.g.
        // 12,340 shows 12.3K and 2,500,000 shows 2.5M.
        if (totalCoins < 1000)
        {
            numberOfCoins.text = CoinsToShow.ToString();
        }
        else if(totalCoins >= 1000 && totalCoins < 1000000)
        {
            CoinsToShow = totalCoins / 1000;
            CoinsToShow = Math.Round(CoinsToShow, 1);
            numberOfCoins.text = CoinsToShow + "K";
        }  
        else if(totalCoins >= 1000000)
        {
            CoinsToShow = totalCoins / 1000000;
            CoinsToShow = Math.Round(CoinsToShow, 1);
            numberOfCoins.text = CoinsToShow + "M";
        }  
    }

    void UpdateNumberOfDiamonds()
    {
        numberOfDiamonds.text = totalDiamonds.ToString();
    }

    void CheckEscapeButtonActivity()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Initialization.instance.exitScreenWindow.SetActive(true);
        }
    }

    void CheckRateUsWindow()
    {
        // With the threshold of 10, the tenth merge opens the window and counting restarts from 0.
        if (sharksMixed >= rateUsWindowThreshold)
        {
            if(showRateus == 1)
                Initialization.instance.rateUsWindow.SetActive(true);

            AdsManager.instance.ShowInterstitialAd();
            sharksMixed = 0;
        }
    }
}
