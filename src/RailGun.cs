/*
 * Runs a charge-up rail gun that fires an instant, piercing beam. While the stick is held past the
 * threshold and ammunition remains, Update starts a charge effect, counts cooldownTime down and
 * then calls Fire. Releasing the stick resets the charge. Fire raycasts the full range, damages
 * every Enemy or Damageable hit, leaves pooled marks on other surfaces, draws the beam, starts the
 * Spiral and kicks the vehicle back. Once shotDuration has passed, Update shrinks the beam toward
 * its end.
 */
using UnityEngine;

public class RailGun : Weapon {
    public GameObject railgunMarkPrefab;
	public float shotDamage, shotDuration, forceToApplyToVehicle;
    public AudioClip fireAudioClip, chargeAudioClip;
    public ParticleSystem fireParticlesPrefab;
    ParticleSystem powerUpParticles, fireParticles;
    LineRenderer lineRenderer;
    Spiral spiral;    
    Vector3 initialRailPosition, endRailPosition, direction;    
    /// <summary>
    /// Seconds the beam stays at full length after Fire. At zero, Update draws the beam's start
    /// point toward its end.
    /// </summary>
    float shotDurationTimer;
    /// <summary>
    /// Set once the charge effect and sound have started for the current charge. A shot needs this
    /// flag set and the cooldown at zero.
    /// </summary>
    bool hasPlayedWarmUp;
    Pool<RailgunMark> railgunMarkList;
    Vector3 objectDirection;
    Vector3 joystickDirection;
    Vector3 currentDirection;
	
	protected override void Start () {
        base.Start();
        lineRenderer = GetComponent<LineRenderer>();
        spiral = transform.FindChild("Spiral").GetComponent<Spiral>();
        powerUpParticles = weaponTip.GetComponent<ParticleSystem>();
        powerUpParticles.Stop();
        // Starting with a full cooldown means the first shot needs a complete charge.
        cooldownTimer = cooldownTime;

        fireParticles = (ParticleSystem)Instantiate(fireParticlesPrefab, weaponTip.position, weaponTip.rotation);
        // Parenting the fire particles to the weapon keeps them at the weapon tip as it turns.
        fireParticles.transform.parent = cachedTransform;
        fireParticles.Stop();

        GameObject railgunMarkListGameObject = new GameObject("railgunMarks");
        railgunMarkListGameObject.transform.position = Vector3.zero;
        objectDirection = cachedTransform.forward;
        joystickDirection = cachedTransform.forward;

        // The pool is constructed with 3, and no initializer callback is passed. Each RailgunMark
        // hides itself in its own Start.
        railgunMarkList = new Pool<RailgunMark>(3, railgunMarkPrefab, railgunMarkListGameObject.transform, "railgunMarks", true);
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

        Vector3 currentDirectionLerp = currentDirection + (tempCurrentDirection - currentDirection) * Time.deltaTime * 3;
        currentDirectionLerp.Normalize();

        currentDirection = tempCurrentDirection;
        currentDirection.y = currentDirectionLerp.y;
        currentDirection.Normalize();

        cachedTransform.rotation = Quaternion.LookRotation(currentDirection);
        
        // Letting go of the stick cancels the charge: the cooldown refills and the warm-up must
        // replay, so a shot needs the stick held for the whole cooldownTime.
        if (!isInputEnabled)
        {
            cooldownTimer = cooldownTime;
            hasPlayedWarmUp = false;
        }
        else if(currentAmmunition > 0)
        {
            cooldownTimer -= Time.deltaTime;
            cooldownTimer = cooldownTimer < 0 ? 0 : cooldownTimer;

            // The fire step runs before the warm-up step, so after a shot hasPlayedWarmUp is false
            // again and the next charge starts in the same frame.
            if (hasPlayedWarmUp && cooldownTimer == 0)
            {
                Fire();
                cooldownTimer = cooldownTime;
                hasPlayedWarmUp = false;
                currentAmmunition--;
            }

            // The charge effect and sound start only when particleController is non-null;
            // otherwise hasPlayedWarmUp stays false.
            if (!hasPlayedWarmUp && particleController != null) {
                powerUpParticles.Play();
                SoundManager.Instance.Play2DSound(chargeAudioClip);
                hasPlayedWarmUp = true;
            }
        }
                    
        shotDurationTimer -= Time.deltaTime;
        shotDurationTimer = shotDurationTimer < 0 ? 0 : shotDurationTimer;
        if(shotDurationTimer == 0)
        {
            // Moves the beam's start 10 × deltaTime of the remaining gap toward the end each
            // frame, about 20% at 0.02 s. This step also runs every frame between shots.
            initialRailPosition += (endRailPosition - initialRailPosition) * Time.deltaTime * 10;
            lineRenderer.SetPosition(0, initialRailPosition);
        }

        objectDirection = joystickDirection;
    }
	void Fire()
	{
        SoundManager.Instance.Play2DSound(fireAudioClip);

        // transform.forward was just set from currentDirection in Update.
        direction = transform.forward;
        Vector3 cannonTipPosition = weaponTip.position;

        int GO_LAYER_MASK = (1 << LayerMask.NameToLayer("Enemy")) | (1 << LayerMask.NameToLayer("Damageable")) | (1 << LayerMask.NameToLayer("Default"));
       
        // RaycastAll returns every collider within range on these three layers, so the beam
        // pierces. Each hit is handled, and the order is not guaranteed.
        RaycastHit[] hits = Physics.RaycastAll(cannonTipPosition, direction, range, GO_LAYER_MASK);
        foreach (RaycastHit hit in hits)
        {
            GameObject go = hit.collider.gameObject;

            int GO_LAYER_MASK2 = (1 << LayerMask.NameToLayer("Enemy")) | (1 << LayerMask.NameToLayer("Damageable"));
            // Enemy or Damageable hits take damage at the object's own position. Because of the
            // raycast mask, any other hit must be on Default and receives a mark.
            if ((GO_LAYER_MASK2 & (1 << go.layer)) != 0)
            {
                Damageable damageable = go.GetComponent<Damageable>();
                if (damageable != null)
                {
                    damageable.DoDamage(shotDamage, damageable.transform.position, false, true, Data.Id.Railgun, true);
                }
            }
            else
            {
                RailgunMark mark = railgunMarkList.getAvailable();
                // Marks come from the pool of three and are placed at the hit point, facing along
                // the surface normal.
                mark.SetAt(hit.point, hit.normal);
            }
        }
        initialRailPosition = cannonTipPosition;
        // The beam is drawn to full range rather than to the first hit, matching the piercing
        // raycast.
        endRailPosition = cannonTipPosition + direction * range;
        lineRenderer.SetPosition(0, cannonTipPosition);
        lineRenderer.SetPosition(1, endRailPosition);
        shotDurationTimer = shotDuration;
        if (spiral != null) {
            spiral.CreateSpiral(weaponTip, range);
        }

        DoMuzzleFlash();

        if(vehicleRigidbody != null)
        {
            // The impulse pushes the vehicle opposite the shot direction, applied at the muzzle.
            // For example, forceToApplyToVehicle 10 gives an impulse of 10 backward.
            vehicleRigidbody.AddForceAtPosition(-direction * forceToApplyToVehicle, cannonTipPosition, ForceMode.Impulse);
        }

        if(fireParticles != null)
        {
            fireParticles.Play();
        }
	}

    /// <summary>
    /// While input is enabled, a Damageable on the Enemy or Damageable layers points
    /// objectDirection at half its height offset above its position.
    /// </summary>
    void OnTriggerEnter(Collider _other) {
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
        // Level 0 uses config.min and level MAX_ITEM_LEVEL uses config.max, with levelratio
        // weighting max.
        float levelratio = level / Blackboard.MAX_ITEM_LEVEL;
        ItemSettings.ItemStats stats = config.min * (1.0f - levelratio) + config.max * levelratio;

        baseAmmunition = stats.baseAmmunition;
        shotDamage = stats.damage;
        cooldownTime = stats.cooldown;
    }

}
