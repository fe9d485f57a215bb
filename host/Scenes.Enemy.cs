// The level's enemies: the teuthid (its animator states, detector areas, noise listener, patrol area, escape prompt,
// sequences, debug tag and the pack it leaves), the sections of the level, the capture's quick-event input, the
// hatch's passage with its teuthid spawner (and the teuthid prefab it spawns), and an enemy of the older kind with its
// state behaviours.
using System.Collections.Generic;
using Gamekit2D;
using Ixralin;
using Ixralin.Commands;
using Ixralin.Passages;
using Ixralin.Teuthids;
using Ixralin.Utils;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

namespace Host
{
    public static partial class Scenes
    {
        public const string TeuthidPrefab = "Teuthid";
        static GameObject s_TeuthidPrefab;

        static void BuildEnemy(Transform level, float x)
        {
            BuildSections(level);

            var teuthid = BuildTeuthid(level, "Teuthid");
            teuthid.transform.localPosition = new Vector3(x, 0, 0);
            // Its sprite is flipped in the scene: it starts facing right, along its patrol towards the start.
            teuthid.transform.Find("m_SpriteRenderer").GetComponent<SpriteRenderer>().flipX = true;

            BuildHatchPassage(level, true);
            BuildOldEnemy(level, x - 18f);
        }

        /// <summary>What the teuthids need in a level: its sections and the capture's quick-event input.</summary>
        static void BuildSections(Transform level)
        {
            var sections = Obj("Sections", level).AddComponent<SectionsManager>();
            sections.mask = LayerMask.GetMask("Platform");
            Add<QuickEventInput>(Obj("QuickEventInput", level));
        }

        static GameObject s_DropPrefab;

        /// <summary>What a killed teuthid leaves: an oxygen pack, as a prefab loaded by its name (active under an
        /// inactive holder).</summary>
        static GameObject DropPrefab()
        {
            if (s_DropPrefab == null)
            {
                var holder = Obj("Prefabs.Drop", null, false);
                Object.DontDestroyOnLoad(holder);
                BuildItem(holder.transform, "O2Pack", 0f);
                s_DropPrefab = holder.transform.GetChild(0).gameObject;
                Resources.Register(s_DropPrefab.name, s_DropPrefab);
            }
            return s_DropPrefab;
        }

        static T EnemyTrigger<T>(Transform parent, string name, Vector2 position, Vector2 size) where T : Component
        {
            var go = Obj(name, parent);
            go.transform.localPosition = position;
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            return go.AddComponent<T>();
        }

        static InteractOnTrigger2D EnemyDetector(Transform parent, string name, float x, float width, string layer)
        {
            var detector = EnemyTrigger<InteractOnTrigger2D>(parent, name, new Vector2(x, 0), new Vector2(width, 2f));
            detector.layers = LayerMask.GetMask(layer);
            return detector;
        }

        /// <summary>A SetActive command on the given object (several on one object run together with a CmdParallel).</summary>
        static CmdSetActive EnemySetActive(GameObject holder, GameObject target, bool active)
        {
            var cmd = Add<CmdSetActive>(holder);
            cmd.target = new CmdGObjectParam("target", target);
            cmd.set = active ? CmdSetActive.Active.Actived : CmdSetActive.Active.Deactived;
            return cmd;
        }

        /// <summary>The teuthid as its prefab holds it.</summary>
        static GameObject BuildTeuthid(Transform parent, string name)
        {
            var go = Obj(name, parent);
            go.layer = LayerMask.NameToLayer("Enemy");
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            go.AddComponent<CapsuleCollider2D>().size = new Vector2(1f, 1f);
            go.AddComponent<CharacterController2D>();
            AddTeuthidStates(go.AddComponent<Animator>());
            var teuthid = Add<Teuthid>(go);
            var t = go.transform;
            var front = teuthid.FlippeableThings.transform;

            // The detector areas: the patrol one ahead of it, the others around it; the collision ones see walls only.
            teuthid.m_PatrolDetector = EnemyDetector(front, "PatrolDetector", 3f, 6f, "Player");
            teuthid.m_StandDetection = EnemyDetector(t, "StandDetection", 0f, 10f, "Player");
            teuthid.m_StandUndetection = EnemyDetector(t, "StandUndetection", 0f, 16f, "Player");
            teuthid.m_SeekDetection = EnemyDetector(t, "SeekDetection", 0f, 8f, "Player");
            teuthid.m_FrontCollisionDetection = EnemyDetector(front, "FrontCollision", 0.8f, 0.5f, "Platform");
            teuthid.m_AroundCollisionDetection = EnemyDetector(t, "AroundCollision", 0f, 6f, "Platform");
            var denier = EnemyTrigger<InteractionDenier>(t, "InteractionDenier", Vector2.zero, new Vector2(4f, 2f));
            denier.restriction_ = new InteractionRestriction(eInteractionState.Disabled);
            teuthid.m_InteractionDenier = denier;

            var area = Add<BoxAreaChecker>(Obj("PatrolArea", t));
            Set(area, "area", new Rect(-8f, -2f, 16f, 4f));
            teuthid.m_PatrolArea = area;

            Obj("NoiseListener", t).AddComponent<NoiseListener>().preset_ = Asset<NoiseListenerPreset>("Noise/Teuthid");
            Set(teuthid, "m_PassageMotivations", new Teuthid.PassageMotivations
            {
                DetectedPlayerScapes = Asset<PassageDirectMotivation>("Passages/PlayerEscaped"),
                AlertedOrWarned = Asset<PassageSpeedMotivation>("Passages/Chase"),
            });

            // The escape prompt over it: the button to mash, its bar, and the electro option while energy allows.
            var escape = Obj("EscapeUI", t, false);
            Obj("Mash", escape.transform).AddComponent<TextMeshPro>().text = "[X] Break free";
            var fill = Obj("Fill", Obj("Bar", escape.transform).transform).transform;
            fill.localScale = new Vector3(1f, 0f, 1f);
            var electro = Obj("Electro", escape.transform);
            electro.AddComponent<TextMeshPro>().text = "[Space] Electro";
            escape.AddComponent<Teuthid_EscapeFiller>().push_fillers_ = new List<Transform> { fill };
            escape.AddComponent<Teuthid_EscapeOptions>().electro_option_ = electro;

            // A sign before its head from noticing the player until it catches them, kept unmirrored as it turns.
            var noticed = Obj("Noticed", front, false);
            noticed.transform.localPosition = new Vector3(0.5f, 1f, 0);
            noticed.AddComponent<TextMeshPro>().text = "!";
            noticed.AddComponent<KeepAbsoluteRotation>();
            // Its debug tag, named after it.
            var tag = Obj("Tag", t);
            tag.transform.localPosition = new Vector3(0, 2.25f, 0);
            tag.AddComponent<TextMeshPro>().text = "TEUTHID";
            tag.AddComponent<DebugTag>();

            var sequences = Obj("Sequences", t).transform;
            teuthid._onDetectPlayer = teuthid._onStartChase = EnemySetActive(Obj("ShowNoticed", sequences), noticed, true);
            var caught = Obj("OnAttackPrepare", sequences);
            EnemySetActive(caught, noticed, false);
            EnemySetActive(caught, escape, true);
            teuthid._onAttackPrepare = caught.AddComponent<CmdParallel>();
            teuthid._onEscapeNormal = teuthid._onEscapeElectro = EnemySetActive(Obj("HideEscape", sequences), escape, false);
            // Its death is counted and leaves a pack beside it, out of its interaction denier, remembered with the game.
            var killed = Cmd<CmdSetGlobalVar>(sequences, "OnDie");
            killed.varName.Set("TeuthidsKilled");
            killed.increment = true;
            killed.value = new TypedObject(typeof(int), 1);
            var drop = Obj("Drop", t).AddComponent<Spawner>();
            drop.transform.localPosition = new Vector3(3f, 0, 0);
            drop.prefab_ = DropPrefab();
            EventCmd(killed.gameObject, drop.Spawn);
            teuthid._onDie = killed.gameObject.AddComponent<CmdParallel>();
            return go;
        }

        /// <summary>The teuthid's controller: the states its parameters lead to. The states whose clip's end the
        /// code waits for (the attack's prepare and leave, the electrocution, the stun) carry a Teuthid_SMB.</summary>
        static void AddTeuthidStates(Animator animator)
        {
            const float prepare = 0.5f, leave = 1f, electrocuted = 1f, poderio = 2f;
            animator.runtimeAnimatorController = new RuntimeAnimatorController
            {
                animationClips = new[] { new AnimationClip { name = "Enemy_attack_alone_prepare", length = prepare } },
            };
            animator.AddState("Init");
            animator.AddState("Swim");
            animator.AddState("Down");
            animator.AddState("Chase");
            animator.AddState("Poderio", poderio);
            animator.AddState("AttackPrepare", prepare, ScriptableObject.CreateInstance<Teuthid_SMB>());
            animator.AddState("AttackLoop");
            animator.AddState("AttackLeave", leave, ScriptableObject.CreateInstance<Teuthid_SMB>());
            animator.AddState("AttackElectro", electrocuted, ScriptableObject.CreateInstance<Teuthid_SMB>());
            animator.AddState("Stunned", ScriptableObject.CreateInstance<Teuthid_SMB>());
            animator.AddState("Eat");
            animator.AddState("Dead");

            animator.AddTransition(null, "Dead", a => a.GetBool("Die"));
            animator.AddTransition(null, "AttackPrepare", a => a.GetBool("Attack"));
            animator.AddTransition("Init", "Swim", a => a.GetBool("Init"));
            foreach (var from in new[] { "Swim", "Down" })
                animator.AddTransition(from, "Chase", a => a.GetBool("Diagonal"));
            animator.AddTransition("Swim", "Down", a => a.GetBool("Down"));
            animator.AddTransition("Down", "Poderio", a => a.GetBool("Poderio"));
            animator.AddTransition("Down", "Swim", a => !a.GetBool("Down"));
            animator.AddTransition("Poderio", "Down", null, poderio);
            animator.AddTransition("Chase", "Down", a => !a.GetBool("Diagonal") && a.GetBool("Down"));
            animator.AddTransition("Chase", "Swim", a => !a.GetBool("Diagonal"));
            animator.AddTransition("AttackPrepare", "AttackLoop", null, prepare);
            animator.AddTransition("AttackLoop", "AttackLeave", a => a.GetBool("AttackLeave"));
            animator.AddTransition("AttackLoop", "AttackElectro", a => a.GetBool("AttackElectro"));
            animator.AddTransition("AttackLoop", "Eat", a => a.GetBool("PlayerDies"));
            animator.AddTransition("AttackLeave", "Down", null, leave);
            animator.AddTransition("AttackElectro", "Stunned", null, electrocuted);
            animator.AddTransition("Stunned", "Down", a => !a.GetBool("Electrified"));
        }

        /// <summary>The states of the player's animator that a capture goes through: held while captured, then the
        /// plain or the electro escape, whose end finishes the uncapture.</summary>
        static void AddCaptureStates(Animator animator)
        {
            const float escape = 0.5f, electro = 0.8f;
            animator.GetComponent<PlayerCharacter>().ev_player_captured_ = Asset<Ixralin.Events.AssetBasicEvent>("Events/PlayerCaptured");
            animator.AddState("Captured");
            animator.AddState("Escape", escape, ScriptableObject.CreateInstance<UncaptureSMB>());
            animator.AddState("EscapeElectro", electro, ScriptableObject.CreateInstance<UncaptureSMB>());
            animator.AddTransition(null, "Captured", a => a.GetBool("Captured"));
            animator.AddTransition("Captured", "EscapeElectro", a => !a.GetBool("Captured") && a.GetBool("Electro"));
            animator.AddTransition("Captured", "Escape", a => !a.GetBool("Captured"));
            animator.AddTransition("Escape", "Locomotion", null, escape);
            animator.AddTransition("EscapeElectro", "Locomotion", null, electro);
        }

        /// <summary>The hatch is a passage the teuthids travel through; its spawner, run when the scene has loaded,
        /// lets through a teuthid drawn into the passage at its other end, or, where asked, a new one once the level's
        /// script asks for one (global int SpawnTeuthid = 1). The spawned teuthid has its appear mode.</summary>
        static void BuildHatchPassage(Transform level, bool asked_spawn)
        {
            if (s_TeuthidPrefab == null)
            {
                // The prefab is active, under an inactive holder, so that it runs only as its copies.
                var holder = Obj("Prefabs.Teuthid", null, false);
                Object.DontDestroyOnLoad(holder);
                s_TeuthidPrefab = BuildTeuthid(holder.transform, TeuthidPrefab);
                s_TeuthidPrefab.GetComponent<Teuthid>().appear_mode_ = Asset<TeuthidAppearMode>("Teuthids/Appear");
                Resources.Register(TeuthidPrefab, s_TeuthidPrefab);
            }
            var hatch = level.Find("Hatch");
            // Beside the hatch's own components, after them: it takes the hatch as its passage data.
            var passage = hatch.gameObject.AddComponent<Passage>();
            passage.motivation_direction = MotivationDirection.Chase;

            var spawner = Obj("TeuthidSpawner", hatch).AddComponent<TeuthidAutoSpawner>();
            spawner.transform.localPosition = new Vector3(1f, 0, 0);
            spawner.prefab_ = s_TeuthidPrefab;
            spawner.passage_ = passage;
            var on_loaded = spawner.gameObject.AddComponent<OnLoadedScene>();
            var try_spawn = Cmd<CmdUnityEvent>(spawner.transform, "TrySpawn");
            try_spawn.unityEvent = new UnityEvent();
            try_spawn.unityEvent.AddListener(spawner.TrySpawn);
            on_loaded.on_loaded_scene_ = try_spawn;
            if (!asked_spawn) return;

            var asked = new Condition();
            var check = typeof(Condition).GetField("m_Check", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            check.SetValue(asked, System.Enum.ToObject(check.FieldType, 20)); // GlobalInt, compared Equal
            Set(asked, "m_VarName", "SpawnTeuthid");
            Set(asked, "m_IntValue", 1);
            spawner.special_spawns_ = new List<TeuthidAutoSpawner.SpecialSpawn> { new TeuthidAutoSpawner.SpecialSpawn { conditions = new List<Condition> { asked } } };
        }

        /// <summary>An enemy of the older kind at the far left, guarding its spot (no patrol area), with its controller.</summary>
        static void BuildOldEnemy(Transform level, float x)
        {
            var go = Obj("OldEnemy", level, false);
            go.transform.localPosition = new Vector3(x, 0, 0);
            go.layer = LayerMask.NameToLayer("Enemy");
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            go.AddComponent<CapsuleCollider2D>().size = new Vector2(1f, 1f);
            go.AddComponent<CharacterController2D>();
            go.AddComponent<SpriteRenderer>();
            AddOldEnemyStates(go.AddComponent<Animator>());
            var enemy = go.AddComponent<EnemyBaseBehaviour>();
            enemy.OnDie = new UnityEvent();
            Set(enemy, "m_SMBValues", new EnemyBaseBehaviour.tdSMBValues { ChaseSpeed = new FloatOverrider(2f) });
            var seek = Add<BoxAreaChecker>(Obj("SeekArea", go.transform));
            Set(seek, "area", new Rect(-2f, -2f, 4f, 4f));
            Set(enemy, "m_SeekArea", seek);
            go.SetActive(true);
        }

        static void AddOldEnemyStates(Animator animator)
        {
            animator.AddState("WakingUp", Behaviour<EnemyBase_WakingUp_SMB>());
            animator.AddState("PatrolInit", Behaviour<EnemyBase_PatrolInit_SMB>());
            animator.AddState("PatrolIdle", Behaviour<EnemyBase_PatrolIdle_SMB>());
            animator.AddState("PatrolMoving", Behaviour<EnemyBase_PatrolMoving_SMB>());
            animator.AddState("AlertInit", Behaviour<EnemyBase_AlertInit_SMB>());
            animator.AddState("Chase", Behaviour<EnemyBase_Chase_SMB>());
            animator.AddState("MeleeAttack", Behaviour<EnemyBase_MeleeAttack_SMB>());
            animator.AddState("MeleeHidden", Behaviour<EnemyBase_MeleeHidden_SMB>());
            animator.AddState("SeekInit", Behaviour<EnemyBase_SeekInit_SMB>());
            animator.AddState("SeekPatrol", 10f, Behaviour<EnemyBase_Seek_SMB>());
            animator.AddState("SeekSound", Behaviour<EnemyBase_SeekSound_SMB>());
            animator.AddState("Dead");

            animator.AddTransition(null, "Dead", a => a.GetBool("Died"));
            animator.AddTransition("WakingUp", "PatrolInit", a => a.GetBool("Awaken"));
            animator.AddTransition("PatrolInit", "PatrolMoving", a => a.GetBool("Moving"));
            animator.AddTransition("PatrolInit", "PatrolIdle", a => !a.GetBool("Moving"));
            animator.AddTransition("PatrolIdle", "PatrolMoving", a => a.GetBool("Moving"));
            animator.AddTransition("PatrolMoving", "PatrolIdle", a => !a.GetBool("Moving"));
            foreach (var from in new[] { "PatrolInit", "PatrolIdle", "PatrolMoving", "SeekInit", "SeekPatrol", "SeekSound" })
                animator.AddTransition(from, "AlertInit", a => a.GetBool("Alerted"));
            foreach (var from in new[] { "PatrolInit", "PatrolIdle", "PatrolMoving" })
                animator.AddTransition(from, "SeekSound", a => a.GetBool("SeekSound"));
            animator.AddTransition("SeekSound", "PatrolInit", a => a.GetBool("SeekSoundArrived"));
            animator.AddTransition("AlertInit", "MeleeAttack", a => a.GetBool("OnMeleeAttackRange"));
            animator.AddTransition("AlertInit", "Chase", a => !a.GetBool("OnMeleeAttackRange"));
            animator.AddTransition("Chase", "MeleeAttack", a => a.GetBool("OnMeleeAttackRange"));
            animator.AddTransition("MeleeAttack", "MeleeHidden", a => a.GetBool("PlayerHidden"));
            animator.AddTransition("MeleeAttack", "Chase", a => !a.GetBool("OnMeleeAttackRange") && a.GetBool("Alerted"));
            animator.AddTransition("MeleeHidden", "MeleeAttack", a => !a.GetBool("PlayerHidden") && a.GetBool("Alerted"));
            foreach (var from in new[] { "AlertInit", "Chase", "MeleeAttack", "MeleeHidden" })
            {
                animator.AddTransition(from, "SeekInit", a => !a.GetBool("Alerted") && a.GetBool("SeekPlayer"));
                animator.AddTransition(from, "PatrolInit", a => !a.GetBool("Alerted"));
            }
            animator.AddTransition("SeekInit", "SeekPatrol", a => a.GetBool("SeekPlayerPatrol"));
            animator.AddTransition("SeekPatrol", "PatrolInit", null, 10f);
        }
    }
}
