/*
 * Drives one 2D enemy. Animator state behaviours call its sensing queries for player detection,
 * loss, melee range, hiding, recent noise and area checks, and they write movement and facing back
 * through SetMoveVector, SetHorizontalSpeed, LookAt and SetFacingData. FixedUpdate applies
 * m_MoveVector to the CharacterController2D each physics step, but not once the enemy is dead.
 * Facing lives in two linked pieces of state, m_SpriteForward and the SpriteRenderer's flipX, and
 * SetFacingData updates both together. Start records the starting position and facing that the
 * return-to-start patrol uses, and it links the animator's state behaviours to this component.
 * While enabled, the component also saves and restores its position, death flag and facing through
 * the scene persistence manager.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Gamekit2D;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ixralin
{
    [RequireComponent(typeof(CharacterController2D))]
    public class EnemyBaseBehaviour : MonoBehaviour, IScenePersister
    {
        /// <summary>
        /// Animator parameter names shared by the enemy's state behaviours, which set these flags
        /// and triggers to steer the animator.
        /// </summary>
        public class AnimParams
        {
            public static readonly AnimBoolParam Initialized = new AnimBoolParam("Initialized");
            public static readonly AnimBoolParam Awaken = new AnimBoolParam("Awaken");

            public static readonly AnimBoolParam Patrolling = new AnimBoolParam("Patrolling");

            public static readonly AnimBoolParam SeekPlayer = new AnimBoolParam("SeekPlayer");
            public static readonly AnimBoolParam SeekPlayerPatrol = new AnimBoolParam("SeekPlayerPatrol");


            public static readonly AnimBoolParam SeekSound = new AnimBoolParam("SeekSound");
            public static readonly AnimTriggerParam SeekSoundArrived = new AnimTriggerParam("SeekSoundArrived");

            public static readonly AnimBoolParam Moving = new AnimBoolParam("Moving");

            public static readonly AnimBoolParam Alerted = new AnimBoolParam("Alerted");

            public static readonly AnimBoolParam OnMeleeAttackRange = new AnimBoolParam("OnMeleeAttackRange");

            public static readonly AnimBoolParam PlayerHidden = new AnimBoolParam("PlayerHidden");

            public static readonly AnimBoolParam Died = new AnimBoolParam("Died");
            public static readonly AnimTriggerParam DieEnd = new AnimTriggerParam("DieEnd");
        }

        /// <summary>
        /// Tunable per-enemy values. The state behaviours' OnStart methods assign these
        /// FloatOverrider instances as the Overrider of their OverridableFloat fields, so values
        /// set on the enemy reach its states.
        /// </summary>
        [Serializable]
        public class tdSMBValues
        {
            public FloatOverrider WakeUpDuration = new FloatOverrider(5f);
            public FloatOverrider PatrolIdleDuration = new FloatOverrider(2f);
            public FloatOverrider PatrolSpeed = new FloatOverrider(1f);

            public FloatOverrider SeekArriveSpeed = new FloatOverrider(2f);
            public FloatOverrider SeekPatrolSpeed = new FloatOverrider(1.5f);
            public FloatOverrider SeekSoundSpeed = new FloatOverrider(1.5f);
            public FloatOverrider SeekPatrolDuration = new FloatOverrider(10f);

            /// <summary>
            /// Multiplied straight into the move vector, which FixedUpdate then scales by the frame
            /// time.
            /// </summary>
            public FloatOverrider ChaseSpeed = new FloatOverrider(200f);

            public FloatOverrider WaitForHiddenDuration = new FloatOverrider(20f);
        }

        public EnemyBaseBehaviour.tdSMBValues SMBValues
        {
            get { return m_SMBValues; }
        }

        /// <summary>
        /// Whether the sprite art itself faces left. SetFacingData uses it to decide when flipX
        /// must be set.
        /// </summary>
        public bool spriteFaceLeft = true;


        protected Animator m_Animator;
        /// <summary>
        /// Per-second velocity. FixedUpdate multiplies it by the frame time before passing it to
        /// CharacterController2D.Move.
        /// </summary>
        protected Vector3 m_MoveVector;

        //respectively used to flip the sprite and the hitbox depending on the direction.
        protected SpriteRenderer m_SpriteRenderer;
        protected CharacterController2D m_CharacterController2D;
        /// <summary>
        /// Unit x direction the enemy faces, either left or right. Its sign drives
        /// SetHorizontalSpeed, the sight check and the saved facing, and it sets the forward
        /// movement in the chase, patrol and seek states.
        /// </summary>
        protected Vector2 m_SpriteForward;

        [SerializeField]
        private float m_SightPlayerDistance = 3.0f; // enemy the distance at which the enemy can start seeing the player
        [SerializeField]
        private float m_DetectPlayerDistance = 0.5f; // enemy the distance at which the enemy can detected the player
        [SerializeField]
        private float m_LosePlayerDistance = 6f; // enemy the distance at which the enemy will lose the player

        /// <summary>
        /// Melee range hysteresis: the player enters range under 1.0 horizontally but only leaves
        /// it beyond 2.0. Between the two values neither check is true, so the current state holds.
        /// </summary>
        [SerializeField]
        private float m_MeleeAttackRangeIn = 1.0f;
        [SerializeField]
        private float m_MeleeAttackRangeOut = 2.0f;

        [SerializeField]
        private float m_MeleeAttackDamage = 20.0f;


        /// <summary>
        /// Set by Die and by LoadData, and cleared in OnEnable. While it is true FixedUpdate stops
        /// moving the enemy, and the Alive state's exit check sets Died on the animator.
        /// </summary>
        [SerializeField]
        protected bool m_Dead;

        [SerializeField]
        private tdSMBValues m_SMBValues;

        // Starting pose
        [SerializeField]
        private Vector3 m_StartingPosition;
        [SerializeField]
        private bool m_StartingFaceLeft;
        /// <summary>
        /// Optional patrol bounds. When unassigned, the area checks treat the enemy as always
        /// within it, and the patrol states walk back to m_StartingPosition instead.
        /// </summary>
        [SerializeField]
        private BoxAreaChecker m_Jurisdiction;

        [SerializeField]
        private BoxAreaChecker m_SeekArea;

        public UnityEvent OnDie;

        private void Awake()
        {
            m_Animator = GetComponent<Animator>();
            m_SpriteRenderer = GetComponent<SpriteRenderer>();
            m_CharacterController2D = GetComponent<CharacterController2D>();
            // Derives the initial forward from the art direction and inverts it when the renderer
            // is already flipped. For example, spriteFaceLeft true with flipX true gives
            // Vector2.right.
            m_SpriteForward = spriteFaceLeft ? Vector2.left : Vector2.right;
            if (m_SpriteRenderer.flipX)
            {
                m_SpriteForward = -m_SpriteForward;
            }

            // Skipped when no jurisdiction is assigned, which every area query treats as
            // unrestricted.
            if (m_Jurisdiction)
            {
                m_Jurisdiction.SetAgent(gameObject);
                m_Jurisdiction.SetGlobalPosition();
            }
        }

        private void OnEnable()
        {
            // Each enable starts the enemy alive. A saved state applied through LoadData can set
            // it back to dead.
            m_Dead = false;
            PersistentDataManager.RegisterScenePersister(this);
        }

        private void Start()
        {
            // Taken in Start, after Awake, so it reflects the scene placement.
            // IsNearToStartingPoint and LookAtStartingPosition compare against it.
            m_StartingPosition = transform.position;
            // Facing at start, derived from the m_SpriteForward that Awake set. RestartFacing
            // reapplies it.
            m_StartingFaceLeft = m_SpriteForward.x < 0;
            // Links the animator's state behaviours to this component so they can reach it as
            // m_MonoBehaviour. This needs the m_Animator fetched in Awake.
            SceneLinkedComplexSMB<EnemyBaseBehaviour>.Initialise(m_Animator, this);
        }

        //move the Ennemies
        private void FixedUpdate()
        {
            // A dead enemy no longer moves and skips the end-collision check.
            if (m_Dead)
                return;

            // Inside FixedUpdate, Time.deltaTime is the fixed step, so m_MoveVector acts as a
            // per-second velocity.
            m_CharacterController2D.Move(m_MoveVector * Time.deltaTime);
            m_CharacterController2D.CheckCapsuleEndCollisions(true);
        }

        public void SetHorizontalSpeed(float horizontalSpeed)
        {
            // Only x changes, and its sign follows the facing. A speed of 2 while facing left
            // gives x = -2, and y keeps its old value.
            m_MoveVector.x = horizontalSpeed * m_SpriteForward.x;
        }

        public void SetFacingData(bool faceLeft)
        {
            // flipX is set only when the wanted direction differs from the art. Art facing left
            // (spriteFaceLeft true) is flipped to face right and left unflipped to face left.
            if (faceLeft)
            {
                m_SpriteRenderer.flipX = !spriteFaceLeft;
                m_SpriteForward = Vector2.left;
            }
            else
            {
                m_SpriteRenderer.flipX = spriteFaceLeft;
                m_SpriteForward = Vector2.right;
            }
        }

        public void RestartFacing()
        {
            SetFacingData(m_StartingFaceLeft);
        }

        public void SetMoveVector(Vector2 newMoveVector)
        {
            m_MoveVector = newMoveVector;
        }

        public void UpdateFacing()
        {
            // Zero horizontal movement keeps the current facing, so stopping does not snap the
            // sprite around.
            if (m_MoveVector.x != 0)
            {
                var movingLeft = m_MoveVector.x < 0;
                SetFacingData(movingLeft);
            }
        }

        public Vector2 GetFront()
        {
            return m_SpriteForward;
        }

        public bool IsAlive { get { return !m_Dead; } }

        public bool IsDead { get { return m_Dead; } }

        public void Die()
        {
            m_Dead = true;
            OnDie.Invoke();
        }

        /// <summary>
        /// A missing area is never out and always within, so an enemy without an area passes every
        /// area check.
        /// </summary>
        public bool OutOfArea(BoxAreaChecker area)
        {
            return area && area.Out;
        }

        public bool WithinArea(BoxAreaChecker area)
        {
            return !area || area.In;
        }

        public bool OutOfJursidiction()
        {
            return OutOfArea(m_Jurisdiction);
        }

        public bool WithinJursidiction()
        {
            return WithinArea(m_Jurisdiction);
        }

        public bool OutOfSeekArea()
        {
            return OutOfArea(SeekArea);
        }

        public bool WithinSeekArea()
        {
            return WithinArea(SeekArea);
        }

        public void LookAt(Vector3 target)
        {
            // Only x matters here, and a target at the same x counts as being to the right.
            bool leftAttention = target.x < this.transform.position.x;
            SetFacingData(leftAttention);
        }

        public void LookAtStartingPosition()
        {
            LookAt(m_StartingPosition);
        }

        public void LookAtJurisdiction()
        {
            if (m_Jurisdiction)
            {
                LookAt(m_Jurisdiction.GetGlobalArea().center);
            }
        }

        /// <summary>
        /// Runs two horizontal-only tests on a player who is not hidden. The first passes when the
        /// player is within m_DetectPlayerDistance plus the player's extra detection distance, in
        /// any direction. The second passes when the player is within m_SightPlayerDistance on the
        /// side the enemy faces. With the defaults of 0.5 and 3 and no extra distance, a player 2
        /// units to the right is seen only while the enemy faces right.
        /// </summary>
        public bool CheckPlayerDetection()
        {
            PlayerCharacter playerInstance = PlayerCharacter.PlayerInstance;
            if (playerInstance && !playerInstance.IsHidden)
            {
                var playerPos = (Vector2)PlayerCharacter.PlayerInstance.transform.position;
                var enemyPos = (Vector2)this.transform.position;
                var distanceSigned = (playerPos.x - this.transform.position.x);
                var distance = Math.Abs(distanceSigned);
                var extraDistance = playerInstance.GetExtraDistanceDetection(enemyPos);
                if (distance < m_DetectPlayerDistance + extraDistance)
                    return true;
                if (distance < m_SightPlayerDistance && Math.Sign(distanceSigned)==Math.Sign(m_SpriteForward.x))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Uses a wider radius than detection. The player counts as lost unless they are within
        /// m_LosePlayerDistance plus the extra distance horizontally. Hiding is not checked here,
        /// and a missing player counts as lost. With the default of 6, a player 5.9 away is still
        /// held.
        /// </summary>
        public bool CheckPlayerLost()
        {
            PlayerCharacter playerInstance = PlayerCharacter.PlayerInstance;
            if (playerInstance)
            {
                var playerPos = (Vector2)playerInstance.transform.position;
                var enemyPos = (Vector2)this.transform.position;
                var distanceX = Math.Abs(playerPos.x - enemyPos.x);
                var extraDistance = playerInstance.GetExtraDistanceDetection(enemyPos);
                if (distanceX < m_LosePlayerDistance + extraDistance)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Both melee range checks return false when there is no player instance.
        /// </summary>
        public bool CheckMeleeAttackRangeIn()
        {
            if (!PlayerCharacter.PlayerInstance)
                return false;

            var distanceX = Math.Abs(PlayerCharacter.PlayerInstance.transform.position.x - this.transform.position.x);
            return distanceX < m_MeleeAttackRangeIn;
        }

        public bool CheckMeleeAttackRangeOut()
        {
            if (!PlayerCharacter.PlayerInstance)
                return false;

            var distanceX = Math.Abs(PlayerCharacter.PlayerInstance.transform.position.x - this.transform.position.x);
            return distanceX > m_MeleeAttackRangeOut;
        }

        /// <summary>
        /// False when there is no player.
        /// </summary>
        public bool PlayerHidden
        {
            get { return PlayerCharacter.PlayerInstance && PlayerCharacter.PlayerInstance.IsHidden; }
        }

        public BoxAreaChecker SeekArea
        {
            get => m_SeekArea;
        }

        /// <summary>
        /// Applies m_MeleeAttackDamage through SendOxygenDamage. The melee state calls it when its
        /// pre-attack timer ends.
        /// </summary>
        public void AttackEffect()
        {
            if (PlayerCharacter.PlayerInstance)
            {
                PlayerCharacter.PlayerInstance.SendOxygenDamage(m_MeleeAttackDamage);
            }
        }

        public void LookAtPlayer()
        {
            if (PlayerCharacter.PlayerInstance)
            {
                LookAt(PlayerCharacter.PlayerInstance.transform.position);
            }
        }

        /// <summary>
        /// Snapshot of one noise: where it was and the Time.time at which it was heard. It expires
        /// once more than one second has passed.
        /// </summary>
        [Serializable]
        private class NoiseSource
        {
            [SerializeField]
            private float time;

            [SerializeField]
            private Vector2 pos;

            public NoiseSource(Vector2 pos)
            {
                this.pos = pos;
                this.time = Time.time;
            }

            public bool IsExpired()
            {
                return (Time.time - time) > 1;
            }

            public Vector2 Position
            {
                get { return pos; }
            }
        }

        /// <summary>
        /// Only the latest noise is kept, because OnNoise replaces any earlier one.
        /// </summary>
        [SerializeField]
        private NoiseSource m_LastNoise = null;

        public void OnNoise(Vector2 pos)
        {
            m_LastNoise = new NoiseSource(pos);
        }

        /// <summary>
        /// Reports a fresh noise without consuming it, so the patrol state's check leaves it for a
        /// later CheckAndRemoveNoise.
        /// </summary>
        public bool CheckNoise()
        {
            var result = false;
            if (m_LastNoise != null && !m_LastNoise.IsExpired())
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Writes the position into noisePos and clears the noise only when the noise is fresh.
        /// Otherwise noisePos is left untouched and the method returns false.
        /// </summary>
        public bool CheckAndRemoveNoise(ref Vector2 noisePos)
        {
            bool result = false;
            if (CheckNoise())
            {
                result = true;
                noisePos = m_LastNoise.Position;
                m_LastNoise = null;
            }
            return result;
        }

        private void OnDisable()
        {
            PersistentDataManager.UnregisterScenePersister(this);
        }

        public string GetDataTag()
        {
            return this.GetFullName();
        }

        /// <summary>
        /// Stores the position, the dead flag and whether the enemy faces left, in that order.
        /// DeserializeData and LoadData must use the same Vector3, bool, bool layout.
        /// </summary>
        public Data SaveData()
        {
            return new Data<Vector3, bool, bool>
            {
                value0 = gameObject.transform.position,
                value1 = m_Dead,
                value2 = m_SpriteForward.x < 0
            };
        }

        public Data DeserializeData(Data data)
        {
            return data.Deserialize<Vector3, bool, bool>();
        }
        public void LoadData(Data data)
        {
            // Restores facing through SetFacingData so that flipX and m_SpriteForward stay in
            // step.
            var saved = data.Cast<Vector3, bool, bool>();
            transform.position = saved.value0;
            m_Dead = saved.value1;
            SetFacingData(saved.value2);
        }

        public void LoadNoData()
        {
        }

        void IScenePersister.PostLoad()
        {
        }

        /// <summary>
        /// True when a jurisdiction is assigned. The patrol states use this to choose between
        /// patrolling that area and returning to the starting point.
        /// </summary>
        public bool HasPatrolArea()
        {
            return m_Jurisdiction;
        }

        /// <summary>
        /// Horizontal-only tolerance of 0.1: x = 5.05 against 5.0 counts as near, while 5.2 does
        /// not.
        /// </summary>
        public bool IsNearTo(Vector2 target)
        {
            return Mathf.Abs(target.x - transform.position.x) < 0.1f;
        }

        public bool IsNearToStartingPoint()
        {
            return IsNearTo(m_StartingPosition);
        }
    }
}
