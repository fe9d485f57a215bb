/*
 * Plays the assigned particle system while this component is enabled and stops it when disabled.
 */
using UnityEngine;

public class BubblePressure : MonoBehaviour
{
  public ParticleSystem particle;

  void OnEnable ()
  {
    if ( particle && !particle.isPlaying ) particle.Play();
  }

  void OnDisable ()
  {
    if ( particle && particle.isPlaying ) particle.Stop();
  }

}
