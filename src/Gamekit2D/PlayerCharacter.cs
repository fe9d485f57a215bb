/*
 * Drives the player character: public movement and CheckFor… methods read PlayerInput, write the
 * shared m_MoveVector and the animator wrapper's parameters, and FixedUpdate then hands that
 * vector to CharacterController2D. Gas, crouch-invisibility and the electro attack spend Energy.
 * Capture, hiding and stress feed the breather, the stress component and input forbidding, and
 * they raise static C# events plus asset events for other listeners. Capture runs
 * AskTicketForCapture, Capture, Uncapture, then UncaptureFinished; hiding runs HideAway,
 * EnableShowUp, then ShowUpAgain. Start links the Animator's SceneLinkedSMB behaviours to this
 * instance, and a static field exposes the last awakened player.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.Tilemaps;
using Ixralin;
using Ixralin.Commands;
using Ixralin.Events;
using Ixralin.Inputs;
using Ixralin.Inventory;



namespace Gamekit2D
{
    [RequireComponent(typeof(CharacterController2D))]
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(SideCollisionChecker))]
    public class PlayerCharacter : MonoBehaviour, IInteractor, IGetX, IInventoryListener, IForbidder
    {
        /// <summary>
        /// Set in Awake, so it holds the most recently awakened player; nothing here clears it.
        /// </summary>
        protected static PlayerCharacter s_PlayerInstance;

        public static PlayerCharacter PlayerInstance => s_PlayerInstance;

        public SpriteRenderer spriteRenderer;
        public Breather breather;
        public Energy energy;
        public Stress stress;
        public Sonar sonar;
        public Transform cameraFollowTarget;
        public Transform flippeables;
        public ChestLight chestLight;
        /// <summary>
        /// Compared with SpriteRenderer.flipX to decide facing: the player faces left when the two
        /// differ.
        /// </summary>
        public bool spriteOriginallyFacesLeft;


        /// <summary>
        /// Units per second at full stick; gas multiplies it by up to MaxSpeedGasMultiplier.
        /// </summary>
        public float maxSpeed = 10f;
        /// <summary>
        /// Rates for Mathf.MoveTowards in units per second squared, scaled by Time.deltaTime on
        /// each call; deceleration applies when no horizontal input arrives.
        /// </summary>
        public float groundAcceleration = 100f;
        public float groundDeceleration = 100f;
        public float gravity = 50f;

        
        protected Vector2 m_StartingPosition = Vector2.zero;
        protected CharacterController2D m_CharacterController2D;
        protected PlayerAnimController m_Animator;
        protected CapsuleCollider2D m_Capsule;
        protected SideCollisionChecker m_SideCollisions;
        protected Transform m_Transform;
        protected Vector2 m_MoveVector;
        protected ContactPoint2D[] m_ContactsBuffer = new ContactPoint2D[16];
        protected TileBase m_CurrentSurface;

        protected InventoryController m_InventoryController;

        //this is used to know if the chara was facing left at the start of the level, to reset it. As we share the Player instance, need ot be sure between respawn we want to face the same way
        protected bool m_StartingFacingLeft;
        //used as a factor of modification of vertical velocity when grounded. Result in sticking the character nicely to the ground when running down slope
        protected const float k_GroundedStickingVelocityMultiplier = 3f;    

        #region AUTO MOVE
        /// <summary>
        /// Told once when an AutoMove run ends, whether the player reached the target or was
        /// stopped by a wall.
        /// </summary>
        public interface IAutoMoveListener
        {
            void OnArrived();
        }
        /// <summary>
        /// While mb_AutoMove is set, grounded movement and facing follow m_AutoMoveTarget instead
        /// of input; FinishAutoMovement clears the flag but keeps the listener reference.
        /// </summary>
        private bool mb_AutoMove;
        private Vector2 m_AutoMoveTarget;
        private IAutoMoveListener m_AutoMoveListener = null;
        #endregion

        #region IMMUNITY
        /// <summary>
        /// Snapshot of each stat's blocked flag, taken by SaveStats and reapplied by RestoreStats.
        /// </summary>
        private struct BlockedBefore
        {
            public bool breather;
            public bool energy;
            public bool stress;
        }
        private BlockedBefore m_BlockedBefore;
        /// <summary>
        /// Only stored and reported here, through SetImmunity and IsImmune.
        /// </summary>
        private bool m_Immunity;
        #endregion

        /// <summary>
        /// Set by CheckForAim when horizontal input points against the facing while aiming;
        /// UpdateFacing consumes it to flip once input is released.
        /// </summary>
        private bool turning_around_             = false;
        /// <summary>
        /// Stays true while the inventory window is open, so CheckForInventory keeps reporting it
        /// until the close callback clears it.
        /// </summary>
        private bool inventory_opened_           = false;
        
        #region EVENTS

        [Header("Events")]
        public AssetBasicEvent ev_player_dies_;
        public AssetBasicEvent ev_player_captured_;
        public AssetBasicEvent ev_player_aim_;
        public AssetBasicEvent ev_player_unaim_;
        public AssetBasicEvent ev_player_alert_;
        public AssetBasicEvent ev_player_warning_;
        public AssetBasicEvent ev_player_calm_;
        #endregion

        #region COMMANDS
        [Header("Commands")]
        public CmdDefinition cmd_invisible_on_;
        public CmdDefinition cmd_invisible_off_;
        public CmdDefinition cmd_gas_fail_;
        #endregion

        #region EXTERNAL CONSTANTS
        [Header("External Constants")]
        public AssetFloat MinStress;
        public AssetFloat WarningStress;
        public AssetFloat MaxStress;
        public AssetFloat CapturedDrowningFactor;
        #endregion

        public InventoryController InventoryController => m_InventoryController;
        /// <summary>
        /// Looked up in the inventory on every access, so it follows equip changes; null when no
        /// FireWeapon is equipped.
        /// </summary>
        protected FireWeapon fireWeapon => m_InventoryController.GetEquip<FireWeapon>();

        /// <summary>
        /// Normalises against the top gas speed, not maxSpeed: with maxSpeed 10 and
        /// MaxSpeedGasMultiplier 3, moving at 10 gives about 0.33, and only full gas approaches 1;
        /// the sign follows the direction.
        /// </summary>
        public float GetRelativeSpeedX()
        {
            return m_MoveVector.x / (maxSpeed * MaxSpeedGasMultiplier);
        }

        public bool IsAiming
        {
            get { return m_Animator.Aim.Get(); }
        }

        public bool IsMovingFast
        {
            // True only above maxSpeed, which grounded input exceeds only with speedScale above 1;
            // otherwise it reflects gas or added movement.
            get { return Mathf.Abs(m_MoveVector.x) > maxSpeed; }
        }

        public bool IsFacingLeft
        {
            get { return spriteRenderer.flipX != spriteOriginallyFacesLeft; }
        }

        /// <summary>
        /// Try to use electro weapon
        /// </summary>
        /// <returns>True if success (and energy has been consumed), false if the player still does not have enough energy</returns>
        public bool TryElectro()
        {
            // Checks before spending, so a failed attempt costs nothing: with 20 energy and a cost
            // of 15 it returns true and leaves 5; with 10 it returns false and energy is
            // untouched.
            bool can = CanElectro;
            if (can)
                energy.ConsumeEnergy(ConsumeEnergyElectro, false);
            return can;
        }

        /// <summary>
        /// Check if player has enough energy to use electro
        /// </summary>
        public bool CanElectro => energy.CurrentEnergy >= ConsumeEnergyElectro;

        #region GAS
        [Tooltip("Time needed to reach max gas speed multiplier (from min)"), Range(0.001f, 10f)]
        public float MaxGasTime = 1.0f;
        [Tooltip("Time needed to reach min gas speed multiplier (from max)"), Range(0.001f, 10f)]
        public float MinGasTime = 1.0f;
        [Tooltip("Max value of speed gas multiplier (this multiply the ground speed)"), Range(1.1f, 10f)]
        public float MaxSpeedGasMultiplier = 3f;
        [Tooltip("Amount of energy consumed per second when player is using Gas"), Range(0f, 5f)]
        public float ConsumeEnergySpeedWithGas = 0.5f;
        [Tooltip("Amount of energy consumed per second when player is Invisible"), Range(0f, 5f)]
        public float ConsumeEnergySpeedWithInvisibility = 0.5f;
        [Tooltip("Amount of energy consumed using electro"), Range(0f, 100f)]
        public float ConsumeEnergyElectro = 15f;
        [Tooltip("Immunity time after uncapture"), Range(0f, 5f)]
        public float TimeImmunityAfterCapture = 2f;

        private float speedGasMultiplier = 1f;
        #endregion

        private bool gas_pressed_before_;
        private bool m_Dead = false;

        public static event Action<float> OnPlayerGasChanged;
        public static event Action OnPlayerStandUp;
        public static event Action OnPlayerDied;
        public static event Action OnPlayerCaptured;
        public static event Action OnPlayerUncaptured;


        #region CAPTURE_PROTOCOL
        public interface ICapturer
        {
            float GetX();
        }
        private ICapturer capturer_ = null;
        #endregion

        /// <summary>
        /// First-come ticket: the first capturer keeps it until FreeTicketForCapture clears it
        /// after the post-capture immunity delay, and any other capturer gets false meanwhile.
        /// </summary>
        public bool AskTicketForCapture(ICapturer capturer)
        {
            //only first alien can capture me
            if (capturer_ != null)
                return false;
            capturer_ = capturer;
            return true;

        }
        public bool IsAvailableToCapture()
        {
            return capturer_ == null;
        }

        public void Capture(PlayerCharacter.ICapturer capturer)
        {
            // Expects the caller to hold the ticket from AskTicketForCapture. Map and inventory
            // input stay forbidden until UncaptureFinished. When crouch was on, clearing it lets
            // the Awake handler end invisibility too.
            SetYaw(0);
            
            StartCoroutine(PlayerInput.Instance.Map.ForbidCR(this, true));
            StartCoroutine(PlayerInput.Instance.Inventory.ForbidCR(this, true));
            OnPlayerCaptured?.Invoke();
            ev_player_captured_.Notify();

            UpdateFacing(capturer.GetX() < transform.position.x);
            m_Animator.Captured.Set(true);
            m_Animator.Crouch.Set(false);
            m_Animator.Aim.Set(false);

            // Keyed multiplier; Uncapture removes it with the same key.
            breather.ApplyDrowningMultiplier("PJCaptured", CapturedDrowningFactor.Value);

        }

        /// <summary>
        /// Cancels captured status enabling second window of game. This allows escape and give us an interval to key press for some code
        /// </summary>
        /// <param name="electro"></param>
        public void Uncapture(bool electro)
        {
            // The ticket is released only after TimeImmunityAfterCapture seconds, a window in
            // which no capturer can take the player again; input stays forbidden until
            // UncaptureFinished.
            m_Animator.Captured.Set(false);
            m_Animator.Electro.Set(electro);

            StartCoroutine(FreeTicketForCapture(TimeImmunityAfterCapture));
            breather.UnapplyDrowningMultiplier("PJCaptured");
        }
        /// <summary>
        /// Ends completely the capture process. 
        /// </summary>
        public void UncaptureFinished()
        {
            // Final step of the capture sequence, after Uncapture: restores map and inventory
            // input and clears the electro flag.
            OnPlayerUncaptured?.Invoke();
            m_Animator.Electro.Set(false);
            PlayerInput.Instance.Map.Unforbid(this);
            PlayerInput.Instance.Inventory.Unforbid(this);
        }

        /// <summary>
        /// Delay in seconds; while it runs capturer_ stays set, so IsAvailableToCapture reports
        /// false.
        /// </summary>
        private IEnumerator FreeTicketForCapture(float delay)
        {
            yield return new WaitForSeconds(delay);
            capturer_ = null;
        }

        public static event Action OnPlayerShowUp;

        private void Awake()
        {
            // The values are discarded; only the access to these singleton properties matters
            // here.
            _ = PauseManager.Instance;
            _ = InventoryUI.Instance;
            // Set before the component lookups, so scripts awakened later find this instance.
            s_PlayerInstance = this;
            
            m_CharacterController2D = GetComponent<CharacterController2D>();
            m_Capsule = GetComponent<CapsuleCollider2D>();
            m_Transform = transform;
            // Needs an InventoryController on the same object; the RequireComponent attributes do
            // not cover it.
            m_InventoryController = GetComponent<InventoryController>();
            m_InventoryController.SetListener(this);

            m_Animator = new PlayerAnimController(GetComponent<Animator>());
            // Standing up removes invisibility, so invisibility can only last while crouched.
            m_Animator.Crouch.OnValueChanged += (bool crouched) => {
                if (!crouched)
                    m_Animator.Invisible.Set(false);
            };
            // Each change of the invisible parameter runs the matching command, keeping the on and
            // off commands paired with the animator state.
            m_Animator.Invisible.OnValueChanged += (bool invisible) =>
            {
                (invisible ? cmd_invisible_on_ : cmd_invisible_off_).ExecSafe();
            };
            // Applies the sprite's current flip to the light and the flippable transforms so they
            // start aligned.
            UpdateFacing(IsFacingLeft);

            m_SideCollisions = GetComponent<SideCollisionChecker>();
        }
        
        void Start()
        {
            // Resets per-run state, so a later Start clears death and gas.
            m_Dead = false;
            speedGasMultiplier = 1f;

            SceneLinkedSMB<PlayerCharacter>.Initialise(m_Animator.Animator, this);

            m_StartingPosition = transform.position;
            // Recorded with the starting position as the facing the player began with.
            m_StartingFacingLeft = (GetFacing() < 0) ? true : false;
        }

        /// <summary>
        /// Right now the PlayerCharacter has to know we are using the pumpgun. This should probably be improved
        /// </summary>
        /// <param name="enabled"></param>
        public void SetArmAnimation(bool enabled)
        {
            // Zeroes movement and yaw, so the player stands still while the arm animation plays.
            SetMoveVector(Vector2.zero);

            m_Animator.Arm.Set(enabled);
            SetYaw(0);
        }

        void FixedUpdate()
        {
            // m_MoveVector is a velocity in units per second; inside FixedUpdate Time.deltaTime
            // returns the fixed step, so 10 units/s at a 0.02 s step moves 0.2 units.
            m_CharacterController2D.Move(m_MoveVector * Time.deltaTime);

            //set the animation parameters. this is so the animations depends on the current movement
            m_Animator.HorizontalSpeed.Set(Mathf.Abs(m_MoveVector.x));
        }

        void Update()
        {
            // A dead player skips light toggling and the hide check; FixedUpdate still applies
            // movement.
            if (IsDead)
                return;
            if (PlayerInput.Instance.ChestLight.Down)
                chestLight.TrySwitch(direct: false);
            CheckAndSetHiddenState();
        }

        /// <summary>
        /// Starts scripted walking: grounded movement and facing follow the target's x until within
        /// 0.1 units or blocked by a wall; the target's y is ignored.
        /// </summary>
        public void AutoMove(Vector2 target, IAutoMoveListener listener)
        {
            mb_AutoMove = true;
            m_AutoMoveTarget = target;
            m_AutoMoveListener = listener;
        }

        public void LookAt(Vector3 target)
        {
            // Only x is compared; at equal x the player faces right.
            bool left = target.x < transform.position.x;
            SetYaw(0f);
            UpdateFacing(left);
        }

        #region STATS BLOCKING
        /// <summary>
        /// Stores 'blocked' current state for stats for future recovery
        /// </summary>
        public void SaveStats()
        {
            // Reads the fields directly, so all three stats must be assigned; call this before
            // SetStatsBlocked and pair it with RestoreStats.
            m_BlockedBefore.breather = breather.m_Blocked;
            m_BlockedBefore.energy = energy.m_Blocked;
            m_BlockedBefore.stress = stress.blocked_;
        }

        /// <summary>
        /// Set blocked true/false for all player stats
        /// </summary>
        /// <param name="blocked">Blocked true/false</param>
        public void SetStatsBlocked(bool blocked)
        {
            breather?.SetBlocked(blocked);
            energy?.SetBlocked(blocked);
            stress?.SetBlocked(blocked);
        }

        public void SetImmunity(bool immunity)
        {
            m_Immunity = immunity;
        }

        public bool IsImmune()
        {
            return m_Immunity;
        }

        /// <summary>
        /// Restore 'blocked' to saved state for all stats
        /// </summary>
        public void RestoreStats()
        {
            breather?.SetBlocked(m_BlockedBefore.breather);
            energy?.SetBlocked(m_BlockedBefore.energy);
            stress?.SetBlocked(m_BlockedBefore.stress);
        }
        #endregion

        #region MOVEMENT BLOCKING


        /// <summary>
        /// Yaw is only an animator parameter here; turning and facing changes reset it to 0.
        /// </summary>
        public void SetYaw(float yaw)
        {
            m_Animator.Yaw.Set(yaw);
        }

        /// <summary>
        /// Every movement writer shares m_MoveVector, so the last write before FixedUpdate wins.
        /// </summary>
        public void SetMoveVector(Vector2 newMoveVector)
        {
            m_MoveVector = newMoveVector;
        }

        public void SetHorizontalMovement(float newHorizontalMovement)
        {
            m_MoveVector.x = newHorizontalMovement;
        }

        public void IncrementMovement(Vector2 additionalMovement)
        {
            m_MoveVector += additionalMovement;
        }

        public Vector2 GetMoveVector()
        {
            return m_MoveVector;
        }
        #endregion

        public void UpdateFacing()
        {
            bool left, right;
            // During AutoMove facing follows the sign of the velocity, otherwise the horizontal
            // input. With no direction, a pending turn-around from CheckForAim flips the current
            // facing once and clears the flag; with neither, facing is kept.
            if (mb_AutoMove)
            {
                left = m_MoveVector.x < 0f;
                right = m_MoveVector.x > 0f;
            }
            else
            {
                left = PlayerInput.Instance.Horizontal.Value < 0.0f;
                right = PlayerInput.Instance.Horizontal.Value > 0.0f;
            }
            //facing LEFT
            if (left)
            {
                SetYaw(0f);
                UpdateFacing(true);
            }
            else if (right)
            {
                SetYaw(0f);
                UpdateFacing(false);
            }
            else if (turning_around_)
            {
                turning_around_ = false;
                UpdateFacing(!IsFacingLeft);
            }
        }

        public float GetExtraDistanceDetection(Vector2 enemPos)
        {
            // Adds the chest light's range only when the light is on and the enemy is on the side
            // the player faces; an enemy at exactly the same x gets no bonus.
            float extra = 0f;
            if (chestLight.IsTurnedOn)
            {
                if (IsFacingLeft ? enemPos.x < transform.position.x : enemPos.x > transform.position.x)
                    extra = chestLight.LightRangeDetection;
            }
            return extra;

        }
        public void UpdateFacing(bool faceLeft)
        {
            spriteRenderer.flipX = spriteOriginallyFacesLeft != faceLeft;
            // Facing left rotates the light and the flippable children 180 degrees about Y,
            // mirroring their layout along with the sprite flip.
            Quaternion rotation = Quaternion.Euler(0, faceLeft ? 180 : 0, 0);
            if (chestLight)
                chestLight.transform.rotation = rotation;
            if (flippeables)
                flippeables.transform.rotation = rotation;
        }

        public void SetStressWarning(IStresser stresser)
        {
            // SetMinStressBy registers a floor for this stresser; the warning event fires only
            // when the target stress changes, so a call that leaves it as it was raises nothing.
            float prev_stress = stress.TargetStress;
            stress.SetMinStressBy(stresser, WarningStress.Value);
            if (stress.TargetStress != prev_stress)
                ev_player_warning_.Notify();
        }

        public void SetStressAlert(IStresser stresser)
        {
            // Same pattern as the warning, with MaxStress as the floor and the alert event.
            float prev_stress = stress.TargetStress;
            stress.SetMinStressBy(stresser, MaxStress.Value);
            if (stress.TargetStress != prev_stress)
                ev_player_alert_.Notify();
        }

        public void UnsetStress(IStresser stresser)
        {
            // Removes this stresser's floor; the calm event fires only if the target actually
            // moved.
            float prev_stress = stress.TargetStress;
            stress.UnsetMinStressBy(stresser);
            if (stress.TargetStress != prev_stress)
                ev_player_calm_.Notify();
        }

        public float GetFacing()
        {
            // +1 for right and -1 for left; gas speed takes its sign from this, and Start records
            // the starting facing from it.
            return IsFacingLeft ? -1f : 1f;
        }

        public void GroundedHorizontalMovement(bool useInput, float speedScale = 1f)
        {
            // AutoMove overrides input entirely. Example: stick at 0.5, maxSpeed 10 and speedScale
            // 1 give a desired 5, and with acceleration 100 at a 0.02 s step the speed moves 2
            // units/s per call toward it. Without input, or with useInput false, the target is 0
            // and deceleration applies.
            if (mb_AutoMove)
            {
                HorizontalAutoMovement(speedScale);
                return;
            }
            
            //Default values
            float desiredSpeed = 0f;
            float acceleration = 0f;

            //Handle the speed, either from input when we do, or 0 when we don't
            desiredSpeed = useInput ? PlayerInput.Instance.Horizontal.Value * maxSpeed * speedScale : 0f;

            //Handle the acceleration, if the input is zero, we decelerate
            acceleration = useInput && PlayerInput.Instance.Horizontal.ReceivingInput ? groundAcceleration : groundDeceleration;

            //move towards the desired speed
            m_MoveVector.x = Mathf.MoveTowards(m_MoveVector.x, desiredSpeed, acceleration * Time.deltaTime);
        }

        private void HorizontalAutoMovement(float speedScale)
        {
            // Signed distance to the target on x; its sign picks the direction and the side to
            // check for walls.
            float diff = m_AutoMoveTarget.x - transform.position.x;
            //we're close enough
            if (Mathf.Abs(diff) < 0.1f || (diff < 0f && m_SideCollisions.CheckLeftCollision()) || (diff > 0f && m_SideCollisions.CheckRightCollision()))
            {
                // Stops within 0.1 units, or when a side check reports a wall toward the target,
                // so a blocked walk still ends and reports arrival.
                FinishAutoMovement();
                return;
            }

            // Always the full scaled maxSpeed, ramped with groundAcceleration; there is no
            // slowdown near the target.
            float desiredSpeed = maxSpeed * speedScale;
            if (diff < 0f)
                desiredSpeed *= -1f;
            m_MoveVector.x = Mathf.MoveTowards(m_MoveVector.x, desiredSpeed, groundAcceleration * Time.deltaTime);
        }

        private void FinishAutoMovement()
        {
            // Cleared before the callback, so a listener that starts a new AutoMove from OnArrived
            // keeps it running; speed is zeroed first so the listener sees the player stopped.
            mb_AutoMove = false;
            m_MoveVector.x = 0f;
            m_AutoMoveListener?.OnArrived();
        }

        public bool CheckForAim()
        {
            PlayerInput pi = PlayerInput.Instance;
            if (pi == null)
                return false;
            
            // Aiming needs the axis above 0.2. Pushing horizontally against the facing while
            // aiming marks a turn-around and withholds aiming for that call, so the player turns
            // instead of aiming backwards.
            bool aim = pi.Aim.Value > 0.2f;
            if (aim)
            {
                float h = pi.Horizontal.Value;
                // Example: facing left with h = 0.5 gives true; h = 0 never marks a turn.
                turning_around_ = h != 0 && IsFacingLeft != h < 0f;
            }
            else
                turning_around_ = false;
            var was_aiming = m_Animator.Aim.Get();
            bool aiming = aim && !turning_around_;
            // Aim and unaim events fire only when the state changes, not every call.
            if (was_aiming != aiming)
            {
                m_Animator.Aim.Set(aiming);
                (aiming ? ev_player_aim_ : ev_player_unaim_).Notify();
            }
            return aiming;
        }

        public bool CheckForCrouch()
        {
            // Crouching needs the vertical axis below -0.9. Entering crouch forces the chest light
            // off; leaving it releases that and raises OnPlayerStandUp.
            bool crouch = PlayerInput.Instance.Vertical.Value < -0.9f;
            if(!crouch && m_Animator.Crouch.Get())
            {
                OnPlayerStandUp?.Invoke();
                chestLight.Unforce();
            }
            if (crouch)
            {
                if (!m_Animator.Crouch.Get())
                    chestLight.ForceOff();
                // While crouched, energy drains per second, and invisibility holds only while
                // energy is above 0, so running dry makes the player visible while still crouched.
                bool have_mana = energy.CurrentEnergy > 0f;
                if (have_mana)
                {
                    energy.ConsumeEnergy(ConsumeEnergySpeedWithInvisibility * Time.deltaTime, false);
                }
                m_Animator.Invisible.Set(have_mana);
            }

            m_Animator.Crouch.Set(crouch);
            return crouch;
        }

        /// <summary>
        /// Checks for showing inventory
        /// </summary>
        /// <returns>True if inventory window is showing</returns>
        public bool CheckForInventory()
        {
            // Stays true on every call while the window is open, so callers keep treating the
            // player as busy.
            if (inventory_opened_)
                return true;
            PlayerInput pi = PlayerInput.Instance;
            if (pi == null)
                return false;

            if (!pi.Inventory.Down)
                return false;

            // Set before showing; the close callback restores the arm animation and clears it. A
            // new handler is added each time the window opens.
            inventory_opened_ = true;
            SetArmAnimation(true);
            InventoryUI.OnNextInventoryClosed += () => {
                SetArmAnimation(false);
                inventory_opened_ = false;
            };

            InventoryUI.Instance?.Show(m_InventoryController);
            return true;
        }

        /// <summary>
        /// Checks for showing map
        /// </summary>
        /// <returns>True if map window is showing</returns>
        public bool CheckForMap()
        {
            PlayerInput pi = PlayerInput.Instance;
            if (pi == null)
                return false;

            // Nothing is latched here: it returns true only on the press frame, and the close
            // callback just drops the arm animation.
            if (!pi.Map.Down)
                return false;

            SetArmAnimation(true);
            UIMap.OnNextMapClosed += () => {
                SetArmAnimation(false);
            };

            UIMap.Instance?.Show();
            return true;
        }

        public bool CheckForReload ()
        {
            // Reload and shoot both need an equipped FireWeapon and the aim axis at 0.2 or more;
            // shooting uses the Interact press.
            if (fireWeapon == null)
                return false;
            if (PlayerInput.Instance.Aim.Value < 0.2f)
                return false;
            if (!PlayerInput.Instance.Reload.Down)
                return false;
            return fireWeapon.TryReload(m_Animator.Animator, m_InventoryController);
        }
        public bool CheckForShoot()
        {
            if (fireWeapon == null)
                return false;
            if (PlayerInput.Instance.Aim.Value < 0.2f)
                return false;
            if(!PlayerInput.Instance.Interact.Down)
                return false;
            return fireWeapon.TryShoot(m_Animator.Animator, m_InventoryController);
        }

        public void OnReloaded()
        {
            // Does nothing when no FireWeapon is equipped.
            fireWeapon?.OnReloaded(m_InventoryController);
        }
        
        #region GAS
        public bool GasMovement()
        {
            // Runs first, so it sees the multiplier from the previous call. The multiplier rises
            // while gas is held and energy remains, and falls otherwise: with
            // MaxSpeedGasMultiplier 3 and MaxGasTime 1 it rises 2 per second, reaching 3 from 1 in
            // one second. Above 1 it pushes speed toward maxSpeed times the eased multiplier in
            // the facing direction, whatever the horizontal input, and drains energy.
            CheckGasFail();
            //Increment or decrement speedGasMultiplier
            if ((energy.CurrentEnergy <= 0) || Mathf.Approximately(PlayerInput.Instance.Gas.Value, 0f))
            {
                //not using gas, decrease multiplier to normal speed (1.0f)
                speedGasMultiplier -= (Time.deltaTime * (MaxSpeedGasMultiplier - 1f)) / MinGasTime;
            }
            else
            {
                //using gas, increase multiplier to MaxSpeedGasMultiplier
                speedGasMultiplier += (Time.deltaTime * (MaxSpeedGasMultiplier - 1f)) / MaxGasTime;
            }

            //clamping multiplier between 1.0f and MaxSpeedGasMultiplier
            speedGasMultiplier = Mathf.Clamp(speedGasMultiplier, 1f, MaxSpeedGasMultiplier);

            //if speed gas multiplier is greater than 1, we're using gas, so:
            if (speedGasMultiplier > 1.0f)
            {
                //eases the speed multiplier along a sinerp curve, back within its range: 1.0f <= lerpGasSpeed <= MaxSpeedGasMultiplier
                float lerpGasSpeed = MathUtils.LinealToCurve(speedGasMultiplier, 1.0f, MaxSpeedGasMultiplier, MathUtils.LerpType.Sinerp);

                //modifying movement vector
                m_MoveVector.x = Mathf.MoveTowards(m_MoveVector.x, maxSpeed * lerpGasSpeed * GetFacing(), groundAcceleration * Time.deltaTime);

                //consuming energy using gas
                energy.ConsumeEnergy(ConsumeEnergySpeedWithGas * Time.deltaTime, false);
            }

            //converting gas in a 0-1 normalized speed multiplier
            float normalizedSpeedGas = (speedGasMultiplier - 1f) / (MaxSpeedGasMultiplier - 1f);
            // Example: a multiplier of 2 with a maximum of 3 gives (2-1)/(3-1) = 0.5.
            m_Animator.Gas.Set(normalizedSpeedGas);
            // Gas pressure is reported only while the multiplier is above 1, so holding gas after
            // it has fallen back to 1 shows 0.
            m_Animator.GasPressed.Set(normalizedSpeedGas > 0f ? PlayerInput.Instance.Gas.Value : 0);

            OnPlayerGasChanged?.Invoke(normalizedSpeedGas);

            //return: true if we're using speed gas
            return speedGasMultiplier > 1f;
        }

        private void CheckGasFail()
        {
            // Edge-triggered: runs cmd_gas_fail_ only on the call where gas becomes pressed, and
            // only when the player is not already gassing and energy is empty; holding the button
            // does not repeat it.
            bool is_gassing_now = speedGasMultiplier > 1f;
            if (PlayerInput.Instance.Gas.Pressed)
            {
                if (!gas_pressed_before_)
                {
                    if (!is_gassing_now && energy.CurrentEnergy <= 0)
                        cmd_gas_fail_.ExecSafe();
                }
            }
            gas_pressed_before_ = PlayerInput.Instance.Gas.Pressed;
        }
        #endregion
        public bool IsDead => m_Dead;
        public bool IsAlive => !IsDead;

        #region DIE

        public void OnDie()
        {
            // Only Start clears this flag again.
            m_Dead = true;

            m_Animator.Dead.Set();
            OnPlayerDied?.Invoke();
            ev_player_dies_.Notify();
        }
        #endregion

        #region HIDING
        private IHidingPlace m_hidingPlace = null;

        public bool IsHidden => m_hidingPlace != null;

        public void HideAway(IHidingPlace hidingPlace)
        {
            // Ignored while already hidden. The capsule becomes a trigger at once; the rest of the
            // disappearing waits for the hiding place's delay.
            if (m_hidingPlace != null)
                return;
            m_hidingPlace = hidingPlace;
            // All input is forbidden except the map. EnableShowUp later re-enables Interact.
            PlayerInput.Instance.Forbid(this, true);
            PlayerInput.Instance.Map.Unforbid(this);
            m_Capsule.isTrigger = true;
            StartCoroutine(HideAwayCoroutine(hidingPlace));
        }

        protected IEnumerator HideAwayCoroutine(IHidingPlace hidingPlace)
        {
            // After PreHideDelay seconds the player is hidden, made non-colliding and
            // non-breathing, unlit and removed from physics; a fixed step and a frame pass before
            // OnHidden runs.
            yield return new WaitForSeconds(hidingPlace.PreHideDelay);
            spriteRenderer.enabled = false;
            m_Capsule.enabled = false;
            breather.SetBlocked(true);
            chestLight.gameObject.SetActive(false);
            m_Capsule.attachedRigidbody.simulated = false;
            yield return new WaitForFixedUpdate();
            yield return null;
            hidingPlace.OnHidden();
        }

        public void EnableShowUp()
        {
            // Acts only while hidden.
            if (m_hidingPlace != null)
                StartCoroutine(EnableShowUpCoroutine());
        }

        protected IEnumerator EnableShowUpCoroutine()
        {
            // Waits a physics step and a frame before letting Interact back in.
            yield return new WaitForFixedUpdate();
            yield return null;
            PlayerInput.Instance.Interact.Unforbid(this);
        }

        public void ShowUpAgain(float delay = 0f)
        {
            // Ignored when not hidden. m_hidingPlace is cleared at once, so IsHidden turns false
            // and CheckAndSetHiddenState stops reacting, while the visible restoration waits in
            // the coroutine.
            if (m_hidingPlace == null)
                return;
            StartCoroutine(PlayerInput.Instance.Interact.ForbidCR(this, true));
            StartCoroutine(ShowUpAgainCoroutine(m_hidingPlace));
            m_hidingPlace = null;
            m_Capsule.isTrigger = false;
        }

        protected IEnumerator ShowUpAgainCoroutine(IHidingPlace hidingPlace)
        {
            // Restores the hidden parts after a frame, a physics step and PreShowUpDelay, then
            // lifts this forbidder's input lock and calls OnShown.
            yield return null;
            yield return new WaitForFixedUpdate();
            yield return new WaitForSeconds(hidingPlace.PreShowUpDelay);
            m_Capsule.attachedRigidbody.simulated = true;
            breather.SetBlocked(false);
            chestLight.gameObject.SetActive(true);
            m_Capsule.enabled = true;
            spriteRenderer.enabled = true;
            PlayerInput.Instance.Unforbid(this);
            hidingPlace.OnShown();
        }
        #endregion

        private void CheckAndSetHiddenState()
        {
            // While hidden, an Interact press asks the hiding place to show up, and the hiding
            // place decides what follows.
            if (m_hidingPlace != null && PlayerInput.Instance.Interact.Down)
            {
                m_hidingPlace.ShowUp();
                OnPlayerShowUp?.Invoke();
            }
        }

        public void SendOxygenDamage(float amount)
        {
            breather.SendOxygenDamage(amount);
        }

        eInteractionState IInteractor.GetInteractionState ()
        {
            // Enabled while the Interact button is receiving input, Hidden otherwise.
            return PlayerInput.Instance.Interact.GettingInput ? eInteractionState.Enabled : eInteractionState.Hidden;
        }

        bool IInteractor.CheckInteraction ()
        {
            return PlayerInput.Instance.Interact.Down;
        }

        float IGetX.GetX()
        {
            return transform.position.x;
        }

        void IInventoryListener.OnEquip(IWeapon weapon)
        {
            // Weapon-specific animator blend value; unequipping resets it to 0.
            var blending = weapon.GetBlendingValue();
            m_Animator.WeaponBlending.Set(blending);
        }

        void IInventoryListener.OnUnequip(IWeapon weapon)
        {
            m_Animator.WeaponBlending.Set(0);
        }

        public void SetOxygen(float oxygen)
        {
            breather?.ForceOxygen(oxygen);
        }

        void OnDisable ()
        {
            InteractionManager.Instance?.RemoveInteractor(this);
            // When stress is above the minimum, the calm event is sent, so listeners get a calm
            // signal as the player goes away.
            if(stress.TargetStress > MinStress.Value)
                ev_player_calm_.Notify();
        }
    }
}
