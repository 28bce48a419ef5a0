using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads the player's scene on a fresh save folder and plays it through the stand-in's
/// frames and input. The game keeps its state in statics, so the tests run one at a time, in this
/// one class, and each starts from a known state.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// The writer in place before the test; Dispose puts it back so later output reaches the runner
    /// again.
    /// </summary>
    readonly TextWriter console = Console.Out;
    /// <summary>
    /// Collects everything printed through Console, including Debug.Log and the line OpenURL
    /// writes, so tests can search it for expected text.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Properties rather than fields, so they always read the current Initialization.instance,
    /// which a scene load replaces.
    /// </summary>
    static GameObject Ocean1 => Initialization.instance.oceanLevel1;
    static GameObject Ocean2 => Initialization.instance.oceanLevel2;

    public GameTests()
    {
        // Redirected before Restart so the first frame's output is captured too.
        Console.SetOut(output);
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Restart();
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>A new run of the program on the same save folder: statics as at launch, then the first frame.</summary>
    static void Restart()
    {
        // These statics survive a reload, so they are zeroed as at launch; anything the game saved
        // is then read back by the start.
        GameManager.totalCoins = GameManager.totalDiamonds = GameManager.maxSharkLevelAchieved = SpawnSharkBox.noOfBoxesSpawned = 0;
        // Only Application.Quit sets this, so it is cleared to keep an earlier quit from carrying
        // over.
        Host.quitRequested = false;
        Play.Start();
    }

    /// <summary>
    /// Counts only direct children of the ocean that are activeSelf and carry exactly that tag;
    /// inactive children and deeper descendants are skipped.
    /// </summary>
    static GameObject[] InOcean(GameObject ocean, string tag) =>
        Enumerable.Range(0, ocean.transform.childCount).Select(i => ocean.transform.GetChild(i).gameObject)
            .Where(o => o.activeSelf && o.tag == tag).ToArray();

    /// <summary>Puts a shark of that level in its ocean, as the game does when it restores one.</summary>
    static GameObject Spawn(int level, float x, float y)
    {
        // Level n copies child n - 1 of SharkLevelManager, so level 1 is child 0; the position is
        // taken as world position because the copy has no parent yet.
        GameObject shark = UnityEngine.Object.Instantiate(SavedDataManagement.instance.SharkLevelManager.transform.GetChild(level - 1).gameObject, new Vector3(x, y, 0), Quaternion.identity);
        // SetActive calls Host.Enable only when the copy was inactive in the hierarchy, so a copy
        // of an inactive template gets its OnEnable here.
        shark.SetActive(true);
        // The parent setter keeps world position, so the shark stays at (x, y) while its
        // localPosition becomes relative to the ocean its oceanLevel names.
        shark.transform.parent = (shark.GetComponent<PropertyOfShark>().oceanLevel == 1 ? Ocean1 : Ocean2).transform;
        // One frame passes so the new shark has been updated once before the test acts on it.
        Play.Wait(Play.FrameTime);
        return shark;
    }

    static GameObject LandedCrate()
    {
        // CrateDropsIntoOcean1AndIsSaved shows a crate has landed by timeToDropCrate + 3; Single
        // fails if there is none or more than one.
        Play.Wait(GameManager.timeToDropCrate + 3);
        return InOcean(Ocean1, "Box").Single();
    }

    static void AssertAt(float x, float y, GameObject item)
    {
        // Each axis may be off by 0.1 and z is not checked; AssertAt(1, -1, item) passes for x
        // from 0.9 to 1.1.
        Assert.InRange(item.transform.position.x, x - 0.1f, x + 0.1f);
        Assert.InRange(item.transform.position.y, y - 0.1f, y + 0.1f);
    }

    [Fact]
    public void FirstStartShowsOcean1WithNoCoins()
    {
        Assert.False(Initialization.instance.loadingWindow.activeSelf);
        Assert.True(Ocean1.activeSelf);
        Assert.False(Ocean2.activeSelf);
        Assert.Equal("0", SharkScene.coins.text);
    }

    [Fact]
    public void CrateDropsIntoOcean1AndIsSaved()
    {
        // Half a second before the drop time there is no crate yet; 3.5 seconds later there is
        // exactly one.
        Play.Wait(GameManager.timeToDropCrate - 0.5f);
        Assert.Empty(InOcean(Ocean1, "Box"));

        Play.Wait(3.5f);

        GameObject crate = InOcean(Ocean1, "Box").Single();
        // Once landed, the crate no longer reports isSpawned, and the first ocean's save file
        // exists.
        Assert.False(crate.GetComponent<BoxMovement>().isSpawned);
        Assert.True(File.Exists(Application.persistentDataPath + "/oceanData1.dat"));
    }

    [Fact]
    public void TapBreaksCrateIntoLevel1Shark()
    {
        Vector3 at = LandedCrate().transform.position;

        // A second tap while the crate breaks does not break it again.
        Play.Tap(at.x, at.y);
        Play.Tap(at.x, at.y);
        Play.Wait(0.5f);

        Assert.Empty(InOcean(Ocean1, "Box"));
        // Breaking the crate takes it back off the count, from 1 to 0.
        Assert.Equal(0, SpawnSharkBox.noOfBoxesSpawned);
        GameObject shark = InOcean(Ocean1, "Shark").Single();
        Assert.Equal(1, shark.GetComponent<PropertyOfShark>().level);
        // Movement's bounds in x (local -4.25..0) are narrower than the crate's.
        AssertAt(Math.Clamp(at.x, Ocean1.transform.position.x - 4.25f, Ocean1.transform.position.x), at.y, shark);

        // The save holds the shark alone, not the crate it replaced.
        Restart();
        // After a restart the crate is gone and one shark remains.
        Assert.Empty(InOcean(Ocean1, "Box"));
        Assert.Single(InOcean(Ocean1, "Shark"));
    }

    [Fact]
    public void DraggedSharkFollowsTouchAndStopsAtOceanBounds()
    {
        GameObject shark = Spawn(1, 0, 0);

        // Moves the shark from (0, 0) to (1, -1) with the touch.
        Play.Drag(0, 0, 1, -1);
        AssertAt(1, -1, shark);

        // Movement clamps local x to 0 and local y to 0.32.
        Play.Drag(1, -1, 10, 10);
        // (10, 10) is past both limits, so the shark ends at the ocean's x and 0.32 above its y.
        AssertAt(Ocean1.transform.position.x, Ocean1.transform.position.y + 0.32f, shark);
    }

    [Fact]
    public void TwoLevel1SharksMergeIntoLevel2()
    {
        Spawn(1, 0, 0);
        // 1.2 apart, so dragging the first to (1.2, 0) drops it on the second.
        Spawn(1, 1.2f, 0);

        Play.Drag(0, 0, 1.2f, 0);
        Play.Wait(0.5f);

        GameObject shark = InOcean(Ocean1, "Shark").Single();
        Assert.Equal(2, shark.GetComponent<PropertyOfShark>().level);
        // The merged shark lies between the midpoint 0.6 and the drop point 1.2.
        Assert.InRange(shark.transform.position.x, 0.6f, 1.2f);
        // The first level 2 earns one diamond and opens the new-shark window showing the sprite
        // named "Shark 2".
        Assert.Equal(1, GameManager.totalDiamonds);
        Assert.True(Initialization.instance.newSharkWindow.activeSelf);
        Assert.Equal("Shark 2", Initialization.instance.newSharkWindow.transform.GetChild(2).GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Contains("Interstitial shown", output.ToString());

        // The save holds the new shark alone, not the merged ones.
        Restart();
        Assert.Equal(2, InOcean(Ocean1, "Shark").Single().GetComponent<PropertyOfShark>().level);
    }

    [Fact]
    public void EggPaysItsSharksCoins()
    {
        Spawn(2, 0, 0);

        // Within 2.2 seconds one level-2 shark has paid 20 coins in all.
        Play.Wait(2.2f);

        Assert.Equal(20, GameManager.totalCoins);
    }

    [Fact]
    public void CoinTextAbbreviates()
    {
        // 999 stays as it is; 12345 becomes 12.3K and 2500000 becomes 2.5M. A frame after each
        // value lets the text update.
        foreach ((double coins, string text) in new[] { (999d, "999"), (12345d, "12.3K"), (2500000d, "2.5M") })
        {
            GameManager.totalCoins = coins;
            Play.Wait(Play.FrameTime);
            Assert.Equal(text, SharkScene.coins.text);
        }
    }

    [Fact]
    public void OceansSwitchAndTheOneOffScreenPaysInTheBackground()
    {
        Spawn(1, 0, 0);
        Play.Click("ShowOceanLevel2");
        Assert.True(Ocean2.activeSelf);
        Assert.False(Ocean1.activeSelf);

        // The shark in ocean 1 keeps paying while ocean 2 is shown: 5 coins in 2.1 seconds.
        Play.Wait(2.1f);
        Assert.Equal(5, GameManager.totalCoins);

        Play.Click("ShowOceanLevel1");
        Assert.True(Ocean1.activeSelf);
        Assert.False(Ocean2.activeSelf);

        // Level 3 sharks land in ocean 2, because Spawn follows their oceanLevel; merging them
        // makes a level 4 there and shows arrowOcean2.
        Spawn(3, -1, -2);
        Spawn(3, 0.2f, -2);
        Play.Drag(-1, -2, 0.2f, -2);
        Play.Wait(0.5f);
        Assert.Equal(4, InOcean(Ocean2, "Shark").Single().GetComponent<PropertyOfShark>().level);
        Assert.True(Initialization.instance.arrowOcean2.activeSelf);
    }

    [Fact]
    public void SaveAndRestore()
    {
        Spawn(1, -1, -3);
        Spawn(2, 1, -3);
        GameManager.totalDiamonds = 3;
        // With 3 diamonds set, one click drops crates; six seconds lets them land before the coins
        // are read.
        Play.Click("SpawnNumberOfBoxes");
        Play.Wait(6);
        double coins = GameManager.totalCoins;

        Restart();

        Assert.Equal(new[] { 1, 2 }, InOcean(Ocean1, "Shark").Select(s => (int)s.GetComponent<PropertyOfShark>().level).OrderBy(l => l));
        // Three crates come back from the save, beside the level 1 and level 2 sharks, with the
        // same coins and diamonds.
        Assert.Equal(3, InOcean(Ocean1, "Box").Length);
        // Restored crates count toward the cap.
        Assert.Equal(3, SpawnSharkBox.noOfBoxesSpawned);
        Assert.Equal(coins, GameManager.totalCoins);
        Assert.Equal(3, GameManager.totalDiamonds);

        // Overwrites the ocean save with a serialized List<string>, which LoadOceanObjects must
        // reject with SerializationException.
        using (FileStream file = File.Create(Application.persistentDataPath + "/oceanData1.dat"))
            new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<string> { "not ocean data" });
        Assert.Throws<SerializationException>(() => SavedDataManagement.instance.LoadOceanObjects());

        // A start on that file still loads the player's data and leaves the loading window.
        Restart();
        Assert.False(Initialization.instance.loadingWindow.activeSelf);
        Assert.Equal(3, GameManager.totalDiamonds);
    }

    [Fact]
    public void BackOpensExitWindowThatClosesAndExitQuits()
    {
        Play.Back();
        Assert.True(Initialization.instance.exitScreenWindow.activeSelf);

        // Click returns true here, and the exit window closes.
        Assert.True(Play.Click("ExitWindow", "exitScreenWindow"));
        Assert.False(Initialization.instance.exitScreenWindow.activeSelf);

        Play.Click("ExitApplication");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void RatingWindowOpensAfterThresholdMergesUntilThePlayerRates()
    {
        // One below the threshold, so a single merge reaches it.
        GameManager.sharksMixed = GameManager.rateUsWindowThreshold - 1;
        Spawn(1, 0, 0);
        Spawn(1, 1.2f, 0);
        Play.Drag(0, 0, 1.2f, 0);
        Play.Wait(0.5f);
        Assert.True(Initialization.instance.rateUsWindow.activeSelf);

        // "exit" only closes the window; ShowRateUsWindow reopens it and "rate" closes it again.
        Play.Click("exit");
        Assert.False(Initialization.instance.rateUsWindow.activeSelf);
        Play.Click("ShowRateUsWindow");
        Play.Click("rate");
        Assert.False(Initialization.instance.rateUsWindow.activeSelf);

        Restart();
        // After the player rated, the window stays closed through a restart even at the threshold.
        GameManager.sharksMixed = GameManager.rateUsWindowThreshold;
        Play.Wait(Play.FrameTime);
        Assert.False(Initialization.instance.rateUsWindow.activeSelf);

        Play.Click("PressedRateUsButton");
        // OpenURL prints the address, so the store link shows up in the captured output.
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", output.ToString());
    }

    [Fact]
    public void SpawnNumberOfBoxesDropsUpToThreeWithinTheCap()
    {
        Play.Click("SpawnNumberOfBoxes");
        // One click brings the count to 3; five more stop at maxNoOfBoxes, both in the count and
        // in landed crates.
        Assert.Equal(3, SpawnSharkBox.noOfBoxesSpawned);

        for (int i = 0; i < 5; i++)
            Play.Click("SpawnNumberOfBoxes");
        Play.Wait(6);

        Assert.Equal(GameManager.maxNoOfBoxes, SpawnSharkBox.noOfBoxesSpawned);
        Assert.Equal(GameManager.maxNoOfBoxes, InOcean(Ocean1, "Box").Length);
    }

    [Fact]
    public void LoadLevelShowsLoadingScreenAndLoadsTheSceneAgain()
    {
        Initialization before = Initialization.instance;

        Play.Click("LoadLevel", "0");

        // == treats a destroyed object as null, so this holds once the scene load has destroyed
        // the old instance; Assert.Null would check the reference instead.
        Assert.True(before == null);
        // The loading window shows right after the load and is closed one frame later.
        Assert.True(Initialization.instance.loadingWindow.activeSelf);
        Play.Wait(Play.FrameTime);
        Assert.False(Initialization.instance.loadingWindow.activeSelf);
    }

    [Fact]
    public void MergeRules()
    {
        // Only the first shark of a level earns a diamond.
        foreach (float x in new[] { -1.8f, 0.6f })
        {
            // Two pairs 1.2 apart, at -1.8 and 0.6, each merge into level 2.
            Spawn(1, x, -3);
            Spawn(1, x + 1.2f, -3);
            Play.Drag(x, -3, x + 1.2f, -3);
            Play.Wait(0.5f);
        }
        Assert.Equal(new[] { 2, 2 }, InOcean(Ocean1, "Shark").Select(s => (int)s.GetComponent<PropertyOfShark>().level));
        Assert.Equal(1, GameManager.totalDiamonds);

        // Sharks of different levels don't merge.
        Spawn(1, -1.8f, 1);
        Spawn(2, -0.6f, 1);
        Play.Drag(-1.8f, 1, -0.6f, 1);
        Play.Wait(0.5f);
        // The two level 2 sharks plus a level 1 and a level 2 that did not merge make 4.
        Assert.Equal(4, InOcean(Ocean1, "Shark").Length);

        // Nor do sharks at maxSharkLevel.
        Play.Click("ShowOceanLevel2");
        Spawn(GameManager.maxSharkLevel, 0, 0);
        Spawn(GameManager.maxSharkLevel, 1.2f, 0);
        Play.Drag(0, 0, 1.2f, 0);
        Play.Wait(0.5f);
        Assert.Equal(2, InOcean(Ocean2, "Shark").Length);

        // A shark dragged past the corner of one of its level, on to a shark of another, merges with neither.
        Spawn(4, 2, -4);
        Spawn(4, -1.2f, -0.6f);
        Spawn(5, -2, 3.5f);
        Play.Drag(2, -4, -2, 3.5f);
        Play.Wait(0.5f);
        Assert.Equal(5, InOcean(Ocean2, "Shark").Length);
    }

    [Fact]
    public void CrateDraggedLongerThanATapMovesAndDoesNotBreak()
    {
        GameObject crate = LandedCrate();

        // A drag from the crate to (0, 0) moves it there, and the same crate object remains.
        Play.Drag(crate.transform.position.x, crate.transform.position.y, 0, 0);
        Play.Wait(0.5f);

        Assert.Same(crate, InOcean(Ocean1, "Box").Single());
        AssertAt(0, 0, crate);
    }
}
