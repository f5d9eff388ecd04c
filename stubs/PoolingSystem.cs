// Replacement for the PoolingSystem plug-in: InstantiateAPS reuses an inactive pooled copy of the
// named prefab or makes one under the pool; DestroyAPS puts a copy back (inactive).
using System.Collections.Generic;
using UnityEngine;

public class PoolingSystem : MonoBehaviour
{
	public static PoolingSystem Instance;

	/// <summary>The pooled prefabs, found by their names.</summary>
	public GameObject[] poolingItems;

	readonly Dictionary<string, List<GameObject>> pooled = new Dictionary<string, List<GameObject>>();

	void Awake()
	{
		Instance = this;
	}

	public GameObject InstantiateAPS(string itemType, Vector3 itemPosition, Quaternion itemRotation)
	{
		if (!pooled.TryGetValue(itemType, out List<GameObject> copies))
		{
			pooled[itemType] = copies = new List<GameObject>();
		}
		GameObject go = copies.Find(copy => !copy.activeSelf);
		if (go == null)
		{
			go = (GameObject)Instantiate(System.Array.Find(poolingItems, item => item.name == itemType));
			go.transform.parent = transform;
			copies.Add(go);
		}
		go.transform.localPosition = itemPosition;
		go.transform.localRotation = itemRotation;
		go.SetActive(true);
		return go;
	}
}

public static class PoolingSystemExtensions
{
	public static void DestroyAPS(this GameObject go)
	{
		go.SetActive(false);
	}
}
