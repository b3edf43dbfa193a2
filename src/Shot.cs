/*
 * Base class for pooled projectiles. Awake caches the transform, finds the scene's
 * ParticleControllerShuriken and registers each assigned hit effect with it. PlayHitParticles
 * later picks an effect and a random sound by the hit object's tag. MachineGunShot and Rocket
 * build their movement and collision on this.
 */
using UnityEngine;

public class Shot : MonoBehaviour, IPoolable {
    protected Transform cachedTransform;
    protected ParticleControllerShuriken particleController;
    public ParticleSystem hitMetalPrefab;
    public ParticleSystem hitEnemyPrefab;
    public ParticleSystem hitTerrainPrefab;

    public AudioClip[] hitMetalSounds;
    public AudioClip[] hitTerrainSounds;
    public AudioClip[] hitEnemySounds;

    protected virtual void Awake() {
        cachedTransform = transform;
        // The scene is searched once for each shot. A null result turns off all hit effects and
        // sounds for this shot.
        particleController = (ParticleControllerShuriken) GameObject.FindObjectOfType(typeof(ParticleControllerShuriken));
        
        if(particleController != null) {
            // Registering here lets PlayParticlesAt use these prefabs later; unassigned prefabs
            // are skipped.
            if(hitMetalPrefab != null) {
                particleController.Register(hitMetalPrefab);
            }
            if(hitEnemyPrefab != null) {
                particleController.Register(hitEnemyPrefab);
            }
            if(hitTerrainPrefab != null) {
                particleController.Register(hitTerrainPrefab);
            }
        }
    }

    public void PlayHitParticles(string tag, Vector3 position, Quaternion rotation) {
        if(particleController == null) {
            return;
        }

        // Only the tags Metal, Terrain and Enemy produce anything; any other tag is ignored.
        switch(tag){
            case "Metal": {
                if(hitMetalPrefab != null) {
                    particleController.PlayParticlesAt(hitMetalPrefab, position, rotation);
                    // A sound plays only when the matching effect prefab is assigned and its sound
                    // array is not empty.
                    if (hitMetalSounds.Length > 0) {
                        // Integer Random.Range excludes its upper bound, so the index always falls
                        // within the array.
                        int sndIndex = Random.Range(0, hitMetalSounds.Length);
                        SoundManager.Instance.Play2DSound(hitMetalSounds[sndIndex]);
                    }
                }
            }
            break;
            case "Terrain": {
                if(hitTerrainPrefab != null) {
                    particleController.PlayParticlesAt(hitTerrainPrefab, position, rotation);
                    if (hitTerrainSounds.Length > 0)
                    {
                        int sndIndex = Random.Range(0, hitTerrainSounds.Length);
                        SoundManager.Instance.Play2DSound(hitTerrainSounds[sndIndex]);
                    }
                }
            }
            break;
            case "Enemy": {
                if(hitEnemyPrefab != null) {
                    particleController.PlayParticlesAt(hitEnemyPrefab, position, rotation);
                    if(hitEnemySounds.Length > 0) {
                        int sndIndex = Random.Range(0, hitEnemySounds.Length);
                        SoundManager.Instance.Play2DSound(hitEnemySounds[sndIndex]);
                    }
                }
            break;
            }
        }
    }

    /// <summary>
    /// The pool reads this base answer, and subclasses may override it.
    /// </summary>
    public virtual bool IsAvailable(){
        return true;
    }
}
