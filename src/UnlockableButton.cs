/*
 * Extends SpriteButton with a lock flag that shows or hides a child named "Locked".
 */
using UnityEngine;

public class UnlockableButton : SpriteButton {
	private GameObject lockedSprite;
	private bool isLocked;
	
	public bool Lock {
		get{
			return isLocked;
		}
		set{
			isLocked=value;
			// Looked up again if Awake found none; the setter dereferences it, so the child must
			// exist by then.
			if(lockedSprite==null){
				lockedSprite=transform.FindChild("Locked").gameObject;
			}
			if(isLocked){
				lockedSprite.SetActiveRecursively(true);
			}
			else{
				lockedSprite.SetActiveRecursively(false);
			}
		}
	}

	override protected void Awake(){
		base.Awake();
		Transform lockedTransform=transform.FindChild("Locked");
		lockedSprite=lockedTransform!=null ? lockedTransform.gameObject : null;
		if(lockedSprite==null){
			Debug.LogWarning("Not finded Locked Sprite on Unlockable button "+name);
		}
	}


}
