using UnityEngine;

/// <summary>
/// One asset per weapon; _price counts coins or ads depending on purchaseType.
/// </summary>
[CreateAssetMenu(menuName = "Weapon")]
public class WeaponData : ScriptableObject
{
    [System.Serializable]
    public enum Weapon
    {
        /// <summary>
        /// Cast to int as the shop index in the "Weapon{index}State" key, so reordering entries
        /// remaps saved purchases.
        /// </summary>
        Default,
        Axe,
        Spear,
        Hammer
    }

    public enum PurchaseType
    {
        Coins,
        Ads
    }

    public Weapon _weapon;
    public PurchaseType purchaseType;

    [Multiline()]
    public string _name;
    public Sprite _weaponImage;
    public int _price;
    [Range(0f, 1f)]
    public float _damage;
}
