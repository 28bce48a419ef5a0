using UnityEngine;

/// <summary>
/// The rating window's screen: moving on from it closes the window and the game goes on.
/// </summary>
public class Android_Rate_Us : MonoBehaviour
{
    public void Next_Screen()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// This game has no hydraulics screen, so it moves on the same way.
    /// </summary>
    public void Next_Screen_Hydraulics()
    {
        Next_Screen();
    }
}
