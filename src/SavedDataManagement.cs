/*
 * Saves and restores game progress as two BinaryFormatter files under
 * Application.persistentDataPath. One file holds the position of each shark and crate, along with
 * each shark's level; the other holds coins, diamonds and the highest shark level from
 * GameManager. Saving walks the children of the two ocean objects and writes plain serializable
 * structs. Loading reads through SavedDataBinder, which resolves only the listed save types, then
 * rebuilds sharks from the prefabs under SharkLevelManager and crates from SpawnSharkBox's box.
 * Start runs both loads once, after Awake has set the shared instance, and then hides the loading
 * window.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using UnityEngine;

/// <summary>
/// World coordinates kept as three floats and turned back into a Vector3 on load.
/// </summary>
[Serializable]
struct Position
{
    public float x, y, z;

    public Position(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}

/// <summary>
/// level is 1-based: on load it selects child level - 1 of SharkLevelManager, so level 3 picks
/// child 2.
/// </summary>
[Serializable]
struct Shark
{
    public Position position;
    public int level;
}

[Serializable]
struct Crate
{
    public Position position;
}

/// <summary>
/// Both lists start empty, so a save with no sharks or crates still writes and reads back empty
/// lists.
/// </summary>
[Serializable]
class OceanObjects
{
    public List<Shark> sharks = new List<Shark>();
    public List<Crate> crates = new List<Crate>();
}

/// <summary>
/// Mirrors three GameManager statics, copied out on save and written back on load.
/// </summary>
[Serializable]
struct PlayerData
{
    public double coins;
    public int diamonds;
    public int maxSharkLevelAchieved;
}

/// <summary>
/// Limits what a save file may instantiate to the types in allowedTypes; it is set on each
/// formatter used for loading.
/// </summary>
sealed class SavedDataBinder : SerializationBinder
{
    /// <summary>
    /// The list and array types are included because a List&lt;T&gt; is serialized together with
    /// its internal T[] buffer.
    /// </summary>
    static readonly HashSet<Type> allowedTypes = new HashSet<Type>
    {
        typeof(OceanObjects),
        typeof(Shark),
        typeof(Crate),
        typeof(Position),
        typeof(PlayerData),
        typeof(List<Shark>),
        typeof(List<Crate>),
        typeof(Shark[]),
        typeof(Crate[]),
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
        // The type is resolved from the assembly-qualified name carried in the stream. A name that
        // doesn't resolve gives null and is rejected like any type outside the set, and the
        // exception ends the Deserialize call.
        Type type = Type.GetType(typeName + ", " + assemblyName);

        if (type == null || !allowedTypes.Contains(type))
        {
            throw new SerializationException("Unexpected type in saved data: " + typeName);
        }

        return type;
    }
}

public class SavedDataManagement : MonoBehaviour
{
    public GameObject SharkLevelManager;
    public GameObject oceanLevel1;
    public GameObject oceanLevel2;
    public static SavedDataManagement instance;
    /// <summary>
    /// File names start with a slash because they are appended directly to
    /// Application.persistentDataPath.
    /// </summary>
    string fileName_OceanObjects = "/oceanData1.dat";
    string fileName_PlayerData = "/playerdata1.dat";

    private void Awake()
    {
        // The first instance to wake keeps the static; any later one leaves it unchanged.
        if (instance == null)
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // A missing file is treated as a fresh start, and the defaults already in place stay.
        // A file that can't be read is logged and skipped, so the rest of the game still loads.
        if (File.Exists(Application.persistentDataPath + fileName_OceanObjects))
        {
            try
            {
                // Objects already rebuilt before an exception stay in the scene.
                LoadOceanObjects();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
        else
        {
            Debug.Log("No file found!!");
        }

        if (File.Exists(Application.persistentDataPath + fileName_PlayerData))
        {
            try
            {
                LoadPlayerData();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
        else
        {
            Debug.Log("No file found!!");
        }

        // Runs whether each load succeeded, failed or found no file.
        Initialization.instance.loadingWindow.SetActive(false);
    }

    /// <summary>
    /// Writes a fresh snapshot: the old file is removed and every save replaces the full set of
    /// sharks and crates.
    /// </summary>
    public void SaveOceanObjects()
    {
        if (File.Exists(Application.persistentDataPath + fileName_OceanObjects))
        {
            File.Delete(Application.persistentDataPath + fileName_OceanObjects);
        }

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + fileName_OceanObjects);

        OceanObjects oceanObjects = new OceanObjects();

        // Children are classified by tag; from oceanLevel1 both "Shark" and "Box" children are
        // stored, and any other tag is skipped.
        for (int i = 0; i < oceanLevel1.transform.childCount; i++)
        {
            GameObject currentObj = oceanLevel1.transform.GetChild(i).gameObject;

            if (currentObj.tag == "Shark")
            {
                // Stores the world position (transform.position), not the local one, and the level
                // read from PropertyOfShark.
                Shark shark = new Shark
                {
                    position = new Position(currentObj.transform.position.x, currentObj.transform.position.y, currentObj.transform.position.z),
                    level = currentObj.GetComponent<PropertyOfShark>().level,
                };

                oceanObjects.sharks.Add(shark);
            }


            if (currentObj.tag == "Box")
            {
                Crate crate = new Crate
                {
                    position = new Position(currentObj.transform.position.x, currentObj.transform.position.y, currentObj.transform.position.z)
                };

                oceanObjects.crates.Add(crate);
            }

        }

        // From oceanLevel2 only "Shark" children are stored.
        for (int i = 0; i < oceanLevel2.transform.childCount; i++)
        {
            GameObject currentObj = oceanLevel2.transform.GetChild(i).gameObject;

            if (currentObj.tag == "Shark")
            {
                Shark shark = new Shark
                {
                    position = new Position(currentObj.transform.position.x, currentObj.transform.position.y, currentObj.transform.position.z),
                    level = currentObj.GetComponent<PropertyOfShark>().level,
                };

                oceanObjects.sharks.Add(shark);
            }
        }

        // The whole object graph is written in one Serialize call, and the file is closed after it
        // returns.
        bf.Serialize(file, oceanObjects);
        file.Close();
    }

    public void SavePlayerData()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create overwrites any earlier file, so only the latest totals are kept.
        FileStream file = File.Create(Application.persistentDataPath + fileName_PlayerData);

        PlayerData playerData = new PlayerData
        {
            coins = GameManager.totalCoins,
            diamonds = GameManager.totalDiamonds,
            maxSharkLevelAchieved = GameManager.maxSharkLevelAchieved,
        };

        bf.Serialize(file, playerData);
        file.Close();
    }

    public void LoadOceanObjects()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // The binder must be set before Deserialize so that the stream can only produce the
        // allowed save types.
        bf.Binder = new SavedDataBinder();
        using FileStream file = File.Open(Application.persistentDataPath + fileName_OceanObjects, FileMode.Open);

        // The cast throws if the file's root object is a different allowed type, such as
        // PlayerData; Start catches it.
        OceanObjects oceanObjects = (OceanObjects)bf.Deserialize(file);
        file.Close();

        foreach (Shark shark in oceanObjects.sharks)
        {
            Vector3 tempPosition = new Vector3(shark.position.x, shark.position.y, shark.position.z);
            // A saved level outside 1 to the child count of SharkLevelManager throws here, and
            // sharks created earlier in the loop remain.
            GameObject sharkTemp = Instantiate(SharkLevelManager.transform.GetChild(shark.level - 1).gameObject, tempPosition, Quaternion.identity);
            sharkTemp.SetActive(true);
            // The bobbing range is 0.05 above and below the saved y: a shark saved at y 1.2 moves
            // between 1.15 and 1.25.
            sharkTemp.GetComponent<Movement>().animateMax = new Vector2(shark.position.x, shark.position.y + 0.05f);
            sharkTemp.GetComponent<Movement>().animateMin = new Vector2(shark.position.x, shark.position.y - 0.05f);
            sharkTemp.GetComponent<Movement>().animate = true;

            // The parent ocean comes from the oceanLevel field on the instantiated prefab, not
            // from anything in the file.
            if (sharkTemp.GetComponent<PropertyOfShark>().oceanLevel == 1)
            {
                sharkTemp.transform.parent = Initialization.instance.oceanLevel1.transform;
                sharkTemp.transform.position = tempPosition;
            }
            else
            {
                sharkTemp.transform.parent = Initialization.instance.oceanLevel2.transform;
                sharkTemp.transform.position = tempPosition;
            }
        }

        foreach (Crate crate in oceanObjects.crates)
        {
            Vector3 tempPosition = new Vector3(crate.position.x, crate.position.y, crate.position.z);
            // Every restored crate is placed under oceanLevel1.
            GameObject crateTemp = Instantiate(SpawnSharkBox.instance.box, tempPosition, Quaternion.identity);
            // Each restored crate counts toward GameManager.maxNoOfBoxes, the cap SpawnSharkBox
            // checks before dropping more.
            SpawnSharkBox.noOfBoxesSpawned++;

            Debug.Log(SpawnSharkBox.noOfBoxesSpawned);

            // Same 0.05 bobbing range as sharks, around the saved y.
            crateTemp.GetComponent<BoxMovement>().animateMax = new Vector2(crate.position.x, crate.position.y + 0.05f);
            crateTemp.GetComponent<BoxMovement>().animateMin = new Vector2(crate.position.x, crate.position.y - 0.05f);
            crateTemp.GetComponent<BoxMovement>().animate = true;
            crateTemp.SetActive(true);

            crateTemp.transform.parent = Initialization.instance.oceanLevel1.transform;
            crateTemp.transform.position = tempPosition;

        }
    }

    public void LoadPlayerData()
    {
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SavedDataBinder();
        using FileStream file = File.Open(Application.persistentDataPath + fileName_PlayerData, FileMode.Open);

        // Unboxing to the struct throws on a root of another type, before any GameManager value
        // has been overwritten.
        PlayerData playerData = (PlayerData)bf.Deserialize(file);
        file.Close();

        // The saved values replace the current statics outright; nothing is merged.
        GameManager.totalCoins = playerData.coins;
        GameManager.totalDiamonds = playerData.diamonds;
        GameManager.maxSharkLevelAchieved = playerData.maxSharkLevelAchieved;
    }

}
