/*
 * Shows one shop entry and whether it is owned. Start copies the name, image, stat fill and price
 * from the data asset that matches _itemType, then StateCheck takes the save index from that
 * asset's enum and reads PlayerPrefs. Armor, lady armor and weapons keep a state per key, with 0
 * for not purchased, 1 for purchased and 2 for equipped, while abilities keep a count. Purchase
 * only tells whether coins or rewarded-ad views reach the price, and PurchaseDone subtracts the
 * price from TotalCoins and refreshes the GUI coin display.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    public enum ItemType
    {
        Armor,
        Weapon,
        Ability,
        LadyArmor,
    }

    [Serializable]
    public enum ItemState
    {
        NotPurchased,
        Purchased,
        Equipped
    }
    
    /// <summary>
    /// Picks which data asset below is read; Armor and LadyArmor both use _armor, from different
    /// enum fields.
    /// </summary>
    public ItemType _itemType;
    
    // Reference from Shopitem Scriptable Object
    public ArmorData _armor;
    public WeaponData _weapon;
    public AbilitiesData _ability;
    
    /// <summary>
    /// Holds the asset's enum value cast to int and used in save keys, so renaming or reordering
    /// enum members changes the keys and orphans saved progress.
    /// </summary>
    public int index;
    public ItemState itemState;
    
    
    // Assigment to UI
    [Header("Shop public References")]
    public Text name;
    public Image shopImage;
    public Image defence;
    /// <summary>
    /// Overwritten from the data asset in Start for every item type, so the inspector value is not
    /// used.
    /// </summary>
    public int price;
    public Text state;
    public Text abilityCount;
    public ShopItemManager shopItemManager;
    public Image stateImage;
    public Color notPurchasedColor;
    public Color purchasedColor;
    public Color equippedColor;
    
    public Image highlightImage;
    public Color unselectedColor;
    

    void Start()
    {
        AssignValues();
        StateCheck();
    }

    public void StateCheck()
    {
        if (_itemType == ItemType.Armor)
        {
            // Key example: Knight is member 4, giving "Armor4State"; LadyAssassin is member 2,
            // giving "LadyArmor2State".
            index = (int) _armor._armor;
            CheckItemState();
        } 
        else if (_itemType == ItemType.LadyArmor)
        {
            index = (int) _armor._ladyArmor;
            CheckItemState();
        }
        else if (_itemType == ItemType.Weapon)
        {
            index = (int)_weapon._weapon;
            CheckItemState();
        }
        else if (_itemType == ItemType.Ability)
        {
            index = (int)_ability._ability;
            // Ability keys end in Count, so ability3 reads "Ability2Count", the same key
            // AssignValues shows.
            CheckItemState(true);
        }
    }

    public void Select(bool select)
    {
        if (!select)
        {
            // Deselected items take unselectedColor, and selected ones go white.
            highlightImage.color = unselectedColor;
            return;
        }
        highlightImage.color = Color.white;
    }
    
    private void AssignValues()
    {
        if (_itemType == ItemType.Armor || _itemType == ItemType.LadyArmor)
        {
            name.text = _armor._name;
            shopImage.sprite = _armor._armorImage;
            // The same bar shows weapon and ability damage; fillAmount expects 0 to 1, which
            // matches the Range on the armor and ability fields.
            defence.fillAmount = _armor._defence;
            price = _armor._price;
        }
        else if (_itemType == ItemType.Weapon)
        {
            name.text = _weapon._name;
            shopImage.sprite = _weapon._weaponImage;
            defence.fillAmount = _weapon._damage;
            price = _weapon._price;
        }
        else if (_itemType == ItemType.Ability)
        {
            name.text = _ability._name;
            shopImage.sprite = _ability._abilityImage;
            defence.fillAmount = _ability._damage;
            price = _ability._price;
            // Missing keys read as 0, so an ability that was never bought shows 0.
            abilityCount.text = PlayerPrefs.GetInt("Ability" + (int)_ability._ability + "Count").ToString();
        }
    }

    public void CheckItemState()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so items never saved count as not
        // purchased; a stored value other than 0, 1 or 2 leaves itemState and the labels as they
        // were.
        if (PlayerPrefs.GetInt(_itemType.ToString()+index+"State") == 0)
        {
            itemState = ItemState.NotPurchased;
            if (_itemType == ItemType.Armor || _itemType == ItemType.LadyArmor)
            {
                if (_armor.purchaseType == ArmorData.PurchaseType.Ads)
                {
                    // Ad-priced items show progress, so 2 views on a price of 3 read "2 / 3 Ads".
                    state.text = PlayerPrefs.GetInt("RewardedViewCount") + " / " + price + " Ads";
                }
                else
                {
                    state.text = "BUY: " + price;
                }
            }
            
            if (_itemType == ItemType.Weapon)
            {
                if (_weapon.purchaseType == WeaponData.PurchaseType.Ads)
                {
                    state.text = PlayerPrefs.GetInt("RewardedViewCount") + " / " + price + " Ads";
                }
                else
                {
                    state.text = "BUY: " + price;
                }
            }
            
            stateImage.color = notPurchasedColor;
        }
        else if (PlayerPrefs.GetInt(_itemType.ToString()+index+"State") == 1)
        {
            itemState = ItemState.Purchased;
            state.text = "Purchased";
            stateImage.color = purchasedColor;
        }
        else if (PlayerPrefs.GetInt(_itemType.ToString()+index+"State") == 2)
        {
            itemState = ItemState.Equipped;
            state.text = "Equipped";
            stateImage.color = equippedColor;
        }
    }

    public void CheckItemState(bool isAbility)
    {
        // Any nonzero count counts as owned.
        if (PlayerPrefs.GetInt(_itemType.ToString() + index + "Count") == 0)
        {
            itemState = ItemState.NotPurchased;
            abilityCount.text = "0";
            stateImage.color = notPurchasedColor;
        }
        else
        {
            itemState = ItemState.Purchased;
            abilityCount.text = PlayerPrefs.GetInt(_itemType.ToString() + index + "Count").ToString();
            stateImage.color = purchasedColor;
        }

        if (_itemType == ItemType.Ability)
        {
            // The label reads 5x in both purchase modes and is set whether or not any are owned.
            if (_ability.purchaseType == AbilitiesData.PurchaseType.Ads)
            {
                state.text = "5x: " + PlayerPrefs.GetInt("RewardedViewCount") + " / " + price + " Ads";
            }
            else
            {
                state.text = "BUY 5x: " + price;
            }
        }
    }

    public bool Purchase()
    {
        //GuiManager Coins
        int totalCoins = PlayerPrefs.GetInt("TotalCoins");

        //Rewarded added Ads Count
        int adsCount = PlayerPrefs.GetInt("RewardedViewCount");
        
        // Equal amounts are enough: 300 coins meet a price of 300, while 2 ad views fall short of
        // a price of 3.
        if (_itemType == ItemType.Armor || _itemType == ItemType.LadyArmor)
        {
            if (_armor.purchaseType == ArmorData.PurchaseType.Coins)
            {
                if (totalCoins >= price)
                {
                    return true;
                }
                    
                return false;
            }
            else
            {
                // Ad views are only compared here, never used up.
                if (adsCount >= price)
                {
                    return true;
                }
                    
                return false;
            }
        }
        
        if (_itemType == ItemType.Weapon)
        {
            if (_weapon.purchaseType == WeaponData.PurchaseType.Coins)
            {
                if (totalCoins >= price)
                {
                    return true;
                }
                    
                return false;
            }
            else
            {
                if (adsCount >= price)
                {
                    return true;
                }
                    
                return false;
            }
        }
        
        // Any type not handled above, which here means Ability, is judged on coins alone.
        if (totalCoins >= price)
        {
            return true;
        }

        return false;
    }

    public void PurchaseDone()
    {
        // Subtracts without checking funds, so 500 coins at price 300 leave 200, and 100 coins
        // would leave -200.
        PlayerPrefs.SetInt("TotalCoins" , PlayerPrefs.GetInt("TotalCoins")-price);
        // Needs GuiManager.instance to be set.
        GuiManager.instance.AssignCoinsValue(PlayerPrefs.GetInt("TotalCoins"));
    }
}
