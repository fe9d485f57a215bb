/*
 * Holds the object's world rotation at a value captured in Awake, and puts it back on any frame it
 * has drifted, for example when a parent rotates.
 */
using UnityEngine;

namespace Ixralin
{
    public class KeepAbsoluteRotation : MonoBehaviour
    {
        [SerializeField]
        private bool use_local_as_initial_ = true;

        private Quaternion initial_rotation_;

        private void Awake()
        {
            // With use_local_as_initial_ set, the local rotation is captured but later applied as
            // a world rotation. Under a rotated parent these two differ.
            initial_rotation_ = use_local_as_initial_ ? this.transform.localRotation : this.transform.rotation;
        }

        private void Update()
        {
            // Returning early leaves the transform untouched on frames where nothing changed.
            if (this.transform.rotation.Equals(initial_rotation_))
            {
                return;
            }

            this.transform.SetPositionAndRotation(this.transform.position, initial_rotation_);
        }
    }
}
