/*
 * Drives a chained-lightning item. When it collides while off cooldown, it either breaks on
 * reaching its hit limit or gathers the Enemy and Damageable colliders in a sphere and strikes
 * them one after another. CastLightning hits the first collider and sets up the chain state.
 * Update then moves a growth index forward over time, striking later colliders with halving damage
 * and drawing each hop with a pooled LightningRay, while a separate die index switches rays off
 * from the first onward. The cast ends once the chain reaches its last collider and every pooled
 * ray is inactive; SetStats supplies the timing, radius, damage and hit limit.
 */
using UnityEngine;

public class Lightning : EquipableItem 
{
	/// <summary>
	/// Caps how many hops are drawn; hops past the fifth still deal damage but get no ray.
	/// </summary>
	private const int LINE_RENDERERS_POOL_SIZE = 5;

	public Material material;
	/// <summary>
	/// Targets reached per second as the chain grows.
	/// </summary>
	public float grownTimeModifier = 5;
	/// <summary>
	/// Rays switched off per second, starting from ray 0.
	/// </summary>
	public float dieTimeModifier = 2.5f;
	public AudioClip fireAudioClip;

	private float electrifyTime;
	private float cooldownTime;
	private float radius;
	private float maxDamage;
	private float cooldownTimer;
	private	float currentDamage;
	/// <summary>
	/// Fractional position in objectsToDamage; its floor is the target next due to be struck.
	/// </summary>
	private float currentGrownIndex;
	/// <summary>
	/// Starts at -1 so no ray is hidden until this index has grown to 0.
	/// </summary>
	private float currentDieIndex;
	/// <summary>
	/// A target is struck only when the growth floor passes this index, so each index is hit at
	/// most once per cast.
	/// </summary>
	private int lastDamagedIndex;
	private int currentRayIndex;
	private Collider[] objectsToDamage;
	private LightningRay[] lightningRaysPool;
	private bool castingLightning;
	/// <summary>
	/// Last valid index in objectsToDamage, i.e. the collider count minus one.
	/// </summary>
	private int maxTargets;

	protected override void Awake () 
	{
		base.Awake();
		// Rays are created once here and reused for every cast; each needs a CustomLineRenderer on
		// the same object because LightningRay fetches it in Start.
		lightningRaysPool = new LightningRay[LINE_RENDERERS_POOL_SIZE];

		// Create line renderers
		for (int i = 0; i < LINE_RENDERERS_POOL_SIZE; i ++)
		{
			GameObject go = new GameObject("LightningRay");
			go.AddComponent<CustomLineRenderer>();
			lightningRaysPool[i] = go.AddComponent<LightningRay>();
			(lightningRaysPool[i]).GetComponent<Renderer>().sharedMaterial = material;
		}
		cooldownTimer = cooldownTime;
	}

	// Update is called once per frame
	void Update () 
	{
		// Counts down every frame and is clamped to exactly 0, which is the value CollisionAction
		// tests with ==.
		cooldownTimer -= Time.deltaTime;
		cooldownTimer = cooldownTimer < 0 ? 0 : cooldownTimer;

		if (castingLightning)
		{
			// With grownTimeModifier 5, a new target is reached every 0.2 seconds; the cap keeps
			// the floor from indexing past the array.
			currentGrownIndex += Time.deltaTime * grownTimeModifier;
			currentGrownIndex = currentGrownIndex > maxTargets ? maxTargets : currentGrownIndex;

			Vector3 damagedPosition = Vector3.zero;
			int floorGrowthIndex = (int)currentGrownIndex;
			// Index 0 was already struck in CastLightning, so only indexes from 1 up and beyond
			// lastDamagedIndex are struck here.
			if (floorGrowthIndex >= 1 && floorGrowthIndex > lastDamagedIndex)
			{
				Damageable damageable = objectsToDamage[floorGrowthIndex].GetComponent<Damageable>();
				Zombie zombie = null;
				if (damageable is Zombie)
				{
					zombie = (Zombie)damageable;
				}
				
				// Inactive objects and zombies that refuse lightning are skipped by pushing the
				// growth index one target ahead, without spending damage.
				if (damageable.gameObject.active == true && (zombie == null || zombie.CanBeAffectedByLightning() == true))
				{
					damagedPosition = objectsToDamage[floorGrowthIndex].transform.position;
					if (currentRayIndex < LINE_RENDERERS_POOL_SIZE)
					{
						// Each new ray starts where the previous one ended, so the hops form one
						// connected line; currentRayIndex is at least 1 here because CastLightning
						// drew ray 0.
						lightningRaysPool[currentRayIndex].SetStartPosition(lightningRaysPool[currentRayIndex - 1].endPos);
						lightningRaysPool[currentRayIndex].SetEndPosition(damagedPosition + Vector3.up * 4);
						lightningRaysPool[currentRayIndex].SetRayCast(true);
						currentRayIndex ++;
					}
					// Damage halves before each strike: with maxDamage 40, the first target takes
					// 40, the second 20 and the third 10.
					currentDamage = currentDamage / 2;
					lastDamagedIndex = floorGrowthIndex;
					if (zombie != null)
					{
						zombie.Electrify(currentDamage, electrifyTime);
					}
					else
					{
						damageable.DoDamage(currentDamage, damageable.transform.position, true, false, Data.Id.LateralLightning, true);
					}
				}
				else
				{
					currentGrownIndex ++;
				}
			}

			currentDieIndex += Time.deltaTime * dieTimeModifier;
			// Clamped to the last pool index, so once it reaches 4, every ray is switched off each
			// frame; with dieTimeModifier 2.5, that takes 2 seconds from the start value of -1.
			currentDieIndex = currentDieIndex >= LINE_RENDERERS_POOL_SIZE ? LINE_RENDERERS_POOL_SIZE - 1 : currentDieIndex;
			if (currentDieIndex >= 0)
			{
				for (int i = 0; i <= (int)currentDieIndex; i ++)
				{
					lightningRaysPool[i].SetRayCast(false);
				}
			}

			// The cast stays open until the chain has reached its last target and all five rays
			// are inactive; only then can CastLightning start another one.
			if (floorGrowthIndex == maxTargets)
			{
				int poolEmptyIndex = 0;
				for (int i = 0; i < LINE_RENDERERS_POOL_SIZE; i ++)
				{
					if (lightningRaysPool[i].gameObject.active == false)
					{
						poolEmptyIndex ++;
					}
				}
				if (poolEmptyIndex == LINE_RENDERERS_POOL_SIZE)
				{
					castingLightning = false;
				}
			}
		}
	}

	public override void CollisionAction(GameObject collisionGameObject)
	{
		// Collisions during cooldown are ignored entirely, without counting a hit.
		if (cooldownTimer == 0)
		{
			cooldownTimer = cooldownTime;
			currentHits ++;
			// On the hit that reaches maxHits, the item hides all rays and breaks instead of
			// casting.
			if (currentHits >= maxHits)
			{
				for (int i = 0; i < LINE_RENDERERS_POOL_SIZE; i ++)
				{
					lightningRaysPool[i].SetRayCast(false);
				}
				Break(collisionGameObject.transform.position);
			}
			else
			{
				CastLightning(collisionGameObject);
			}
		}
	}

	private void CastLightning(GameObject _startEnemy = null)
	{
		// A collision while a chain is still running resets the cooldown and counts a hit, but
		// casts nothing.
		if (castingLightning == false)
		{
			currentRayIndex = 0;
			currentGrownIndex = 0;
			currentDieIndex = -1;
			currentDamage = maxDamage;
			// The two layer bits are combined into one mask; the sphere is centred on the item,
			// and the order of the returned colliders sets the chain order.
			int mask = 1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Damageable");
			objectsToDamage = Physics.OverlapSphere(cachedTransform.position, radius, mask);
			maxTargets = objectsToDamage.Length - 1;
			// Needs at least two colliders; with one or none, nothing is struck and
			// castingLightning stays false.
			if (maxTargets > 0)
			{
				// Ray 0 runs from the item to the first collider, with both ends raised 4 units
				// like every later hop.
				lightningRaysPool[0].SetStartPosition(cachedTransform.position + Vector3.up * 4);
				lightningRaysPool[0].SetEndPosition(objectsToDamage[0].transform.position + Vector3.up * 4);
				lightningRaysPool[0].SetRayCast(true);
				currentRayIndex = 1;

				Damageable damageable = objectsToDamage[0].GetComponent<Damageable>();
				if (damageable is Zombie)
				{
					((Zombie)damageable).Electrify(currentDamage, electrifyTime);
				}
				else
				{
					damageable.DoDamage(currentDamage, damageable.transform.position, true, false, Data.Id.LateralLightning, true);
				}

				lastDamagedIndex = 0;
				castingLightning = true;
				if (fireAudioClip != null)
				{
					SoundManager.Instance.Play2DSound(fireAudioClip);
				}
			}
		}
	}
	
	public override void SetStats(ItemSettings.ItemConfig config, int level)
	{
		// For example, level 5 of a max of 10 gives stats halfway between min and max.
		float ratio = level / Blackboard.MAX_ITEM_LEVEL;
		// Linear blend of min and max through the ItemStats operators; for maxHits from 2 to 5 at
		// ratio 0.5, each side is floored first, 1 + 2, which gives 3.
		ItemSettings.ItemStats stats = (config.min * (1 - ratio) + config.max * ratio);

		electrifyTime = stats.duration;
		cooldownTime = stats.cooldown;
		radius = stats.radius;
		maxDamage = stats.damage;
		maxHits = stats.maxHits;
	}
}
