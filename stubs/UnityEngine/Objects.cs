// Stands in for the Unity engine: game objects, their components and the engine's frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class GameObject {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public string name { get; set; }
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public bool active {
            get { return activeSelf; }
            set { SetActive(value); }
        }

        public void SetActive(bool value) {
            // Only the flag changes here; Unity also calls OnDisable or OnEnable on the object's
            // behaviours.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            // Unity calls Awake on a newly added behaviour at once; this stub sends no message
            // when a component is added.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public Component GetComponent(Type type) {
            return gameObject.components.Find(type.IsInstanceOfType);
        }

        /// <summary>
        /// Components of inactive children are included here, unlike Unity's
        /// GetComponentsInChildren(Type), which skips them.
        /// </summary>
        public Component[] GetComponentsInChildren(Type type) {
            var found = new List<Component>();
            Collect(transform, type, found);
            return found.ToArray();
        }

        private static void Collect(Transform transform, Type type, List<Component> found) {
            found.AddRange(transform.gameObject.components.FindAll(type.IsInstanceOfType));
            foreach (Transform child in transform.children)
                Collect(child, type, found);
        }
    }

    public class Behaviour : Component {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour {
        private readonly List<Coroutine> coroutines = new List<Coroutine>();
        private bool started;

        public static void print(object message) {
            Console.WriteLine(message);
        }

        // Runs the routine up to its first yield at once; the frames resume it after that.
        public Coroutine StartCoroutine(IEnumerator routine) {
            var coroutine = new Coroutine { owner = this, routine = routine };
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines() {
            coroutines.Clear();
        }

        private void Resume(Coroutine coroutine) {
            if (coroutine.routine.MoveNext())
                coroutine.wait = coroutine.routine.Current is WaitForSeconds delay ? delay.seconds : 0F;
            else
                coroutines.Remove(coroutine);
        }

        // Not in Unity: the engine's frame, which the host plays for the objects of its scene.
        // Each behaviour of an active object that is enabled gets Start once, then Update; after all
        // Updates the coroutines running before the frame and not stopped since resume. Deactivating an
        // object stops them.
        public static void PlayFrame(float deltaTime, params GameObject[] scene) {
            Time.deltaTime = deltaTime;
            var behaviours = scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            var waiting = behaviours.SelectMany(b => b.coroutines).ToList();
            foreach (MonoBehaviour behaviour in behaviours) {
                // Only the object's own flag is checked. In Unity a behaviour under an inactive
                // parent gets no Update either, which this check does not cover.
                if (!behaviour.gameObject.activeSelf || !behaviour.enabled)
                    continue;
                if (!behaviour.started) {
                    behaviour.started = true;
                    // A Start that returns IEnumerator cannot bind to Action, so it never runs
                    // here; Unity runs such a Start as a coroutine.
                    behaviour.Call("Start");
                }
                behaviour.Call("Update");
            }
            foreach (Coroutine coroutine in waiting.Where(c => c.owner.coroutines.Contains(c))) {
                if (!coroutine.owner.gameObject.activeSelf)
                    coroutine.owner.coroutines.Remove(coroutine);
                else if ((coroutine.wait -= deltaTime) <= 0F)
                    coroutine.owner.Resume(coroutine);
            }
        }

        // Unity finds its messages by name.
        private void Call(string message) {
            var method = (Action)Delegate.CreateDelegate(typeof(Action), this, message, false, false);
            method?.Invoke();
        }
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Quaternion rotationValue = Quaternion.identity;

        /// <summary>
        /// The position is stored apart from the parent, so moving a parent leaves its children
        /// where they are, unlike Unity's world position.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1F, 1F, 1F);

        public Transform parent {
            get { return parentTransform; }
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Quaternion rotation {
            get { return rotationValue; }
            set {
                float length = (float)Math.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
                rotationValue = new Quaternion { x = value.x / length, y = value.y / length, z = value.z / length, w = value.w / length };
            }
        }

        // Degrees about z, then x, then y, each read back in 0..360.
        public Vector3 eulerAngles {
            get {
                Quaternion q = rotationValue;
                double x = Math.Asin(Math.Clamp(2 * (q.w * q.x - q.y * q.z), -1F, 1F));
                double y = Math.Atan2(2 * (q.x * q.z + q.w * q.y), 1 - 2 * (q.x * q.x + q.y * q.y));
                double z = Math.Atan2(2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z));
                return new Vector3(Degrees(x), Degrees(y), Degrees(z));
            }
            set {
                double cx = Math.Cos(value.x * Math.PI / 360), sx = Math.Sin(value.x * Math.PI / 360);
                double cy = Math.Cos(value.y * Math.PI / 360), sy = Math.Sin(value.y * Math.PI / 360);
                double cz = Math.Cos(value.z * Math.PI / 360), sz = Math.Sin(value.z * Math.PI / 360);
                rotation = new Quaternion {
                    x = (float)(cy * sx * cz + sy * cx * sz),
                    y = (float)(sy * cx * cz - cy * sx * sz),
                    z = (float)(cy * cx * sz - sy * sx * cz),
                    w = (float)(cy * cx * cz + sy * sx * sz)
                };
            }
        }

        public Vector3 up {
            get {
                Quaternion q = rotationValue;
                return new Vector3(2 * (q.x * q.y - q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z), 2 * (q.y * q.z + q.w * q.x));
            }
        }

        private static float Degrees(double radians) {
            return (float)((radians * 180 / Math.PI % 360 + 360) % 360);
        }
    }

    public class Animation : Behaviour {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        private string playing;

        public AnimationState this[string name] {
            get {
                // A name with no clip gets a new state with speed 1 here, unlike Unity, which
                // gives null.
                states.TryAdd(name, new AnimationState());
                return states[name];
            }
        }

        // Unity blends over a moment; here the clip plays at once and the others stop.
        public void CrossFade(string animation) {
            playing = animation;
        }

        public void Stop() {
            playing = null;
        }

        public bool IsPlaying(string name) {
            return playing == name;
        }
    }

    public class AnimationState {
        public float speed { get; set; } = 1F;
    }

    public class CharacterController : Component {
        // Unity works it out from the moves; here the host sets it.
        public Vector3 velocity { get; set; }
    }

    public class GUITexture : Behaviour {
        public Color color { get; set; } = new Color(0.5F, 0.5F, 0.5F, 0.5F);
        public Rect pixelInset { get; set; }
    }
}
