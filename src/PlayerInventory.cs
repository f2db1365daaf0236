using UnityEngine;
using Unity.Netcode;
using UnityEngine.UI;

public class PlayerInventory : NetworkBehaviour
{
    private Rigidbody2D rb;
    public GameObject inventoryObject;
    public GameObject[] inventory;          //The array that will hold the players items. i.e. 3 element array has 3 slots 
    private int inventoryIndex; //Store each items index to compare with PlayerSelectedIndex.  Index range 0 to inventorySize.
    private int playerSelectedIndex; //Stores what item is selected as an index that coresponds to an array index. Index range 0 to inventorySize. 

    public int inventorySize = 3; //Will determine how many items the player can store. Index range 0 to inventorySize.

    [SerializeField] private GameObject hotbarHighlight; //point to highlighter GameObject
    [SerializeField] private GameObject[] hotbarSlots; //An array of slots that coresponds to the inventory array index.

    public override void OnNetworkSpawn()
    {
        rb = transform.GetComponent<Rigidbody2D>();
        inventory = new GameObject[inventorySize];
        inventoryIndex = 0;
        playerSelectedIndex = inventoryIndex;
    }

    public void CycleInventoryIndex(int cycleVal)
    {
        inventoryIndex -= cycleVal;
        if (inventoryIndex >= inventorySize)    //Wrap item index in array to loop
            inventoryIndex = 0;

        if (inventoryIndex < 0)
            inventoryIndex = inventorySize - 1; //Wrap item index in array to loop

        playerSelectedIndex = inventoryIndex;
        hotbarHighlight.transform.position = hotbarSlots[playerSelectedIndex].transform.position;
    }

    public void InventoryPickup(float pickupDistance, float pickupRadius)
    {
        foreach (RaycastHit2D hit in Physics2D.CircleCastAll(rb.position, pickupRadius, rb.transform.up, pickupDistance))
        {
            if (hit.transform.CompareTag("InventoryItem") && hit.transform != gameObject.transform && GetEmptySlotIndex() != -1)
            {
                if (inventory[inventoryIndex] != null) //Check if item slot is occupied
                {                  
                    inventoryIndex = GetEmptySlotIndex(); //item stores picked up item in empty slot
                }
  
                Sprite sprite = hit.transform.GetComponent<InventoryItem>().GetInventorySprite();  //Get item sprite from item ref
                hotbarSlots[inventoryIndex].GetComponent<Image>().sprite = sprite;      //Set item UI sprite img   
                inventory[inventoryIndex] = hit.transform.gameObject;               //Store item in item array of slots

                Debug.Log("pickup");
                RequestPickupDropServerRpc(false, hit.transform.gameObject); //Call method to deactive object in world

                inventoryIndex = playerSelectedIndex;                    //Reset item index to highlighter slot
            }
        }
    }
    
    public void InventoryDrop() //Drops item from selected slot
    {
        if (inventory[inventoryIndex] != null) 
        {
            GameObject droppedItem = inventory[inventoryIndex];         //Store destroy/drop item ref

            inventory[inventoryIndex] = null;                           //Empty the selected slot

            hotbarSlots[inventoryIndex].GetComponent<Image>().sprite = null;   //Clear/nullify image sprite
 
            Debug.Log("drop");
            RequestPickupDropServerRpc(true, droppedItem); //Method to enable item and drop it at the inventory object location
            
        }
    }

    public void UseInventoryItem()
    {
        if (inventory[inventoryIndex] != null) 
            inventory[inventoryIndex].GetComponent<InventoryItem>().UseItem(rb.gameObject);
    }

    public void DestroyInventoryItem(GameObject destroyObject)
    {
        foreach (GameObject item in inventory)
        {
            if (item == destroyObject)
            {
                int i = System.Array.IndexOf(inventory, item);
                inventory[i] = null;

                hotbarSlots[i].GetComponent<Image>().sprite = null;
            }
        }

    }

    public int GetEmptySlotIndex()
    {
        int emptySlot = -1;
        
        foreach (GameObject item in inventory)
        {
            if (item == null)
            {
                emptySlot = System.Array.IndexOf(inventory, item);                         
            }
        }
        return emptySlot;
    }

    public float GetInventoryIndex()
    {
        return inventoryIndex;
    }

    [ClientRpc] //Client call to disable/enable gameobject in world
    public void PickupDropClientRpc(bool objectState, NetworkObjectReference target)
    {
        if (target.TryGet(out NetworkObject setObject))
        {
            setObject.transform.position = inventoryObject.transform.position;
            setObject.transform.gameObject.SetActive(objectState);
        }
    }

    [ServerRpc]
    public void RequestPickupDropServerRpc(bool objectState, NetworkObjectReference target)
    {
        PickupDropClientRpc(objectState, target);
    }
}
