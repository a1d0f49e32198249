using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's HUD: the coin display, and the buttons that tag the wolf and the dragon as the
/// player's companions.
/// </summary>
public class GuiManager : MonoBehaviour
{
    public static GuiManager instance;
    /// <summary>
    /// Static, so WolfAI reads them without a reference; once raised, companions act on level 1 too.
    /// </summary>
    public static bool tagfrnd;
    public static bool tagDragn;

    public Text coins;
    public WolfAI wolf;
    public WolfAI dragon;

    void Awake()
    {
        instance = this;
    }

    public void AssignCoinsValue(int value)
    {
        coins.text = value.ToString();
    }

    // Wolf button
    public void TagFriend()
    {
        tagfrnd = true;
        wolf.tag();
    }

    // Dragon button
    public void TagDragon()
    {
        tagDragn = true;
        dragon.tagDragen();
    }
}
