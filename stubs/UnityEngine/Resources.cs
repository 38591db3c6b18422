// Stand-in of Unity's Resources: assets are the files under <dataPath>/Resources, their type taken from the extension (a .guiskin file lists one custom style a line,
// a .prefab file one object of its tree a line); null when missing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();
		static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

		public static Object Load(string path)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)).OrderBy(f => f).FirstOrDefault();
			return file == null ? null : Asset(file);
		}
		public static Object[] LoadAll(string path)
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(Asset).Where(o => o != null).ToArray();
		}

		static Object Asset(string file)
		{
			Object asset;
			if (cache.TryGetValue(file, out asset)) return asset;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": case ".jpg": case ".tga": case ".psd": asset = new Texture2D(1, 1); break;
				case ".guiskin": asset = new GUISkin { customStyles = File.ReadAllLines(file).Where(l => l.Trim() != "").Select(l => new GUIStyle()).ToArray() }; break;
				case ".ttf": case ".otf": case ".fontsettings": asset = new Font(); break;
				case ".wav": case ".ogg": case ".mp3": asset = new AudioClip(); break;
				case ".mat": asset = new Material((Shader)null); break;
				case ".prefab": asset = Prefab(file); break;
				default: return null;
			}
			asset.name = Path.GetFileNameWithoutExtension(file);
			return cache[file] = asset;
		}

		/// <summary>A prefab's tree, kept out of the scene: each line "path: Type Type" names an object below the root (the
		/// root itself when the path is empty) and its components, found by name among the loaded assemblies; a word
		/// "field=value" after a component is a value the prefab keeps in that component's field.</summary>
		static GameObject Prefab(string file)
		{
			GameObject root = new GameObject(Path.GetFileNameWithoutExtension(file), false) { isAsset = true };
			foreach (string line in File.ReadAllLines(file).Where(l => l.Contains(':')))
			{
				string[] parts = line.Split(new[] { ':' }, 2);
				GameObject go = root;
				foreach (string name in parts[0].Trim().Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
				{
					Transform t = go.transform.Find(name);
					if (t == null) { t = new GameObject(name, false).transform; t.SetParent(go.transform, false); }
					go = t.gameObject;
				}
				Component last = null;
				foreach (string type in parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] kv = type.Split('=');
					if (kv.Length == 2) { var f = last.GetType().GetField(kv[0]); f.SetValue(last, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, kv[1]) : Convert.ChangeType(kv[1], f.FieldType)); }
					else last = Host.Attach(go, ComponentType(type));
				}
			}
			return root;
		}

		/// <summary>A component type by its short name, looked up once among the loaded assemblies.</summary>
		static Type ComponentType(string name)
		{
			Type type;
			if (!componentTypes.TryGetValue(name, out type))
				componentTypes[name] = type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
			return type;
		}
	}

	public class WWW : IDisposable
	{
		public string url, error, text = "";
		public byte[] bytes = new byte[0];
		public bool isDone { get { return true; } }

		/// <summary>Reads file:// and jar:file://A!/B (the file A/B) at once.</summary>
		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("jar:file://") ? url.Substring(11).Replace("!/", "/") : url.StartsWith("file://") ? url.Substring(7) : null;
			if (path == null || !File.Exists(path)) { error = "Couldn't open " + url; return; }
			bytes = File.ReadAllBytes(path);
			text = System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		}
		public void Dispose() { }
	}
}
