// Stand-in for the Unity engine's Resources and TextAsset: reads the folder "Resources" beside the program.
// A ".prefab" file is a plain-text object layout (format in the README) loaded as a template GameObject;
// any other file is a TextAsset; anything else (sprites, materials) is absent: null. See README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
	/// <summary>
	/// Loads a resource path from disk the first time it is asked for and caches the result by kind
	/// and path, including a miss cached as null. Load tries the prefab first and then the text
	/// file. ParseLayout builds the template tree with a stack of the current ancestors, indexed by
	/// depth. FindComponentType turns each component name into a type through reflection, and
	/// caches a name once it has searched the loaded assemblies.
	/// </summary>
	public class TextAsset : Object
	{
		internal TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static Dictionary<string, Type> componentTypes;

		// A prefab when there is one, else a text file's TextAsset.
		public static Object Load(string path)
		{
			return (Object)LoadPrefab(path) ?? LoadText(path);
		}

		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
			{
				return (T)Load(path);
			}
			if (typeof(T) == typeof(TextAsset))
			{
				return (T)(Object)LoadText(path);
			}
			return null;
		}

		static string FindFile(string path, bool prefab)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string baseName = Path.GetFileName(file);
			foreach (string candidate in Directory.GetFiles(dir))
			{
				string ext = Path.GetExtension(candidate);
				if (Path.GetFileNameWithoutExtension(candidate) == baseName && ext != ".meta" && (ext == ".prefab") == prefab)
				{
					return candidate;
				}
			}
			return null;
		}

		static GameObject LoadPrefab(string path)
		{
			Object asset;
			if (loaded.TryGetValue("prefab:" + path, out asset))
			{
				return (GameObject)asset;
			}
			string file = FindFile(path, true);
			var go = file == null ? null : ParseLayout(path, File.ReadAllLines(file, Encoding.UTF8));
			loaded["prefab:" + path] = go;
			return go;
		}

		static TextAsset LoadText(string path)
		{
			Object asset;
			if (loaded.TryGetValue("text:" + path, out asset))
			{
				return (TextAsset)asset;
			}
			string file = FindFile(path, false);
			var text = file == null ? null : new TextAsset(File.ReadAllText(file, Encoding.UTF8));
			if (text != null)
			{
				text.name = Path.GetFileName(path);
			}
			loaded["text:" + path] = text;
			return text;
		}

		// One object a line: 2 spaces of indent per depth, then "Name [@layer] [!] [: Component ...] [= text]".
		// "!" makes the object start inactive; RectTransform on the root makes the whole tree UI; "= text" is the
		// initial text of the object's Text or InputField. The template is outside the scene: nothing wakes in it.
		static GameObject ParseLayout(string path, string[] lines)
		{
			GameObject root = null;
			var stack = new List<GameObject>();
			bool ui = false;
			for (int n = 0; n < lines.Length; n++)
			{
				string line = lines[n].TrimEnd();
				string content = line.TrimStart(' ');
				if (content.Length == 0 || content.StartsWith("#"))
				{
					continue;
				}
				string where = path + ".prefab line " + (n + 1) + ": ";
				int depth = (line.Length - content.Length) / 2;
				if (depth > stack.Count)
				{
					Debug.LogError(where + "indented more than one level below its parent");
					continue;
				}
				if (depth == 0 && root != null)
				{
					Debug.LogError(where + "a second root object (a layout has one)");
					continue;
				}

				string text = null;
				int eq = content.IndexOf(" =");
				if (eq >= 0)
				{
					text = content.Substring(eq + 2).Trim();
					content = content.Substring(0, eq);
				}
				string[] componentNames = new string[0];
				int colon = content.IndexOf(" :");
				if (colon >= 0)
				{
					componentNames = content.Substring(colon + 2).Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
					content = content.Substring(0, colon);
				}
				int at = content.IndexOf(" @");
				int bang = content.IndexOf(" !");
				int nameEnd = at >= 0 && (bang < 0 || at < bang) ? at : bang;
				string name = nameEnd >= 0 ? content.Substring(0, nameEnd) : content;
				int layer = 0;
				bool inactive = false;
				foreach (string flag in (nameEnd >= 0 ? content.Substring(nameEnd) : "").Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries))
				{
					if (flag == "!")
					{
						inactive = true;
					}
					else if (!(flag.StartsWith("@") && int.TryParse(flag.Substring(1), out layer)))
					{
						Debug.LogError(where + "bad flag " + flag);
					}
				}

				if (depth == 0)
				{
					ui = Array.IndexOf(componentNames, "RectTransform") >= 0;
				}
				var go = new GameObject(name, ui);
				go.layer = layer;
				go.activeSelfValue = !inactive;
				stack.RemoveRange(depth, stack.Count - depth);
				if (depth == 0)
				{
					root = go;
				}
				else
				{
					go.transform.SetParent(stack[depth - 1].transform, false);
				}
				stack.Add(go);

				foreach (string componentName in componentNames)
				{
					var type = FindComponentType(componentName);
					if (type == null)
					{
						Debug.LogError(where + "unknown component " + componentName);
						continue;
					}
					go.AddComponent(type);
				}
				if (text != null)
				{
					var label = go.GetComponent<Text>();
					var input = go.GetComponent<InputField>();
					if (label != null)
					{
						label.text = text;
					}
					if (input != null)
					{
						input.text = text;
					}
					if (label == null && input == null)
					{
						Debug.LogError(where + "text without a Text or InputField");
					}
				}
			}
			if (root == null)
			{
				Debug.LogError(path + ".prefab: no object");
			}
			return root;
		}

		// Engine types by simple name first, then any Component type of a loaded assembly by simple or full name.
		static Type FindComponentType(string name)
		{
			var engine = typeof(Object).Assembly;
			foreach (string ns in new[] {"UnityEngine.", "UnityEngine.UI.", "UnityEngine.EventSystems."})
			{
				var type = engine.GetType(ns + name);
				if (type != null && typeof(Component).IsAssignableFrom(type))
				{
					return type;
				}
			}
			if (componentTypes == null)
			{
				componentTypes = new Dictionary<string, Type>();
			}
			Type found;
			if (componentTypes.TryGetValue(name, out found))
			{
				return found;
			}
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (var type in types)
				{
					if (type != null && typeof(Component).IsAssignableFrom(type) && (type.Name == name || type.FullName == name))
					{
						if (found != null && found != type)
						{
							Debug.LogError("component name " + name + " is ambiguous: " + found.FullName + ", " + type.FullName + " (use the full name)");
						}
						found = type;
					}
				}
			}
			componentTypes[name] = found;
			return found;
		}
	}
}
