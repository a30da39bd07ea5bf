// Stand-in for the SimplePool object-pool script: Spawn reuses a despawned instance of the prefab,
// else instantiates one; Despawn deactivates an instance and keeps it for reuse.
using System.Collections.Generic;
using UnityEngine;

public static class SimplePool
{
	static Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
	static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

	public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		if (pools.TryGetValue(prefab, out Stack<GameObject> free))
			while (free.Count > 0)
			{
				GameObject obj = free.Pop();
				if (!obj) continue;
				obj.transform.position = pos;
				obj.transform.rotation = rot;
				obj.SetActive(true);
				return obj;
			}
		GameObject made = Object.Instantiate(prefab, pos, rot);
		prefabOf[made] = prefab;
		return made;
	}

	public static void Despawn(GameObject obj)
	{
		obj.SetActive(false);
		if (!prefabOf.TryGetValue(obj, out GameObject prefab)) Object.Destroy(obj);
		else
		{
			if (!pools.ContainsKey(prefab)) pools[prefab] = new Stack<GameObject>();
			pools[prefab].Push(obj);
		}
	}
}
