using UnityEngine;

public class Health : MonoBehaviour
{
    public float health = 100f;

    /// <summary>
    /// FieldOfView passes true from damage mode 0 and false from mode 1; the loss is the same.
    /// </summary>
    public void ApplyDamage(float damage, bool modeZero)
    {
        health -= damage;
    }
}
