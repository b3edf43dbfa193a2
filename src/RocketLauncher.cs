/*
 * Runs a rocket launcher that fires one pooled rocket each time the cooldown clears while the
 * stick is held past the threshold. Update reads the MogaController when present, or the on-screen
 * joystick otherwise. It turns the launcher, blending the vertical aim toward any target the
 * trigger callbacks found. It then fires with a small random spread and a recoil impulse on the
 * vehicle. Rockets receive range, velocity, damage and radius once, through InitializeRocketPool,
 * when the pool is set up in Start.
 */
using UnityEngine;

public class RocketLauncher : Weapon {
    public GameObject RocketPrefab;
    public float shotVelocity;
    public float rocketDamage;
    public float radius;
    public float forceToApplyToVehicle;
    public AudioClip fireShoundClip;
    Pool<Rocket> shotList;
    Vector3 objectDirection;
    Vector3 joystickDirection;
    Vector3 currentDirection;

    protected override void Start () {
        base.Start();
        // Because the cooldown starts at zero, the first rocket leaves as soon as input passes the
        // threshold.
        cooldownTimer = 0;
        GameObject shotListGameObject = new GameObject("rockets");
        shotListGameObject.transform.position = Vector3.zero;
        // The pool is constructed with 5. Rockets set up through InitializeRocketPool keep the
        // stats current now, so later SetStats values do not reach them.
        shotList = new Pool<Rocket>(5, RocketPrefab, shotListGameObject.transform, "rocket", false);
        shotList.Initialize(InitializeRocketPool);

        objectDirection = cachedTransform.forward;
        joystickDirection = cachedTransform.forward;
    }
    
    public void InitializeRocketPool(Rocket _shot)
    {
        _shot.Init(range, shotVelocity, rocketDamage, radius);
    }

    protected override void Update () {
        base.Update();

        Vector3 joystickInputDirection = new Vector3();
        if(MogaController.Instance != null)
        {
            joystickInputDirection.x = MogaController.Instance.getAxisValue(AndroidAxis.Z);
            joystickInputDirection.z = -MogaController.Instance.getAxisValue(14);
            joystickInputDirection.Normalize();
            joystickInputDirection *= inputJoystick.movementSphereRadius;
        }
        else
        {
            joystickInputDirection = new Vector3(inputJoystick.Direction.x, 0, inputJoystick.Direction.y);
        }
        float joystickInputSqrMagnitude = joystickInputDirection.sqrMagnitude;

        // The squared length must exceed 5, a length of about 2.24. Otherwise the launcher does
        // not fire and keeps the last joystick direction.
        if (joystickInputSqrMagnitude > 5)
        {
            joystickDirection = joystickInputDirection.normalized;
            isInputEnabled = true;
        }
        else
        {
            isInputEnabled = false;
        }
        
        Vector3 tempCurrentDirection = joystickDirection;
        tempCurrentDirection.y = objectDirection.y;
        tempCurrentDirection.Normalize();
        // Only y is smoothed. x and z jump to the joystick direction, while y moves 3 × deltaTime
        // of the way to the target height, about 6% at 0.02 s.
        Vector3 currentDirectionLerp = currentDirection + (tempCurrentDirection - currentDirection) * Time.deltaTime * 3;
        currentDirectionLerp.Normalize();
        currentDirection = tempCurrentDirection;
        currentDirection.y = currentDirectionLerp.y;
        currentDirection.Normalize();
        cachedTransform.rotation = Quaternion.LookRotation(currentDirection);

        // The cooldown runs every frame, including while the stick is idle.
        cooldownTimer -= Time.deltaTime;
        cooldownTimer = cooldownTimer < 0 ? 0 : cooldownTimer;

        if (isInputEnabled)
        {
            if(cooldownTimer == 0 && currentAmmunition > 0)
            {
                SoundManager.Instance.Play2DSound(fireShoundClip);

                Vector3 shotPosition = weaponTip.position;
                // The sign of this value picks which side the spread bends toward. The rocket
                // itself leaves from the exact tip.
                float shotOppisitePosition = Random.Range(-0.5f, 0.5f);

                Vector3 initialDirection = cachedTransform.right * shotOppisitePosition;
                initialDirection.Normalize();
                float shotPrecision = Random.Range(-1.5f, 1.5f);
                // The spread reaches up to 1.5 degrees either way, because a negative angle turns
                // away from initialDirection. cachedTransform.forward equals currentDirection
                // here, since the rotation was just set.
                Vector3 shotDirection = Vector3.RotateTowards(cachedTransform.forward, initialDirection, Mathf.Deg2Rad * shotPrecision, 0);
                Rocket shot = shotList.getAvailable();
                shot.Reset(shotPosition, shotDirection);
                // One rocket fires per cooldown; unlike the machine gun, there are no bursts.
                cooldownTimer = cooldownTime;

                DoMuzzleFlash();

                if(vehicleRigidbody != null)
                {
                    // Recoil pushes the vehicle opposite the actual shot direction, applied at the
                    // launch point.
                    vehicleRigidbody.AddForceAtPosition(-shotDirection * forceToApplyToVehicle, shotPosition, ForceMode.Impulse);
                }

                currentAmmunition--;
            }
        }

        // Because of this reset, target aim from the trigger callbacks must be refreshed before
        // each Update to persist.
        objectDirection = joystickDirection;
    }
    
    void OnTriggerEnter(Collider _other)
    {
        if (isInputEnabled)
        {
            // While aiming, point at the middle height of an enemy or damageable object in range;
            // a collider without a Damageable component is not aimed at.
            int GO_LAYER_MASK = (1 << LayerMask.NameToLayer("Enemy")) | (1 << LayerMask.NameToLayer("Damageable"));

            if ((GO_LAYER_MASK & (1 << _other.gameObject.layer)) != 0)
            {
                GameObject go = _other.gameObject;
                Damageable damageable = go.GetComponent<Damageable>();
                if (damageable == null)
                    return;
                Vector3 centerOffset = damageable.GetHeightOffset() / 2;
                objectDirection = (go.transform.position + centerOffset - cachedTransform.position).normalized;
            }
        }
    }

    /// <summary>
    /// Repeats the OnTriggerEnter aim for as long as the collider stays inside.
    /// </summary>
    void OnTriggerStay(Collider _other)
    {
        if (isInputEnabled)
        {
            int GO_LAYER_MASK = (1 << LayerMask.NameToLayer("Enemy")) | (1 << LayerMask.NameToLayer("Damageable"));
            if ((GO_LAYER_MASK & (1 << _other.gameObject.layer)) != 0)
            {
                GameObject go = _other.gameObject;
                Damageable damageable = go.GetComponent<Damageable>();
                if (damageable == null)
                    return;
                Vector3 centerOffset = damageable.GetHeightOffset() / 2;
                objectDirection = (go.transform.position + centerOffset - cachedTransform.position).normalized;
            }
        }
    }

    public override void SetStats(ItemSettings.ItemConfig config, int level)
    {
        // Level 0 yields config.min and level MAX_ITEM_LEVEL yields config.max. The new radius
        // only reaches rockets initialized afterwards.
        float levelratio = level / Blackboard.MAX_ITEM_LEVEL;
        ItemSettings.ItemStats stats = config.min * (1.0f - levelratio) + config.max * levelratio;

        baseAmmunition = stats.baseAmmunition;
        rocketDamage = stats.damage;
        cooldownTime = stats.cooldown;
        radius = stats.radius;
    }
    
}
