/*
 * Networked item with a sprite, durability and an ItemType asset that carries its effect. Each use
 * passes the current durability to the ItemType and keeps what it returns. At zero or below, the
 * item is removed from the user's PlayerInventory and the server is asked to destroy it.
 */
using Unity.Netcode;
using UnityEngine;

public class InventoryItem : NetworkBehaviour
{
    [SerializeField] private Sprite inventorySprite;

    [SerializeField] private ItemType itemType;
    [SerializeField] private float totalDurability = 100;
    private float durability;

    private void Start()
    {
        durability = totalDurability;

        // Check if Sprite not manually assigned
        if (inventorySprite == null)
        {
            inventorySprite = GetComponent<SpriteRenderer>().sprite;
        }
    }

    public void UseItem(GameObject targetPlayer)
    {
        durability = itemType.UseItem(targetPlayer, durability);
        if (durability <= 0)
        {
            targetPlayer.GetComponent<PlayerInventory>().DestroyInventoryItem(gameObject);
            DestroyServerRpc();
        }
    }

    /// <summary>
    /// RequireOwnership is false, so any client holding the item can ask the server to destroy it.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    private void DestroyServerRpc()
    {
        Destroy(gameObject);
    }

    public Sprite GetInventorySprite()
    {
        return inventorySprite;
    }

    public ItemType GetItemType()
    {
        return itemType;
    }
}
