using UnityEngine;

/// <summary>
/// Holds the playable characters; the player's choice is saved as an index in PlayerPrefs.
/// </summary>
public class GameplayCharacterManager : MonoBehaviour
{
    public GameObject[] characters;

    public GameObject SelectCharacter()
    {
        // No saved choice reads 0, the first character.
        return characters[PlayerPrefs.GetInt("SelectedCharacter")];
    }
}
