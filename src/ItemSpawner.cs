using UnityEngine;

public class ItemSpawner : MonoBehaviour
{
	[SerializeField] private GameObject spawnObject;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
		Instantiate(spawnObject, this.transform.position, Quaternion.identity);
		Destroy(gameObject);
    }
}
