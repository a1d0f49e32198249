/*
 * Checks the shop tile: how it fills itself from an armor, weapon or ability asset and from saved
 * PlayerPrefs, how it highlights, how Purchase tests whether the price is covered, and how
 * PurchaseDone pays. Helpers build each asset in code with a coin or ad purchase type. Shown
 * places a tile for the asset and steps once, so the tile has read its data and saved state before
 * anything is asserted. Coins are saved under "TotalCoins" and watched ads under
 * "RewardedViewCount", and the base class clears both before each test.
 */
using UnityEngine;
using Xunit;
using static ShopItem;

public class ShopTests : SceneTest
{
    /// <summary>
    /// Builds a coin armor priced at 300 with half defence, so the tile's defence bar should read
    /// 0.5.
    /// </summary>
    static ArmorData Armor(ArmorData.PurchaseType type = ArmorData.PurchaseType.Coins, int price = 300)
    {
        var armor = ScriptableObject.CreateInstance<ArmorData>();
        armor._name = "Barbarian";
        armor._armorImage = new Sprite();
        armor._armor = ArmorData.Armor.Barbarian;
        armor._ladyArmor = ArmorData.LadyArmor.LadyMedieval;
        armor.purchaseType = type;
        armor._price = price;
        armor._defence = .5f;
        return armor;
    }

    /// <summary>
    /// Weapons and abilities are priced at 5, which is also the ad target shown as "/ 5 Ads".
    /// </summary>
    static WeaponData Weapon(WeaponData.PurchaseType type)
    {
        var weapon = ScriptableObject.CreateInstance<WeaponData>();
        weapon._weapon = WeaponData.Weapon.Axe;
        weapon.purchaseType = type;
        weapon._price = 5;
        return weapon;
    }

    static AbilitiesData Ability(AbilitiesData.PurchaseType type = AbilitiesData.PurchaseType.Coins)
    {
        var ability = ScriptableObject.CreateInstance<AbilitiesData>();
        ability._ability = AbilitiesData.Ability.ability2;
        ability.purchaseType = type;
        ability._price = 5;
        return ability;
    }

    /// <summary>The tile after its Start.</summary>
    static ShopItem Shown(ItemType type, ScriptableObject data)
    {
        var tile = SceneLayout.Tile(type, data);
        SceneLoop.Step(.02f);
        return tile;
    }

    [Fact]
    public void Show_FillsTheTileFromItsAsset()
    {
        var armor = Armor();
        var tile = Shown(ItemType.Armor, armor);

        Assert.Equal("Barbarian", tile.name.text);
        Assert.Same(armor._armorImage, tile.shopImage.sprite);
        Assert.Equal(.5f, tile.defence.fillAmount);
        Assert.Equal(300, tile.price);
        // An unbought coin item shows its price after "BUY: ".
        Assert.Equal("BUY: 300", tile.state.text);
        Assert.Equal(tile.notPurchasedColor, tile.stateImage.color);
    }

    [Theory]
    [InlineData(1, ItemState.Purchased, "Purchased")]
    [InlineData(2, ItemState.Equipped, "Equipped")]
    public void Show_SavedStates(int saved, ItemState state, string text)
    {
        // A saved 1 means purchased and a saved 2 means equipped, and each state has its own text
        // and colour.
        PlayerPrefs.SetInt("Armor1State", saved);
        var tile = Shown(ItemType.Armor, Armor());

        Assert.Equal(state, tile.itemState);
        Assert.Equal(text, tile.state.text);
        Assert.Equal(saved == 1 ? tile.purchasedColor : tile.equippedColor, tile.stateImage.color);
    }

    [Fact]
    public void Show_AdItemsCountTheAdsWatched()
    {
        PlayerPrefs.SetInt("RewardedViewCount", 3);

        // Ad items show the ads watched over the price, and ability tiles prefix this with "5x: ".
        Assert.Equal("3 / 5 Ads", Shown(ItemType.Weapon, Weapon(WeaponData.PurchaseType.Ads)).state.text);
        Assert.Equal("5x: 3 / 5 Ads", Shown(ItemType.Ability, Ability(AbilitiesData.PurchaseType.Ads)).state.text);
    }

    [Fact]
    public void Show_LadyArmorReadsItsOwnKey()
    {
        // The regular armor key says equipped, yet the lady armor tile shows purchased, so that
        // tile reads only its "LadyArmor" key.
        PlayerPrefs.SetInt("Armor1State", 2);
        PlayerPrefs.SetInt("LadyArmor1State", 1);

        Assert.Equal("Purchased", Shown(ItemType.LadyArmor, Armor()).state.text);
    }

    [Fact]
    public void Show_AbilityCountIsItsOwn()
    {
        // A count saved under the other ability's key is ignored. The tile with no count of its
        // own shows 0 and stays not purchased.
        PlayerPrefs.SetInt("Ability0Count", 3);
        var none = Shown(ItemType.Ability, Ability());
        PlayerPrefs.SetInt("Ability1Count", 4);
        var four = Shown(ItemType.Ability, Ability());

        Assert.Equal("0", none.abilityCount.text);
        Assert.Equal(ItemState.NotPurchased, none.itemState);
        // A count of 4 marks the tile purchased, while its button still reads "BUY 5x: 5".
        Assert.Equal("4", four.abilityCount.text);
        Assert.Equal(ItemState.Purchased, four.itemState);
        Assert.Equal("BUY 5x: 5", four.state.text);
    }

    [Fact]
    public void Select_HighlightsTheTile()
    {
        var tile = Shown(ItemType.Armor, Armor());

        // Unselecting applies the tile's unselected colour, and selecting turns the highlight
        // white.
        tile.Select(false);
        Assert.Equal(tile.unselectedColor, tile.highlightImage.color);
        tile.Select(true);
        Assert.Equal(Color.white, tile.highlightImage.color);
    }

    [Fact]
    public void Check_ChangesNothing()
    {
        PlayerPrefs.SetInt("TotalCoins", 300);
        var tile = Shown(ItemType.Armor, Armor());

        // Purchase only answers whether the price is covered. With exactly 300 coins it returns
        // true, yet the coins and the tile's state stay the same.
        Assert.True(tile.Purchase());
        Assert.Equal(300, PlayerPrefs.GetInt("TotalCoins"));
        Assert.Equal(ItemState.NotPurchased, tile.itemState);
    }

    [Theory]
    [InlineData(ItemType.Armor, false, 299, 9, false)]
    [InlineData(ItemType.Armor, true, 0, 300, true)]
    [InlineData(ItemType.Weapon, false, 5, 0, true)]
    [InlineData(ItemType.Weapon, true, 999, 4, false)]
    public void Check_CoinsOrAdsCoverThePrice(ItemType type, bool ads, int coins, int adsWatched, bool expected)
    {
        // Coin items compare coins to the price and ignore ads, so 299 coins and 9 ads fail the
        // 300 armor. Ad items compare ads watched to the price and ignore coins, so 300 ads buy
        // the 300 armor, while 4 ads miss the weapon's 5 despite 999 coins. An exact match is
        // enough, as 5 coins for the 5 weapon shows.
        PlayerPrefs.SetInt("TotalCoins", coins);
        PlayerPrefs.SetInt("RewardedViewCount", adsWatched);
        ScriptableObject data = type == ItemType.Armor
            ? Armor(ads ? ArmorData.PurchaseType.Ads : ArmorData.PurchaseType.Coins)
            : Weapon(ads ? WeaponData.PurchaseType.Ads : WeaponData.PurchaseType.Coins);

        Assert.Equal(expected, Shown(type, data).Purchase());
    }

    [Fact]
    public void Check_AbilityBoughtWithAdsStillCostsCoins()
    {
        // Ten ads watched are not enough for an ad ability when no coins are saved. Once 5 coins
        // are saved, the check passes.
        PlayerPrefs.SetInt("RewardedViewCount", 10);
        var tile = Shown(ItemType.Ability, Ability(AbilitiesData.PurchaseType.Ads));

        Assert.False(tile.Purchase());
        PlayerPrefs.SetInt("TotalCoins", 5);
        Assert.True(tile.Purchase());
    }

    [Fact]
    public void Pay_TakesThePriceAndShowsTheCoins()
    {
        // The GUI is created so that the paid total can be shown on its coin text.
        var gui = SceneLayout.Gui(null, null);
        PlayerPrefs.SetInt("TotalCoins", 500);
        var tile = Shown(ItemType.Armor, Armor());

        // Paying takes the 300 price from 500, leaving 200 saved and displayed.
        tile.PurchaseDone();

        Assert.Equal(200, PlayerPrefs.GetInt("TotalCoins"));
        Assert.Equal("200", gui.coins.text);
    }
}
