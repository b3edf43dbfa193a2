/*
 * Runs a horizontal carousel of GameObjects: Awake lines the elements up in a row starting at the
 * control's position, and each frame Update slides every element by the same x offset. While a
 * touch drags, the offset follows the finger's movement since the previous frame. Once the finger
 * is up and the drag has slowed, the control goes loose, picks the element nearest its centre and
 * eases it toward the centre. Weapon buttons set the selected index directly, and GetSelectedIndex
 * exposes it.
 */
using UnityEngine;

using ex2D;

[RequireComponent(typeof(BoxCollider))]
public class GameObjectScaleList : UIControl {
	
	/// <summary>
	/// The buttons below use indexes up to 6, so at least seven elements are needed for them.
	/// </summary>
	public GameObject[] elements;
	public int maxScale = 200;
	
	public int referenceDistanceBetweenElements = 900;
	public int spaceBetweenElements = 700;
	
	private enum InputState {
		OnTouch,
		None
	}
	
	private enum ControlState {
		// The controller is following the object at touchDown.
		Dragging,
		// The controller is making the center element go to its center position.
		Loose,
		// The controller doesn't do anything (this state is not implemented yet).
		None
	}
	
	/// <summary>
	/// The input state records whether a finger is down, the control state decides how Update moves
	/// the row, and the previous state lets Update react once per change.
	/// </summary>
	InputState 	currentInputState = InputState.None;
	ControlState currentControlState = ControlState.None;
	ControlState previousControlState = ControlState.None;
	
	Transform cachedTransform;
	
	Vector3 currentTouchPosition;	
	Vector3 targetTouchPosition;
	
	Vector3[] originalObjectScale;

	private int selectedElementIndex;

	//botones que me hacen moverme por las armas
	private SpriteButton verAmetralladoraButton;
	private SpriteButton verGatlingButton;
	private SpriteButton verGrenadeLauncherButton;
	private SpriteButton verFlameThrowerButton;
	private SpriteButton verRailgunButton;
	private SpriteButton verRocketLauncherButton;
	private SpriteButton verShotgunButton;
	void Awake()
	{
			//he añadido estos botones por código para ver un arma determinada
			verAmetralladoraButton = GameObject.Find("verAmetralladora").GetComponent<SpriteButton>();
			verGatlingButton = GameObject.Find("verGatling").GetComponent<SpriteButton>();
			verGrenadeLauncherButton = GameObject.Find("verGrenadeLauncher").GetComponent<SpriteButton>();
			verFlameThrowerButton = GameObject.Find("verFlameThrower").GetComponent<SpriteButton>();
			verRailgunButton = GameObject.Find("verRailgun").GetComponent<SpriteButton>();
			verRocketLauncherButton = GameObject.Find("verRocketLauncher").GetComponent<SpriteButton>();
			verShotgunButton = GameObject.Find("verShotgun").GetComponent<SpriteButton>();
			
			cachedTransform = transform;
	
			int refDistSq = referenceDistanceBetweenElements * referenceDistanceBetweenElements;
			originalObjectScale = new Vector3[ elements.Length ];
			
			Vector3 elementPos = cachedTransform.position;
			
			for(int i = 0; i < elements.Length; ++i)
			{		

				Transform t = elements[i].transform;
				// Element i ends at the control's x plus i * spaceBetweenElements; with a spacing
				// of 700, the third element sits 1400 units to the right.
				t.position = elementPos;
				
				originalObjectScale[i] = t.localScale;
				float sqrMag = Mathf.Abs( (cachedTransform.position - elementPos).sqrMagnitude );
				
				sqrMag = (sqrMag > refDistSq) ? refDistSq : sqrMag;
				
				float scale = 1;
				
				// The scale factor is fixed at 1, so every element ends at its original scale
				// times maxScale, for example 200 times.
				t.localScale = originalObjectScale[i] * scale * maxScale ;
				
				elementPos.x += spaceBetweenElements;
			}
			
			// Starting in Loose makes the first Update see a state change, select the nearest
			// element again and centre it.
			SelectClosestElement();
			ChangeInputState(InputState.None);
			ChangeControlState(ControlState.Loose);
	}
	
	void Update()
	{
		float distanceX = referenceDistanceBetweenElements * referenceDistanceBetweenElements;
		
		float translation = 0;
		
		// The on-change step runs once per transition; entering Loose reselects the nearest
		// element, which overrides any index a button set before that.
		if(currentControlState != previousControlState)
		{	
			switch(currentControlState)
			{
			case ControlState.Dragging:
					break;
			case ControlState.Loose:
					SelectClosestElement();
					break;
			}
			
			previousControlState = currentControlState;
		}
		
		switch(currentControlState)
		{
		case ControlState.Dragging:
				{
					// Get the touch dragging distance and decide what to do with it.
					
					translation = targetTouchPosition.x - currentTouchPosition.x;
				
						// Loose is entered only once the finger is up and the last frame's
						// movement is below (1024/Screen.width)*5, for example 5 at 1024 pixels
						// wide or 2.5 at 2048.
						if(currentInputState == InputState.None &&
							(Mathf.Abs(translation) < (((float)1024/Screen.width)*5f)))
						{
							ChangeControlState(ControlState.Loose);
						}
				
					break;
				}
		case ControlState.Loose:
				{
					// Each frame moves a fraction of the remaining gap, so the selected element
					// slows as it nears the centre; for example a gap of 100, deltaTime 0.02 and
					// width 1000 gives 3, then 6 after the scaling below.
					translation = (cachedTransform.position.x - elements[selectedElementIndex].transform.position.x) * Time.deltaTime * 1500f / Screen.width; 
				
					break;
				}	
		}
		
		// Translate all elements by translation.
			
		for(int i = 0; i < elements.Length; ++i)
		{		
			Transform t = elements[i].transform;
			
			Vector3 position = t.position;
			
			// Translation is rescaled by 2000/Screen.width, so at 1000 pixels wide each unit of
			// translation moves the elements 2 units.
			position.x += translation * 2000f / Screen.width;
			
			t.position = position;
		}
		
		// Consuming the touch delta here means each frame drags only by the movement since the
		// previous frame.
		currentTouchPosition = targetTouchPosition;
	}
	
	//método que asigna un delegado a cada uno de los botones que he creado
	void OnEnable()
	{
		if(verAmetralladoraButton != null)
		{
			verAmetralladoraButton.onTouch += OnVerAmetralladoraButton;
		}
		
		if(verGatlingButton != null)
		{
			verGatlingButton.onTouch += OnVerGatlingButton;
		}
		if(verGrenadeLauncherButton != null)
		{
			verGrenadeLauncherButton.onTouch += OnVerGrenadeLauncherButton;
		}
		if(verFlameThrowerButton != null)
		{
			verFlameThrowerButton.onTouch += OnVerFlameThrowerButton;
		}
		if(verRailgunButton != null)
		{
			verRailgunButton.onTouch += OnVerRailgunButton;
		}
		if(verRocketLauncherButton != null)
		{
			verRocketLauncherButton.onTouch += OnVerRocketLaucherButton;
		}
		if(verShotgunButton != null)
		{
			verShotgunButton.onTouch += OnVerShotgunButton;
		}
	}
	
	public void OnVerAmetralladoraButton(DeviceInput _touchInfo, GameObject _sender)
	{
		Debug.Log(_sender.name);
		// Sets the index directly; Update then centres that element while the control is loose.
		selectedElementIndex = 0;	
	}

	public void OnVerGatlingButton(DeviceInput _touchInfo, GameObject _sender)
	{
		Debug.Log(_sender.name);
		selectedElementIndex = 3;	
	}

	public void OnVerGrenadeLauncherButton(DeviceInput _touchInfo, GameObject _sender)
	{
		Debug.Log(_sender.name);
		selectedElementIndex = 4;	
	}

	public void OnVerFlameThrowerButton(DeviceInput _touchInfo, GameObject _sender)
	{
		Debug.Log(_sender.name);
		selectedElementIndex = 5;	
	}

	public void OnVerRailgunButton(DeviceInput _touchInfo, GameObject _sender)
	{
		Debug.Log(_sender.name);
		selectedElementIndex = 6;	
	}

	public void OnVerRocketLaucherButton(DeviceInput _touchInfo, GameObject _sender)
	{
		Debug.Log(_sender.name);
		selectedElementIndex = 2;	
	}

	public void OnVerShotgunButton(DeviceInput _touchInfo, GameObject _sender)
	{
		Debug.Log(_sender.name);
		selectedElementIndex = 1;	
	}

	//Move to the closest element to the center.
	void SelectClosestElement()
	{
		// Uses <=, so when distances are equal the later index wins; with no elements the index
		// stays 0.
		float lastDist = System.Single.MaxValue;
		int newSelectedIndex = 0;
		
		for(int i = 0; i < elements.Length; ++i)
		{
			float currentDist = Mathf.Abs( (cachedTransform.position - elements[i].transform.position).sqrMagnitude );
			
			if(currentDist <= lastDist)
			{
				lastDist = currentDist;
				newSelectedIndex = i;
			}
		}
		
		selectedElementIndex = newSelectedIndex;
	}
	
	void ChangeInputState(InputState state)
	{
		currentInputState = state;
	}
	
	void ChangeControlState(ControlState state)
	{
		currentControlState = state;
	}
		
	public int GetSelectedIndex()
	{
		return selectedElementIndex;
	}
	
	public void SetSelectedIndex(int _idx) {
		selectedElementIndex = _idx;
	}
				
	public override void OnTouchDown(DeviceInput _touchInfo, GameObject _sender)
	{
		// A new touch is ignored while one is already active.
		if(currentInputState == InputState.None)
		{
			currentTouchPosition = _touchInfo.position;
			targetTouchPosition = _touchInfo.position;
			
			ChangeInputState(InputState.OnTouch);
			ChangeControlState(ControlState.Dragging);
		}
	}
		
	public override void OnTouchMoved(DeviceInput _touchInfo, Vector3 _newPosition)
	{
		targetTouchPosition = _touchInfo.position;
	}
		
	public override void OnTouchUp(DeviceInput _touchInfo, GameObject _sender)
	{
		ChangeInputState(InputState.None);			
	}
		
	public override void OnTouchCancelled(DeviceInput _touchInfo)
	{
		ChangeInputState(InputState.None);			
	}
}
