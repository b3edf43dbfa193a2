using UnityEngine;

/// <summary>
/// A frontal or lateral item of the car. It takes part in collisions with zombies, lets through
/// only damageReductionMultiplier of the damage on its side, multiplies the ram damage by
/// damageMultiplier, and breaks after maxHits hits.
/// </summary>
public abstract class EquipableItem : MonoBehaviour, Upgradeable
{
	[HideInInspector]
	public Data.Id itemId = Data.Id.None;
	[HideInInspector]
	public float damageReductionMultiplier = 1f;
	[HideInInspector]
	public float damageMultiplier = 1f;

	protected int maxHits;
	protected int currentHits;
	protected Transform cachedTransform;

	protected virtual void Awake()
	{
		cachedTransform = transform;
	}

	public abstract void SetStats(ItemSettings.ItemConfig config, int level);

	public virtual void CollisionAction(GameObject collisionGameObject)
	{
		currentHits++;
		if (currentHits >= maxHits)
		{
			Break(collisionGameObject.transform.position);
		}
	}

	/// <summary>
	/// The broken item is taken off the car.
	/// </summary>
	protected void Break(Vector3 _position)
	{
		Debug.Log(itemId + " broken at " + _position);
		gameObject.SetActiveRecursively(false);
	}
}
