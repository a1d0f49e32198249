using UnityEngine;

/// <summary>
/// Keeps the main camera at its target plus offset: the selected player, or the dragon while it
/// breathes fire.
/// </summary>
public class CamFollow : MonoBehaviour
{
    public GameplayCharacterManager characterManager;
    public Transform dragon;
    public Transform target;
    public Vector3 offset;

    void Start()
    {
        SetCameragply();
    }

    void LateUpdate()
    {
        transform.position = target.position + offset;
    }

    public void SetCameraDragon()
    {
        target = dragon;
    }

    public void SetCameragply()
    {
        target = characterManager.SelectCharacter().transform;
    }
}
