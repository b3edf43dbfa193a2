/*
 * Runs a machine gun that fires short random bursts of pooled bullets while the stick is pushed
 * past a threshold. Each Update reads the MogaController when one exists, or the on-screen
 * joystick otherwise, then turns the gun. It runs two timers: the weapon cooldown between bursts,
 * and a short random gap between shots within a burst. The trigger callbacks point objectDirection
 * at a nearby target, and its vertical part is blended into the aim. Update then resets
 * objectDirection back to the joystick direction.
 */
using UnityEngine;

public class MachineGun : Weapon {
    public GameObject MachineGunShotPrefab;
    public float shotVelocity;
    public float shotDamage;
    public AudioClip fireAudioClip;
    float shotCooldownTimer;
    /// <summary>
    /// Counts the shots left in the current burst. It starts at 0, so the first time the cooldown
    /// is clear a burst size is drawn and the cooldown restarts before any bullet leaves.
    /// </summary>
    int burstShotCount;
    Pool<MachineGunShot> shotList;
    Vector3 objectDirection;
    Vector3 joystickDirection;
    Vector3 currentDirection;


    protected override void Start () {
        base.Start();
        cooldownTimer = 0;
        GameObject shotListGameObject = new GameObject("machineGunShot");
        shotListGameObject.transform.position = Vector3.zero;
        shotList = new Pool<MachineGunShot>(10, MachineGunShotPrefab, shotListGameObject.transform, "machineGunShots", false);
        // Shots set up through InitializeShotsPool keep the range, velocity and damage current at
        // this moment, so later SetStats calls do not reach them.
        shotList.Initialize(InitializeShotsPool);
        objectDirection = cachedTransform.forward;
        joystickDirection = cachedTransform.forward;
    }

    public void InitializeShotsPool(MachineGunShot _shot) {
        _shot.Init(range, shotVelocity, shotDamage);
    }

    protected override void Update () {
        base.Update();
        Vector3 joystickInputDirection = new Vector3();
        if(MogaController.Instance != null)
        {
            joystickInputDirection.x = MogaController.Instance.getAxisValue(AndroidAxis.Z);
            joystickInputDirection.z = -MogaController.Instance.getAxisValue(14);
            joystickInputDirection.Normalize();
            // Scaling the unit stick vector by movementSphereRadius means any nonzero controller
            // input passes the threshold below only when that radius exceeds about 2.24. Zero
            // input stays zero after Normalize.
            joystickInputDirection *= inputJoystick.movementSphereRadius;
        }
        else
        {
            joystickInputDirection = new Vector3(inputJoystick.Direction.x, 0, inputJoystick.Direction.y);
        }

        float joystickInputSqrMagnitude = joystickInputDirection.sqrMagnitude;

        // Input counts only above a squared length of 5, which is a length of about 2.24. Below it
        // the gun keeps its last joystick direction and stops firing.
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
        // Only the vertical component is smoothed. x and z follow the joystick at once, while y
        // moves 3 × deltaTime of the way toward the target height each frame, about 6% at 0.02 s.
        Vector3 currentDirectionLerp = currentDirection + (tempCurrentDirection - currentDirection) * Time.deltaTime * 3;
        currentDirectionLerp.Normalize();
        currentDirection = tempCurrentDirection;
        currentDirection.y = currentDirectionLerp.y;
        currentDirection.Normalize();
        cachedTransform.rotation = Quaternion.LookRotation(currentDirection);

        // The cooldown counts down every frame, even without input. It is clamped at zero so the
        // equality tests below can match.
        cooldownTimer -= Time.deltaTime;
        cooldownTimer = cooldownTimer < 0 ? 0 : cooldownTimer;

        if (isInputEnabled)
        {
            if (cooldownTimer == 0 && currentAmmunition > 0)
            {
                // The gap between shots only counts down while input is held and the weapon
                // cooldown is clear.
                shotCooldownTimer -= Time.deltaTime;
                shotCooldownTimer = shotCooldownTimer < 0 ? 0 : shotCooldownTimer;

                if (burstShotCount > 0 && shotCooldownTimer == 0 && currentAmmunition > 0)
                {
                    SoundManager.Instance.Play2DSound(fireAudioClip);

                    // The next shot in the burst follows after 0.05 to 0.15 seconds.
                    shotCooldownTimer = Random.Range(0.05f, 0.15f);
                    float shotOppisitePosition = Random.Range(-0.5f, 0.5f);
                    Vector3 shotPosition = weaponTip.position;
                    // The muzzle position shifts along world x by the same random value whose sign
                    // picks the side the spread bends toward.
                    shotPosition.x += shotOppisitePosition;

                    Vector3 initialDirection = cachedTransform.right * shotOppisitePosition;
                    initialDirection.Normalize();
                    float shotPrecision = Random.Range(-1.5f, 1.5f);
                    // Shots spread up to 1.5 degrees toward a random side.
                    Vector3 shotDirection = Vector3.RotateTowards(currentDirection, initialDirection, Mathf.Deg2Rad * shotPrecision, 0);
                    MachineGunShot shot = shotList.getAvailable();
                    shot.Reset(shotPosition, shotDirection);
                    burstShotCount--;
                    currentAmmunition--;
                    DoMuzzleFlash();
                }

                // Once a burst is spent, or before the first one, this draws 2 or 3 shots, since
                // integer Random.Range excludes 4. It then restarts the full cooldown before that
                // burst can begin.
                if (burstShotCount == 0)
                {
                    burstShotCount = Random.Range(2, 4);
                    cooldownTimer = cooldownTime;
                }
            }
        }

        // Because of this reset, a target found by the trigger callbacks affects only the next
        // Update's vertical aim, and the effect lapses unless a trigger fires again.
        objectDirection = joystickDirection;
    }

    void OnTriggerEnter(Collider _other)
    {
        if (isInputEnabled)
        {
            // Only colliders on the Enemy or Damageable layers that carry a Damageable count. The
            // aim goes to half the object's height offset above its position, and the last
            // matching collider processed wins.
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
    /// Repeats the OnTriggerEnter aim update for as long as the collider stays inside the trigger.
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
        // Stats are blended from config.min toward config.max by levelratio: level 0 gives min,
        // and level MAX_ITEM_LEVEL gives max.
        float levelratio = level / Blackboard.MAX_ITEM_LEVEL;
        ItemSettings.ItemStats stats = config.min * (1.0f - levelratio) + config.max * levelratio;

        baseAmmunition = stats.baseAmmunition;
        shotDamage = stats.damage;
        cooldownTime = stats.cooldown;
    }
}
