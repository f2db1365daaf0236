using System.Collections.Generic;
using UnityEngine;

public class OxygenStation : MonoBehaviour
{
    public List<Collider2D> playerProxList = new List<Collider2D>();
    [SerializeField] private Collider2D proximityTrigger;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Get players nearby
        proximityTrigger.Overlap(playerProxList);
        foreach (var playerProx in playerProxList)
        {
            // Check if player
            if (playerProx.transform.CompareTag("Player"))
            {
                // Replenish player oxygen
                playerProx.GetComponentInParent<PlayerController>().SetOxygenLevel(100);
            }
            else
            {
                continue;
            }
        }
    }
}
