// Stand-in for the Unity engine's player loop: lifecycle messages, the frame (fixed steps, Update, coroutines,
// animators, LateUpdate, OnGUI, end of frame), deferred destruction, Instantiate's deep copy, and the host's entry points.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<(Object obj, float at)> s_ToDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float s_FixedAccumulator;

        /// <summary>Writes one line to standard output (the stand-in's screen and log).</summary>
        public static void Print(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }

        // ---- registry -------------------------------------------------------------------------------------
        internal static void Register(GameObject go) => s_Objects.Add(go);
        internal static IEnumerable<GameObject> AllGameObjects() => s_Objects.Where(g => !g.m_Destroyed).ToList();
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
                foreach (var go in AllGameObjects())
                {
                    if (!includeInactive && !go.activeInHierarchy) continue;
                    if (type == typeof(GameObject)) { yield return go; continue; }
                    foreach (var c in go.m_Components.ToList())
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            else if (type == typeof(GameObject))
                foreach (var go in AllGameObjects()) if (includeInactive || go.activeInHierarchy) yield return go;
        }
        internal static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
            ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return Type.EmptyTypes; } })
                   .FirstOrDefault(t => t.Name == name);

        // ---- messages -------------------------------------------------------------------------------------
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
            return s_Methods[key] = m;
        }

        /// <summary>Sends a Unity message; an exception is written as an error line, as Unity does.</summary>
        internal static object Send(object target, string name, object arg, int argc = -1)
        {
            var m = FindMethod(target.GetType(), name, argc >= 0 ? argc : (arg == null ? 0 : 1));
            if (m == null && arg != null && argc < 0) m = FindMethod(target.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        /// <summary>Runs a callback of the engine's own (an event, a listener); an exception becomes an error line.</summary>
        public static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- lifecycle ------------------------------------------------------------------------------------
        internal static void ComponentAdded(Component c)
        {
            FillSerialized(c);
            if (c is Behaviour b) s_Behaviours.Add(b);
            if (c.gameObject.activeInHierarchy) Show(Wake(c));
        }

        /// <summary>Awake and OnEnable; returns the behaviour that became enabled, to be shown once its object's
        /// other components have woken too (as the frame is drawn after them).</summary>
        static Behaviour Wake(Component c)
        {
            if (c.m_Destroyed) return null;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Send(c, "Awake", null);
            }
            if (c is Behaviour b && b.enabled && !b.m_EnableSent && !c.m_Destroyed && c.gameObject.activeInHierarchy)
            {
                b.m_EnableSent = true;
                Send(b, "OnEnable", null);
                return b;
            }
            return null;
        }

        static void Show(Behaviour b)
        {
            if (b == null || !b.m_EnableSent) return;
            b.m_Shown = true;
            Safe(b.OnShown);
        }

        static void Sleep(Component c)
        {
            if (c is Behaviour b && b.m_EnableSent)
            {
                b.m_EnableSent = b.m_Shown = false;
                Send(b, "OnDisable", null);
            }
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            var objects = active ? go.SelfAndDescendants(false).ToList()
                                 : ActiveBranch(go).ToList();
            foreach (var g in objects)
            {
                var woken = new List<Behaviour>();
                foreach (var c in g.m_Components.ToList())
                {
                    if (active && !g.activeInHierarchy) break;
                    if (active) woken.Add(Wake(c)); else Sleep(c);
                }
                woken.ForEach(Show);
            }
        }

        /// <summary>The object and the descendants that are active under it (those that were shown before it went off).</summary>
        static IEnumerable<GameObject> ActiveBranch(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.m_Children.ToList())
                if (child.gameObject.m_ActiveSelf)
                    foreach (var g in ActiveBranch(child.gameObject)) yield return g;
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.m_Children.ToList())
                foreach (var g in Subtree(child.gameObject)) yield return g;
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Show(Wake(b));
            else if (b.m_EnableSent) { b.m_EnableSent = b.m_Shown = false; Send(b, "OnDisable", null); }
        }

        // ---- destruction ----------------------------------------------------------------------------------
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is Component c && c.gameObject != null && c is Transform) { Debug.LogError("Destroying a Transform is not allowed."); return; }
            s_ToDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var all = Subtree(go).ToList();
                foreach (var g in all) foreach (var c in g.m_Components.ToList()) if (g.activeInHierarchy) Sleep(c);
                foreach (var g in all.AsEnumerable().Reverse())
                    foreach (var c in g.m_Components.ToList())
                    {
                        if (c is Behaviour && c.m_Awoken) Send(c, "OnDestroy", null);
                        if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                        c.m_Destroyed = true;
                    }
                go.transform.DetachFromParent();
                foreach (var g in all) g.m_Destroyed = true;
                s_Objects.RemoveAll(g => g.m_Destroyed);
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
            }
            else if (obj is Component comp)
            {
                if (comp.gameObject.activeInHierarchy) Sleep(comp);
                if (comp is Behaviour && comp.m_Awoken) Send(comp, "OnDestroy", null);
                if (comp is MonoBehaviour mb) Coroutines.StopAll(mb);
                comp.m_Destroyed = true;
                comp.gameObject.m_Components.Remove(comp);
                if (comp is Behaviour b) s_Behaviours.Remove(b);
            }
            else
            {
                Send(obj, "OnDestroy", null);
                obj.m_Destroyed = true;
            }
        }

        // ---- Instantiate ----------------------------------------------------------------------------------
        internal static Object Clone(Object original, Transform parent, Action<Transform> place = null)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)so.CloneShallow();
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(srcRoot, map);
            root.name = srcRoot.name + "(Clone)";
            root.m_ActiveSelf = false;
            root.m_Scene = SceneManagement.SceneManager.s_LoadingScene;
            if (parent != null) root.transform.SetParent(parent, false);
            place?.Invoke(root.transform);
            foreach (var pair in map)
                if (pair.Key is Component src && src is not Transform)
                {
                    CopyFields(src, pair.Value, map);
                    if (src is Animator animator) animator.CopyControllerTo((Animator)pair.Value);
                }
            root.SetActive(srcRoot.activeSelf);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform sr && go.transform is RectTransform dr) { dr.anchoredPosition = sr.anchoredPosition; dr.sizeDelta = sr.sizeDelta; }
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (copy is Behaviour b) s_Behaviours.Add(b);
                map[c] = copy;
            }
            foreach (var child in src.transform.m_Children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>The fields Unity serializes (public or [SerializeField]); a stand-in type's own state is copied whole.</summary>
        static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && f.Name != nameof(Component.m_GameObject)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.DeclaringType.Assembly == typeof(Object).Assembly)
                        && f.Name != nameof(Component.m_Awoken) && f.Name != nameof(Component.m_Started) && f.Name != nameof(Component.m_EnableSent))
                        yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, DeepCopy(f.GetValue(src), map, 0));
        }

        static object DeepCopy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            // Delegates are copied into the clone, and one bound to a copied object is rebound to
            // its copy. Unity's serializer does not copy delegate fields.
            if (v is Delegate d)
                return d.Target is Object target && map.TryGetValue(target, out var mapped) && d.GetInvocationList().Length == 1
                    ? Delegate.CreateDelegate(t, mapped, d.Method) : v;
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(DeepCopy(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) list.Add(DeepCopy(e, map, depth + 1));
                return list;
            }
            // A dictionary, another non-list collection or a class without [Serializable] is
            // shared by reference with the clone. Unity's serializer copies none of these.
            if (!t.IsSerializable || typeof(IEnumerable).IsAssignableFrom(t)) return v;
            object clone = t.IsValueType ? v : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            foreach (var f in SerializedFields(t)) f.SetValue(clone, DeepCopy(f.GetValue(v), map, depth + 1));
            return clone;
        }

        /// <summary>As Unity's serializer does for a new component or asset: a serialized string, list, array or
        /// [Serializable] class field left null gets an empty value.</summary>
        internal static void FillSerialized(object obj, int depth = 0)
        {
            if (obj == null || depth > 7) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                Type t = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                    else if (t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericTypeDefinition)
                        v = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                    else continue;
                    f.SetValue(obj, v);
                }
                if (t.IsClass && t.IsSerializable && !(v is string) && !(v is IEnumerable) && !(v is Object)) FillSerialized(v, depth + 1);
                else if (v is IList list) foreach (var e in list) if (e != null && e.GetType().IsClass && e.GetType().IsSerializable && !(e is string) && !(e is Object)) FillSerialized(e, depth + 1);
            }
        }

        /// <summary>For the host, as a blank prefab would hold them: each unset serialized field of an engine type
        /// (GameObject, Transform, Image, TMP text, CanvasGroup, Animator, AudioSource...) gets a blank child object
        /// named after the field. The project's own components are left for the builder to link.</summary>
        public static T Blanks<T>(T component) where T : Component
        {
            foreach (var f in SerializedFields(component.GetType()))
            {
                Type t = f.FieldType;
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.GetValue(component) as Object != null) continue;
                if (t != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly)) continue;
                Type concrete = !t.IsAbstract ? t : t.Assembly.GetTypes().FirstOrDefault(x => x.IsSubclassOf(t) && !x.IsAbstract);
                if (concrete == null) continue;
                var child = new GameObject(f.Name);
                child.transform.SetParent(component.transform, false);
                object value = t == typeof(GameObject) ? child
                    : typeof(Transform).IsAssignableFrom(t) ? child.transform
                    : child.GetComponent(concrete) ?? child.AddComponent(concrete);
                f.SetValue(component, value);
            }
            return component;
        }

        // ---- the frame ------------------------------------------------------------------------------------
        static void RunStarts()
        {
            foreach (var b in s_Behaviours.ToList())
                if (!b.m_Started && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    Send(b, "Start", null);
                }
        }

        static void CallAll(string message)
        {
            foreach (var b in s_Behaviours.ToList())
                if (b.m_Started && b.isActiveAndEnabled && FindMethod(b.GetType(), message, 0) != null)
                    Send(b, message, null);
        }

        /// <summary>Runs one frame of <paramref name="dt"/> unscaled seconds.</summary>
        public static void Frame(float dt)
        {
            Time.BeginFrame(dt);
            Coroutines.s_UpdateStarted = false;
            Input.BeginFrame();
            // What was asked for between frames (by the host's terminal line) takes effect before this frame.
            EndOfFrame();
            RunStarts();
            s_FixedAccumulator += Time.deltaTime;
            int steps = 0;
            // Catch-up is capped at 50 fixed steps per frame. Unity caps it through
            // Time.maximumDeltaTime.
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f && steps++ < 50)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixed();
                CallAll("FixedUpdate");
                Physics2D.Step();
                Coroutines.Resume(Coroutines.Phase.FixedUpdate);
                Time.EndFixed();
            }
            RunStarts();
            Coroutines.s_UpdateStarted = true;
            CallAll("Update");
            Coroutines.Resume(Coroutines.Phase.Update);
            foreach (var a in s_Behaviours.OfType<Animator>().ToList()) if (a.m_Started && a.isActiveAndEnabled) Safe(a.Step);
            CallAll("LateUpdate");
            // OnGUI runs once per frame here. Unity calls it for each GUI event, with at least a
            // layout pass and a repaint pass.
            CallAll("OnGUI");
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (var d in s_ToDestroy.Where(d => d.at <= Time.time).ToList())
            {
                s_ToDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            SceneManagement.SceneManager.ProcessPending();
        }

        /// <summary>Destroys every object and resets time, input, prefs cache, loaded assets and scenes (a fresh run, for tests).</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_ToDestroy.Clear();
            s_FixedAccumulator = 0;
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Resources.Reset();
            Physics2D.Reset();
            SceneManagement.SceneManager.Reset();
            Application.QuitRequested = false;
        }
    }
}
