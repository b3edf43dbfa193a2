using UnityEngine;
using System.Collections.Generic;

public class DeviceInput 
{ 
	public enum Phase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
		Inactive = 5
	}
	
	/// <summary>
	/// Inactive is the default state of a touch that carries no phase yet.
	/// </summary>
	public Phase phase = Phase.Inactive;
	public int fingerId = 0;
	public Vector2 position = Vector2.zero;
	public Vector2 deltaPosition = Vector2.zero;
}

//A sort of game object manager component to execute UI interaction
public class InputManager : MonoBehaviour 
{
	public class TouchInfo
	{
		//Control Touched 
		public UIControl uicontrol;
		public Camera camera;

		//3D position of contact with control plane
		public Vector3 collPoint;
	}
	
	/// <summary>
	/// One slot per finger, shared by every camera and indexed by fingerId. The shown code has no
	/// slot for fingerId 5 or above.
	/// </summary>
	public static TouchInfo[] touchInfo = new TouchInfo[5];

	public bool ignoreInput = false;

	public string layerToIgnore;

	private int ignoredLayerIndex = -1;

	private Camera inputCamera;
	
	static InputManager()
	{
		// Filling the slots here means no lookup ever finds a null TouchInfo.
		for(int i = 0; i<5; i++)
		{
			touchInfo[i] = new TouchInfo();
		}

		if(sortedInputManagers != null)
		{
			Debug.LogError("InputManager: Static constructor called twice");
		}
		
		sortedInputManagers = new List<InputManager>();
	}
	
	
	private void RegisterInputManager()
	{
		//First time
		if(sortedInputManagers.Count == 0)
		{
			sortedInputManagers.Add(this);
		}
		else
		{
			//Search postion
			int count=0;
			// The list is kept sorted by camera depth, highest first. A new manager goes in front
			// of existing managers of equal depth.
			while(count<sortedInputManagers.Count && sortedInputManagers[count].GetComponent<Camera>().depth>GetComponent<Camera>().depth)
			{
				count++;
			}
			
			sortedInputManagers.Insert(count,this);
		}
	}
	
	
	private void DeregisterInputManager()
	{
		sortedInputManagers.Remove(this);
	}

	public void Awake()
	{
		inputCamera = GetComponent<Camera>();
		if(inputCamera == null)
		{
			Debug.LogError("InputManager Component only works on Cameras");
		}
		RegisterInputManager();

		if(!string.IsNullOrEmpty(layerToIgnore))
		{
			ignoredLayerIndex = LayerMask.NameToLayer(layerToIgnore);
			if(ignoredLayerIndex == -1)
			{
				Debug.LogError("Layer: "+layerToIgnore+" not found in project layers. Add a new one in Edit/Project Settings/Tags");
			}
		}
	}
	
	
	private void OnDestroy()
	{
		DeregisterInputManager();
	}
	
	static List<InputManager> sortedInputManagers;
	public void Update()
	{
		// Only the first enabled manager in the list does the work, so every enabled camera
		// handles touches once per frame, frontmost first.
		if(this == sortedInputManagers.Find(m => m.isActiveAndEnabled))
		{
			for(int i=0; i<sortedInputManagers.Count; i++)
			{
				if(sortedInputManagers[i].enabled)
				{
					sortedInputManagers[i].UpdateInputManager();
				}
			}
		}
	}
	
	public void UpdateInputManager()
	{
		if(!ignoreInput)
		{
			foreach(DeviceInput deviceInput in InputHandler.Touches)
			{
				
				TouchInfo currentTouched = touchInfo[deviceInput.fingerId];
				// A finger already claimed by another camera is skipped, so it drives controls
				// through one camera only.
				if(currentTouched.camera != null && currentTouched.camera != inputCamera)
				{
					continue;
				}
				
				switch(deviceInput.phase)
				{
				case DeviceInput.Phase.Began:
				{
					// A touch that begins while its slot still holds a control is ignored.
					if(currentTouched.uicontrol == null)
					{
						RaycastHit[] hits;//there is no current interaction
						if(InputHasCollided(deviceInput,out hits))
						{
							int i = GetFirstHitContainingUIControl(hits);
							if(i != -1)
							{
								//Control has been touched
								UIControl uiControl = hits[i].collider.gameObject.GetComponent<UIControl>();



								//See if it is the first finger touching the control
								if(uiControl.touchesIds.Count == 0)
								{
									//Compute the control collision plane
									uiControl.collisionPlane.SetNormalAndPosition(uiControl.transform.forward.normalized, hits[i].point);



									//BEWARE: if there is already a touch on the uicontrol, releative finger vol musn't be computated again
									//Computate the relative 3D posptaiton of the control with the finger contact 
									uiControl.relativeHitPosition = uiControl.transform.position - hits[i].point;

									//If already exists a finger touching the control, the relative
									//3D position of the new contact will be collapse this one
								}

								//Store information about the control touched
								currentTouched.uicontrol = uiControl;
								// The earliest camera to hit a control claims the finger, and
								// cameras after it in the list skip that finger.
								currentTouched.camera = inputCamera;
								currentTouched.collPoint = hits[i].point;

								//Add this finger id to the current fingers touching the uicontrol
								uiControl.touchesIds.Add(deviceInput.fingerId);

								//Call the touch down on the uicontrol
								currentTouched.uicontrol.OnTouchDown(deviceInput,uiControl.gameObject);
							}
						}
					}
					break;
				}
				case DeviceInput.Phase.Stationary:
				{
					//The control has been disabled so the state of the contacting finger is stationary
					if(currentTouched.uicontrol != null && !currentTouched.uicontrol.enabled)
					{
						// If a control is disabled while held, the touch is cancelled and the
						// finger is released.
						currentTouched.uicontrol.OnTouchCancelled(deviceInput);
						//Remove this finger id from the touches of the uiControl
						currentTouched.uicontrol.touchesIds.Remove(deviceInput.fingerId);
						currentTouched.uicontrol = null;
						currentTouched.camera = null;
					}
					break;
				}
				
				case DeviceInput.Phase.Moved:
				{
					if(currentTouched.uicontrol != null)
					{
						//The control has been disabled so the state of the contacting finger moved is stationary
						if(!currentTouched.uicontrol.enabled)
						{
							currentTouched.uicontrol.OnTouchCancelled(deviceInput);
							//Remove this finger id from the touches of the uiControl
							currentTouched.uicontrol.touchesIds.Remove(deviceInput.fingerId);
							currentTouched.uicontrol = null;
							currentTouched.camera = null;
						}
						else{
							//Computation of the 3D contact position of the moved finger with the controlled
							GetCollisionPoint(deviceInput,currentTouched.uicontrol,ref touchInfo[deviceInput.fingerId].collPoint);
							
							//Default position of the control with the finger
							//Original code moveed the UIControl gameObject to the finger position
							//on limited movement position was not computed in local listeners
							Vector3 vec = currentTouched.uicontrol.transform.position;
							
							//Computation of new desired position
							if(currentTouched.uicontrol.touchesIds[0] == deviceInput.fingerId)
							{
								// Only the first finger on a control moves it, keeping the offset
								// from where it first touched. Other fingers report the current
								// position.
								vec = touchInfo[deviceInput.fingerId].collPoint + currentTouched.uicontrol.relativeHitPosition;
								//BEWARE EACH FINGER RELATIVE DISPLACEMENT
							}
							
							//Call the listerners
							currentTouched.uicontrol.OnTouchMoved(deviceInput,vec);
						}
					}
					break;
				}
				case DeviceInput.Phase.Canceled:
				{
					// A touch the system cancels releases its control without a tap.
					if(currentTouched.uicontrol != null)
					{
						currentTouched.uicontrol.OnTouchCancelled(deviceInput);
						currentTouched.uicontrol.touchesIds.Remove(deviceInput.fingerId);
						currentTouched.uicontrol = null;
						currentTouched.camera = null;
					}
					break;
				}
				case DeviceInput.Phase.Ended:
				{
					if(currentTouched.uicontrol != null)
					{
						currentTouched.uicontrol.UpdateMovableFinger();
						
						RaycastHit[] hits;
						if(InputHasCollided(deviceInput,out hits))
						{
							int i = GetFirstHitContainingUIControl(hits);
							//check if the firt hit UIcontrol is the same that where we are managing
							//In case another uicontrol is placed in top of that, the input wont cancel
							if(i!=-1 && ReferenceEquals(hits[i].collider.gameObject,currentTouched.uicontrol.gameObject))
							{
								currentTouched.uicontrol.OnTouchUp(deviceInput,currentTouched.uicontrol.gameObject);
							}
							else
							{
								currentTouched.uicontrol.OnTouchCancelled(deviceInput);//the finger has been moved to other control
							}
						}
						else
						{
							currentTouched.uicontrol.OnTouchCancelled(deviceInput);
						}
						
						//Remove this finger id from the touches of the uiControl
						currentTouched.uicontrol.touchesIds.Remove(deviceInput.fingerId);
						
						//Clear the storage controlled to undefined state
						currentTouched.uicontrol = null;
						currentTouched.camera = null;
					}
					break;
				}
				}
			}
		}
	}
	
	private bool InputHasCollided(DeviceInput touchInfo, out RaycastHit[] hits)
	{
		// Only colliders on the "UI" layer are hit.
		int mask = LayerMask.GetMask("UI"); //Just collides the UI layer
		Ray ray;
		ray = inputCamera.ScreenPointToRay(touchInfo.position);
		hits = Physics.RaycastAll(ray,Mathf.Infinity,mask);
		//Sort hists according to closeness with camera
		System.Array.Sort(hits,delegate(RaycastHit hit1, RaycastHit hit2) {
			return (hit1.point - inputCamera.transform.position).sqrMagnitude.CompareTo((hit2.point - inputCamera.transform.position).sqrMagnitude);
		});		

		if(hits.Length>0)
		{
			return true;
		}
		return false;
		
	}

	private int GetFirstHitContainingUIControl(RaycastHit[] hits)
	{
		for(int i=0; i<hits.Length; i++)
		{
			//If the object has a UIControl attached		
			UIControl uiControl = hits[i].collider.gameObject.GetComponent<UIControl>();
			if(uiControl != null)
			{
				return i;
			}
		}
		// -1 means no hit carries a UIControl.
		return -1;
	}
	
	public static bool GetCollisionPoint(DeviceInput _deviceInput, UIControl _uiControl, ref Vector3 _point)
	{
		// This uses the camera that claimed the finger, so the slot's camera must be set. It
		// returns false with _point unchanged when the plane is not hit.
		TouchInfo touchInfo = InputManager.touchInfo[_deviceInput.fingerId];
		Camera camera = touchInfo.camera;
		float dist;
		
		Ray ray = camera.ScreenPointToRay(_deviceInput.position);
		if(_uiControl.collisionPlane.Raycast(ray,out dist))
		{
			_point = ray.GetPoint(dist);
			return true;
		}
		return false;
	}
}
