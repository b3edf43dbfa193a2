/*
 * Shows a just-unlocked item. Activate hides every model under Items, enables only the child named
 * "unlock" plus the item's resource name, and labels it. It also names the next unlockable item
 * and sets a matching icon state. Update spins the shown model about the vertical axis, and
 * touching the menu frame deactivates the whole menu.
 */
using UnityEngine;

public class UnlockMenu : MonoBehaviour {
	private GameObject items;
	private MeshButton button;
	private BravoTextEx2D unlockedItemLabel;
	private BravoTextEx2D nextItemLabel;
	private GameObject nextLabel;
	private Transform currentItemTransform;
	/// <summary>
	/// Grows by 100 degrees per second and is not reset between activations, so a new model starts
	/// at whatever angle was reached.
	/// </summary>
	private float itemAngle;
	private ToggleSpriteButton nextUnlockIcon;

	void Awake () {
		items=transform.FindChild("Items").gameObject;
		unlockedItemLabel=transform.FindChild("Texts/UnlockedItemLabel").GetComponent<BravoTextEx2D>();
		nextItemLabel=transform.FindChild("Texts/NextItemLabel").GetComponent<BravoTextEx2D>();
		nextLabel=transform.FindChild("Texts/NextLabel").gameObject;
		button=transform.FindChild("MenuFrame").GetComponent<MeshButton>();
		// Each lookup is dereferenced directly, so these child paths must exist.
		nextUnlockIcon=transform.FindChild("Next Unlock Sprite").GetComponentInChildren<ToggleSpriteButton>();
	}

	void OnEnable () {
		if (button != null) {
			button.onTouch += HandleButtonOnTouch;
		}
	}
	
	void OnDisable () {
		if (button != null) {
			button.onTouch -= HandleButtonOnTouch;
		}
	}
	
	private void HandleButtonOnTouch (DeviceInput _touchInfo, GameObject button) {
		Deactivate ();
	}

	void Update () {
		if(currentItemTransform!=null){
			currentItemTransform.localRotation=Quaternion.AngleAxis(itemAngle, Vector3.up);
		}
		itemAngle+=100*Time.deltaTime;
	}

	public void Deactivate () {
		gameObject.SetActiveRecursively(false);
	}
	public void Activate (Data.Id itemId) {
		gameObject.SetActiveRecursively(true);
		items.SetActiveRecursively(false);	
		Data.Id nextItemId=Blackboard.Instance.GetNextUnlockableItem(itemId);
		string nextItemNameKey=Data.GetItemNameKey(nextItemId);
		string unlockedKey=Data.GetItemNameKey(itemId);
		unlockedItemLabel.SetKey(unlockedKey);
		// When GetNextUnlockableItem returns Data.Id.None, the next-item name, its caption and the
		// icon are hidden instead.
		if(nextItemId==Data.Id.None){
			nextItemLabel.gameObject.SetActiveRecursively(false);
			nextLabel.SetActiveRecursively(false);
			nextUnlockIcon.gameObject.SetActiveRecursively(false);
		}
		else{
			nextItemLabel.SetKey(nextItemNameKey);
			// Maps each listed item id to a state index of the next-unlock icon; ids not listed
			// leave its state as it was.
			switch(nextItemId){
			case Data.Id.FrontalSteelWall:
				nextUnlockIcon.setState(3);
				break;
			case Data.Id.FrontalSpikes:
				nextUnlockIcon.setState(2);
				break;
			case Data.Id.FrontalBlades:
				nextUnlockIcon.setState(0);
				break;
			case Data.Id.FrontalMachineGun:	
				nextUnlockIcon.setState(1);
				break;

			case Data.Id.LateralSteelWall:
				nextUnlockIcon.setState(11);
				break;	
			case Data.Id.LateralSpikes:
				nextUnlockIcon.setState(10);
				break;
			case Data.Id.LateralBlades:
				nextUnlockIcon.setState(9);
				break;
			case Data.Id.LateralElectricPulse:
				nextUnlockIcon.setState(8);
				break;	
			case Data.Id.LateralLightning:
				nextUnlockIcon.setState(12);
				break;

			case Data.Id.MachineGun:
				nextUnlockIcon.setState(13);
				break;
			case Data.Id.Railgun:
				nextUnlockIcon.setState(14);
				break;
			case Data.Id.Gatling:
				nextUnlockIcon.setState(4);
				break;
			case Data.Id.Shotgun:
				nextUnlockIcon.setState(15);
				break;
			case Data.Id.RocketLauncher:
				nextUnlockIcon.setState(7);
				break;
			case Data.Id.GrenadeLauncher:
				nextUnlockIcon.setState(5);
				break;
			case Data.Id.FlameThrower:
				nextUnlockIcon.setState(6);
				break;

			}
		}
		string unlockItemName="unlock"+Data.GetItemResourceName(itemId);
		// FindChild returns null when no model has that name, and then nothing is shown or
		// rotated.
		currentItemTransform=items.transform.FindChild(unlockItemName);
		if(currentItemTransform!=null){
			currentItemTransform.gameObject.SetActiveRecursively(true);
		}
	}
	
	
}
