using Gamekit2D;
using UnityEngine;

namespace Ixralin
{
    /// <summary>
    /// Places DUX devices: each use leaves a new one where the player stands.
    /// </summary>
    public class DUXManager : MonoBehaviour
    {
        public static DUXManager Instance;

        void Awake()
        {
            // Keeps the first instance and destroys later duplicates.
            if (Instance)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void UseDUX(DUX prefab)
        {
            DUX dux = Instantiate(prefab);
            dux.transform.position = PlayerCharacter.PlayerInstance.transform.position;
        }
    }
}
