/*
 * Keeps a list of enemies whose colliders are inside this trigger. On Activate it passes this
 * object's position to each of them through OnNoise.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixralin;

/*
 *  Sonar sends NOISE to OnNoise function on enemies so they can feel it
 */
public class Sonar : MonoBehaviour {
    public List<EnemyBaseBehaviour> enemiesInRange;

    void OnTriggerEnter2D(Collider2D collider) {
        EnemyBaseBehaviour enemy = collider.gameObject.GetComponent<EnemyBaseBehaviour>();
        // Colliders without an enemy component are not added.
        if (enemy != null) enemiesInRange.Add(enemy);
    }
    void OnTriggerExit2D(Collider2D collider) {
        enemiesInRange.Remove(collider.gameObject.GetComponent<EnemyBaseBehaviour>());
    }
    public void Activate() {
        // OnNoise must not add to or remove from this list during the loop, since changing a List
        // inside foreach throws.
        foreach(EnemyBaseBehaviour enemy in enemiesInRange) {
            enemy.OnNoise(transform.position);
        }
    }
}
