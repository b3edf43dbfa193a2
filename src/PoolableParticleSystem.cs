/*
 * Marks a ParticleSystem as poolable. Availability is the locked flag set by Lock and cleared by
 * Release, and IsActive and IsPlaying read the object and system cached in Awake.
 */
using UnityEngine;

public class PoolableParticleSystem : MonoBehaviour, IPoolable {
	public int poolSize = 0;
	public bool locked = false;
	
	private GameObject cachedGameObject;
	private ParticleSystem cachedParticleSystem;

	void Awake () 
	{
		cachedGameObject = gameObject;
		cachedParticleSystem = GetComponent<ParticleSystem>();
	}
	
	public bool IsAvailable () 
	{
		return !locked;
	}
	
	public int GetPoolSize()
	{
		return poolSize;
    }
	
	public void Lock()
	{
		locked = true;
    }
	
	public void Release()
	{
		locked = false;
    }
	
	public bool IsActive()
	{
		return cachedGameObject.active;
	}
	
	public bool IsPlaying()
	{
		return cachedParticleSystem.isPlaying;
	}
}
