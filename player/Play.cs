using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the loaded scene as a player would: frames of 1/60 s, touches at world points, the back
/// key and the scene's buttons.
/// </summary>
public static class Play
{
    public const float FrameTime = 1f / 60;
    public const string Usage = "usage: wait SECONDS | tap X Y | drag X1 Y1 X2 Y2 | back | click NAME [ARG] | show | quit";

    /// <summary>Initialization's windows, by field name.</summary>
    public static readonly string[] Windows = { "newSharkWindow", "arrowOcean2", "rateUsWindow", "exitScreenWindow", "loadingWindow" };

    /// <summary>Loads the scene and runs its first frame, the first that the screen shows.</summary>
    public static void Start()
    {
        SharkScene.Register();
        SceneManager.LoadScene(0);
        Frame();
    }

    public static GameObject Window(string name) => (GameObject)typeof(Initialization).GetField(name).GetValue(Initialization.instance);

    static void Frame(TouchPhase phase, float x, float y) => Frame(new Touch { position = new Vector2(x, y), phase = phase });

    static void Frame(Touch? touch = null)
    {
        Host.touch = touch;
        Host.Step(FrameTime);
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime) && !Host.quitRequested; i++)
            Frame();
    }

    /// <summary>A touch that begins at the point and ends on the next frame.</summary>
    public static void Tap(float x, float y)
    {
        Frame(TouchPhase.Began, x, y);
        Frame(TouchPhase.Ended, x, y);
    }

    /// <summary>A touch that moves from the first point to the second over 0.5 s, stays 0.1 s and ends.</summary>
    public static void Drag(float x1, float y1, float x2, float y2)
    {
        Frame(TouchPhase.Began, x1, y1);
        for (int i = 1; i <= 30; i++)
            Frame(TouchPhase.Moved, x1 + (x2 - x1) * i / 30, y1 + (y2 - y1) * i / 30);
        for (int i = 0; i < 6; i++)
            Frame(TouchPhase.Stationary, x2, y2);
        Frame(TouchPhase.Ended, x2, y2);
    }

    public static void Back()
    {
        Host.keyDown = KeyCode.Escape;
        Frame();
    }

    /// <summary>Presses a button of the scene; false when there is no such button or argument.</summary>
    public static bool Click(string name, string argument = null)
    {
        var buttons = new Dictionary<string, Action>
        {
            ["ShowOceanLevel1"] = SharkScene.ui.ShowOceanLevel1,
            ["ShowOceanLevel2"] = SharkScene.ui.ShowOceanLevel2,
            ["ShowRateUsWindow"] = SharkScene.ui.ShowRateUsWindow,
            ["PressedRateUsButton"] = SharkScene.ui.PressedRateUsButton,
            ["ExitApplication"] = SharkScene.ui.ExitApplication,
            ["SpawnNumberOfBoxes"] = SpawnSharkBox.instance.SpawnNumberOfBoxes,
            ["rate"] = SharkScene.rateUs.onClickRate,
            ["exit"] = SharkScene.rateUs.onClickExit,
        };
        if (name == "LoadLevel" && int.TryParse(argument, out int level))
            SharkScene.ui.LoadLevel(level);
        else if (name == "ExitWindow" && Windows.Contains(argument))
            SharkScene.ui.ExitWindow(Window(argument));
        else if (buttons.TryGetValue(name, out Action button) && argument == null)
            button();
        else
            return false;
        return true;
    }

    /// <summary>What the screen shows: texts, open windows, the ocean on screen and what is in it.</summary>
    public static string Show()
    {
        var screen = new StringBuilder($"coins {SharkScene.coins.text}, diamonds {SharkScene.diamonds.text}\nopen:");
        foreach (string window in Windows.Where(w => Window(w).activeSelf))
            screen.Append(" " + window);
        GameObject newShark = Window("newSharkWindow");
        if (newShark.activeSelf)
            screen.Append($" (new shark: {newShark.transform.GetChild(2).GetComponent<UnityEngine.UI.Image>().sprite?.name})");

        GameObject ocean = Initialization.instance.oceanLevel1.activeSelf ? Initialization.instance.oceanLevel1 : Initialization.instance.oceanLevel2;
        screen.Append("\nocean on screen: " + ocean.name);
        for (int i = 0; i < ocean.transform.childCount; i++)
        {
            GameObject item = ocean.transform.GetChild(i).gameObject;
            if (item.activeSelf)
                screen.Append(string.Format(CultureInfo.InvariantCulture, "\n  {0} {1}{2} at ({3:0.00}, {4:0.00})", item.name, item.tag,
                    item.GetComponent<PropertyOfShark>() is PropertyOfShark shark ? " level " + shark.level : "", item.transform.position.x, item.transform.position.y));
        }
        return screen.ToString();
    }

    /// <summary>Runs one command line; false when it is not understood.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        bool NumbersAre(int count) => numbers.Length == count && !numbers.Any(float.IsNaN);

        switch (words.FirstOrDefault())
        {
            case null:
                return true;
            case "wait" when NumbersAre(1):
                Wait(numbers[0]);
                return true;
            case "tap" when NumbersAre(2):
                Tap(numbers[0], numbers[1]);
                return true;
            case "drag" when NumbersAre(4):
                Drag(numbers[0], numbers[1], numbers[2], numbers[3]);
                return true;
            case "back" when words.Length == 1:
                Back();
                return true;
            case "click" when words.Length == 2 || words.Length == 3:
                return Click(words[1], words.ElementAtOrDefault(2));
            case "show" when words.Length == 1:
                Console.WriteLine(Show());
                return true;
            default:
                return false;
        }
    }
}
