/*
 * Shows the spawn radius as a wire sphere when the object is selected in the editor.
 */
using UnityEngine;

public class SpawnZone : MonoBehaviour {

    public float spawnRadius = 25;

    void OnDrawGizmosSelected(){
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, spawnRadius);
    }
}
