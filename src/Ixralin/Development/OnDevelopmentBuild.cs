using UnityEngine;
using UnityEngine.Events;

namespace Ixralin.Development
{
    public class OnDevelopmentBuild : MonoBehaviour
    {
        public UnityEvent on_development_build_;

        private void Awake()
        {
#if DEVELOPMENT_BUILD
            on_development_build_?.Invoke();
#endif
        }
    }
}
