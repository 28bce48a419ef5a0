/*
 * Gives each shark one reusable egg that reappears at the shark every
 * GameManager.timeToGenerateEgg seconds (1.5) and glides 0.7 units to its right. The egg carries
 * the shark's coin value, and its GenerateCoins script pays it out on each activation.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenerateEgg : MonoBehaviour
{
    [SerializeField]
    private GameObject Egg;

    private float timeToGenerateEgg;
    float timeLeft;
    Vector2 dest;

    private GameObject egg;
    // Start is called before the first frame update
    void Start()
    {
        timeToGenerateEgg = GameManager.timeToGenerateEgg;
        timeLeft = timeToGenerateEgg;
        dest = Vector2.zero;

        egg = Instantiate(Egg, transform.position, Egg.transform.rotation);
        egg.GetComponent<GenerateCoins>().NumberOfCoins = this.GetComponent<PropertyOfShark>().coins;
        // Parented to the shark's parent, so the egg stays in the same ocean but does not follow
        // the shark.
        egg.transform.parent = this.transform.parent;
        egg.SetActive(false);
    }

    private void CreateEgg()
    {
        timeLeft -= Time.deltaTime;
        if(timeLeft <= 0)
        {
            dest = new Vector2(this.transform.position.x + 0.7f, this.transform.position.y);
            egg.transform.position = this.transform.position;
            egg.SetActive(true);

            // The countdown restarts only after firing, so eggs come once per period.
            timeLeft = timeToGenerateEgg;
        }
    }

    // Update is called once per frame
    void Update()
    {
        CreateEgg();
        MoveEgg();
    }

    void MoveEgg()
    {
        if (dest != Vector2.zero)
        {
            egg.transform.position = Vector3.Lerp(egg.transform.position, dest, 5.5f * Time.deltaTime);
            if (Vector2.Distance(egg.transform.position, dest) <= 0.05f)
            {
                dest = Vector2.zero;
            }
        }
    }
}
