// A plain stand-in for the Unity engine: the host-side part that loads scenes and runs frames in
// Unity's order (Start, triggers, Update, coroutines, end-of-frame destroys), fed by the host's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeAt;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> coroutines = new List<Routine>();
        internal static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();
        static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();
        internal static double time;

        /// <summary>This frame's touch and key, read by Input; cleared after the frame.</summary>
        public static Touch? touch;
        public static KeyCode? keyDown;
        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested;

        public static void RegisterScene(int buildIndex, Action build)
        {
            sceneBuilders[buildIndex] = build;
        }

        /// <summary>
        /// Destroys the current scene, builds the new one and calls Awake and OnEnable on each active
        /// component, object by object in creation order, as Unity does after reading a scene file.
        /// </summary>
        internal static void LoadScene(int buildIndex)
        {
            if (!sceneBuilders.TryGetValue(buildIndex, out Action build))
            {
                Console.Error.WriteLine("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings");
                return;
            }

            foreach (GameObject gameObject in objects.ToArray())
                DestroyNow(gameObject);
            overlaps.Clear();
            pendingDestroys.Clear();

            // The new scene is built and woken at once, inside this call, unlike Unity, where
            // LoadScene finishes the load on the next frame.
            build();
            foreach (GameObject gameObject in objects.ToArray())
                if (gameObject.activeInHierarchy)
                    Wake(gameObject, false);
        }

        static void Wake(GameObject gameObject, bool again)
        {
            foreach (MonoBehaviour behaviour in Behaviours(gameObject))
            {
                if (behaviour.awoken && !again)
                    continue;
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
                if (behaviour.enabled)
                    Send(behaviour, "OnEnable");
            }
        }

        internal static void Enable(GameObject gameObject)
        {
            Wake(gameObject, true);
            foreach (Transform child in gameObject.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    Enable(child.gameObject);
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            GameObject[] scene = objects.ToArray();

            foreach (MonoBehaviour behaviour in Running(scene))
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }

            SendTriggers(scene);

            foreach (MonoBehaviour behaviour in Running(scene))
                if (behaviour.started)
                    Send(behaviour, "Update");

            foreach (Routine routine in coroutines.ToArray())
                if (routine.resumeAt <= time && coroutines.Contains(routine))
                    Advance(routine);

            foreach (var pending in pendingDestroys.ToArray())
                if (pending.due <= time)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.obj);
                }

            touch = null;
            keyDown = null;
        }

        static MonoBehaviour[] Behaviours(GameObject gameObject) => gameObject.components.OfType<MonoBehaviour>().ToArray();

        /// <summary>Enabled colliders of objects active in the hierarchy.</summary>
        internal static IEnumerable<Collider2D> Colliders(IEnumerable<GameObject> scene) =>
            scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled);

        /// <summary>Enabled behaviours of objects active in the hierarchy, checked as each is reached.</summary>
        static IEnumerable<MonoBehaviour> Running(GameObject[] scene)
        {
            foreach (GameObject gameObject in scene)
                foreach (MonoBehaviour behaviour in Behaviours(gameObject))
                    if (behaviour != null && behaviour.enabled && gameObject.activeInHierarchy)
                        yield return behaviour;
        }

        /// <summary>
        /// Every overlapping pair of enabled colliders, one a trigger, gets OnTriggerEnter2D on the
        /// first frame of the overlap and OnTriggerStay2D on later ones, on both objects.
        /// </summary>
        static void SendTriggers(GameObject[] scene)
        {
            Collider2D[] colliders = Colliders(scene).ToArray();
            var current = new HashSet<(Collider2D, Collider2D)>();

            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // No Rigidbody2D is looked for here, unlike Unity, where a trigger message
                    // needs one on at least one object of the pair.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b))
                        current.Add((a, b));
                }

            foreach ((Collider2D a, Collider2D b) in current)
            {
                string message = overlaps.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                foreach (MonoBehaviour behaviour in Behaviours(a.gameObject))
                    Send(behaviour, message, b);
                foreach (MonoBehaviour behaviour in Behaviours(b.gameObject))
                    Send(behaviour, message, a);
            }
            // A pair that no longer overlaps is simply dropped, with no OnTriggerExit2D, unlike
            // Unity, which sends that message when an overlap ends.
            overlaps = current;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            coroutines.Add(routine);
            Advance(routine);
        }

        /// <summary>
        /// Runs to the next yield: WaitForSeconds resumes after that much game time, anything else on
        /// the next frame.
        /// </summary>
        static void Advance(Routine routine)
        {
            bool running = false;
            try
            {
                running = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }

            if (!running)
                coroutines.Remove(routine);
            else
                routine.resumeAt = routine.body.Current is WaitForSeconds wait ? time + wait.seconds : time;
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                gameObject.transform.SetParentKeepingLocal(null);
                objects.Remove(gameObject);
                foreach (Component component in gameObject.components)
                    component.destroyed = true;
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
            coroutines.RemoveAll(routine => routine.owner.destroyed);
        }

        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, copies);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;

            // Field values that are not engine objects, such as arrays or lists, are assigned as
            // they are, so original and copy share them, unlike Unity's Instantiate, which gives
            // the copy its own.
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                        {
                            object value = field.GetValue(pair.Key);
                            if (value is Object reference && copies.TryGetValue(reference, out Object inCopy))
                                value = inCopy;
                            field.SetValue(pair.Value, value);
                        }

            if (copy.activeSelf)
                Enable(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            copies[original] = copy;
            copies[original.transform] = copy.transform;

            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                var added = (Component)Activator.CreateInstance(component.GetType());
                copy.Add(added);
                copies[component] = added;
            }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, copies).transform.SetParentKeepingLocal(copy.transform);
            return copy;
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Calls the script's method of that name, private ones too, if it declares one. An exception
        /// is printed and the frame goes on, as in Unity.
        /// </summary>
        static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            if (!messages.TryGetValue((behaviour.GetType(), message), out MethodInfo method))
                messages[(behaviour.GetType(), message)] = method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || behaviour.destroyed)
                return;
            try
            {
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }
    }
}
