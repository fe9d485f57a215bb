/*
 * Handles a ranged weapon with a magazine. It counts loaded bullets, draws ammo from an inventory
 * item, sends shoot and reload triggers to an Animator, and casts a 2D ray against the Enemy and
 * Platform layers on each shot. TryShoot and TryReload only decide and set triggers; bullets are
 * moved from the inventory into the magazine only when OnReloaded is called, presumably at the end
 * of the reload animation. The loaded count is saved and restored as JSON through
 * ISerializableBasic. Update refreshes a small ammo HUD every frame.
 */
using UnityEngine;
using Ixralin.Commands;
using Gamekit2D;
using TMPro;
using Ixralin.Events;

namespace Ixralin
{
    public class FireWeapon : MonoBehaviour, IWeapon, ISerializableBasic
    {
        [Range(0.1f, 30f)]
        public float reach = 10;

        [Tooltip("Value used in PJ Aim blending trees")]
        public float AnimAimWeaponValue = 1f;

        public Transform    SpawnBulletPoint;
        public string       AmmoItemKey = "Bullet.SPP";
        public string       ShootAnimatorParamName = "Shot";
        public string       ReloadAnimatorParamName = "Reload";
        [SerializeField] protected int m_BulletsCapacity = 4;

        /// <summary>
        /// Count of loaded bullets. It goes down by one per shot and is refilled only through
        /// OnReloaded or Deserialize.
        /// </summary>
        [SerializeField] protected int  m_BulletsIn;

        protected int       m_HashAimWeaponPara;
        protected int       m_HashShootPara;
        protected int       m_HashReloadPara;

        [SerializeField] CmdDefinition  on_shoot_;

        // Aim Weapon HUD
        [SerializeField] GameObject     go_bullet_info_;
        [SerializeField] GameObject     go_bullet_info_ok_;
        [SerializeField] GameObject     go_bullet_info_empty_;
        [SerializeField] TextMeshPro    txt_ammo_;
        [SerializeField] string         txt_ammo_format_ = "{0} / {1}";
        [SerializeField] string         txt_ammo_empty_ = "Input.Btn.Reload";

        private void Awake()
        {
            // The HUD root starts hidden, and Update shows it only while the player is aiming.
            go_bullet_info_.SetActive(false);
        }

        private void OnEnable()
        {
            // The hashes are computed here, so changing the parameter names at runtime takes
            // effect only after the component is re-enabled.
            m_HashShootPara = Animator.StringToHash(ShootAnimatorParamName);
            m_HashReloadPara = Animator.StringToHash(ReloadAnimatorParamName);
        }
        
        public bool TryShoot(Animator animator, InventoryController inventoryController)
        {

            // With an empty magazine no shot is fired. A reload trigger is set only if at least
            // one ammo item is in the inventory, and false is returned either way.
            if (m_BulletsIn < 1)
            {
                if (inventoryController.HasItem(AmmoItemKey, 1))
                {
                    animator.SetTrigger(m_HashReloadPara);
                    return false;
                }
                else
                    return false; // Silenn't shoot
            }

            // The bullet is spent before the trigger and raycast, so a full magazine of 4 allows
            // exactly 4 successful TryShoot calls.
            m_BulletsIn--;
            animator.SetTrigger(m_HashShootPara);
            
            Shoot();

            return true;
        }

        public bool TryReload(Animator animator, InventoryController inventoryController)
        {
            // Returns false when the magazine is already full or no ammo item is available.
            // Otherwise it only sets the trigger; the bullet count changes later in OnReloaded.
            if (m_BulletsIn == m_BulletsCapacity)
                return false;
            else if (!inventoryController.HasItem(AmmoItemKey, 1))
                return false;
            else
            { 
                animator?.SetTrigger(m_HashReloadPara);
                return true;
            }
        }

        protected void Shoot() {

            // The shot command runs before the raycast. The ray result is only visualised here and
            // no damage is applied.
            on_shoot_.ExecSafe();

            Vector3 origin = SpawnBulletPoint.position;
            LayerMask mask = LayerMask.GetMask("Enemy", "Platform");

            RaycastHit2D hit = Physics2D.Raycast(origin, GetDirection(), reach, mask);

            if (hit.collider != null)
            {
                // Vector3.right is converted to a Vector2 and multiplied component-wise, so the
                // debug ray keeps only the x part of the direction. It is green up to the hit
                // point, or red for the full reach when nothing was hit.
                Debug.DrawRay(origin, Vector3.right * GetDirection() * hit.distance, Color.green, 0.5f);
                return;
            }

            Debug.DrawRay(origin, Vector3.right * GetDirection() * reach, Color.red, 0.5f);
        }

        /// <summary>
        /// forward is taken as a Vector2, dropping z. A yaw of 90 degrees gives (1,0) and a yaw of
        /// -90 gives (-1,0).
        /// </summary>
        protected Vector2 GetDirection() => transform.forward;

        public void OnReloaded(InventoryController inventoryController)
        {
            // Asks for the missing amount, for example capacity 4 with 1 loaded requests 3, and
            // adds whatever count RemoveItem returns.
            m_BulletsIn += inventoryController.RemoveItem(AmmoItemKey, m_BulletsCapacity - m_BulletsIn);
        }
        
        public struct MyData
        {
            public int bulletsIn;
        }

        /// <summary>
        /// Only the loaded count is saved; capacity and configuration come from the inspector.
        /// </summary>
        string ISerializableBasic.Serialize() => JsonHelper.Serialize(new MyData() { bulletsIn = m_BulletsIn });

        void ISerializableBasic.Deserialize(string data)
        {
            var loaded = JsonHelper.Deserialize<MyData>(data);
            {
                m_BulletsIn = loaded.bulletsIn;
            }
        }

        float IWeapon.GetBlendingValue() => 1f;
        int IWeapon.GetInternAmmo() => m_BulletsIn;
        
        void Update()
        {
            // An empty magazine shows the translated text looked up by txt_ammo_empty_. Otherwise
            // it shows the format string, for example "3 / 4".
            txt_ammo_.text = m_BulletsIn == 0 ? Translator.Instance[txt_ammo_empty_] : string.Format(txt_ammo_format_, m_BulletsIn, m_BulletsCapacity);
            go_bullet_info_.SetActive(PlayerCharacter.PlayerInstance.IsAiming);
            go_bullet_info_empty_.SetActive(m_BulletsIn <= 0);
            go_bullet_info_ok_.SetActive(m_BulletsIn > 0);
        }
    }
}
