/*
 * Declares a single method that applies an integer amount of damage.
 */
using UnityEngine;

public interface IDamageable
{
    void Hurt(int damage);
}
