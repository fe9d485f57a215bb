using System.Collections.Generic;
using UnityEngine;
using Ixralin;

/*
 *  Sonar sends NOISE to OnNoise function on enemies so they can feel it
 */
public class Sonar : MonoBehaviour {
    public List<EnemyBaseBehaviour> enemiesInRange;

    void OnTriggerEnter2D(Collider2D collider) {
        // The list keeps a null when the collider has no EnemyBaseBehaviour.
        enemiesInRange.Add(collider.gameObject.GetComponent<EnemyBaseBehaviour>());
    }
    void OnTriggerExit2D(Collider2D collider) {
        enemiesInRange.Remove(collider.gameObject.GetComponent<EnemyBaseBehaviour>());
    }
    public void Activate() {
        foreach(EnemyBaseBehaviour enemy in enemiesInRange) {
            enemy.OnNoise(transform.position);
        }
    }
}
