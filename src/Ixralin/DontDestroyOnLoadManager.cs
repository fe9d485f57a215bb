using System.Collections.Generic;
using UnityEngine;

namespace Ixralin
{
    /// <summary>
    /// Keeps its root GameObject across scene loads; DestroyAll drops every object kept this way
    /// (application reset).
    /// </summary>
    public class DontDestroyOnLoadManager : MonoBehaviour
    {
        static private List<GameObject> kept_ = new List<GameObject>();

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            kept_.Add(gameObject);
        }

        void OnDestroy()
        {
            kept_.Remove(gameObject);
        }

        static public void DestroyAll()
        {
            foreach (var kept in kept_.ToArray())
                Destroy(kept);
            kept_.Clear();
        }
    }
}
