// Stand-in for the Unity engine (the host): the frame loop and the object model's bookkeeping.
// Awake/OnEnable when a component comes alive, a UnityScript class's Main() after Awake, Start before the first
// Update, then each frame FixedUpdate, the physics step's triggers (CharacterController) and joints (SpringJoint),
// Update, coroutines, Invoke, LateUpdate, OnGUI, end-of-frame coroutines, destruction and level loads. Time advances by a fixed step, so runs repeat.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly HashSet<GameObject> s_Kept = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        private static object s_PendingLevel;
        private static bool s_PendingAdditive;

        // Set by Application.Quit: the start stops running frames.
        public static bool QuitRequested;

        // The real time (seconds) each frame takes at least, as a running game's frames do, so that a server on this
        // machine answers within a few frames; 0 runs frames at once.
        public static float RealFrameTime;

        // The start's part in a level load: puts in the objects that the level's scene file holds (the stand-in reads
        // no scene files). A level loaded by number is named by its number.
        public static Action<string> SceneObjects;

        internal sealed class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public float At;
            public float Repeat;
        }

        // ---- the frame loop ----

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            if (Time.frameCount > 0)
            {
                // Each frame runs FixedUpdate exactly once with the same deltaTime, and fixedTime
                // equals time. Unity instead runs FixedUpdate zero or more times per frame on its
                // own fixed clock, so its fixedTime can lag time.
                Time.deltaTime = Step * Time.timeScale;
                Time.time += Time.deltaTime;
                Time.fixedTime = Time.time;
                Time.timeSinceLevelLoad += Time.deltaTime;
                // realtimeSinceStartup goes up by the fixed step whatever RealFrameTime sleeps, so
                // it always equals frameCount minus one times 0.02. In Unity it follows wall-clock
                // time.
                Time.realtimeSinceStartup += Step;
            }
            if (RealFrameTime > 0f) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(RealFrameTime));
            Time.frameCount++;
            Input.NewFrame();
            foreach (MonoBehaviour b in Live.ToArray()) if (Runs(b)) EnsureStarted(b);
            SendAll("FixedUpdate");
            CharacterController.Triggers();
            SpringJoint.Pull();
            SendAll("Update");
            StepCoroutines(false);
            RunInvokes();
            SendAll("LateUpdate");
            GUIText.DrawAll();
            foreach (Event e in Event.FrameEvents())
            {
                Event.current = e;
                SendAll("OnGUI");
            }
            Event.EndFrameClicks();
            ClickObjects();
            Host.EndFrameRecord();
            StepCoroutines(true);
            RunDestroys();
            RunLevelLoad();
        }

        private static bool Runs(Behaviour b) { return !b.m_Destroyed && b.m_Enabled && b.m_GameObject.activeInHierarchy; }

        private static void EnsureStarted(MonoBehaviour b)
        {
            if (b.m_Started) return;
            b.m_Started = true;
            Call(b, "Start", null);
        }

        // A script switched on while the others get the message gets it from the next pass on, as the engine's.
        private static void SendAll(string message)
        {
            foreach (MonoBehaviour b in Live.FindAll(Runs))
            {
                if (!Runs(b) || Methods(b.GetType(), message).Length == 0) continue;
                EnsureStarted(b);
                if (message == "OnGUI") GUI.BeginOnGUI();
                if (Runs(b)) Call(b, message, null);
            }
        }

        // Sends OnApplicationQuit to every live script, as the engine does when the player quits.
        public static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour b in Live.ToArray()) if (!b.m_Destroyed) Call(b, "OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        // Forgets the whole scene, the time and the random sequence (for tests and new runs).
        public static void Reset()
        {
            foreach (GameObject go in Objects.ToArray()) if (go.transform.m_Parent == null) DestroyNow(go);
            Objects.Clear(); Live.Clear(); Coroutines.Clear(); Invokes.Clear(); s_PendingDestroy.Clear(); s_Kept.Clear();
            s_PendingLevel = null;
            QuitRequested = false;
            RealFrameTime = 0f;
            SceneObjects = null;
            Time.time = 0f; Time.frameCount = 0; Time.fixedTime = 0f; Time.timeSinceLevelLoad = 0f; Time.realtimeSinceStartup = 0f;
            Time.deltaTime = Step; Time.timeScale = 1f;
            Random.seed = 0;
            Input.Reset();
            GUIUtility.hotControl = 0;
            GUI.ResetFocus();
            Host.TypedTexts.Clear(); Host.PendingClicks.Clear(); Host.RightClicks.Clear(); Host.PressedKeys.Clear(); Host.FrameTexts.Clear(); Host.LastFrameTexts.Clear(); Host.MouseMotion = Vector2.zero;
            Host.PointerFrom = Host.PointerTo = Host.PointerModifier = null;
            Application.ResetLevel();
            PlayerPrefs.Forget();
            AssetFiles.Reset();
        }

        // ---- messages ----

        private static MethodInfo[] Methods(Type type, string name)
        {
            (Type, string) key = (type, name);
            MethodInfo[] found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
            found = list.ToArray();
            s_Methods[key] = found;
            return found;
        }

        private static MethodInfo Pick(MethodInfo[] methods, object value)
        {
            MethodInfo none = null, one = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (none == null) none = m; }
                else if (one == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) one = m;
            }
            return value != null ? (one ?? none) : (none ?? one);
        }

        // Calls a method of that name (public or not) on the component; true when one was found.
        internal static bool Invoke(Component target, string name, object value, bool raw, out object result)
        {
            result = null;
            MethodInfo m = Pick(Methods(target.GetType(), name), value);
            if (m == null) return false;
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return true; }
            if (!raw && result is IEnumerator && target is MonoBehaviour)
                StartCoroutine((MonoBehaviour)target, (IEnumerator)result, null);
            return true;
        }

        internal static object CallMethod(Component target, string name, object value, bool raw)
        {
            object result;
            Invoke(target, name, value, raw, out result);
            return result;
        }

        private static bool Call(Component target, string name, object value)
        {
            object result;
            return Invoke(target, name, value, false, out result);
        }

        // Messages reach every script of an active object, enabled or not.
        internal static bool Send(GameObject go, string name, object value)
        {
            bool any = false;
            if (!go.activeInHierarchy) return false;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed) any |= Call(c, name, value);
            return any;
        }

        // A click that no GUI control took goes to the active object of that name, as the player clicking it
        // (its collider or GUI element): OnMouseDown, OnMouseUp, OnMouseUpAsButton.
        private static void ClickObjects()
        {
            foreach (string label in Host.PendingClicks.ToArray())
            {
                GameObject go = Objects.Find(o => !o.m_Destroyed && o.activeInHierarchy && o.name == label);
                if (go == null) continue;
                Host.PendingClicks.Remove(label);
                Send(go, "OnMouseDown", null);
                Send(go, "OnMouseUp", null);
                Send(go, "OnMouseUpAsButton", null);
            }
        }

        // ---- components coming alive and going ----

        internal static void Register(GameObject go) { Objects.Add(go); }

        // A component type by its name or full name, from the game assembly first.
        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Type found;
            if (s_Types.TryGetValue(name, out found)) return found;
            try { Assembly.Load(new AssemblyName("Assembly-CSharp")); } catch (Exception) { }
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
            Array.Sort(all, (a, b) => (a.GetName().Name == "Assembly-CSharp" ? 0 : 1) - (b.GetName().Name == "Assembly-CSharp" ? 0 : 1));
            foreach (Assembly a in all)
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                // A UnityScript script is named after its file, which may hold '-' or ' ' ("Menu-discload"): its
                // C# class has '_' there.
                string script = name.Replace('-', '_').Replace(' ', '_');
                foreach (Type t in types)
                    if ((t.Name == name || t.FullName == name || t.Name == script) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
                if (found != null) break;
            }
            s_Types[name] = found;
            return found;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + (type != null ? type.Name : "(null)"));
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (go.activeInHierarchy) Awaken(c);
            return c;
        }

        private static void Awaken(Component c)
        {
            if (c.m_Awoken) return;
            c.m_Awoken = true;
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) { if (c is Behaviour) c.m_EnableSent = ((Behaviour)c).m_Enabled; return; }
            Live.Add(b);
            Call(b, "Awake", null);
            if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled && !b.m_EnableSent) { b.m_EnableSent = true; Call(b, "OnEnable", null); }
            if (!b.m_Destroyed && b.GetType().GetMethod("Main", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null) != null)
                Call(b, "Main", null);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go, true);
        }

        private static void Activate(GameObject go)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !go.activeInHierarchy) continue;
                if (!c.m_Awoken) Awaken(c);
                else if (c is Behaviour && ((Behaviour)c).m_Enabled && !c.m_EnableSent)
                {
                    c.m_EnableSent = true;
                    if (c is MonoBehaviour) Call(c, "OnEnable", null);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) Activate(child.m_GameObject);
        }

        // The object whose own flag was just cleared (self) still has its components to disable.
        private static void Deactivate(GameObject go, bool self = false)
        {
            if (!go.m_ActiveSelf && !self) return;
            foreach (Component c in go.m_Components.ToArray()) Disable(c);
            foreach (Transform child in go.transform.m_Children.ToArray()) Deactivate(child.m_GameObject);
        }

        private static void Disable(Component c)
        {
            if (c.m_EnableSent)
            {
                c.m_EnableSent = false;
                if (c is MonoBehaviour) Call(c, "OnDisable", null);
            }
            if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.m_Awoken || b.m_Destroyed || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled && !b.m_EnableSent)
            {
                b.m_EnableSent = true;
                if (b is MonoBehaviour) Call(b, "OnEnable", null);
            }
            else if (!b.m_Enabled && b.m_EnableSent)
            {
                b.m_EnableSent = false;
                if (b is MonoBehaviour) Call(b, "OnDisable", null);
            }
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> p in s_PendingDestroy.ToArray())
            {
                if (p.Value > Time.time + 0.0001f) continue;
                s_PendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                SendDestroy(go);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                return;
            }
            Component c = obj as Component;
            if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            if (c != null)
            {
                Disable(c);
                if (c.m_Awoken && c is MonoBehaviour) Call(c, "OnDestroy", null);
                Forget(c);
                if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c.m_Awoken && c is MonoBehaviour && !c.m_Destroyed) Call(c, "OnDestroy", null);
            foreach (Transform child in go.transform.m_Children.ToArray()) SendDestroy(child.m_GameObject);
            foreach (Component c in go.m_Components) Forget(c);
            Objects.Remove(go);
            s_Kept.Remove(go);
            go.m_Destroyed = true;
        }

        private static void Forget(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                Live.Remove(b);
                StopCoroutines(b, x => true);
                Invokes.RemoveAll(i => (object)i.Target == b);
            }
            c.m_Destroyed = true;
        }

        internal static void Keep(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).m_GameObject : null);
            if (go != null) s_Kept.Add(go);
        }

        // ---- levels ----

        internal static void LoadLevel(object level, bool additive)
        {
            s_PendingLevel = level;
            s_PendingAdditive = additive;
        }

        private static void RunLevelLoad()
        {
            if (s_PendingLevel == null) return;
            object level = s_PendingLevel;
            bool additive = s_PendingAdditive;
            s_PendingLevel = null;
            if (!additive)
                foreach (GameObject go in Objects.ToArray())
                    if (!go.m_Destroyed && go.transform.m_Parent == null && !HoldsKept(go)) DestroyNow(go);
            int index = Application.Loaded(level, additive);
            Debug.Log((additive ? "Level added: " : "Level loaded: ") + (level is string ? level + " (" + index + ")" : "" + index));
            if (SceneObjects != null) SceneObjects(level as string ?? "" + index);
            if (additive) return;
            Time.timeSinceLevelLoad = 0f;
            foreach (MonoBehaviour b in Live.ToArray()) if (!b.m_Destroyed) Call(b, "OnLevelWasLoaded", index);
        }

        private static bool HoldsKept(GameObject go)
        {
            if (s_Kept.Contains(go)) return true;
            foreach (Transform c in go.transform.m_Children) if (HoldsKept(c.m_GameObject)) return true;
            return false;
        }

        // ---- finding ----

        internal static Object[] FindObjects(Type type, bool includeInactive)
        {
            List<Object> list = new List<Object>();
            bool wantsObjects = type.IsAssignableFrom(typeof(GameObject));
            foreach (GameObject go in Objects)
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (wantsObjects) list.Add(go);
                foreach (Component c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return Typed<Object>(type, list);
        }

        // An array whose element type is the asked type, as the engine gives (callers cast it to that type's array).
        internal static T[] Typed<T>(Type type, IList list) where T : class
        {
            T[] array = type != null && typeof(T).IsAssignableFrom(type) && !type.IsInterface
                ? (T[])Array.CreateInstance(type, list.Count) : new T[list.Count];
            list.CopyTo(array, 0);
            return array;
        }

        // ---- cloning ----

        private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The thing you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
            if (source == null)
            {
                Object copy = (Object)s_MemberwiseClone.Invoke(original, null);
                copy.NewId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = position ?? source.transform.position;
            clone.transform.localRotation = rotation ?? source.transform.rotation;
            foreach (KeyValuePair<Object, Object> p in map)
                if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
            if (clone.activeInHierarchy) Activate(clone);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, true);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.isStatic = source.isStatic;
            Transform st = source.transform, ct = copy.transform;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            map[source] = copy;
            map[st] = ct;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = copy;
                copy.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cc = CopyTree(child.m_GameObject, map);
                cc.transform.m_Parent = ct;
                ct.m_Children.Add(cc.transform);
            }
            return copy;
        }

        // Copies a component's public and private instance fields (shallow), pointing references inside the
        // copied hierarchy at their copies, as the engine does.
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            // Every instance field of the component's own types is copied, private and
            // non-serialized ones included, and List and Dictionary values get copies of their
            // own. Unity's Instantiate copies only serialized state, so there a non-serialized
            // field of the clone keeps the value its field initializer gives.
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) { ((MonoBehaviour)to).useGUILayout = ((MonoBehaviour)from).useGUILayout; continue; }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    Object o = v as Object;
                    Object mapped;
                    if ((object)o != null && map.TryGetValue(o, out mapped)) v = mapped;
                    else if (v is Object[] && ((Array)v).Rank == 1)
                    {
                        Object[] arr = (Object[])((Array)v).Clone();
                        for (int i = 0; i < arr.Length; i++) if ((object)arr[i] != null && map.TryGetValue(arr[i], out mapped)) arr[i] = mapped;
                        v = arr;
                    }
                    else if (v != null) v = CopyCollection(v);
                    f.SetValue(to, v);
                }
            }
        }

        // Arrays, lists and tables get a copy of their own, so that clones of one prefab don't share them.
        private static object CopyCollection(object v)
        {
            if (v is Array) return ((Array)v).Clone();
            if (v is ArrayList) return new ArrayList((ArrayList)v);
            if (v is Hashtable) return new Hashtable((Hashtable)v);
            Type t = v.GetType();
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
                return Activator.CreateInstance(t, v);
            return v;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            Coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { Finish(c); return; }
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (!moved) { c.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { c.m_Stack.Push((IEnumerator)y); continue; }
                c.m_Wait = y;
                c.m_Frame = Time.frameCount;
                if (y is WaitForSeconds) c.m_ResumeAt = Time.time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.m_Done = true;
            Coroutines.Remove(c);
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || c.m_Frame == Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time + 0.0001f >= c.m_ResumeAt;
            if (w is Coroutine) return ((Coroutine)w).m_Done;
            // Any other yielded value, null included, resumes the coroutine on the next frame
            // after Update. In Unity a WaitForFixedUpdate resumes after the next FixedUpdate
            // instead.
            return true;
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in Coroutines.ToArray())
                if (c.m_Owner == (object)owner && which(c)) Finish(c);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            Invokes.Add(new InvokeEntry { Target = target, Method = method, At = Time.time + time, Repeat = repeat });
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in Invokes.ToArray())
            {
                if (e.At > Time.time + 0.0001f || !Invokes.Contains(e)) continue;
                if (e.Target.m_Destroyed) { Invokes.Remove(e); continue; }
                if (e.Repeat > 0f) e.At += e.Repeat; else Invokes.Remove(e);
                if (!Call(e.Target, e.Method, null))
                    Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called.");
            }
        }
    }
}
