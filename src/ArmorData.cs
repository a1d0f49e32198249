/*
 * Asset data for one armor shop entry; ShopItem uses _armor or _ladyArmor as its save index,
 * _defence as a 0 to 1 bar fill, and _price against coins or ad views by purchaseType.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Armor")]
public class ArmorData : ScriptableObject
{
    [System.Serializable]
    public enum Armor
    {
        Default,
        Barbarian,
        Medieval,
        Assassin,
        Knight
    }
    
    public enum LadyArmor
    {
        LadyDefault,
        LadyMedieval,
        LadyAssassin
    }

    public enum PurchaseType
    {
        Coins,
        Ads
    }
    
    public Armor _armor;
    public LadyArmor _ladyArmor;
    public PurchaseType purchaseType;
    
    [Multiline()]
    public string _name;
    public Sprite _armorImage;
    public int _price;
    [Range(0f, 1f)] 
    public float _defence;

    public Color testColor;

}
