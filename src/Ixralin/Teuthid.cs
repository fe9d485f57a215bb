/*
 * Drives a horizontally moving Unity enemy. Behaviour lives in a Teuthids.FSM, and this component
 * forwards events to it: player appearance, collisions, hurt, death and animator state exits. Each
 * physics step moves the body by a speed from the nested SpeedController along the facing vector
 * m_SpriteForward. Awake must build the animator wrapper, facing and FSM before Start reads
 * animation lengths and, for spawned instances, sets the first state. Persistence saves position,
 * facing, hp, FSM state and the appeared flag, then restores them through LoadData or LoadNoData
 * followed by PostLoad. Leaving or entering the quiet state raises or releases the player's stress
 * and passage motivations, and TeuthidManager tracks enabled instances.
 */
using System;
using System.Collections.Generic;
using static Gamekit2D.PlayerCharacter;
using Ixralin.Teuthids;
using UnityEngine;

using Gamekit2D;
using Ixralin.Passages;
using Ixralin.Commands;

namespace Ixralin
{
    /// <summary>
    /// A single component that acts as stresser, persister, damageable, capturer, spawnable and
    /// traveller, all backed by the same transform, hp and FSM.
    /// </summary>
    public class Teuthid : MonoBehaviour, IStresser, IScenePersister, IDamageable, ICapturer, ISpawneable,
        ITraveller, IGetX, IPassageMotivator
    {
        /// <summary>
        /// Read by Appear for the animator value, and by LoadData and PostLoad to decide whether an
        /// appearance is still pending.
        /// </summary>
        [Tooltip("AppearMode")]
        [SerializeField] public TeuthidAppearMode appear_mode_;
        /// <summary>
        /// Checked by ITraveller.CanTravelThrough; when false the creature never passes through
        /// passages.
        /// </summary>
        [Tooltip("AppearMode")] [SerializeField] public bool travel_enabled_ = true;
        /// <summary>
        /// Optional. When unassigned, OutOfArea gives false and WithinArea gives true, so
        /// jurisdiction checks always pass.
        /// </summary>
        [SerializeField] public BoxAreaChecker m_PatrolArea;
        [Tooltip("Trigger de detección de player mientras patrulla")] [SerializeField]
        public InteractOnTrigger2D m_PatrolDetector;
        [Tooltip("Trigger de detección del player estando vertical")] [SerializeField]
        public InteractOnTrigger2D m_StandDetection;
        [Tooltip("Trigger de perdida del player estando vertical (al salir de este collider)")] [SerializeField]
        public InteractOnTrigger2D m_StandUndetection;
        [Tooltip("Trigger de detección del player estando en modo vigilante")] [SerializeField]
        public InteractOnTrigger2D m_SeekDetection;
        [Tooltip("Trigger de detección de collision en frente")] [SerializeField]
        public InteractOnTrigger2D m_FrontCollisionDetection;
        [Tooltip("Trigger de detección de collision en frente")] [SerializeField]
        public InteractOnTrigger2D m_AroundCollisionDetection;
        /// <summary>
        /// Start replaces whatever is assigned here with the first INoiseListener found on this
        /// object or its children.
        /// </summary>
        [Tooltip("Script para escuchar alertas")] [SerializeField]
        public INoiseListener m_AlarmListener;
        /// <summary>
        /// Optional; LateUpdate rotates it 180 degrees on y whenever the creature faces left,
        /// mirroring all of its children.
        /// </summary>
        [Tooltip("Todo lo que está aqui dentro se invierte horizontalmente conforme la orientación del enemigo")]
        public GameObject FlippeableThings;


        /// <summary>
        /// Raised only through SetScapeNormalizedValue, passing the normalized value and the
        /// pressed flag unchanged.
        /// </summary>
        public event Action<float, bool> OnScapeValueChanged;
        public event Action OnHurt;
        public event Action OnDie;


        /// <summary>
        /// Builds a one-shot handler. The variable is declared first so the second lambda can
        /// capture it; after the += it holds both lambdas, so removing it unsubscribes the whole
        /// pair and the command runs on the next hurt only. A hurt that kills goes through Die
        /// without raising OnHurt, so the command stays pending.
        /// </summary>
        public void OnNextHurt(CmdDefinition cmd)
        {
            Action next_hurt = null;
            
            next_hurt = () => cmd.ExecSafe();
            next_hurt += () => OnHurt -= next_hurt;
            
            OnHurt += next_hurt;
        }
        /// <summary>
        /// Same one-shot pattern as OnNextHurt, applied to OnDie; Hurt reaches it through Die when
        /// damage is lethal.
        /// </summary>
        public void OnNextDie(CmdDefinition cmd)
        {
            Action next_die = null;

            next_die = () => cmd.ExecSafe();
            next_die += () => OnDie -= next_die;

            OnDie += next_die;
        }
        
        
        /// <summary>
        /// Recorded in Start from m_SpriteForward, after Awake has folded any sprite flip into the
        /// facing.
        /// </summary>
        public bool m_StartingFaceLeft;
        [Tooltip("Trigger que deniega la acción del player con el enemigo vertical")]
        public InteractionDenier m_InteractionDenier;
        /// <summary>
        /// Hurt subtracts damage from this, and Die runs once it reaches zero or below; a spawned
        /// instance takes it from the spawn data in Start.
        /// </summary>
        [Tooltip("Vida del teútido.")] [SerializeField]
        public int m_HP = 100;
        [SerializeField]
        private SpriteRenderer m_SpriteRenderer;
        /// <summary>
        /// Direction the artwork faces unflipped; Awake turns it into the initial m_SpriteForward.
        /// </summary>
        public bool spriteFaceLeft = true;
        public bool m_FirstDetection = true;
        public CharacterController2D m_CharacterController2D;

        /// <summary>
        /// Each queued action runs once in the next LateUpdate, and the list is then cleared.
        /// </summary>
        public List<Action> lateUpdateActions = new List<Action>();

        [Header("GenericMovementParams")]
        [Tooltip("Tiempo que tarda en cambiar de una velocidad a otra")]
        public float m_SpeedDelay = 0.5f;
        [Tooltip("Distancia mínima para determinar que se ha llegado al destino")]
        public float m_TargetOffset = 0.1f;

        [Header("PatrolParams")] [Tooltip("Velocidad de patrulla (tranquilo)")]
        public float m_PatrolSpeed = 1.0f;

        [Header("SquivoParams")]
            [Tooltip("Distancia minima que se debe alejar el teutido si apareces encima de él")]
            public float m_SquivoDistance = 1f;
            [Tooltip("Velocidad de desplazamiento mientras te evita por ahaber aparecido encima suyo")]
            public float m_SquivoSpeed = 5;

        [Header("SeekParams")] [Tooltip("Velocidad desplazamiento en el estado de búsqueda")]
        public float m_SeekSpeed = 1.5f;

        [Tooltip("Velocidad observando el centro de búsqueda")]
        public float m_SeekScanSpeed = 0.5f;

        [Tooltip("Tiempo que tarda en cambiar de una velocidad a otra durante Seek")]
        public float m_SeekSpeedDelay = 1f;

        [Tooltip("Radio de busqueda")] public float m_SeekRange = 3f;

        [Tooltip("Radio de patrulla sonido")] public float m_SeekPatrolSoundRange = 6f;


        [Tooltip("Tiempo que tarda en reaccionar después de escuchar un sonido")]
        public float m_SeekSoundDelay = 0.1f;

        [Header("DetectParams")] [Tooltip("Tregua desde que entra en confirmar hasta que te persigue o pasa a vigilante")]
        public float m_DetectDelay = 3f;

        [Tooltip("Duracion estado poderio")] public float m_PoderioDuration = 2f;

        [Header("AttackParams")]
        [Tooltip("Offset vertical para que el AttackPrepare coincida con el destino de la captura")]
        public float m_CapturePlayerOffset = -0.6f;

        [Tooltip("Distancia a la que se queda el enemigo del pj despues de soltarlo")]
        public float m_UncapturePlayerDistance = 2.67f;

        [Tooltip("Velocidad del enemigo mientras persigue al pj")]
        public float m_ChaseSpeed = 2.0f;

        [Tooltip("Tiempo que tarda en alcanzar la velocidad máxima de persecución")]
        public float m_ChaseSpeedDelay = 2f;

        [Tooltip("Distancia mínima para poder atrapar al pj")]
        public float m_AttackRange = 1.5f;

        [Tooltip("Segundos que tarda el enemigo a recuperarse de un stuneo")]
        public float m_StunnedDuration = 3f;

        /// <summary>
        /// Created at the end of Awake; CurrentState yields null until it exists.
        /// </summary>
        public Teuthids.FSM fsm_;
        public AnimController anim_controller_;

        /// <summary>
        /// Facing as a unit x vector, left or right; it multiplies the speed in FixedUpdate and
        /// decides the mirroring in LateUpdate.
        /// </summary>
        public Vector2 m_SpriteForward;

        /// <summary>
        /// Set by Appear and saved; LoadData and PostLoad use it to choose between resuming and
        /// playing the appearance.
        /// </summary>
        public bool appeared_ = false;
        /// <summary>
        /// Set by ISpawneable.OnSpawned; Start only initialises the state when it is true, so
        /// spawning must be reported before Start runs.
        /// </summary>
        private bool spawned_ = false;
        private MyData spawned_data_ = null;

        /// <summary>
        /// Get walks every clip of the runtime controller and keeps the length of the one with that
        /// exact name; with no match AttackPrepare stays 0.
        /// </summary>
        public struct AnimsLength
        {
            public float AttackPrepare;

            public void Get( Animator anim )
            {
                foreach( var clip in anim.runtimeAnimatorController.animationClips)
                {
                    if (clip.name == "Enemy_attack_alone_prepare")
                    {
                        AttackPrepare = clip.length;
                        Debug.Log("Attack prepare duration: " + AttackPrepare.ToString());
                    }
                }
            }
        }

        public AnimsLength m_AnimsLength;

        [SerializeField] private PassageMotivations m_PassageMotivations;

        [SerializeField] public StAttackLoop.ScapeData m_Scape;

        [Header("Sequences")]
        [Tooltip("Se ejecuta al saltar hacia el player")]
        public CmdDefinition _onAttackPrepare;
        [Tooltip("Se ejecuta una vez el player está liberado si el enemigo sigue vivo")]
        public CmdDefinition _onAttackFinished;
        [Tooltip("Se ejecuta al morir")]
        public CmdDefinition _onDie;
        [Tooltip("Se ejecuta al ser dañado")]
        public CmdDefinition _onHurt;
        [Tooltip("Se ejecuta al soltar al player")]
        public CmdDefinition _onEscapeNormal;
        [Tooltip("Se ejecuta al ser electrocutado durante atrapamiento")]
        public CmdDefinition _onEscapeElectro;
        [Tooltip("Se ejecuta cuando teutido te detecta (al pasar a vertical y hacer el check)")]
        public CmdDefinition _onDetectPlayer;
        [Tooltip("Se ejecuta cuando teutido te persigue")]
        public CmdDefinition _onStartChase;
        [Tooltip("Se ejecuta cuando teutido entra en espera para atacar")]
        public CmdDefinition _onAttackWaitEnter;
        [Tooltip("Se ejecuta cuando teutido sale de la espera para atacar")]
        public CmdDefinition _onAttackWaitLeave;

        /// <summary>
        /// Starts true and changes only through SetQuiet; a level transition while false adds the
        /// escape motivation.
        /// </summary>
        private bool is_quiet_ = true;


        /// <summary>
        /// Snapshot written by SaveData and read by LoadData; Start also takes hp from it for
        /// spawned instances.
        /// </summary>
        public class MyData
        {
            public Vector3 local_position;
            public Vector2 forward;
            public bool first_detection;
            public int hp;
            public DataContainer.SerializedData state_data;
            public bool appeared;
        }

        [ContextMenu("Appear")]
        public void Appear()
        {
            // The context menu can run in edit mode, where there is no FSM or animator wrapper to
            // drive.
            if (!Application.isPlaying)
                return;

            appeared_ = true;
            anim_controller_.AppearMode.Set(appear_mode_.GetAnimValue());
            anim_controller_.Init.Set();

            SetState<StDetectPlayer>();
        }

        /// <summary>
        /// With no area the creature is never out of it and always within it.
        /// </summary>
        public bool OutOfArea(BoxAreaChecker area) => area && area.Out;
        public bool WithinArea(BoxAreaChecker area) => area ? area.In : true;

        public bool OutOfJursidiction() => OutOfArea(m_PatrolArea);
        
        public void SetScapeNormalizedValue( float value, bool pressed )
        {
            OnScapeValueChanged?.Invoke( value, pressed );
        }

        public bool WithinJursidiction() => WithinArea(m_PatrolArea);

        /// <summary>
        /// The creature faces left only when x is strictly left of it, so an equal x makes it face
        /// right.
        /// </summary>
        public void LookAt(float x)
        {
            bool faceLeft = x < transform.position.x;
            SetFacingData(faceLeft);
        }

        public void LookAtJurisdiction()
        {
            if (m_PatrolArea)
                LookAt(m_PatrolArea.GetGlobalArea().center.x);
        }

        /// <summary>
        /// Returns whether a player instance exists, through UnityEngine.Object's bool conversion,
        /// and turns toward the player only in that case.
        /// </summary>
        public bool LookAtPlayer()
        {
            var player = PlayerCharacter.PlayerInstance;
            if (player)
                LookAt(player.transform.position.x);
            return player;
        }

        /// <summary>
        /// Horizontal distance only, e.g. creature at x=2 and player at x=5 gives 3; with no player
        /// it is infinity, so range comparisons fail.
        /// </summary>
        public float GetPlayerDistance()
        {
            var player = PlayerCharacter.PlayerInstance;
            if (player)
                return GetDistance(player);

            return Mathf.Infinity;
        }

        public float GetDistance(Component target) => GetDistance(target.transform.position.x);
        public float GetDistance(float x) => Mathf.Abs(transform.position.x - x);

        /// <summary>
        /// Component-wise product with (-1, 0): x flips sign and y becomes zero, e.g. (1, 0)
        /// becomes (-1, 0).
        /// </summary>
        public void TurnAround() { m_SpriteForward *= Vector2.left; }

        /// <summary>
        /// Order matters: the FSM is built last, once the character controller, animator wrapper
        /// and facing are in place.
        /// </summary>
        public void Awake()
        {
            m_CharacterController2D = GetComponent<CharacterController2D>();
            anim_controller_ = new AnimController(GetComponent<Animator>());

            m_SpriteForward = spriteFaceLeft ? Vector2.left : Vector2.right;

            // A sprite flipped in the scene is converted into a turned forward and the flag
            // cleared, so later facing comes only from m_SpriteForward.
            if (m_SpriteRenderer.flipX)
            {
                TurnAround();
                m_SpriteRenderer.flipX = false;
            }


            if (m_PatrolArea)
            {
                m_PatrolArea.SetAgent(gameObject);
                m_PatrolArea.SetGlobalPosition();
            }

            fsm_ = new Teuthids.FSM(this);
        }

        /// <summary>
        /// Runs after Awake and OnEnable. Only spawned instances get a state here, starting in
        /// StInit, then taking the spawn-data hp, then PostLoad.
        /// </summary>
        private void Start()
        {
            m_StartingFaceLeft = m_SpriteForward.x < 0;

            Animator anim = GetComponent<Animator>();
            m_AnimsLength.Get(anim);
            // Links the animator's scene-linked state behaviours to this instance.
            SceneLinkedSMB<Teuthid>.Initialise(anim, this);

            m_AlarmListener = GetComponentInChildren<INoiseListener>();
            
            if (spawned_)
            {
                LoadNoData();

                // Good to take the hp from save instead of the inspector value
                if (spawned_data_ != null)
                    m_HP = spawned_data_.hp;

                PostLoad();
            }
        }

        /// <summary>
        /// Queued actions run before mirroring, and in order of addition.
        /// </summary>
        private void LateUpdate()
        {
            // critico
            foreach (var f in lateUpdateActions) f();
            lateUpdateActions.Clear();

            if (FlippeableThings)
            {
                var eulerAngles = FlippeableThings.transform.localEulerAngles;
                // Mirroring by rotation: 180 degrees on y for a left-facing creature, 0 otherwise.
                eulerAngles.y = m_SpriteForward.x < 0 ? 180 : 0;
                FlippeableThings.transform.localEulerAngles = eulerAngles;
            }

        }

        /// <summary>
        /// A mutable struct held in a field, so calls through the field change it in place; a copy
        /// in a local would drop the changes.
        /// </summary>
        private SpeedController m_SpeedController;

        /// <summary>
        /// Inside FixedUpdate, Unity's Time.deltaTime is the fixed step. With speed 2, forward (-1,
        /// 0) and a step of 0.02, the move is (-0.04, 0).
        /// </summary>
        private void FixedUpdate()
        {
            m_SpeedController.Tick(Time.deltaTime);

            m_CharacterController2D.Move(m_SpeedController.GetSpeed() * m_SpriteForward * Time.deltaTime);
            m_CharacterController2D.CheckCapsuleEndCollisions(true);
        }

        /// <summary>
        /// AddTeuthid may deactivate this object right away while teuthids are disabled, which in
        /// turn runs OnDisable.
        /// </summary>
        private void OnEnable()
        {
            PersistentDataManager.RegisterScenePersister(this);
            PlayerCharacter.OnPlayerStandUp += OnPlayerAppeared;
            PlayerCharacter.OnPlayerShowUp += OnPlayerAppeared;
            TeuthidManager.Instance.AddTeuthid( this );

            SceneController.Instance.OnLevelTransition += OnLevelTransition;
        }

        /// <summary>
        /// Undoes each registration from OnEnable and calms the player, releasing stress and the
        /// passage speed motivation.
        /// </summary>
        private void OnDisable()
        {
            PersistentDataManager.UnregisterScenePersister(this);
            PlayerCharacter.OnPlayerStandUp -= OnPlayerAppeared;
            PlayerCharacter.OnPlayerShowUp -= OnPlayerAppeared;
            TeuthidManager.Instance.RemoveTeuthid( this );

            SceneController.Instance.OnLevelTransition -= OnLevelTransition;
            SetPlayerCalmDown();
        }

        /// <summary>
        /// Only a creature still warned or alerted when the level changes adds the escape
        /// motivation for passage travel.
        /// </summary>
        private void OnLevelTransition()
        {
            if( !is_quiet_ )
                PassageManager.Instance.AddExtraMotivation(this, m_PassageMotivations.DetectedPlayerScapes);
        }

        TeuthidState CurrentState => fsm_ == null ? null : fsm_.GetCurrent();

        private void OnPlayerAppeared()
        {
            CurrentState.OnPlayerAppeared();
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            CurrentState?.OnCollisionEnter( collision );
        }

        public void SetFacingData(bool faceLeft)
        {
            if (faceLeft)
                m_SpriteForward = Vector2.left;
            else
                m_SpriteForward = Vector2.right;
        }

        public float GetSpeed() => m_SpeedController.GetSpeed();

        public void SetSpeed(float horizontalSpeed)
        {
            m_SpeedController.SetSpeed(horizontalSpeed);
        }

        /// <summary>
        /// Starts a ramp toward speed over delay seconds of Tick and returns delay unchanged.
        /// </summary>
        public float SetDelayedSpeed( float speed , float delay)
        {
            m_SpeedController.SetDelayedSpeed(speed, delay);
            return delay;
        }

        /// <summary>
        /// Overrides the reported speed for duration seconds without touching the base speed or a
        /// running ramp; a duration of zero or less sets no override.
        /// </summary>
        public void SetTemporalSpeed(float speed, float duration)
        {
            m_SpeedController.SetTemporal(speed, duration);
        }

        /// <summary>
        /// Sets hp to zero itself, so it also works when called directly. It notifies the state,
        /// runs the sequence, raises OnDie, then calms the player.
        /// </summary>
        public void Die()
        {
            m_HP = 0;
            CurrentState?.OnDie();
            _onDie.ExecSafe();

            OnDie?.Invoke();

            SetPlayerCalmDown();
        }

        /// <summary>
        /// Example: hp 100 and damage 30 leaves 70 and raises the hurt path; damage 120 gives -20,
        /// so Die runs and sets hp to 0 without any hurt notification.
        /// </summary>
        public void Hurt( int damage )
        {
            // A creature already dead is not hurt again.
            if (m_HP <= 0)
            {
                return;
            }
            m_HP -= damage;
            if (m_HP <= 0)
            {
                Die();
                return;
            }
            // Order of notification: the inspector sequence, then event subscribers, then the
            // current state.
            _onHurt.ExecSafe();
            OnHurt?.Invoke();
            CurrentState?.OnHurt();
        }

        /// <summary>
        /// Debug display of the current state's type name, followed by the state's own GUI.
        /// </summary>
        public void OnGUIPlaying()
        {
            if (CurrentState != null)
            {
                GUILayout.Label("State =" + CurrentState.GetType().FullName);
                CurrentState.OnGUIPlaying();
            }
        }

        public void OnSLStateExit()
        {
            CurrentState?.OnSLStateExit();
        }

        public void OnSLStatePreExit()
        {
            CurrentState?.OnSLStatePreExit();
        }


        /// <summary>
        /// The full name serves as both the persistence tag and, through GetTravellerID, the
        /// traveller ID.
        /// </summary>
        string IScenePersister.GetDataTag()
        {
            return this.GetFullName();
        }

        //Save
        Data IScenePersister.SaveData()
        {
            // FSM state is saved as serialized data next to the plain fields, so LoadData can
            // restore the state separately from the transform.
            return new Data<MyData>( new MyData
            {
                state_data = fsm_.Save(),
                local_position = transform.localPosition,
                forward = m_SpriteForward,
                first_detection = m_FirstDetection,
                hp = m_HP,
                appeared = appeared_
            } );
        }

        Data IScenePersister.DeserializeData(Data data)
        {
            return data.Deserialize<MyData>();
        }

        /// <summary>
        /// A creature with an appear mode that had not yet appeared goes back to StInit with its
        /// saved position and hp ignored.
        /// </summary>
        public void LoadData(Data data)
        {
            var myData = data.Cast<MyData>().value;


            if( appear_mode_ != null && !myData.appeared )
            {
                fsm_.SetState<StInit>();
                return;
            }

            m_FirstDetection = myData.first_detection;
            m_HP = myData.hp;

            // Runs before fsm_.Load, so it may already have switched to StDetectPlayer, which the
            // fallback below then keeps.
            InitTransformWithData(myData);

            // If the saved state cannot be restored, it falls back to StInit, unless the creature
            // resumes detecting the player.
            if (!fsm_.Load( myData.state_data ) && !(fsm_.GetCurrent() is StDetectPlayer)){
                fsm_.SetState<StInit>();
            }

            // The animator's Init is triggered only for living creatures.
            if( m_HP > 0 ) anim_controller_.Init.Set();
            appeared_ = myData.appeared;

            Debug.LogFormat("Elapsed from last time: {0}", SceneController.Instance.GetElapsedFromLastTimeInCurrentScene());

        }

        /// <summary>
        /// The alternative to LoadData when there is no saved data; it only resets the FSM to
        /// StInit.
        /// </summary>
        public void LoadNoData() // cuando no se va a asignar ningun valor a traves de LoadData
        {
            fsm_.SetState<StInit>();
        }

        /// <summary>
        /// Rebuilds a DataContainer from the saved state just to ask the FSM whether it was
        /// alerted. With an alert and 12 elapsed, it resumes detecting the player; with 45 elapsed
        /// or no alert, the position is reshuffled by SimulatePatrol.
        /// </summary>
        private void InitTransformWithData(MyData myData)
        {
            var dataContainer = new DataContainer();
            dataContainer.Deserialize(myData.state_data);

            float elapsed = SceneController.Instance.GetElapsedFromLastTimeInCurrentScene();

            transform.localPosition = myData.local_position;
            m_SpriteForward = myData.forward;
            if (fsm_.WasAlerted(dataContainer) && elapsed < 30)
                SetState<StDetectPlayer>();
            else
                SimulatePatrol(elapsed);
        }

        public void PostLoad()
        {
            // A dead creature keeps whatever state loading gave it.
            if (m_HP <= 0) return;

            // With no appear mode, or once appeared, it starts patrolling, unless it resumed
            // detecting the player; a spawned creature still to appear plays its appearance instead.
            if (!appear_mode_ || appeared_)
            {
                anim_controller_.Init.Set();
                if (!(fsm_.GetCurrent() is StDetectPlayer))
                    fsm_.SetState<StPatrol>();
            }
            else if (spawned_)
            {
                Appear();
            }
        }

        /// <summary>
        /// False with no player; otherwise true only when the sections manager reports both
        /// transforms as connected.
        /// </summary>
        public bool IsPlayerReachable()
        {
            var player = PlayerCharacter.PlayerInstance;
            if (!player)
                return false;

            return SectionsManager.AreConnected(transform, player.transform);
        }

        /// <summary>
        /// Like the player checks that follow, returns false when there is no player instance.
        /// </summary>
        public bool IsPlayerHidden()
        {
            var player = PlayerCharacter.PlayerInstance;
            return player ? player.IsHidden : false;
        }

        public bool IsPlayerDead()
        {
            var player = PlayerCharacter.PlayerInstance;
            return player ? player.IsDead : false;
        }

        public bool IsPlayerImmune()
        {
            var player = PlayerCharacter.PlayerInstance;
            return player ? player.IsImmune() : false;
        }

        public bool AskForCapture()
        {
            var player = PlayerCharacter.PlayerInstance;
            // The player decides whether this creature gets the capture ticket; with no player it
            // never does.
            return player ? player.AskTicketForCapture(this) : false;
        }

        public bool IsAvailableToCapture()
        {
            var player = PlayerCharacter.PlayerInstance;
            return player ? player.IsAvailableToCapture() : false;
        }

        /// <summary>
        /// True only while the front trigger holds no colliders; HasSpaceAround does the same for
        /// the surrounding trigger.
        /// </summary>
        public bool HasSpaceInFront()
        {
            return m_FrontCollisionDetection.CollidersIn == 0;
        }

        public bool HasSpaceAround()
        {
            return m_AroundCollisionDetection.CollidersIn == 0;
        }

        public void SetState<StateType>() where StateType : TeuthidState => fsm_.SetState<StateType>();

        /// <summary>
        /// Quiet is cleared before the player check, so the passage speed motivation is set even
        /// when no player exists; SetPlayerAlert and SetPlayerCalmDown follow the same order.
        /// </summary>
        public void SetPlayerWarning()
        {
            SetQuiet(false);
            if( PlayerCharacter.PlayerInstance )
                PlayerCharacter.PlayerInstance.SetStressWarning( this );
        }

        public void SetPlayerAlert()
        {
            SetQuiet(false);
            if (PlayerCharacter.PlayerInstance)
                PlayerCharacter.PlayerInstance.SetStressAlert(this);
        }

        public void SetPlayerCalmDown()
        {
            SetQuiet(true);
            if( PlayerCharacter.PlayerInstance )
                PlayerCharacter.PlayerInstance.UnsetStress( this );
        }

        /// <summary>
        /// Does nothing when the value is unchanged, so repeated warnings set the speed motivation
        /// once and repeated calm-downs cancel it once.
        /// </summary>
        void SetQuiet( bool quiet )
        {
            if (quiet == is_quiet_) return;

            is_quiet_ = quiet;
            if (is_quiet_) PassageManager.Instance.CancelExtraMotivationSpeed(this);
            else PassageManager.Instance.SetExtraMotivationSpeed(this,
                m_PassageMotivations.AlertedOrWarned);
        }

        [Serializable]
        public struct PassageMotivations
        {
            [Tooltip("PassageMotivation when player left scene but this teuthid is alerted")]
            public PassageDirectMotivation DetectedPlayerScapes;
            [Tooltip("PassageMotivation while Teuthid is alerted or warning")]
            public PassageSpeedMotivation AlertedOrWarned;
        }

        /// <summary>
        /// Combines a base speed, a linear ramp of the base speed toward speed_target, and a
        /// temporary override that wins in GetSpeed while it lasts.
        /// </summary>
        private struct SpeedController
        {
            private float temp_speed;
            private float remaining;
            public float speed;
            private float speed_target;
            private float acceleration;
            private bool is_temporal;

            public void SetTemporal(float speed, float duration)
            {
                temp_speed = speed;
                remaining = duration;
                is_temporal = remaining > 0;
            }

            public float GetSpeed() => is_temporal ? temp_speed : speed;

            /// <summary>
            /// Setting the speed directly stops any running ramp.
            /// </summary>
            public void SetSpeed(float speed)
            {
                this.speed = speed;
                acceleration = 0;
            }

            /// <summary>
            /// Example: speed 0 and SetDelayedSpeed(2, 0.5) give an acceleration of 4 per second;
            /// ticks of 0.02 add 0.08 each, and an overshoot is clamped to 2 before the ramp stops.
            /// </summary>
            public void Tick(float elapsed)
            {
                if (is_temporal)
                {
                    remaining -= elapsed;
                    if (remaining <= 0) is_temporal = false;
                }

                if (acceleration != 0)
                {
                    speed += acceleration * elapsed;
                    if ((speed >= speed_target && acceleration > 0) || 
                        (speed <= speed_target && acceleration < 0))
                    {
                        speed = speed_target;
                        acceleration = 0;
                    }
                }
            }

            /// <summary>
            /// The acceleration is chosen so the target is reached after delay seconds; a target
            /// equal to the current speed gives zero acceleration, so no ramp runs.
            /// </summary>
            public void SetDelayedSpeed(float speed, float delay)
            {
                speed_target = speed;
                acceleration = (speed_target - this.speed) / delay;
            }
        }
        
        /// <summary>
        /// Moves the creature to a random x within the range the sections manager gives, leaving
        /// out 6 units on either side of the player, then flips facing on a random bool. Example:
        /// range 0 to 20 with the player at 10 gives the ranges 0 to 4 and 16 to 20. With no player
        /// the saved position stays.
        /// </summary>
        private void SimulatePatrol(float elapsed)
        {
            var player = PlayerCharacter.PlayerInstance;
            if (player == null)
                return;
            
            SectionsManager.GetCurrentRange(transform.position.x, 4f, out float min, out float max);
            float farest = Mathf.Min(player.transform.position.x - 6f, max);
            float closest = Mathf.Max(player.transform.position.x + 6f, min);
            var ranges = new List<KeyValuePair<float, float>>();
            if (farest > min)
                ranges.Add(new KeyValuePair<float, float>(min,farest));
            if (closest < max)
                ranges.Add(new KeyValuePair<float, float>(closest,max));
            float new_x = MathUtils.RandomMultiRange(ranges);
            // new_x is a world x, like the ranges it comes from.
            transform.position = new Vector3(new_x, transform.position.y, transform.position.z);
            
            if (MathUtils.RandomBool())
                m_SpriteForward = new Vector2(-m_SpriteForward.x, m_SpriteForward.y);
        }

        /// <summary>
        /// Sets the flags Start reads; with null data the inspector hp is kept.
        /// </summary>
        void ISpawneable.OnSpawned(Data data)
        {
            spawned_ = true;
            if (data != null)
                spawned_data_ = data.Cast<MyData>().value;
        }

        /// <summary>
        /// Travel needs the flag on, hp above zero, and this creature's section connected to the
        /// passage's.
        /// </summary>
        bool ITraveller.CanTravelThrough(IPassage passage) => travel_enabled_ &&
                                                              m_HP > 0 &&
                                                              SectionsManager.AreConnected(
                                                                  GetX(),
                                                                  passage.GetX());
        public float GetX() => transform.position.x;

        string ITraveller.GetTravellerID() => ((IScenePersister)this).GetDataTag();
        
        /// <summary>
        /// Same x as the public GetX, given to the capturer interface explicitly.
        /// </summary>
        float ICapturer.GetX() => transform.position.x;
    }
    
    /// <summary>
    /// Process-wide singleton that tracks enabled teuthids and deactivates any that register while
    /// teuthids are disabled.
    /// </summary>
    public class TeuthidManager
    {
        public static TeuthidManager Instance = new();

        public bool TeuthidsEnabled { get; private set; }

        /// <summary>
        /// While disabled, a registering creature is deactivated instead of tracked.
        /// </summary>
        public void AddTeuthid(Teuthid t)
        {
            if( TeuthidsEnabled ) teuthids_.Add( t );
            else t.gameObject.SetActive( false );
        }
        
        /// <summary>
        /// Removing a creature that is not tracked leaves the list unchanged.
        /// </summary>
        public void RemoveTeuthid( Teuthid t)
        {
            teuthids_.Remove( t );
        }
        private List<Teuthid> teuthids_ = new();
        
        /// <summary>
        /// Subscribes Init to application init, so each init sets teuthids enabled again.
        /// </summary>
        private TeuthidManager()
        {
            Instance = this;
            Init();
            InitApplication.OnInit += Init;
        }

        ~TeuthidManager()
        {
            InitApplication.OnInit -= Init;
        }

        private void Init()
        {
            TeuthidsEnabled = true;
        }

        /// <summary>
        /// The list is copied and cleared before deactivation, because SetActive(false) runs each
        /// creature's OnDisable, which calls RemoveTeuthid on the list being walked.
        /// </summary>
        public void DisableTeuthids()
        {
            TeuthidsEnabled = false;
            var teuthids = new List<Teuthid>(teuthids_);
            teuthids_.Clear();
            foreach( var teuthid in teuthids )
            {
                teuthid.gameObject.SetActive( false );
            }
        }

        /// <summary>
        /// Only sets the flag; creatures deactivated earlier stay inactive.
        /// </summary>
        public void EnableTeuthids()
        {
            TeuthidsEnabled = true;
        }
    }
}
