using UnityEngine;
using Assets.Code.Game.PickableItems;

/// <summary>
/// The player's car. InitVehicle mounts the configured weapon and items, which wait under the
/// slot objects named as their resource, sets health, ammunition and handling from the vehicle's
/// levels, and joins the HUD joysticks: the left one drives, the right one aims the weapon.
/// </summary>
[RequireComponent(typeof(DriverDamageable))]
public class DriverVehicle : Vehicle
{
	private const float RAM_DAMAGE = 20f;
	private const float RAM_DAMAGE_PER_SPEED = 5f;
	private const float WATER_TORQUE_FACTOR = 0.5f;

	public ParticleSystem explosionPrefab;

	private ParticleControllerShuriken particleController;
	private Weapon weapon;
	private EquipableItem frontalItem;
	private EquipableItem lateralLeftItem;
	private EquipableItem lateralRightItem;
	private Hud hud;
	private Data.VehicleId vehicleId;
	private int handlingLevel = 1;
	private float maxHealth = 1f;
	private float health = 1f;
	private bool exploded;
	private bool onWater;
	private float slowDownTimer;
	private float slowDownFactor = 1f;

	public float Health
	{
		get { return health; }
	}

	public int HandlingLevel
	{
		get { return handlingLevel; }
	}

	protected override void Awake()
	{
		base.Awake();
		particleController = FindObjectOfType(typeof(ParticleControllerShuriken)) as ParticleControllerShuriken;
		if (particleController != null && explosionPrefab != null)
		{
			particleController.Register(explosionPrefab);
		}
	}

	public void InitVehicle(VehicleConfiguration _config, ItemSettings _itemSettings)
	{
		vehicleId = Blackboard.Instance.GetCurrentVehicleId();
		handlingLevel = _config.handlingLevel;
		maxHealth = StatsData.GetStatAttr(StatId.Health, vehicleId, _config.lifeLevel).Current;
		health = maxHealth;
		exploded = false;

		GameObject weaponObject = Mount("WeaponSlot", _config.currentWeapon);
		weapon = weaponObject != null ? weaponObject.GetComponent<Weapon>() : null;
		Data.Id frontal = _config.currentFrontal;
		frontalItem = Equip(Mount("FrontalSlot", frontal == Data.Id.FrontalMachineGun ? Data.Id.None : frontal), frontal, _itemSettings);
		EquipableItem frontalGun = Equip(Mount("FrontalWeaponSlot", frontal == Data.Id.FrontalMachineGun ? frontal : Data.Id.None), frontal, _itemSettings);
		frontalItem = frontalItem ?? frontalGun;
		lateralLeftItem = Equip(Mount("LateralSlot Left", _config.currentLateral), _config.currentLateral, _itemSettings);
		lateralRightItem = Equip(Mount("LateralSlot Right", _config.currentLateral), _config.currentLateral, _itemSettings);

		hud = FindObjectOfType(typeof(Hud)) as Hud;
		if (weapon != null)
		{
			ItemSettings.ItemConfig weaponConfig = _itemSettings.GetItemConfig(_config.currentWeapon);
			if (weaponConfig != null)
			{
				weapon.SetStats(weaponConfig, Blackboard.Instance.GetItemLevel(_config.currentWeapon));
			}
			// The ammunition multiplier is a percentage of the base ammunition.
			weapon.SetAmmunition(StatsData.GetStatAttr(StatId.AmmoMult, vehicleId, _config.ammunitionLevel).Current / 100f);
			if (hud != null)
			{
				weapon.inputJoystick = hud.joystickRight;
			}
		}
		if (hud != null)
		{
			hud.joystickLeft.onInputMove += OnLeftJoystickMove;
			hud.joystickLeft.onInputRelease += onJoystickRelease;
			UpdateHud();
		}
	}

	// Shows the child named as the item's resource under the slot and hides the others.
	private GameObject Mount(string _slot, Data.Id _item)
	{
		Transform slot = transform.FindChild(_slot);
		GameObject mounted = null;
		if (slot == null)
		{
			return null;
		}
		string resourceName = _item != Data.Id.None ? Data.GetItemResourceName(_item) : null;
		foreach (Transform child in slot)
		{
			bool match = child.name == resourceName;
			child.gameObject.SetActiveRecursively(match);
			if (match)
			{
				mounted = child.gameObject;
			}
		}
		return mounted;
	}

	private EquipableItem Equip(GameObject _mounted, Data.Id _item, ItemSettings _itemSettings)
	{
		EquipableItem item = _mounted != null ? _mounted.GetComponent<EquipableItem>() : null;
		if (item != null)
		{
			item.itemId = _item;
			ItemSettings.ItemConfig config = _itemSettings.GetItemConfig(_item);
			if (config != null)
			{
				item.SetStats(config, Blackboard.Instance.GetItemLevel(_item));
			}
		}
		return item;
	}

	private void OnLeftJoystickMove(Vector3 _direction)
	{
		if (!exploded)
		{
			onJoystickMove(_direction, hud.joystickLeft.movementSphereRadius);
		}
	}

	void OnDestroy()
	{
		if (hud != null)
		{
			hud.joystickLeft.onInputMove -= OnLeftJoystickMove;
			hud.joystickLeft.onInputRelease -= onJoystickRelease;
		}
	}

	protected override void Update()
	{
		base.Update();
		slowDownTimer -= Time.deltaTime;
		torqueFactor = (slowDownTimer > 0f ? slowDownFactor : 1f) * (onWater ? WATER_TORQUE_FACTOR : 1f);
		if (hud != null)
		{
			hud.SetAmmoBarAt = GetAmmoPercentage();
		}
	}

	private void UpdateHud()
	{
		if (hud != null)
		{
			hud.SetHealthBarAt = GetHealthPercentage();
			hud.SetAmmoBarAt = GetAmmoPercentage();
		}
	}

	/// <summary>
	/// Damage from the front goes through the frontal item, from a side through the lateral item on
	/// that side; each lets through its share.
	/// </summary>
	public void ReceiveDamage(float _damage, Vector3 _position)
	{
		if (exploded)
		{
			return;
		}
		EquipableItem item = ItemFacing(_position);
		if (item != null)
		{
			_damage *= item.damageReductionMultiplier;
		}
		health = Mathf.Max(0f, health - _damage);
		UpdateHud();
		if (hud != null)
		{
			hud.DamageFlash();
		}
	}

	private EquipableItem ItemFacing(Vector3 _position)
	{
		Vector3 toPosition = _position - transform.position;
		toPosition.y = 0f;
		EquipableItem lateralItem = Vector3.Dot(toPosition, transform.right) > 0f ? lateralRightItem : lateralLeftItem;
		EquipableItem item = Vector3.Dot(toPosition.normalized, transform.forward) > 0.5f ? frontalItem : lateralItem;
		return item != null && item.gameObject.activeInHierarchy ? item : null;
	}

	/// <summary>
	/// A zombie touched the car: the item on that side acts, and the zombie takes ram damage that
	/// grows with speed.
	/// </summary>
	public void ProcessCollision(GameObject _zombie)
	{
		EquipableItem item = ItemFacing(_zombie.transform.position);
		float damage = RAM_DAMAGE + cachedRigidbody.velocity.magnitude * RAM_DAMAGE_PER_SPEED;
		Data.Id itemId = Data.Id.None;
		if (item != null)
		{
			damage *= item.damageMultiplier;
			itemId = item.itemId;
			item.CollisionAction(_zombie);
		}
		Damageable damageable = _zombie.GetComponent<Damageable>();
		if (damageable != null)
		{
			damageable.DoImpactDamage(damage, _zombie.transform.position, itemId);
		}
	}

	public float GetHealthPercentage()
	{
		return health / maxHealth;
	}

	public void AddHealthPercentage(float _fraction)
	{
		health = Mathf.Min(maxHealth, health + _fraction * maxHealth);
		UpdateHud();
	}

	public float GetCurrentAmmo()
	{
		return weapon != null ? weapon.Ammunition : 0f;
	}

	public float GetAmmoPercentage()
	{
		return weapon != null && weapon.TotalAmmunition > 0f ? weapon.Ammunition / weapon.TotalAmmunition : 0f;
	}

	public void AddAmmoPercentage(float _fraction)
	{
		if (weapon != null)
		{
			weapon.AddAmmo(_fraction * weapon.TotalAmmunition);
			UpdateHud();
		}
	}

	/// <summary>
	/// Top speed in m/s at a handling level: the handling attribute over ten.
	/// </summary>
	public float GetMaxSpeedAtLevel(int _level)
	{
		return StatsData.GetStatAttr(StatId.Handling, vehicleId, _level).Current / 10f;
	}

	/// <summary>
	/// The engine gives only _factor of its torque for _duration seconds; called again while it
	/// lasts, the time starts over.
	/// </summary>
	public void SlowDown(float _duration, float _factor)
	{
		slowDownTimer = _duration;
		slowDownFactor = _factor;
	}

	public void setOnWater(bool _onWater)
	{
		onWater = _onWater;
	}

	public bool isExploded()
	{
		return exploded;
	}

	public void Explode()
	{
		if (exploded)
		{
			return;
		}
		exploded = true;
		TurnEngine(false);
		if (particleController != null && explosionPrefab != null)
		{
			particleController.PlayParticlesAt(explosionPrefab, transform.position);
		}
	}

	public void Revive()
	{
		exploded = false;
		health = maxHealth;
		ResetAt(transform.position, transform.rotation);
		UpdateHud();
	}
}
