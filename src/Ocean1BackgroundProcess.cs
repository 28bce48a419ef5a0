/*
 * Pays out ocean 1's passive income. On enable it sums the coins of every Shark-tagged child of
 * oceanLevel1 that belongs to ocean 1, and while activateBgProcess is true it adds that sum to the
 * total every GameManager.timeToGenerateEgg + 0.5 seconds. addCoinFlag lets only one timer
 * coroutine run at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Ocean1BackgroundProcess : MonoBehaviour
{
    public static Ocean1BackgroundProcess instance;

    public bool activateBgProcess;      //main variable

    float time;
    public int coinsInTotal;
    bool addCoinFlag;

    // Start is called before the first frame update
    void Start()
    {
        coinsInTotal = 0;
        activateBgProcess = false;
        addCoinFlag = false;

        // With the 1.5 second egg time this is 2 seconds; e.g. sharks worth 3 and 5 add 8 coins
        // every 2 seconds.
        time = GameManager.timeToGenerateEgg + 0.5f;

        if (instance == null)
            instance = this;

        this.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Deactivation stops a waiting coroutine before it can reset the flag, so the flag is
        // re-armed here.
        addCoinFlag = true;     //activates the timer in update

        // The sum is fixed at enable time; sharks added later count only after the next enable.
        coinsInTotal = 0;
        if (Initialization.instance.oceanLevel1 != null)
        {
            for (int i = 0; i < Initialization.instance.oceanLevel1.transform.childCount; i++)
            {
                if (Initialization.instance.oceanLevel1.transform.GetChild(i).tag == "Shark" && Initialization.instance.oceanLevel1.transform.GetChild(i).GetComponent<PropertyOfShark>().oceanLevel == 1)
                {
                    coinsInTotal += Initialization.instance.oceanLevel1.transform.GetChild(i).GetComponent<PropertyOfShark>().coins;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(addCoinFlag && activateBgProcess)
        {
            StartCoroutine(GenerateCoins());
            addCoinFlag = false;
        }
    }

    IEnumerator GenerateCoins()
    {
        yield return new WaitForSeconds(time);
        addCoinFlag = true; //reactivates the timer in update after given time.
        Debug.Log("Adding Coins from O1!!");
        GameManager.totalCoins += coinsInTotal;
    }
}
