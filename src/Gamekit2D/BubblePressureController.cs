/*
 * Drives a bubble particle effect from the player's gas value. Awake keeps the authored emission
 * multiplier as a base and zeroes emission until the first gas event. Each gas change scales that
 * base, and player death stops emission.
 */
using Ixralin;
using UnityEngine;

namespace Gamekit2D {

[RequireComponent(typeof(ParticleSystem))]
public class BubblePressureController : MonoBehaviour {
    private ParticleSystem.EmissionModule emission_;

    private float rate_base_;

    void Awake() {
        emission_ = GetComponent<ParticleSystem>().emission;
        rate_base_ = emission_.rateOverTimeMultiplier;
        emission_.rateOverTime = 0;
    }

    void OnEnable() {
        PlayerCharacter.OnPlayerGasChanged += OnPlayerGasChanged;
        PlayerCharacter.OnPlayerDied += OnPlayerDied;
    }

    void OnDisable() {
        PlayerCharacter.OnPlayerGasChanged -= OnPlayerGasChanged;
        PlayerCharacter.OnPlayerDied -= OnPlayerDied;
    }

    void OnPlayerGasChanged(float gas) {
        // Example: base 20 and gas 0.5 give a multiplier of 10.
        emission_.rateOverTimeMultiplier = gas * rate_base_; // Modify the rateOverTime value to increase or decrease the density of bubbles
    }

    void OnPlayerDied() {
        emission_.rateOverTimeMultiplier = 0;
    }
}

}
