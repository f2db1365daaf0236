/*
 * Heals the target player by up to the item's remaining durability, reading maximum health from
 * index 0 and current health from index 1, and returns the durability left unused.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ItemType/HealItemType")]
public class HealItemType : ItemType
{
    public override float UseItem(GameObject targetPlayer, float durability)
    {
        float playerMaxHealth = targetPlayer.GetComponent<PlayerController>().GetHealthValue()[0];
        float playerHealth = targetPlayer.GetComponent<PlayerController>().GetHealthValue()[1];
        float availableHealth = playerMaxHealth - playerHealth;

        // With max 100, health 70 and durability 50, 30 is missing, so 30 is healed and 20
        // returned; durability of 30 or less is all spent and 0 returned.
        if (availableHealth < durability)
        {
           durability = durability - availableHealth;
        }
        else
        {
            availableHealth = durability;
            durability = 0;
        }
        targetPlayer.GetComponent<PlayerController>().RequestChangeHealthServerRpc(availableHealth, targetPlayer);
        Debug.Log($"Health set to {availableHealth} for {targetPlayer}");

        return durability;
    }
}
