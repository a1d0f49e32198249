using UnityEngine;

/// <summary>
/// Switches the dragon's fire breath object on and off.
/// </summary>
public class FireAttack : MonoBehaviour
{
    public GameObject fire;

    public void EnableFireAttack()
    {
        fire.SetActive(true);
    }

    public void DisableFireAttack()
    {
        fire.SetActive(false);
    }
}
