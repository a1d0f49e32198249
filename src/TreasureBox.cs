using UnityEngine;

public class TreasureBox : MonoBehaviour
{
    public int health = 100;

    public void ApplyDamage(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            // Broken open: the box leaves the scene, so no scan finds it again.
            gameObject.SetActive(false);
        }
    }
}
