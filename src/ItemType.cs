/*
 * Item behaviour asset: applies an effect to a player and returns the remaining durability.
 */
using UnityEngine;

public abstract class ItemType : ScriptableObject
{
    public abstract float UseItem(GameObject targetPlayer, float durability);
}
