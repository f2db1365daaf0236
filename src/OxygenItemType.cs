/*
 * Sets the target player's oxygen to its maximum, read from index 0 of GetOxygenValue, and returns
 * zero durability whatever value was passed in.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ItemType/OxygenItemType")]
public class OxygenItemType : ItemType
{
    public override float UseItem(GameObject targetPlayer, float durability)
    {
        float playerMaxOxygen = targetPlayer.GetComponent<PlayerController>().GetOxygenValue()[0];
        durability = 0;
        targetPlayer.GetComponent<PlayerController>().SetOxygenLevel(playerMaxOxygen);
        Debug.Log($"Oxygen set to {playerMaxOxygen} for {targetPlayer}");

        return durability;
    }
}
