using UnityEngine;

[CreateAssetMenu(menuName = "ItemType/OxygenItemType")]
public class OxygenItemType : ItemType
{
    public override float UseItem(GameObject targetPlayer, float durability)
    {
        float playerOxygen = targetPlayer.GetComponent<PlayerController>().GetOxygenValue()[0];
        durability = 0;
        targetPlayer.GetComponent<PlayerController>().SetOxygenLevel(playerOxygen);
        Debug.Log($"Oxygen set to {playerOxygen} for {targetPlayer}");

        return durability;
    }
}
