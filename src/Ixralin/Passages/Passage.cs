/*
 * A passage that forwards its ID, position and travellability to passage data on a parent object,
 * and reports its state to PassageManager. While enabled it is registered with the manager and
 * listens for level transitions. On each transition it hands the manager the travellers that can
 * use it, nearest first.
 */
using Gamekit2D;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Ixralin.Passages
{
    public class Passage : MonoBehaviour, IPassage, IPassageData, IGetX
    {
        [Tooltip("Amount per second")]
        public float motivation_speed_up_base_ = 0.005f;
        [Tooltip("Amount per second")]
        public float motivation_speed_down_base_ = 0.005f;

        public MotivationDirection motivation_direction;

        private IPassageData passage_data_;
        private bool? was_travellable;

        /// <summary>
        /// GetComponentsInParent also searches this object, and First throws if no other
        /// IPassageData is found, so a passage needs one above it.
        /// </summary>
        private void Awake()
        {
            // The passage is passage data itself, so the search passes over it.
            passage_data_ = GetComponentsInParent<IPassageData>().First(data => !ReferenceEquals(data, this));
        }

        float IGetX.GetX()
        {
            return passage_data_.GetX();
        }

        string IPassageData.GetPassageID()
        {
            return passage_data_.GetPassageID();
        }

        private void OnEnable()
        {
            SceneController.Instance.OnLevelTransition += UpdateTravellers;
            PassageManager.Instance.SetPassageAwaken(this);
        }

        private void OnDisable()
        {
            // Unsubscribing here stops a disabled passage from being called on level transitions.
            SceneController.Instance.OnLevelTransition -= UpdateTravellers;
            PassageManager.Instance.SetPassageSlept(this);
        }

        public void UpdateTravellers()
        {
            // Travellers are sorted by distance along x. With the passage at x 10, travellers at x
            // 13 and x 4 come out as 13 (distance 3), then 4 (distance 6).
            var travellers = GameObjectExtensions.FindObjectsOfInterface<ITraveller>()
                .Where(t => t.CanTravelThrough(this))
                .OrderBy(t => Mathf.Abs(t.GetX() - transform.position.x))
                .ToList();
            PassageManager.Instance.SetTravellers(this, travellers);
        }

        private void Update()
        {
            bool now_travellable = passage_data_.IsTravellable();
            // The nullable flag is null on the first frame, so the first speed base is always
            // sent; after that, only changes are sent. Becoming untravellable sends the down rate
            // negated, which is -0.005 with the defaults.
            if (was_travellable == null || was_travellable != now_travellable)
            {
                float motivation_speed_base = now_travellable ? motivation_speed_up_base_ : -motivation_speed_down_base_;
                PassageManager.Instance.SetMotivationSpeedBase(this, motivation_speed_base);
                was_travellable = now_travellable;
            }
        }

        public void MultiplyMotivation(float factor)
        {
            PassageManager.Instance.MultiplyMotivation(this, factor);
        }

        [ContextMenu("Dump Motivation")]
        public void DumpMotivation()
        {
            Debug.LogFormat("Motivation {0} = {1}", passage_data_.GetPassageID(), PassageManager.Instance.GetMotivation(this));
        }

        public bool IsTravellable()
        {
            return passage_data_.IsTravellable();
        }

        public bool IsMotivableDirection(MotivationDirection direction)
        {
            return direction == motivation_direction;
        }
    }
}
