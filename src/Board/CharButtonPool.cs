using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board's char buttons, made once from the prefab and kept under the pool's object while unused.
/// </summary>
public class CharButtonPool : MonoBehaviour
{
	public GameObject m_Prefab;
	[System.NonSerialized] public List<GameObject> Pool = new List<GameObject>();

	public int Count
	{
		get { return Pool.Count; }
	}
}

public static class P_PoolHelper
{
	public static void InitPool(CharButtonPool pool, int count)
	{
		while (pool.Count < count)
		{
			GameObject go = Object.Instantiate(pool.m_Prefab, pool.transform);
			go.SetActive(false);
			pool.Pool.Add(go);
		}
	}

	public static void BackToPool(CharButtonPool pool)
	{
		foreach (GameObject go in pool.Pool)
		{
			go.SetActive(false);
			go.transform.SetParent(pool.transform, false);
		}
	}
}
