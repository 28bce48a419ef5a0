/*
 * Pays out ocean 2's passive income the same way: the coins of the ocean-2 sharks under
 * oceanLevel2 are summed on enable and added to the total every GameManager.timeToGenerateEgg +
 * 0.5 seconds while activateBgProcess is on. Unlike ocean 1, merges into ocean 2 add to the sum
 * through AddNewSharkCoins, which also switches the payouts on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Ocean2BackgroundProcess : MonoBehaviour
{
    public static Ocean2BackgroundProcess instance;

    public bool activateBgProcess;		//  main variable

    float time;
    public int coinsInTotal;
    bool addCoinFlag;

    // Start is called before the first frame update
    void Start()
    {
        coinsInTotal = 0;
        time = GameManager.timeToGenerateEgg + 0.5f;

        if (instance == null)
            instance = this;

        this.gameObject.SetActive(true);
        // Payouts stay off until activateBgProcess is set, as AddNewSharkCoins does.
        activateBgProcess = false;
        addCoinFlag = true;
    }

    private void OnEnable()
    {
        // A coroutine stopped by deactivation never resets the flag, so the flag is re-armed here.
        addCoinFlag = true;     //activates the timer in update

        coinsInTotal = 0;
        if (Initialization.instance.oceanLevel2 != null)
        {
            for (int i = 0; i < Initialization.instance.oceanLevel2.transform.childCount; i++)
            {
                if (Initialization.instance.oceanLevel2.transform.GetChild(i).tag == "Shark" && Initialization.instance.oceanLevel2.transform.GetChild(i).GetComponent<PropertyOfShark>().oceanLevel == 2)
                {
                    coinsInTotal += Initialization.instance.oceanLevel2.transform.GetChild(i).GetComponent<PropertyOfShark>().coins;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (addCoinFlag && activateBgProcess)
        {
            StartCoroutine(GenerateCoins());
            addCoinFlag = false;
        }
    }

    /// <summary>
    /// Each payout reads coinsInTotal when it fires; e.g. a sum of 10 and a new shark worth 6 give
    /// 16 for every payout after this call.
    /// </summary>
    public void AddNewSharkCoins(int coins)
    {
        Debug.Log("Adding new shark coins");
        coinsInTotal += coins;
        activateBgProcess = true;
    }

    IEnumerator GenerateCoins()
    {
        yield return new WaitForSeconds(time);
        addCoinFlag = true; //reactivates the timer in update after given time.
        Debug.Log("Adding Coins from O2!!");
        GameManager.totalCoins += coinsInTotal;
    }
}
