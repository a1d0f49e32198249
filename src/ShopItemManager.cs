using UnityEngine;

/// <summary>
/// The shop that holds the tiles; each ShopItem keeps a reference to it.
/// </summary>
public class ShopItemManager : MonoBehaviour
{
}
