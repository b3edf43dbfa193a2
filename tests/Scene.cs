using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds scene objects the way the editor would: by path, with components, and with a script's
/// object references filled in.
/// </summary>
public static class Scene
{
	/// <summary>Scripts a scene holds once, which Wire links rather than making again.</summary>
	public static readonly Type[] Singletons =
	{
		typeof(ArenaMode), typeof(Hud), typeof(HitTracker), typeof(StatsMenu), typeof(ReviveMenu), typeof(PauseMenu),
		typeof(MainMenu), typeof(GarageManager), typeof(ItemSelectionMenu), typeof(ChangeCarMenu), typeof(ShopMenu),
		typeof(LevelSelectMenu), typeof(ConfigureMenu), typeof(MissionManager), typeof(CostManager), typeof(ItemSettings),
		typeof(Purchaser), typeof(PopUpCredits), typeof(PopUpLoading), typeof(MissionProgressMenu), typeof(UnlockMenu),
	};

	/// <summary>Scripts the scene being built doesn't hold, whose fields Wire leaves empty.</summary>
	public static Type[] Absent = { };

	/// <summary>The kind of object a designer links to a field of an abstract type.</summary>
	static readonly System.Collections.Generic.Dictionary<Type, Type> Concrete = new System.Collections.Generic.Dictionary<Type, Type>
	{
		{ typeof(Renderer), typeof(MeshRenderer) },
		{ typeof(BravoText), typeof(BravoTextEx2D) },
		{ typeof(Collider), typeof(BoxCollider) },
	};

	/// <summary>A particle effect prefab the particle controller pools.</summary>
	public static ParticleSystem Particles(string name)
	{
		GameObject prefab = Prefab(name, typeof(ParticleSystem), typeof(PoolableParticleSystem));
		prefab.GetComponent<PoolableParticleSystem>().poolSize = 2;
		return prefab.GetComponent<ParticleSystem>();
	}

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
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		return c is UIControl ? Touchable(c) : c;
	}

	/// <summary>
	/// Fills the script's empty object fields as a designer links them: a script already in the
	/// scene is linked, anything else is a new child named after the field; the new scripts are
	/// filled in turn, down to depth.
	/// </summary>
	public static T Wire<T>(T c, int depth = 1) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			if (Concrete.ContainsKey(t))
				t = Concrete[t];
			if (f.GetValue(c) as UnityEngine.Object != null || t.IsAbstract)
				continue;
			if (t == typeof(GameObject))
				f.SetValue(c, Obj(f.Name, c.transform));
			else if (t == typeof(Transform))
				f.SetValue(c, Obj(f.Name, c.transform).transform);
			else if (t == typeof(InputManager) || Array.IndexOf(Absent, t) >= 0)
				continue;
			else if (Array.IndexOf(Singletons, t) >= 0 && UnityEngine.Object.FindObjectOfType(t) != null)
				f.SetValue(c, UnityEngine.Object.FindObjectOfType(t));
			else if (typeof(Component).IsAssignableFrom(t))
			{
				Component added = Obj(f.Name, c.transform).AddComponent(t);
				if (added is UIControl)
					Touchable(added);
				f.SetValue(c, added);
				if (depth > 1)
					Wire(added, depth - 1);
			}
		}
		return c;
	}

	/// <summary>A control on the UI layer with a collider a touch can hit.</summary>
	public static T Touchable<T>(T control) where T : Component
	{
		control.gameObject.layer = LayerMask.NameToLayer("UI");
		if (control.GetComponent<Collider>() == null)
			control.gameObject.AddComponent<BoxCollider>();
		return control;
	}

	/// <summary>
	/// The credits store: pack buttons named Pack_1 to Pack_4 with their price labels; its
	/// purchaser sits outside it and runs while the store is closed.
	/// </summary>
	public static PopUpCredits Credits(PopUpCredits store)
	{
		Add<Purchaser>("Purchaser");
		Wire(store);
		store.purchase.creditsStorePopup = store;
		SpriteButton[] packs = { store.credtis1Button, store.credtis2Button, store.credtis3Button, store.credtis4Button };
		for (int i = 0; i < packs.Length; i++)
		{
			packs[i].name = "Pack_" + (i + 1);
			Add<exSpriteFont>("Price_Text", packs[i].transform);
			Add<exSpriteFont>("Coins_Text", packs[i].transform);
		}
		return store;
	}

	/// <summary>The mission panel with its three objective lines.</summary>
	public static MissionProgressMenu MissionMenu(MissionProgressMenu menu)
	{
		Wire(menu, 2);
		menu.objectiveLabel = new BravoTextEx2D[3];
		menu.objectiveAcomplish = new ToggleSpriteButton[3];
		for (int i = 0; i < 3; i++)
		{
			menu.objectiveLabel[i] = Add<BravoTextEx2D>("Objective" + i, menu.objectives.transform);
			menu.objectiveAcomplish[i] = Add<ToggleSpriteButton>("Mark" + i, menu.objectives.transform);
		}
		return menu;
	}

	/// <summary>Prefabs the game loads from Resources, by path.</summary>
	public static readonly System.Collections.Generic.Dictionary<string, GameObject> Resources = new System.Collections.Generic.Dictionary<string, GameObject>();

	public static UnityEngine.Object Load(string path, Type type)
	{
		GameObject prefab;
		return Resources.TryGetValue(path, out prefab) ? prefab : null;
	}

	/// <summary>The scene transition prefab the game loads from Resources.</summary>
	public static GameObject Transition()
	{
		GameObject transition = Prefab("SimpleTransition", typeof(SimpleSceneTransition));
		SimpleSceneTransition simple = transition.GetComponent<SimpleSceneTransition>();
		simple.normalBackground = Obj("Normal", transition.transform);
		simple.normalBackground.AddComponent<MeshRenderer>();
		simple.controllerBackground = Obj("Controller", transition.transform);
		Resources["Transitions/SimpleTransition"] = transition;
		return transition;
	}

	/// <summary>The text a label shows.</summary>
	public static string Shown(BravoText label)
	{
		return label.GetComponent<exSpriteFont>().text;
	}

	/// <summary>A press and release on a control that is shown, as InputManager delivers them.</summary>
	public static void Press(UIControl control)
	{
		Xunit.Assert.True(control.gameObject.activeInHierarchy, control.name + " is not shown");
		control.OnTouchDown(new DeviceInput(), control.gameObject);
		control.OnTouchUp(new DeviceInput(), control.gameObject);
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

/// <summary>A finger on the screen, fed to the engine one frame at a time.</summary>
public static class Finger
{
	/// <summary>Touches the screen point where the camera sees the world point, for one frame.</summary>
	public static void At(Camera camera, Vector3 world, TouchPhase phase, int fingerId = 0)
	{
		Vector3 screen = camera.WorldToScreenPoint(world);
		Input.touches = new[] { new Touch { fingerId = fingerId, position = screen, phase = phase } };
		Host.Step(0.02f);
	}

	/// <summary>A tap: down and up on the same point.</summary>
	public static void Tap(Camera camera, Vector3 world)
	{
		At(camera, world, TouchPhase.Began);
		At(camera, world, TouchPhase.Ended);
	}

	/// <summary>Taps a control where its camera sees it.</summary>
	public static void Tap(Component control)
	{
		Tap(CameraOf(control), control.transform.position);
	}

	/// <summary>The camera whose input manager sees the control: the one it sits in front of.</summary>
	public static Camera CameraOf(Component control)
	{
		foreach (InputManager m in UnityEngine.Object.FindObjectsOfType<InputManager>())
		{
			Camera c = m.GetComponent<Camera>();
			Vector3 v = c.WorldToViewportPoint(control.transform.position);
			if (v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1)
				return c;
		}
		return null;
	}
}
