/*
 * Registers Build as the builder for scene index 0, so that the host's load of that index runs it.
 * Build creates every object through Make, then wires the scripts' fields: public ones directly,
 * private ones through Set by reflection. The static fields keep the coin and diamond texts, the
 * UI manager and the rating script, so Play can read and press them after the load. The Shark
 * Merge, Coin, Egg, Shark Levels and Crate objects are made inactive, so the host's frames skip
 * their scripts.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's one scene in code, as the scene file does in Unity: objects first, then the
/// fields of their components. Sprites are blank placeholders named after their shark level.
/// </summary>
public static class SharkScene
{
    /// <summary>
    /// Assigned anew on each Build; they stay null until the scene is first loaded.
    /// </summary>
    public static Text coins, diamonds;
    public static UIManager ui;
    public static RateUs rateUs;

    /// <summary>
    /// Play.Start calls this before it loads index 0; loading an index with no registered builder
    /// only prints an error.
    /// </summary>
    public static void Register() => Host.RegisterScene(0, Build);

    /// <summary>Sets a field as the scene file does, private [SerializeField] ones too.</summary>
    static void Set(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);

    /// <summary>
    /// Parents the object under parent when one is given, else leaves it at the root, and sets only
    /// its own active flag. A child made active, such as Coin Text, still counts as inactive while
    /// its parent (here Coin) is inactive, which the host checks through activeInHierarchy.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent?.transform;
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// The host calls Awake and OnEnable only after Build returns, so every field set here is in
    /// place before any script's Awake runs.
    /// </summary>
    static void Build()
    {
        // Camera.main looks for this tag. The host's camera maps screen points to world points one
        // to one, so Play's tap coordinates are world coordinates.
        Make("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
        coins = Make("Coins").AddComponent<Text>();
        diamonds = Make("Diamonds").AddComponent<Text>();
        GameObject sharkMerge = Make("Shark Merge", active: false);

        // Both oceans sit where BoxMovement's clamp bounds (local x -4.45..0.2, y -8..0.32) come within
        // its landing distance, 0.2, of every drop point (x -2.5..2.5, y -4..3.5), so every crate lands.
        GameObject ocean1 = Make("Ocean 1"), ocean2 = Make("Ocean 2");
        // Play.Show reports ocean 1 as the one on screen when it is active, and ocean 2 otherwise.
        ocean1.transform.position = ocean2.transform.position = new Vector3(2.125f, 3.6f, 0);
        GameObject newSharkWindow = Make("New Shark Window");
        Make("Title", newSharkWindow);
        Make("Congratulations", newSharkWindow);
        // Must stay the third child (index 2), because Play.Show reads the sprite name from the
        // Image of child 2 of the new-shark window.
        Make("New Shark", newSharkWindow).AddComponent<Image>();
        GameObject arrowOcean2 = Make("Arrow Ocean 2"), exitWindow = Make("Exit Window"), loadingWindow = Make("Loading Window");
        GameObject rateUsWindow = Make("Rate Us Window");
        rateUs = rateUsWindow.AddComponent<RateUs>();
        // Android_Rate_Us closes the window by deactivating its own object, so it has to sit on
        // the window itself.
        rateUs.rateScreeen = rateUsWindow.AddComponent<Android_Rate_Us>();

        GameObject coinLabel = Make("Coin", active: false);
        Make("Coin Text", coinLabel).AddComponent<Text>();
        GameObject egg = Make("Egg", active: false);
        // The egg template carries the inactive coin label as its coinObject.
        egg.AddComponent<GenerateCoins>().coinObject = coinLabel;

        // Child i is level i + 1; levels 1-3 live in ocean 1, the rest in ocean 2.
        GameObject sharkLevels = Make("Shark Levels", active: false);
        // One child per level, from 1 to GameManager.maxSharkLevel, each built inactive under the
        // inactive Shark Levels object.
        for (short level = 1; level <= GameManager.maxSharkLevel; level++)
        {
            GameObject shark = Make("Shark " + level, sharkLevels, false);
            shark.tag = "Shark";
            PropertyOfShark property = shark.AddComponent<PropertyOfShark>();
            property.level = level;
            // Coins are five times the level squared: level 1 gives 5, level 3 gives 45 and level
            // 10 gives 500. The short cast keeps the value exact only up to level 80 (32000),
            // since level 81 gives 32805.
            property.coins = (short)(5 * level * level);
            property.oceanLevel = (short)(level <= 3 ? 1 : 2);
            shark.AddComponent<Movement>();
            Collision collision = shark.AddComponent<Collision>();
            // Every level's Collision gets the whole Shark Levels object plus two audio sources of
            // its own; all three are private fields written through Set.
            Set(collision, "sharkLevelHandler", sharkLevels);
            Set(collision, "sharkMergeSound", shark.AddComponent<AudioSource>());
            Set(collision, "newSharkSound", shark.AddComponent<AudioSource>());
            Set(shark.AddComponent<GenerateEgg>(), "Egg", egg);
            shark.AddComponent<Rigidbody2D>();
            // The host sends trigger messages only for pairs with at least one trigger. This flag
            // is what lets sharks meet each other and crates, whose own collider is not a trigger.
            shark.AddComponent<Collider2D>().isTrigger = true;
            shark.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Shark " + level };
        }

        GameObject crate = Make("Crate", active: false);
        crate.tag = "Box";
        BoxMovement boxMovement = crate.AddComponent<BoxMovement>();
        boxMovement.crateBreaking = crate.AddComponent<AudioSource>();
        // Child 0 is the level-1 shark, so the crate carries the lowest level.
        boxMovement.shark = sharkLevels.transform.GetChild(0).gameObject;
        crate.AddComponent<Rigidbody2D>();
        crate.AddComponent<Collider2D>();
        crate.AddComponent<Animator>();

        GameManager gameManager = Make("Game Manager").AddComponent<GameManager>();
        // The private coin and diamond counters point at the Text components that Play.Show
        // prints.
        Set(gameManager, "numberOfCoins", coins);
        Set(gameManager, "numberOfDiamonds", diamonds);
        gameManager.sharkMerge = sharkMerge;

        Initialization initialization = Make("Initialization").AddComponent<Initialization>();
        initialization.oceanLevel1 = ocean1;
        initialization.oceanLevel2 = ocean2;
        initialization.newSharkWindow = newSharkWindow;
        initialization.arrowOcean2 = arrowOcean2;
        initialization.rateUsWindow = rateUsWindow;
        initialization.exitScreenWindow = exitWindow;
        initialization.loadingWindow = loadingWindow;

        SavedDataManagement savedData = Make("Saved Data").AddComponent<SavedDataManagement>();
        savedData.SharkLevelManager = sharkLevels;
        savedData.oceanLevel1 = ocean1;
        savedData.oceanLevel2 = ocean2;

        // The inactive crate becomes SpawnSharkBox's box.
        Make("Spawn Shark Box").AddComponent<SpawnSharkBox>().box = crate;
        Make("Ocean 1 Background").AddComponent<Ocean1BackgroundProcess>();
        Make("Ocean 2 Background").AddComponent<Ocean2BackgroundProcess>();

        GameObject uiObject = Make("UI Manager");
        ui = uiObject.AddComponent<UIManager>();
        Set(ui, "clickSound", uiObject.AddComponent<AudioSource>());
        ui.LoadingScreen = loadingWindow;
        ui.rateUsScreen = rateUsWindow;

        // Google's published sample ids, which serve test ads only.
        AdsManager ads = Make("Ads Manager").AddComponent<AdsManager>();
        Set(ads, "appId", "ca-app-pub-3940256099942544~3347511713");
        Set(ads, "interstitialAdUnitId", "ca-app-pub-3940256099942544/1033173712");
    }
}
