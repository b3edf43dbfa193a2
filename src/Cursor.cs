using UnityEngine;

/// <summary>
/// The software cursor shown while a gamepad drives the menus.
/// </summary>
public class Cursor : MonoBehaviour
{
	private static Cursor instance;
	private bool cursorEnabled;

	public static Cursor Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("Cursor");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Cursor>();
			}
			return instance;
		}
	}

	public void Enable(bool _enable)
	{
		cursorEnabled = _enable;
	}

	public bool CursorEnabled()
	{
		return cursorEnabled;
	}
}
