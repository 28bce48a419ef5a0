/*
 * Merges the shark being dragged with another shark of the same level that it touches: entering
 * the other's trigger arms the merge, and staying in it carries the merge out. The static
 * allowNext is shared by every instance and blocks further merges until the new shark has been
 * spawned. A coroutine then spawns the next shark at the midpoint, parents it to the ocean its
 * prefab names, may show the new-shark window, and destroys this shark before saving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Collision : MonoBehaviour
{
    [SerializeField]
    private GameObject sharkLevelHandler;

    [SerializeField]
    private AudioSource sharkMergeSound;
    [SerializeField]
    private AudioSource newSharkSound;

    private List<GameObject> sharksCollided = new List<GameObject>();

    GameObject sharkToUse;
    bool allowMutation = false;
    /// <summary>
    /// Static, so one merge anywhere locks out all others until SpawnShark sets it back to true.
    /// </summary>
    static bool allowNext;
    int numberOfSharksCollided;
    int level;

    // Start is called before the first frame update
    void Start()
    {
        allowNext = true;
        allowMutation = false;

        numberOfSharksCollided = 0;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only the shark held by Movement reacts, so the shark being dropped onto does not start a
        // merge of its own.
        if (this.GetComponent<Movement>().isSelected && collision.gameObject.tag == "Shark")
        {
            level = this.GetComponent<PropertyOfShark>().level;
            if ((collision.gameObject.GetComponent<PropertyOfShark>().level == level) && allowNext)
            {
                // Sharks at or above GameManager.maxSharkLevel (20) do not merge.
                if (level >= GameManager.maxSharkLevel)
                    return;

                numberOfSharksCollided++;
                sharksCollided.Add(collision.gameObject);

                if (numberOfSharksCollided > 1)
                {
                    sharkToUse = sharksCollided[0];
                    allowMutation = true;

                    sharksCollided.Clear();
                    numberOfSharksCollided = 0;
                }
                else if (numberOfSharksCollided == 1)
                {
                    sharkToUse = sharksCollided[0];
                    allowMutation = true;

                    sharksCollided.Clear();
                    numberOfSharksCollided = 0;
                }
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // allowNext is cleared and the collider disabled first, so later trigger callbacks cannot
        // start a second merge. Only the shark still touched is merged with.
        if (this.GetComponent<Movement>().isSelected && allowMutation && allowNext && collision.gameObject == sharkToUse)
        {
            allowNext = false;
            this.GetComponent<Collider2D>().enabled = false;

            // Midpoint of the two sharks; e.g. (0, 0) and (1, 2) give (0.5, 1).
            Vector2 spawnPos = (sharkToUse.transform.position + this.gameObject.transform.position) / 2f;
            StartCoroutine(SpawnShark(spawnPos));

            GameObject go = Instantiate(GameManager.instance.sharkMerge, spawnPos, Quaternion.identity);
            go.SetActive(true);
            sharkMergeSound.Play();

            Destroy(sharkToUse);
            // The sprite is hidden now, while the object itself lives on until the coroutine
            // destroys it 0.3 seconds later.
            this.GetComponent<SpriteRenderer>().sprite = null;
            Destroy(go, 1f);
        }
    }

    IEnumerator SpawnShark(Vector2 spawnPos)
    {
        yield return new WaitForSeconds(0.3f);

        GameManager.sharksMixed++;
        Debug.Log(GameManager.sharksMixed);

        //Spawn shark
        GameObject newShark = Instantiate(sharkLevelHandler.transform.GetChild(level).gameObject, spawnPos, Quaternion.identity);
        newShark.SetActive(true);

        if (newShark.GetComponent<PropertyOfShark>().oceanLevel == 1)
        {
            newShark.transform.parent = Initialization.instance.oceanLevel1.transform;
        }
        else
        {
            // The arrow is shown when the new shark belongs to ocean 2 and the merging shark does
            // not.
            if (this.GetComponent<PropertyOfShark>().oceanLevel != 2)
            {
                Initialization.instance.arrowOcean2.SetActive(true);
            }

            newShark.transform.parent = Initialization.instance.oceanLevel2.transform;
            // Ocean 2's passive income grows by the new shark's coins, and its timer is switched
            // on.
            Ocean2BackgroundProcess.instance.AddNewSharkCoins(newShark.GetComponent<PropertyOfShark>().coins);
        }

        //Congrats window
        if (GameManager.maxSharkLevelAchieved < level)
        {
            newSharkSound.Play();

            GameManager.maxSharkLevelAchieved = GameManager.maxSharkLevelAchieved + 1;
            Initialization.instance.newSharkWindow.SetActive(true);
            Initialization.instance.newSharkWindow.transform.GetChild(2).GetComponent<Image>().sprite = sharkLevelHandler.transform.GetChild(level).GetComponent<SpriteRenderer>().sprite;
            GameManager.totalDiamonds += 1;
            AdsManager.instance.ShowInterstitialAd();
        }

        // Destroy only takes effect at the end of the frame, so the flag resets and saves below
        // still run.
        Destroy(this.gameObject);
        allowNext = true;
        allowMutation = false;

        // Destroy takes effect at the end of the frame: leaving the ocean now keeps this shark out
        // of the save.
        this.transform.parent = null;

        //Saving Ocean Objects
        SavedDataManagement.instance.SaveOceanObjects();
        SavedDataManagement.instance.SavePlayerData();
    }
}
