/*
 * Button handlers for the main UI: each plays the click sound and then switches which ocean is
 * visible, closes a window, loads a scene, or opens the rate-us flow. Ocean switching relies on
 * the Initialization and background-process singletons already being set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    [SerializeField]
    AudioSource clickSound;

    public GameObject LoadingScreen;

    public GameObject rateUsScreen;

    public string ANDROID_RATEUS_URL = "market://details?id=com.BRARANOR.APP.SHARK.EVOVULION";

    public void ExitApplication()
    {
        Application.Quit();
    }

    public void ShowOceanLevel1()
    {
        // The ocean on screen has its background process turned off and the hidden one has it
        // turned on, so Ocean2BackgroundProcess runs while level 1 is shown.
        clickSound.Play();
        Initialization.instance.oceanLevel1.SetActive(true);
        Initialization.instance.oceanLevel2.SetActive(false);
        Ocean1BackgroundProcess.instance.activateBgProcess = false;
        Ocean1BackgroundProcess.instance.gameObject.SetActive(false);
        Ocean2BackgroundProcess.instance.activateBgProcess = true;
        Ocean2BackgroundProcess.instance.gameObject.SetActive(true);
    }

    public void ShowOceanLevel2()
    {
        clickSound.Play();
        Initialization.instance.oceanLevel1.SetActive(false);
        Initialization.instance.oceanLevel2.SetActive(true);
        Ocean1BackgroundProcess.instance.activateBgProcess = true;
        Ocean1BackgroundProcess.instance.gameObject.SetActive(true);
        Ocean2BackgroundProcess.instance.activateBgProcess = false;
        Ocean2BackgroundProcess.instance.gameObject.SetActive(false);
        // Hides arrowOcean2 once the second ocean is opened; nothing here shows it again.
        Initialization.instance.arrowOcean2.SetActive(false);
    }

    public void ExitWindow(GameObject window)
    {
        clickSound.Play();
        window.SetActive(false);
    }

    /// <summary>
    /// level is a build index; the loading screen is activated before LoadScene is called.
    /// </summary>
    public void LoadLevel(int level)
    {
        clickSound.Play();
        LoadingScreen.SetActive(true);
        SceneManager.LoadScene(level);
    }

    public void ShowRateUsWindow()
    {
        clickSound.Play();
        rateUsScreen.SetActive(true);
    }

    public void PressedRateUsButton()
    {
        clickSound.Play();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.BRARANOR.APP.sharkevolution");
        Debug.Log("Directing to market to rate the app");
        // Clears the same saved flag and GameManager field as the review callback in RateUs,
        // without waiting for a rating.
        PlayerPrefs.SetInt("showRateUs", 0);
        GameManager.showRateus = 0;    }
}
