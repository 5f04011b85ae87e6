/*
 * Lazily created singleton that loads sprites from Resources by path and stores each result, so
 * the same path is loaded only once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ClientFramework.App
{
	public class SpriteCache
	{
		private static SpriteCache _instance;
		
		private Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();
		 
		private SpriteCache()
		{
		}
		 
		public static SpriteCache Instance 
		{
			get 
			{
				if (_instance == null) 
				{
					_instance = new SpriteCache();
				}
				return _instance;
			}
		}

		public Sprite GetSprite(string path)
		{			
			if (_sprites.ContainsKey(path))
			{
				return _sprites[path];
			}

			// A missing sprite comes back as null and stays cached as null.
			Sprite sprite = Resources.Load<Sprite>(path);
			
			_sprites[path] = sprite;
			return sprite;
		}
	}
}
