/*
 * Lazily created singleton that loads prefabs from Resources by path and keeps each result in a
 * dictionary, so later lookups of the same path skip the load.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ClientFramework.App
{
	public class PrefabCache
	{
		private static PrefabCache _instance;
		
		private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
		
		private PrefabCache()
		{
		}
		
		public static PrefabCache Instance 
		{
			get 
			{
				if (_instance == null) 
				{
					_instance = new PrefabCache();
				}
				return _instance;
			}
		}

		public GameObject GetPrefab(string path)
		{			
			if (_prefabs.ContainsKey(path))
			{
				return _prefabs[path];
			}

			// Resources.Load returns null for a missing path, and that null is cached too, so the
			// path is not tried again.
			GameObject prefab = Resources.Load<GameObject>(path);
			
			_prefabs[path] = prefab;
			return prefab;
		}
	}
}
