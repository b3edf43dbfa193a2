using UnityEngine;

public class GrenadeLauncher : Weapon
{
	public GameObject GrenadePrefab;
	public float grenadeDamage;
	public float radius;
	public float grenadeTimer;
	public float forceToApplyToGrenade;
	public float forceToApplyToVehicle;
	public AudioClip fireAudioClip;

	private Pool<Grenade> grenadeList;

	protected override void Start()
	{
		base.Start();

		cooldownTimer = 0; //give the first one right away

		GameObject grenadesContainerGameobject = new GameObject("grenades");
		grenadesContainerGameobject.transform.position = Vector3.zero;
		grenadeList = new Pool<Grenade>(5, GrenadePrefab, grenadesContainerGameobject.transform, "grenade", false);
		grenadeList.Initialize(InitializeGrenadePool);
	}

	public void InitializeGrenadePool(Grenade _shot)
	{
		_shot.Init(grenadeDamage, radius, grenadeTimer);
	}
	
	protected override void Update()
	{
		base.Update();

		Vector3 joystickDirection = Vector3.zero;
#if UNITY_ANDROID
        if (MogaController.Instance != null)
        {
            joystickDirection.x = MogaController.Instance.getAxisValue(AndroidAxis.X);
            joystickDirection.z = -MogaController.Instance.getAxisValue(AndroidAxis.Z);
            joystickDirection.Normalize();
            joystickDirection *= inputJoystick.movementSphereRadius;
        }
        else
        {
            joystickDirection = new Vector3(inputJoystick.Direction.x, 0, inputJoystick.Direction.y);
        }
#else
        joystickDirection = new Vector3(inputJoystick.Direction.x, 0, inputJoystick.Direction.y);
#endif

        float joystickDirectionMagnitude = joystickDirection.sqrMagnitude;
        
		if(joystickDirectionMagnitude > 5)
		{	
			joystickDirection = joystickDirection.normalized;

			cachedTransform.rotation = Quaternion.LookRotation(joystickDirection) * initialRotation;

			isInputEnabled = true;
		}
		else
		{	
			isInputEnabled = false;
		}

		cooldownTimer -= Time.deltaTime;
		cooldownTimer = (cooldownTimer < 0) ? 0 : cooldownTimer;

		if(isInputEnabled && cooldownTimer == 0 && currentAmmunition > 0)
		{
			SoundManager.Instance.Play2DSound(fireAudioClip);

			Vector3 pos = weaponTip.position;
			float posX = Random.Range(-0.5f, 0.5f);
			Vector3 rightAdjust = cachedTransform.right * posX;
			rightAdjust.Normalize();
			Vector3 dir = Vector3.RotateTowards(cachedTransform.forward, rightAdjust, Mathf.Deg2Rad * Random.Range(-2.5f,2.5f), 0);

			Grenade newGrenade = grenadeList.getAvailable();
			newGrenade.Reset(pos, (dir * forceToApplyToGrenade) + (vehicleRigidbody != null ? vehicleRigidbody.velocity * 0.75f : Vector3.zero));

			cooldownTimer = cooldownTime;

			DoMuzzleFlash();

			if(vehicleRigidbody != null)
			{
				vehicleRigidbody.AddForceAtPosition(-dir * forceToApplyToVehicle, pos, ForceMode.Impulse);
			}

			currentAmmunition--;
		}
	}

	public override void SetStats(ItemSettings.ItemConfig config, int level)
	{
		float step = level / Blackboard.MAX_ITEM_LEVEL;

		ItemSettings.ItemStats finalStats = config.min * (1 - step) + config.max * step;
		baseAmmunition 				= finalStats.baseAmmunition;
		grenadeDamage 				= finalStats.damage;
		cooldownTime 				= finalStats.cooldown;
		radius 						= finalStats.radius;
	}
}
