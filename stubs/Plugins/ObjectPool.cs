// Stand-in for the object-pool plug-in: CreatePool, Spawn, Recycle and RecycleAll extension methods that pool clones for real.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ObjectPoolExtensions
{
	static readonly Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();
	static Transform root;

	static ObjectPoolExtensions()
	{
		Engine.SceneReset += () => { pooled.Clear(); spawned.Clear(); root = null; };
	}

	// Recycled clones wait, inactive, under one pool object.
	static Transform Root
	{
		get { if (root == null) root = new GameObject("ObjectPool").transform; return root; }
	}

	public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component
	{
		GameObject key = prefab.gameObject;
		if (pooled.ContainsKey(key)) return;
		var list = new List<GameObject>();
		pooled[key] = list;
		for (int i = 0; i < initialPoolSize; i++)
		{
			GameObject obj = (GameObject)Object.Instantiate(key);
			obj.transform.parent = Root;
			obj.SetActive(false);
			list.Add(obj);
		}
	}

	public static T Spawn<T>(this T prefab) where T : Component { return prefab.Spawn(Vector3.zero, Quaternion.identity, null); }
	public static T Spawn<T>(this T prefab, Vector3 position) where T : Component { return prefab.Spawn(position, Quaternion.identity, null); }
	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component { return prefab.Spawn(position, rotation, null); }

	// A recycled clone is reused, else the prefab is cloned; only clones of a pooled prefab are tracked.
	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation, Transform parent) where T : Component
	{
		GameObject key = prefab.gameObject, obj = null;
		List<GameObject> list;
		bool pooledPrefab = pooled.TryGetValue(key, out list);
		while (obj == null && pooledPrefab && list.Count > 0) { obj = list[0]; list.RemoveAt(0); }
		if (obj == null) obj = (GameObject)Object.Instantiate(key);
		Transform t = obj.transform;
		t.parent = parent;
		t.position = position;
		t.rotation = rotation;
		obj.SetActive(true);
		if (pooledPrefab) spawned[obj] = key;
		return obj.GetComponent<T>();
	}

	// An object that no pool spawned is destroyed, as the plug-in does.
	public static void Recycle<T>(this T obj) where T : Component
	{
		GameObject go = obj.gameObject, key;
		if (!spawned.TryGetValue(go, out key)) { Object.Destroy(go); return; }
		spawned.Remove(go);
		pooled[key].Add(go);
		go.transform.parent = Root;
		go.SetActive(false);
	}

	public static void RecycleAll<T>(this T prefab) where T : Component
	{
		GameObject key = prefab.gameObject;
		foreach (var pair in spawned.Where(p => p.Value == key).ToList()) pair.Key.transform.Recycle();
	}
}
