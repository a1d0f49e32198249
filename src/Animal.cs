using UnityEngine;

public class Animal : MonoBehaviour
{
    /// <summary>
    /// WolfAI aims its line-of-sight ray at this point.
    /// </summary>
    public Transform eyes;
}
