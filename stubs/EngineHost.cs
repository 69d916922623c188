// Stand-in for the engine's player loop, and the host's side of it: the program that runs the
// scripts calls Step to run frames, plays contacts and input, registers assets and lays out levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static float fixedAccumulator;
        static int frame;
        static int? pendingLevel;
        static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();

        class Invocation { public MonoBehaviour owner; public string method; public float due; public int frame; }

        /// <summary>Unscaled seconds that one frame lasts.</summary>
        public static float frameTime = 0.02f;

        /// <summary>Called after a level load took effect, to lay out the new level.</summary>
        public static Action<int> levelLoader;

        public static bool quitRequested { get; internal set; }

        /// <summary>Clears the scene, the assets, time, input and the in-memory PlayerPrefs.</summary>
        public static void Reset(string playerPrefsPath)
        {
            foreach (GameObject go in sceneObjects.ToArray()) DestroyNow(go);
            sceneObjects.Clear();
            destroyQueue.Clear();
            invocations.Clear();
            pendingLevel = null;
            pendingOperations.Clear();
            Resources.assets.Clear();
            levelLoader = null;
            quitRequested = false;
            frame = 0;
            fixedAccumulator = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.time = 0;
            Time.timeSinceLevelLoad = 0;
            Time.deltaTime = frameTime;
            Application.loadedLevel = 0;
            Input.Clear();
            GUI.Clear();
            Physics2D.ignored.Clear();
            Random.InitState(1);
            PlayerPrefs.Open(playerPrefsPath);
        }

        // ---------------------------------------------------------------- assets

        /// <summary>A prefab asset: its scripts never wake; Instantiate makes live copies of it.</summary>
        public static GameObject NewPrefab(string path)
        {
            var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            MarkAsset(prefab);
            Resources.assets[path] = prefab;
            return prefab;
        }

        public static void RegisterAsset(string path, Object asset) { Resources.assets[path] = asset; }

        internal static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            sceneObjects.Remove(go);
            foreach (Transform child in go.transform.children) MarkAsset(child.gameObject);
        }

        internal static void Register(GameObject go) { sceneObjects.Add(go); }

        internal static void MarkPersistent(Object target)
        {
            var go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root().gameObject.persistent = true;
        }

        static Transform root(this Transform t) { while (t.parent != null) t = t.parent; return t; }

        internal static IEnumerable<Component> SceneComponents()
        {
            return sceneObjects.ToArray().Where(go => !go.destroyed).SelectMany(go => go.components.ToArray()).Where(c => !c.destroyed);
        }

        internal static IEnumerable<Object> AllObjects()
        {
            IEnumerable<Object> assets = Resources.assets.Values.SelectMany(a => a is GameObject ? ((GameObject)a).GetComponentsInChildren<Component>(true) : new[] { a });
            return SceneComponents().Cast<Object>().Concat(assets);
        }

        // ---------------------------------------------------------------- frames

        /// <summary>Runs frames: Start, FixedUpdate and physics, Update, coroutines, Invoke, LateUpdate, OnGUI, then the end of the frame.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) StepFrame();
        }

        public static void StepSeconds(float seconds) { Step(Mathf.CeilToInt(seconds / frameTime)); }

        static void StepFrame()
        {
            frame++;
            float delta = frameTime * Time.timeScale;
            Time.time += delta;
            Time.timeSinceLevelLoad += delta;

            RunStarts();

            fixedAccumulator += delta;
            for (int steps = 0; Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime * 0.999f && steps < 8; steps++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Time.deltaTime = delta;

            Broadcast("Update");
            RunCoroutines();
            RunInvocations();
            Broadcast("LateUpdate");
            GUI.Clear();
            Broadcast("OnGUI");
            GUI.click = null;
            EndOfFrame();
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return SceneComponents().OfType<MonoBehaviour>().Where(b => b.started && Live(b));
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && !b.pendingDestroy && b.enabled && b.owner.activeInHierarchy && !b.owner.pendingDestroy; }

        static void RunStarts()
        {
            for (bool more = true; more;)
            {
                more = false;
                foreach (MonoBehaviour b in SceneComponents().OfType<MonoBehaviour>().Where(b => b.awoken && !b.started && Live(b)).ToArray())
                {
                    if (b.started || !Live(b)) continue;
                    b.started = more = true;
                    Call(b, "Start", null);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Running().ToArray())
            {
                if (Live(b)) Call(b, message, null);
            }
        }

        static void EndOfFrame()
        {
            foreach (var entry in destroyQueue.Where(e => e.Value <= Time.time).ToArray())
            {
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
            if (pendingLevel.HasValue)
            {
                int level = pendingLevel.Value;
                pendingLevel = null;
                foreach (GameObject go in sceneObjects.ToArray())
                {
                    if (go.transform.parent == null && !go.persistent) DestroyNow(go);
                }
                Application.loadedLevel = level;
                Time.timeSinceLevelLoad = 0;
                foreach (AsyncOperation operation in pendingOperations) { operation.isDone = true; operation.progress = 1f; }
                pendingOperations.Clear();
                if (levelLoader != null) levelLoader(level);
            }
            Input.EndFrame();
        }

        internal static void RequestLevel(int level, AsyncOperation operation)
        {
            pendingLevel = level;
            if (operation != null) pendingOperations.Add(operation);
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo FindMethod(Type type, string name, int argumentCount)
        {
            string key = type.FullName + ":" + name + ":" + argumentCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argumentCount);
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method with one argument or none; an exception is logged, as the engine does.</summary>
        internal static void Call(Object target, string name, object argument)
        {
            MethodInfo method = FindMethod(target.GetType(), name, 1);
            object[] arguments = { argument };
            if (method == null || argument == null && FindMethod(target.GetType(), name, 0) != null)
            {
                method = FindMethod(target.GetType(), name, 0);
                arguments = new object[0];
            }
            Invoke(target, method, arguments);
        }

        static void Invoke(Object target, MethodInfo method, object[] arguments)
        {
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, arguments);
                var routine = result as IEnumerator;
                if (routine != null && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Host side: delivers a camera image to OnRenderImage of the camera's scripts.</summary>
        public static void RenderImage(Camera camera, RenderTexture source, RenderTexture destination)
        {
            foreach (MonoBehaviour b in camera.GetComponents<MonoBehaviour>().Where(Live))
                Invoke(b, FindMethod(b.GetType(), "OnRenderImage", 2), new object[] { source, destination });
        }

        // ---------------------------------------------------------------- contacts and input

        /// <summary>Two solid colliders touch: both objects get OnCollisionEnter2D.</summary>
        public static void Collide(Collider2D a, Collider2D b)
        {
            a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b));
            b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a));
        }

        /// <summary>A collider enters (or leaves) a trigger: both objects get the message.</summary>
        public static void Trigger(Collider2D trigger, Collider2D other, bool enter = true)
        {
            string message = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
            trigger.gameObject.SendMessage(message, other);
            other.gameObject.SendMessage(message, trigger);
        }

        public static void Trigger(Collider trigger, Collider other)
        {
            trigger.gameObject.SendMessage("OnTriggerEnter", other);
            other.gameObject.SendMessage("OnTriggerEnter", trigger);
        }

        public static void Collide(Collider a, Collider b)
        {
            a.gameObject.SendMessage("OnCollisionEnter", new Collision(b));
            b.gameObject.SendMessage("OnCollisionEnter", new Collision(a));
        }

        /// <summary>The mouse button goes down at a screen point during the next frame.</summary>
        public static void Press(Vector2 screenPoint) { Input.Set(screenPoint, true, false); }
        /// <summary>The mouse button comes up at a screen point during the next frame.</summary>
        public static void Release(Vector2 screenPoint) { Input.Set(screenPoint, false, true); }
        /// <summary>A click at a GUI point (top left origin) during the next OnGUI.</summary>
        public static void Click(Vector2 guiPoint) { GUI.click = guiPoint; }

        // ---------------------------------------------------------------- life cycle

        internal static void AwakeComponent(Component component)
        {
            var script = component as MonoBehaviour;
            if (script == null || script.awoken) return;
            script.awoken = true;
            Call(script, "Awake", null);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) if (!c.destroyed) AwakeComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true)) b.StopAllCoroutines();
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (delay <= 0) obj.pendingDestroy = true;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                sceneObjects.Remove(go);
                return;
            }
            var component = obj as Component;
            if (component != null)
            {
                if (component is Transform) return;
                DestroyComponent(component);
                component.owner.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            var script = c as MonoBehaviour;
            if (script != null)
            {
                script.StopAllCoroutines();
                invocations.RemoveAll(i => i.owner == script);
                if (script.awoken) Call(script, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static void ScheduleInvoke(MonoBehaviour owner, string method, float delay)
        {
            invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + delay, frame = frame });
        }

        static void RunInvocations()
        {
            foreach (Invocation invocation in invocations.Where(i => i.due <= Time.time && i.frame < frame).ToArray())
            {
                invocations.Remove(invocation);
                if (invocation.owner && invocation.owner.owner.activeInHierarchy)
                    Invoke(invocation.owner, FindMethod(invocation.owner.GetType(), invocation.method, 0), new object[0]);
            }
        }

        static void RunCoroutines()
        {
            foreach (MonoBehaviour b in SceneComponents().OfType<MonoBehaviour>().ToArray())
            {
                foreach (Coroutine coroutine in b.coroutines.ToArray())
                {
                    if (coroutine.done || b.destroyed || !b.owner.activeInHierarchy) continue;
                    if (coroutine.resumeFrame > frame || coroutine.waitUntil != null && !coroutine.waitUntil()) continue;
                    Advance(coroutine);
                }
            }
        }

        /// <summary>Runs a coroutine to its next yield and reads what it waits for.</summary>
        internal static void Advance(Coroutine coroutine)
        {
            coroutine.waitUntil = null;
            while (coroutine.routine.Count > 0)
            {
                IEnumerator routine = coroutine.routine.Peek();
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    coroutine.routine.Clear();
                }
                if (!more)
                {
                    if (coroutine.routine.Count > 0) coroutine.routine.Pop();
                    continue;
                }
                object current = routine.Current;
                coroutine.resumeFrame = frame + 1;
                var wait = current as WaitForSeconds;
                var inner = current as Coroutine;
                var operation = current as AsyncOperation;
                var nested = current as IEnumerator;
                if (wait != null) { float due = Time.time + wait.seconds; coroutine.waitUntil = () => Time.time >= due - 1e-5f; }
                else if (inner != null) coroutine.waitUntil = () => inner.done;
                else if (operation != null) coroutine.waitUntil = () => operation.isDone;
                else if (nested != null) { coroutine.routine.Push(nested); continue; }
                return;
            }
            coroutine.done = true;
            coroutine.owner.coroutines.Remove(coroutine);
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            var component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            Activate(clone);
            return component != null ? map[component] : clone;
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.SetActiveSilently(source.activeSelf);
            map[source] = clone;
            foreach (Component c in source.components.Where(c => !c.destroyed))
            {
                Component copy;
                if (c is Transform)
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    ((Transform)copy).CopyFrom((Transform)c);
                    clone.transform.ReplaceWith((Transform)copy);
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    clone.Attach(copy);
                }
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform.SetParentSilently(clone.transform);
            }
            return clone;
        }

        static readonly object skip = new object();

        /// <summary>Copies the fields the engine serializes: public or [SerializeField] ones, references into the copy pointed at the copies.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized) continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
                    object value = CopyValue(field.GetValue(from), map);
                    if (value != skip) field.SetValue(to, value);
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is Delegate) return value == null ? null : skip;
            var unityObject = value as Object;
            if (unityObject != null) { Object mapped; return map.TryGetValue(unityObject, out mapped) ? mapped : value; }
            Type type = value.GetType();
            if (type.IsValueType || value is string) return value;
            var array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(type))
            {
                object copy = FormatterServices.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return skip;
        }
    }
}
