using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns the device's touches, or the mouse when there are none, into DeviceInput once per frame.
/// Touches of fingers 5 and up are dropped. While Enable is false, for
/// example during a scene transition, there are no touches.
/// </summary>
public class InputHandler
{
	private const int MAX_FINGERS = 5;
	private const float ZOOM_FACTOR = 0.01f;

	private static InputHandler instance;
	private static List<DeviceInput> touches = new List<DeviceInput>();
	private static int lastFrame = -1;
	private static Vector3 lastMousePosition;

	private bool enable = true;

	public static InputHandler Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new InputHandler();
			}
			return instance;
		}
	}

	public bool Enable
	{
		get { return enable; }
		set { enable = value; }
	}

	public static IList<DeviceInput> Touches
	{
		get
		{
			Refresh();
			return touches;
		}
	}

	public static int TouchCount
	{
		get { return Touches.Count; }
	}

	/// <summary>
	/// The change in distance between two fingers this frame, or the mouse wheel.
	/// </summary>
	public static float GetZoom()
	{
		if (Input.touchCount >= 2)
		{
			Touch a = Input.GetTouch(0);
			Touch b = Input.GetTouch(1);
			float now = Vector2.Distance(a.position, b.position);
			float before = Vector2.Distance(a.position - a.deltaPosition, b.position - b.deltaPosition);
			return (now - before) * ZOOM_FACTOR;
		}
		return Input.GetAxis("Mouse ScrollWheel");
	}

	private static void Refresh()
	{
		if (lastFrame == Time.frameCount)
		{
			return;
		}
		lastFrame = Time.frameCount;
		touches = new List<DeviceInput>();
		if (!Instance.enable)
		{
			return;
		}
		if (Input.touchCount > 0)
		{
			foreach (Touch t in Input.touches)
			{
				if (t.fingerId >= MAX_FINGERS)
				{
					continue;
				}
				DeviceInput d = new DeviceInput();
				d.fingerId = t.fingerId;
				d.position = t.position;
				d.deltaPosition = t.deltaPosition;
				d.phase = (DeviceInput.Phase)t.phase;
				touches.Add(d);
			}
			return;
		}
		Vector3 mouse = Input.mousePosition;
		DeviceInput m = new DeviceInput();
		m.position = mouse;
		m.deltaPosition = mouse - lastMousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			m.phase = DeviceInput.Phase.Began;
			m.deltaPosition = Vector2.zero;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			m.phase = DeviceInput.Phase.Ended;
		}
		else if (Input.GetMouseButton(0))
		{
			m.phase = m.deltaPosition == Vector2.zero ? DeviceInput.Phase.Stationary : DeviceInput.Phase.Moved;
		}
		lastMousePosition = mouse;
		if (m.phase != DeviceInput.Phase.Inactive)
		{
			touches.Add(m);
		}
	}
}
