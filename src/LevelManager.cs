using UnityEngine;

/// <summary>
/// Publishes the current level's number; WolfAI reads it to decide when companions act and whistle.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static int lvlno;
    public int levelNumber = 1;

    void Start()
    {
        lvlno = levelNumber;
    }
}
