// Stand-in for the Unity player loop: object registry, scenes by build index, the engine messages
// (Awake, OnEnable, Start, FixedUpdate, Update, OnGUI, OnDisable, OnDestroy, trigger and collision
// messages), coroutines, Instantiate's cloning of serialized fields, Destroy, Find and the 2D
// overlap physics. Deterministic: each Step is one frame of 1/60 s of simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const float FrameTime = 1f / 60f;

        internal static List<Transform> roots = new List<Transform>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Component> engineComponents = new List<Component>();
        static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static List<Action> clicks = new List<Action>(), answers = new List<Action>();
        static Dictionary<long, KeyValuePair<Collider2D, Collider2D>> contacts = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Builders of the scenes, by build index; the host registers them.</summary>
        internal static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int activeScene = -1, pendingLoad = -1;
        static bool loading;
        static int suspended;
        static float fixedAccumulator;

        internal static bool quit;
        internal static DeviceType deviceType = DeviceType.Handheld;
        internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>The next sign-in (Google Play or Facebook) answers no, as a user who declines.</summary>
        internal static bool declineNextSignIn;
        internal static TextWriter Out = Console.Out;
        internal static bool echoLog;
        internal static List<string> log = new List<string>();
        internal static List<Exception> exceptions = new List<Exception>();
        internal static List<string> sounds = new List<string>();

        // ---------------------------------------------------------------- registry

        internal static void Register(GameObject go)
        {
            roots.Add(go.transform);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            else engineComponents.Add(c);
            if (suspended == 0 && !loading && c.gameObject.activeInHierarchy) Wake(c);
        }

        /// <summary>Turns a finished object tree into a prefab: never awake, never found, only cloned.</summary>
        internal static void MakeAsset(GameObject go)
        {
            foreach (var g in Hierarchy(go, false))
            {
                g.isAsset = true;
                foreach (var c in g.components)
                {
                    if (c is MonoBehaviour mb) { behaviours.Remove(mb); pendingStart.Remove(mb); }
                    else engineComponents.Remove(c);
                }
            }
            roots.Remove(go.transform);
        }

        internal static void Reparent(Transform t, Transform p)
        {
            if (t.parentTransform != null) t.parentTransform.children.Remove(t);
            else roots.Remove(t);
            t.parentTransform = p;
            if (p != null) p.children.Add(t);
            else if (!t.gameObject.isAsset) roots.Add(t);
            if (p != null && p.gameObject.isAsset && !t.gameObject.isAsset) MakeAsset(t.gameObject);
        }

        internal static List<Transform> Siblings(Transform t) => t.parentTransform != null ? t.parentTransform.children : roots;

        internal static IEnumerable<GameObject> Hierarchy(GameObject root, bool activeOnly)
        {
            if (activeOnly && !root.activeSelf) yield break;
            yield return root;
            foreach (var child in root.transform.children.ToList())
                foreach (var g in Hierarchy(child.gameObject, activeOnly)) yield return g;
        }

        internal static IEnumerable<GameObject> ActiveObjects() =>
            roots.ToList().SelectMany(r => Hierarchy(r.gameObject, true)).Where(g => g.Alive);

        internal static IEnumerable<Object> FindObjects(Type type) =>
            type == typeof(GameObject) ? ActiveObjects() : ActiveObjects().SelectMany(g => g.components).Where(c => c.Alive && type.IsInstanceOfType(c));

        // ---------------------------------------------------------------- messages

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            methods[key] = m;
            return m;
        }

        internal static bool Call(Component c, string name, object arg = null)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return true;
        }

        internal static void LogException(Exception e)
        {
            exceptions.Add(e);
            Log("Exception: " + e);
        }

        internal static void Log(string message)
        {
            log.Add(message);
            if (log.Count > 2000) log.RemoveRange(0, 1000);
            if (echoLog) Console.Error.WriteLine(message);
        }

        static void Wake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            c.OnEngineAwake();
            if (c is MonoBehaviour mb)
            {
                pendingStart.Add(mb);
                Call(mb, "Awake");
                if (mb.Alive && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
            }
        }

        static void WakeNew(GameObject root)
        {
            foreach (var g in Hierarchy(root, true).ToList())
                foreach (var c in g.components.ToList())
                    if (c.Alive && !c.awoken && g.activeInHierarchy) Wake(c);
        }

        static void WakeHierarchy(GameObject root)
        {
            foreach (var g in Hierarchy(root, true).ToList())
                foreach (var c in g.components.ToList())
                {
                    if (!c.Alive || !g.activeInHierarchy) continue;
                    if (!c.awoken) Wake(c);
                    else if (c is MonoBehaviour mb && mb.enabled) Call(mb, "OnEnable");
                }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (loading || suspended > 0 || go.isAsset) return;
            if (active) { WakeHierarchy(go); return; }
            foreach (var g in Hierarchy(go, false).ToList())
                foreach (var c in g.components.ToList())
                {
                    if (c is MonoBehaviour mb && mb.awoken && mb.enabled) Call(mb, "OnDisable");
                    if (c is AudioSource a) a.Stop();
                }
            coroutines.RemoveAll(co => IsUnder(co.owner.gameObject, go));
        }

        static bool IsUnder(GameObject g, GameObject root)
        {
            for (var t = g.transform; t != null; t = t.parentTransform) if (t.gameObject == root) return true;
            return false;
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is AudioSource a && !a.enabled) a.Stop();
            if (!(b is MonoBehaviour mb) || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken && mb.Alive && go.Alive) Call(mb, message, arg);
        }

        // ---------------------------------------------------------------- cloning

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null) throw new ArgumentException("Only objects and components can be cloned: " + original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            suspended++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from) CopyFields(from, pair.Value, map);
                clone.name = source.name + "(Clone)";
                clone.transform.localPosition = position ?? source.transform.position;
                clone.transform.localRotation = rotation ?? source.transform.rotation;
            }
            finally { suspended--; }
            if (!loading && clone.activeInHierarchy) WakeNew(clone);
            return original is GameObject ? (T)(object)clone : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tagValue = source.tagValue;
            copy.layerValue = source.layerValue;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null) Reparent(copy.transform, parent);
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.owner = copy;
                copy.components.Add(nc);
                ComponentAdded(nc);
                map[c] = nc;
            }
            foreach (var child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static object Skip = new object();

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    var value = CopyValue(f.GetValue(from), map);
                    if (value != Skip) f.SetValue(to, value);
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsValueType || value is string) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return Skip;
        }

        // ---------------------------------------------------------------- destroy

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed) return;
            if ((obj as GameObject ?? (obj as Component)?.gameObject)?.isAsset == true)
            {
                Log("Destroying assets is not permitted: " + obj.name);
                return;
            }
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay > 0 ? Time.time + delay : float.MinValue));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = Hierarchy(go, false).ToList();
                foreach (var g in tree)
                {
                    bool active = g.activeInHierarchy;
                    foreach (var c in g.components.ToList())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                        {
                            if (active && mb.enabled) Call(mb, "OnDisable");
                            Call(mb, "OnDestroy");
                        }
                }
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                else roots.Remove(go.transform);
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) Forget(c);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
                coroutines.RemoveAll(co => ReferenceEquals(co.owner, mb));
            }
            else engineComponents.Remove(c);
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroyQueue.Where(p => p.Value <= Time.time).ToList();
                if (due.Count == 0) return;
                foreach (var p in due) destroyQueue.Remove(p);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(co => ReferenceEquals(co.owner, owner)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { Finish(co); return; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(co); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            // A coroutine that waits for this one goes on at once, as in the engine.
            foreach (var waiting in coroutines.Where(w => w.waitingFor == co).ToList()) Advance(waiting);
        }

        enum Phase { Fixed, Update, EndOfFrame }

        static void RunCoroutines(Phase phase)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                var y = co.waitingFor;
                bool ready;
                if (y is WaitForFixedUpdate) ready = phase == Phase.Fixed;
                else if (y is WaitForEndOfFrame) ready = phase == Phase.EndOfFrame;
                else if (phase != Phase.Update || co.yieldFrame >= Time.frameCount) ready = false;
                else if (y is WaitForSeconds) ready = Time.time >= co.resumeAt;
                else if (y is Coroutine other) ready = other.done;
                else ready = true;
                if (ready) Advance(co);
            }
        }

        // ---------------------------------------------------------------- scenes

        internal static void LoadScene(int index)
        {
            pendingLoad = -1;
            foreach (var r in roots.ToList())
                if (!r.gameObject.keptOnLoad) DestroyNow(r.gameObject);
            activeScene = index;
            Time.levelLoadTime = Time.timeValue;
            loading = true;
            try { scenes[index](); }
            finally { loading = false; }
            foreach (var r in roots.ToList())
                if (r.gameObject.Alive) WakeNew(r.gameObject);
            destroyQueue.RemoveAll(p => p.Key.destroyed);
            var now = destroyQueue.Where(p => p.Value == float.MinValue).ToList();
            foreach (var p in now) { destroyQueue.Remove(p); DestroyNow(p.Key); }
        }

        // ---------------------------------------------------------------- input from the host

        /// <summary>A tap on a button or a moved slider, handled in the next frame as the event system does.</summary>
        internal static void Click(Action action) => clicks.Add(action);

        /// <summary>An answer from a service that comes back in the next frame, as over a network.</summary>
        internal static void Later(Action answer) => answers.Add(answer);

        // ---------------------------------------------------------------- the frame

        internal static void Step()
        {
            if (quit) return;
            Time.BeginFrame();
            foreach (var answer in answers.ToList())
            {
                answers.Remove(answer);
                try { answer(); } catch (Exception e) { LogException(e); }
            }
            RunStarts();
            RunFixed();
            foreach (var click in clicks.ToList())
            {
                try { click(); } catch (Exception e) { LogException(e); }
            }
            clicks.Clear();
            RunStarts();
            foreach (var mb in behaviours.ToList())
                if (mb.Alive && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "Update");
            foreach (var c in engineComponents.ToList())
                if (c.Alive && c.gameObject.activeInHierarchy)
                {
                    if (c is Animator a) a.Tick();
                    else if (c is AudioSource s) s.Tick();
                }
            // No LateUpdate is sent in this stub. Unity calls LateUpdate on every enabled
            // behaviour after Update and the coroutines that yield null.
            RunCoroutines(Phase.Update);
            // OnGUI is called once per frame here, with no event argument. Unity calls it at least
            // twice per frame, once for layout and once for repaint, and again for each input
            // event.
            foreach (var mb in behaviours.ToList())
                if (mb.Alive && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnGUI");
            RunCoroutines(Phase.EndOfFrame);
            RunDestroys();
            if (pendingLoad >= 0) LoadScene(pendingLoad);
            Input.EndFrame();
        }

        static void RunStarts()
        {
            while (true)
            {
                var ready = pendingStart.Where(mb => mb.Alive && mb.enabled && mb.gameObject.activeInHierarchy).ToList();
                if (ready.Count == 0) return;
                foreach (var mb in ready)
                {
                    pendingStart.Remove(mb);
                    if (!mb.Alive || mb.started) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        static void RunFixed()
        {
            if (Time.timeScale <= 0f) return;
            fixedAccumulator += Time.deltaTime;
            // At most 8 fixed steps run in one frame here, and any time left over waits in the
            // accumulator for later frames. Unity instead limits catch-up by its maximum allowed
            // frame time, not by a count of steps.
            for (int steps = 0; fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && steps < 8; steps++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Time.fixedTimeValue += Time.fixedDeltaTime;
                try
                {
                    foreach (var mb in behaviours.ToList())
                        if (mb.Alive && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "FixedUpdate");
                    Physics2D.Step(Time.fixedDeltaTime);
                    RunCoroutines(Phase.Fixed);
                }
                finally { Time.inFixedStep = false; }
            }
        }

        internal static IEnumerable<T> Active<T>() where T : Component =>
            engineComponents.OfType<T>().Where(c => c.Alive && c.gameObject.activeInHierarchy).ToList();

        internal static void Contact(Collider2D a, Collider2D b, bool overlapping)
        {
            long key = ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);
            bool known = contacts.ContainsKey(key);
            if (overlapping == known) return;
            bool trigger = a.isTrigger || b.isTrigger;
            // Only Enter and Exit changes are reported here. Unity also sends OnTriggerStay2D and
            // OnCollisionStay2D in every physics step while the contact lasts.
            if (overlapping)
            {
                contacts[key] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                if (trigger)
                {
                    SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                    SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D(b));
                    SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D(a));
                }
            }
            else
            {
                contacts.Remove(key);
                // When colliders that are not triggers separate, this stub only drops the contact
                // and sends nothing. Unity sends OnCollisionExit2D in that case.
                if (trigger)
                {
                    SendToObject(a.gameObject, "OnTriggerExit2D", b);
                    SendToObject(b.gameObject, "OnTriggerExit2D", a);
                }
            }
        }

        internal static IEnumerable<KeyValuePair<Collider2D, Collider2D>> Contacts => contacts.Values.ToList();
    }
}
