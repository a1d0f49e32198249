/*
 * Asset data for one ability shop entry: its ability slot, whether it costs coins or ad views, and
 * what the shop shows for it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Abilities")]
public class AbilitiesData : ScriptableObject
{
    [System.Serializable]
    public enum Ability
    {
        ability1,
        ability2,
        ability3
    }

    public enum PurchaseType
    {
        Coins,
        Ads
    }
    
    public Ability _ability;
    public PurchaseType purchaseType;
    
    [Multiline()]
    public string _name;
    public Sprite _abilityImage;
    public int _price;
    [Range(0f, 1f)] 
    public float _damage;
}
