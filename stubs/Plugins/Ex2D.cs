// Stand-in for the ex2D sprite plug-in: planes, sprites, sprite fonts, clipping, atlases and
// sprite animations. They hold text, colour, sprite index and size; a sprite font's mesh bounds
// follow its text (one unit per character and per line). Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace ex2D
{
	/// <summary>The stand-in's text metrics: one unit per character and per line.</summary>
	public static class FontMetrics
	{
		public static Vector2 Measure(string text)
		{
			string[] lines = (text ?? "").TrimEnd('\n').Split('\n');
			int widest = 0;
			foreach (string l in lines)
				widest = Mathf.Max(widest, l.Length);
			return new Vector2(widest, text == null || text.Length == 0 ? 0 : lines.Length);
		}
	}
}

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class exPlane : MonoBehaviour
{
	public enum Anchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public Anchor anchor { get; set; } = Anchor.MiddleCenter;
	public float width { get; set; } = 1;
	public float height { get; set; } = 1;
	public MeshFilter meshFilter { get { return GetComponent<MeshFilter>(); } }
}

public class exSpriteBase : exPlane
{
	public bool hFlipped { get; private set; }

	public void HFlip() { hFlipped = !hFlipped; }
}

public class exAtlas : ScriptableObject
{
	public class Element
	{
		public string name;
	}

	public Element[] elements = new Element[0];

	public int GetIndexByName(string name)
	{
		for (int i = 0; i < elements.Length; i++)
			if (elements[i].name == name)
				return i;
		return -1;
	}
}

public class exSprite : exSpriteBase
{
	public string textureGUID;
	public exAtlas atlas { get; private set; }
	public int index { get; private set; }
	public bool useAtlas { get { return atlas != null; } }

	public void SetSprite(exAtlas atlas, int index, bool useTextureOffset)
	{
		this.atlas = atlas;
		this.index = index;
	}
}

public class exSpriteFont : exSpriteBase
{
	public string text { get; set; } = "";
	public Color topColor { get; set; } = Color.white;
	public Color botColor { get; set; } = Color.white;

	public void UpdateMesh(Mesh mesh) { ForceUpdateMesh(mesh); }

	public void ForceUpdateMesh(Mesh mesh)
	{
		Vector2 size = ex2D.FontMetrics.Measure(text);
		mesh.bounds = new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0));
	}
}

public class exClipping : exPlane
{
	public readonly List<exPlane> planes = new List<exPlane>();

	public void AddPlane(exPlane plane) { planes.Add(plane); }
	public void Clear() { planes.Clear(); }
}

public class exSpriteAnimState
{
	internal float startedAt;
	public string name;
	public float length = 1;
	public float speed = 1;
	public float time;
}

/// <summary>Plays clips by name on the game clock at ten frames a second; each clip lasts one second unless set.</summary>
public class exSpriteAnimation : MonoBehaviour
{
	readonly Dictionary<string, exSpriteAnimState> states = new Dictionary<string, exSpriteAnimState>();
	exSpriteAnimState current;

	public exSpriteAnimState GetAnimation(string name)
	{
		exSpriteAnimState s;
		if (!states.TryGetValue(name, out s))
			states[name] = s = new exSpriteAnimState { name = name };
		return s;
	}

	public exSpriteAnimState GetCurrentAnimation()
	{
		if (current != null)
			current.time = Mathf.Min((Time.time - current.startedAt) * current.speed, current.length);
		return current;
	}

	public exSpriteAnimState Play(string name) { return Play(name, 0); }

	public exSpriteAnimState Play(string name, float time)
	{
		current = GetAnimation(name);
		current.startedAt = Time.time - time / 10f / current.speed;
		return GetCurrentAnimation();
	}

	public bool IsPlaying(string name) { return current != null && current.name == name && GetCurrentAnimation().time < current.length; }
	public int GetCurFrameIndex() { return current == null ? 0 : (int)(GetCurrentAnimation().time * 10); }
	public void Stop() { current = null; }
}
