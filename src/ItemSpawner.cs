using Unity.Netcode;
using UnityEngine;

public class ItemSpawner : MonoBehaviour
{
	[SerializeField] private GameObject spawnObject;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
		if (NetworkManager.Singleton.IsServer)
		{
			Instantiate(spawnObject, this.transform.position, Quaternion.identity).GetComponent<NetworkObject>().Spawn();
		}
		Destroy(gameObject);
    }
}
