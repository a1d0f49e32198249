/*
 * Asset describing a rewarded-ad payout: energy or coins, and how many.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RewardedAd")]
public class RewardedAdsType : ScriptableObject
{
    public enum RewardTypes
    {
        Energy,
        Coins
    }

    public RewardTypes _rewardType;
    public int _quantity;
}
