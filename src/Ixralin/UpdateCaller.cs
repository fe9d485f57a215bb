/*
 * Lets code that is not a MonoBehaviour run callbacks every frame through one scene instance. Add
 * and Remove don't change the callback list directly. They queue the change, and it is applied at
 * the start of the next Update before the callbacks run, so a change made from inside a callback
 * takes effect on the following frame.
 */
using UnityEngine;

namespace Ixralin {

    /// <summary>
    ///  Class to call Update() inside a Monobehaviour from some classes
    /// </summary>
    public class UpdateCaller : MonoBehaviour
    {
        static UpdateCaller Instance;

        System.Action OnUpdate;
        System.Action schedule;

        void Awake()
        {
            if (Instance == null)
                Instance = this;
            else if (this != Instance)
                Destroy(this);
        }

        void Update()
        {
            if (schedule != null) { schedule(); schedule = null; }

            if (OnUpdate != null)
                OnUpdate();
        }

        /// <summary>
        /// Requires an instance that has run Awake; otherwise Instance is null and this throws.
        /// </summary>
        public static void Add(System.Action action) => Instance.schedule += () => Instance.OnUpdate += action;
        public static void Remove(System.Action action) => Instance.schedule += () => Instance.OnUpdate -= action;

    }
}
