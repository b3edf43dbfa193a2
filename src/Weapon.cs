using UnityEngine;

/// <summary>
/// Shared base for vehicle-mounted weapons: recoil animation, ammunition, muzzle flash and the
/// empty-gun sound.
/// </summary>
public abstract class Weapon : MonoBehaviour, Upgradeable {
	
	// When the joystick is away from the center, the player may fire. These are public so the instantiation 
	//	code may set them up during runtime. The parameters are the following:
	// cooldownTime - The minimum time the player will have to wait between shots. 
	// range - The maximum range of the shot. After this distance is reached, the shot will be destroyed.
	// recoilDisplacement - The weapons have a recoil kind of animation. This sets the amount of displacement reached.
	// recoilResetVelocity - This is the speed the recoil animation plays.
	// baseAmmunition - The quantity of ammo irrelevant to any upgrade.
	[HideInInspector]
	public JoystickControl inputJoystick;
	public float cooldownTime;
	public float range;
	public float recoilDisplacement;
	public float recoilResetVelocity;
	public float baseAmmunition;
	
	// Every weapon has a tip with its particle effect. Also, there are some weapons shot animations scripted in this 
	//	class, which will follow the vehicle height.
	public ParticleSystem muzzleParticlesPrefab;
	// If you try to shoot out of ammo, it plays this sound.
	public AudioClip noAmmunitionAudioClip;
	
	// Both the vehicle and its rigidbody.
	protected Vehicle ownerVehicle;
	protected Rigidbody vehicleRigidbody;
	protected Transform vehicleTransform;
	
	// This is a simple timer used to cooldown.
	protected float cooldownTimer;
	protected Transform cachedTransform;
	
	// Is the player pushing the weapon joystick? I don't want them to be able to fire when they're not pushing the joystick.
	protected bool isInputEnabled;
	
	// Controls the particles basically. Also, the weapon points to where the shot should come from. Based on this point, the
	//	muzzle effect will be played.
	protected ParticleControllerShuriken particleController;
	protected Transform weaponTip;
	
	// The amount of ammunition in the weapon.
	protected float currentAmmunition;
	protected float totalAmmunition;
	
	// The initial rotation is used to reset the weapon orientation in case its controls are disabled. It is usual to have 
	//	scripted animations even when the controls are not enabled, so we need to reset, otherwise we'd have the weapon 
	//	facing a different side.
	protected Quaternion initialRotation;
	
	// The muzzle effect.
	private ParticleSystem muzzleParticles;
	
	// These are used to create the recoil animation.
	private bool doRecoil;
	private float displacement;
	private float weaponVehicleHeightOffset;
	
	// This is used to playback a sound after no ammo. This way, we prevent the sound from being played repeatedly.
	private float noAmmoTimer;

	public float Ammunition
	{
		get {return currentAmmunition;}
		set {currentAmmunition = value;}
	}
	
	public float TotalAmmunition
	{
		get {return totalAmmunition;}
	}

	// Use this for initialization
	protected virtual void Start () {
		// Expects the weapon to sit two levels below the Vehicle in the hierarchy; any other
		// nesting leaves ownerVehicle null.
		ownerVehicle = gameObject.transform.parent.parent.GetComponent<Vehicle>();
		vehicleTransform = ownerVehicle.transform;
		vehicleRigidbody = ownerVehicle.GetComponent<Rigidbody>();
		cachedTransform = gameObject.transform;
		particleController = FindObjectOfType(typeof(ParticleControllerShuriken)) as ParticleControllerShuriken;
		weaponTip = gameObject.transform.FindChild("WeaponTip");
		
		// Doesn't need to be set via inspector. But could if so desired.
		if(muzzleParticlesPrefab != null)
		{
			muzzleParticles = (ParticleSystem)Instantiate(muzzleParticlesPrefab, Vector3.zero, Quaternion.identity);
			muzzleParticles.transform.parent = weaponTip;
			muzzleParticles.transform.localPosition = Vector3.zero;
			muzzleParticles.transform.localRotation = Quaternion.identity;
		}
		// This is used to recalculate the weapon height offset to the vehicle. It is used so the weapon may follow the 
		//	height of the vehicle.
		weaponVehicleHeightOffset = cachedTransform.position.y - vehicleTransform.position.y;
		initialRotation = cachedTransform.rotation;
	}
	
	protected virtual void Update () {
		// These codes set up the recoil animation. It's quite simple but yet elegant, I think.
		if(doRecoil)
		{
			// Below 0.05 the recoil snaps to rest; this frame still applies the reposition, so the
			// weapon lands exactly at its rest spot.
			if(Mathf.Abs(displacement) < 0.05f)
			{
				displacement = 0.0f;
				doRecoil = false;
			}
			
			// Each frame removes a fixed fraction of the displacement, so the return is frame-rate
			// dependent; a factor of 0.2 leaves 80% per frame.
			displacement -= displacement * recoilResetVelocity;
			
			// While recoiling, the position is rebuilt from the vehicle, so the weapon follows the
			// vehicle instead of drifting.
			cachedTransform.position = vehicleTransform.position 
				+ vehicleTransform.up * weaponVehicleHeightOffset + cachedTransform.forward * displacement;
		}
		
		noAmmoTimer -= Time.deltaTime;
		noAmmoTimer = noAmmoTimer < 0.0f ? 0.0f : noAmmoTimer;
		
		// A simple assert to see if there's an audio clip. Also you must be pushing the joystick, so that the sound doesn't 
		//	get played all the time.
		if(isInputEnabled && currentAmmunition <= 0 && noAmmunitionAudioClip != null && noAmmoTimer == 0) {
			SoundManager.Instance.Play2DSound(noAmmunitionAudioClip);
			// The empty sound repeats at most once per second while the player keeps pushing the
			// joystick.
			noAmmoTimer = 1.0f;
		}
	}
	
	protected void DoMuzzleFlash()
	{
		// Sets up the recoil animation.
		if(!doRecoil)
		{
			doRecoil = true;
			cachedTransform.position -= cachedTransform.forward * recoilDisplacement;
			displacement = -recoilDisplacement;
		}
		
		// Sweet muzzle flash.
		if( muzzleParticles != null) {
			muzzleParticles.Play();
		}
	}
	
	public void AddAmmo(float ammunition)
	{
		currentAmmunition += ammunition;
		// Pickups never raise ammunition above the total set by SetAmmunition.
		currentAmmunition = currentAmmunition > totalAmmunition ? totalAmmunition : currentAmmunition;
	}
	
	public void SetAmmunition(float ammunitionFactor)
	{
		// Refills fully; the total scales baseAmmunition, so SetStats must run first.
		totalAmmunition = baseAmmunition * ammunitionFactor;
		currentAmmunition = totalAmmunition;
	}
	
	// This is important to disable weapon from being controlled via outside Weapon.cs.
	public void TurnOff() {
		isInputEnabled = false;
		// Zero ammunition also blocks firing in subclasses that check currentAmmunition.
		currentAmmunition = 0.0f;
	}
	
	public abstract void SetStats(ItemSettings.ItemConfig config, int level);
}
