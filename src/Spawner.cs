/*
 * Spawns the prefab at this object's position and rotation through PersistentSpawner, in play mode
 * only.
 */
using UnityEngine;
using Ixralin;

public class Spawner : MonoBehaviour {
    public GameObject prefab_;
    public bool persistent_ = true;

    [ContextMenu("Spawn")]
    public void Spawn() {
        if (!Application.isPlaying)
            return;

        PersistentSpawner.Instance.Spawn(prefab_, transform.position, transform.rotation, persistent_);
    }
}
