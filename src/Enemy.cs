using UnityEngine;

public class Enemy : MonoBehaviour
{
    public bool isAlive = true;
    public float health = 100f;
    /// <summary>
    /// WolfAI aims its line-of-sight ray at this point.
    /// </summary>
    public Transform eyes;

    public void ApplyDamage(float damage, bool modeZero)
    {
        health -= damage;
        if (health <= 0)
        {
            // The body leaves the scene, so no scan or companion targets it again.
            isAlive = false;
            gameObject.SetActive(false);
        }
    }
}
