/*
 * Drops crates into oceanLevel1 from above the screen, up to the cap GameManager.maxNoOfBoxes on
 * the static counter noOfBoxesSpawned, which restored saved crates also raise. Update keeps one
 * timed drop running every spawnTime seconds, while SpawnNumberOfBoxes schedules a burst of up to
 * three. Each crate starts at y 6 and is handed a random destination that BoxMovement moves it
 * toward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnSharkBox : MonoBehaviour
{
    public GameObject box;
    [SerializeField]
    float spawnTime;

    public static int noOfBoxesSpawned = 0;

    bool spawn;

    Vector2 spawnDestination;

    public static SpawnSharkBox instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The inspector value is replaced by GameManager.timeToDropCrate when the object starts.
        spawnTime = GameManager.timeToDropCrate;
        spawn = true;
    }

    // Update is called once per frame
    void Update()
    {
        // The spawn flag keeps at most one timed drop pending. The coroutine sets it back once its
        // crate is placed, or once it finds the cap reached.
        if (noOfBoxesSpawned < GameManager.maxNoOfBoxes && spawn)
        {
            StartCoroutine(SpawnBoxAtPosition());
            spawn = false;
        }
    }

    void GenerateSpawnDestination()
    {
        // x falls between -2.5 and 2.5 and y between -4 and 3.5; the drop itself starts at that x
        // with y 6.
        spawnDestination = new Vector2(UnityEngine.Random.Range(-2.5f, 2.5f), UnityEngine.Random.Range(-4.0f, 3.5f));
    }

    IEnumerator SpawnBoxAtPosition()
    {
        yield return new WaitForSeconds(spawnTime);
        // SpawnNumberOfBoxes may have filled the cap during the wait.
        if (noOfBoxesSpawned >= GameManager.maxNoOfBoxes)
        {
            spawn = true;
            yield break;
        }
        // spawnDestination is a shared field, but it is written and read with no yield in between,
        // so overlapping coroutines don't mix destinations.
        GenerateSpawnDestination();
        GameObject boxSpawned = Instantiate(box, new Vector2(spawnDestination.x, 6.0f), transform.rotation);

        boxSpawned.SetActive(true);
        boxSpawned.GetComponent<BoxMovement>().isSpawned = true;
        boxSpawned.GetComponent<BoxMovement>().SetSpawnDestination(spawnDestination);
        boxSpawned.transform.parent = Initialization.instance.oceanLevel1.transform;
        // This drop is counted only once the crate exists.
        noOfBoxesSpawned++;
        spawn = true;
    }

    /// <summary>
    /// Each box is counted when scheduled, before it appears, so the cap already covers boxes still
    /// waiting; with a cap of 10 and 8 counted, two are scheduled, at 1.5 and 2.5 seconds.
    /// </summary>
    public void SpawnNumberOfBoxes()
    {
        if (noOfBoxesSpawned < GameManager.maxNoOfBoxes)
        {
            StartCoroutine(SpawnBoxes(1.5f));
            noOfBoxesSpawned++;
        }

        if (noOfBoxesSpawned < GameManager.maxNoOfBoxes)
        {
            StartCoroutine(SpawnBoxes(2.5f));
            noOfBoxesSpawned++;
        }

        if (noOfBoxesSpawned < GameManager.maxNoOfBoxes)
        {
            StartCoroutine(SpawnBoxes(3.5f));
            noOfBoxesSpawned++;
        }
    }

    /// <summary>
    /// Leaves the counter alone, since SpawnNumberOfBoxes counted this box when it scheduled it.
    /// </summary>
    IEnumerator SpawnBoxes(float delay)
    {
        yield return new WaitForSeconds(delay);
        GenerateSpawnDestination();
        GameObject boxSpawned = Instantiate(box, new Vector2(spawnDestination.x, 6.0f), transform.rotation);

        boxSpawned.SetActive(true);
        boxSpawned.GetComponent<BoxMovement>().isSpawned = true;
        boxSpawned.GetComponent<BoxMovement>().SetSpawnDestination(spawnDestination);
        boxSpawned.transform.parent = Initialization.instance.oceanLevel1.transform;
    }
}
