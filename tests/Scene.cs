using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds scene objects the way the editor would: by path, with components, and with a script's
/// object references filled in.
/// </summary>
public static class Scene
{
	/// <summary>The object at "Root/Child/...", made where missing.</summary>
	public static GameObject Obj(string path, Transform parent = null)
	{
		Transform t = parent;
		foreach (string part in path.Split('/'))
		{
			Transform next = t != null ? t.Find(part) : null;
			if (next == null && t == null)
			{
				GameObject found = GameObject.Find(part);
				next = found != null && found.transform.parent == null ? found.transform : null;
			}
			if (next == null)
			{
				next = new GameObject(part).transform;
				next.SetParent(t, false);
			}
			t = next;
		}
		return t.gameObject;
	}

	public static T Add<T>(string path, Transform parent = null) where T : Component
	{
		GameObject go = Obj(path, parent);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// Fills the script's empty object fields with new children named after the field, as a
	/// designer links them; the new scripts are filled in turn, down to depth.
	/// </summary>
	public static T Wire<T>(T c, int depth = 1) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			if (f.GetValue(c) as UnityEngine.Object != null || t.IsAbstract && t != typeof(Renderer))
				continue;
			if (t == typeof(GameObject))
				f.SetValue(c, Obj(f.Name, c.transform));
			else if (t == typeof(Transform))
				f.SetValue(c, Obj(f.Name, c.transform).transform);
			else if (typeof(Component).IsAssignableFrom(t))
			{
				Component added = Obj(f.Name, c.transform).AddComponent(t == typeof(Renderer) ? typeof(MeshRenderer) : t);
				f.SetValue(c, added);
				if (depth > 1)
					Wire(added, depth - 1);
			}
		}
		return c;
	}

	/// <summary>A prefab asset: an object outside the scene with the components.</summary>
	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = Host.Prefab(name);
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}
}
