/*
 * Keeps the shared scene references that other scripts reach through instance, shows the loading
 * window on Awake and, in Start, hides the pop-up windows and the arrow and shows ocean 1 with
 * ocean 2 hidden.
 */
using UnityEngine;

public class Initialization : MonoBehaviour
{
    public static Initialization instance = null;

    public GameObject oceanLevel1;
    public GameObject oceanLevel2;
    public GameObject newSharkWindow;
    public GameObject arrowOcean2;
    public GameObject rateUsWindow;
    public GameObject exitScreenWindow;
    public GameObject loadingWindow;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }

        loadingWindow.SetActive(true);
    }

    // Start is called before the first frame update
    void Start()
    {
        exitScreenWindow.SetActive(false);
        rateUsWindow.SetActive(false);
        arrowOcean2.SetActive(false);
        newSharkWindow.SetActive(false);
        oceanLevel1.SetActive(true);
        oceanLevel2.SetActive(false);
    }
}
