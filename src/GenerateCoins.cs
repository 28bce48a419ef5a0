/*
 * Runs on an egg: half a second after each activation it adds NumberOfCoins to the total, saves,
 * and floats a "+N" popup one unit upward. When the popup arrives it hides both itself and the
 * egg, so the next activation by GenerateEgg repeats the cycle through OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GenerateCoins : MonoBehaviour
{
    public int NumberOfCoins;
    public GameObject coinObject;

    private GameObject coin;
    Vector2 dest;
    // Start is called before the first frame update
    void Start()
    {
        dest = Vector2.zero;

        coin = Instantiate(coinObject, transform.position, Quaternion.identity);
        coin.transform.parent = this.transform;
        coin.SetActive(false);
        coin.transform.GetChild(0).gameObject.GetComponentInChildren<Text>().text = "+" + NumberOfCoins;
        coin.transform.position = this.transform.position;
    }

    private void OnEnable()
    {
        StartCoroutine(Generate_Coin());
    }

    // Update is called once per frame
    void Update()
    {
        MoveCoin();
    }

    void MoveCoin()
    {
        // Vector2.zero marks that no popup is in flight.
        if (dest != Vector2.zero)
        {
            coin.transform.position = Vector3.Lerp(coin.transform.position, dest, 4f * Time.deltaTime);
            if (Vector2.Distance(coin.transform.position, dest) <= 0.05f)
            {
                coin.SetActive(false);
                // Deactivating the egg stops its coroutines; the next SetActive(true) runs
                // OnEnable again.
                this.gameObject.SetActive(false);
                dest = Vector2.zero;
            }
        }
    }

    IEnumerator Generate_Coin()
    {
        yield return new WaitForSeconds(0.5f);
        GameManager.totalCoins += NumberOfCoins;
        coin.SetActive(true);
        coin.transform.position = this.transform.position;
        dest = new Vector2(this.transform.position.x, this.transform.position.y + 1f);

        SavedDataManagement.instance.SavePlayerData();
    }
}
