// Engine stand-in: Resources (files under Resources/ next to the program, prefabs from host builders), TextAsset, Texture, Sprite.
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Sprite : Object { }

	public static class Resources
	{
		static string folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		// a text or image file, else a prefab the host registered, else a blank GameObject named after the path;
		// a missing text or image is null, other missing assets (sounds) are blank ones
		public static Object Load(string path, Type t)
		{
			Object o;
			string key = path + "|" + t.Name;
			if (Engine.assets.TryGetValue(key, out o) && !o.dead) return o;
			string file = Path.Combine(folder, path);
			string name = Path.GetFileName(path);
			if (t == typeof(TextAsset) || t == typeof(Object))
				foreach (string ext in new[] { ".json", ".txt" })
					if (File.Exists(file + ext))
					{
						o = new TextAsset { name = name, text = File.ReadAllText(file + ext) };
						break;
					}
			if (o == null && (typeof(Texture).IsAssignableFrom(t) || t == typeof(Object)))
				foreach (string ext in new[] { ".png", ".jpg" })
					if (File.Exists(file + ext))
					{
						o = new Texture2D { name = name };
						break;
					}
			if (o == null && (t == typeof(TextAsset) || typeof(Texture).IsAssignableFrom(t))) return null;
			if (o == null && (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
			{
				GameObject g;
				if (!Engine.assets.TryGetValue(path, out o) || o.dead)
				{
					Func<GameObject> b;
					if (Engine.prefabBuilders.TryGetValue(path, out b))
					{
						g = null;
						Engine.build(() =>
						{
							g = b();
							g.transform.root.gameObject.asset = true;
						});
					}
					else g = new GameObject(name) { asset = true };
					Engine.assets[path] = g;
				}
				g = (GameObject)Engine.assets[path];
				o = typeof(Component).IsAssignableFrom(t) ? (Object)g.GetComponent(t) : g;
			}
			if (o == null)
				try { o = (Object)Activator.CreateInstance(t, true); o.name = name; } catch (MissingMethodException) { }
			if (o != null && !(o is GameObject) && !(o is Component)) Engine.assets[key] = o;
			return o;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
	}
}
