/*
 * Shows a parent Teuthid's escape value by setting the vertical scale of each transform in a list.
 * The Teuthid is found in Awake, and the handler is subscribed only while enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixralin;

public class Teuthid_EscapeFiller : MonoBehaviour {
    public List<Transform> push_fillers_;

    Teuthid teuthid_;

    void Awake() {
        teuthid_ = GetComponentInParent<Teuthid>();
    }

    void OnEnable() {
        teuthid_.OnScapeValueChanged += SetNormalizedValue;
    }
    void OnDisable() {
        teuthid_.OnScapeValueChanged -= SetNormalizedValue;
    }

    public bool update_only_when_press_ = true;

    void SetNormalizedValue(float value, bool pressed) {
        // When set, unpressed updates are ignored, so the fillers keep the last pressed value.
        if (update_only_when_press_ && !pressed)
            return;

        foreach (var filler in push_fillers_) {
            // The value is the Y scale itself: 0 collapses a filler and 1 gives full height.
            filler.localScale = new Vector3(1, value, 1);
        }
    }
}
