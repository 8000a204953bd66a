// Stands in for the Unity engine: time, input, the application, the log, physics queries,
// scene loading and the plain components, each remembering what it was told.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float unscaledDeltaTime { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Time.time is internal here, while in Unity it is public.
        /// </summary>
        internal static float time { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void Restart()
        {
            timeScale = 1f;
            time = timeSinceLevelLoad = 0;
        }
    }

    public static class Input
    {
        static readonly HashSet<string> pressed = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;

        // The host's keyboard: a press or an axis holds for the next frame only.
        public static void PressButton(string buttonName) => pressed.Add(buttonName);

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void EndFrame()
        {
            pressed.Clear();
            axes.Clear();
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        // Written apart from the screen, to standard error.
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        // The radius grows with the transform's scale.
        internal float WorldRadius
        {
            get
            {
                var s = transform.localScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public static class Physics
    {
        // Hits the first collider that the ray enters within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            // Only sphere colliders are tested here, with no layer mask, unlike Unity's Raycast,
            // which tests every collider shape.
            foreach (var collider in Object.FindObjectsOfType<SphereCollider>())
            {
                var fromCentre = ray.origin - collider.transform.position;
                float b = Vector3.Dot(fromCentre, ray.direction);
                float c = Vector3.Dot(fromCentre, fromCentre) - collider.WorldRadius * collider.WorldRadius;
                if (c <= 0 || b * b - c < 0) continue;
                float distance = -b - (float)Math.Sqrt(b * b - c);
                if (distance < 0 || distance > maxDistance || distance >= nearest) continue;
                nearest = distance;
                hitInfo.collider = collider;
            }
            return hitInfo.collider != null;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class Canvas : Component { }

    public class Animator : Component
    {
        public string playing;

        /// <summary>
        /// Only records the state's name and animates nothing, unlike Unity's Animator, which plays
        /// the state.
        /// </summary>
        public void Play(string stateName) => playing = stateName;
    }

    public class AudioSource : Component
    {
        public bool isPlaying;

        /// <summary>
        /// isPlaying turns true and stays true here; in Unity it goes back to false when the clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Light : Component
    {
        public Color color = Color.white;
    }

    public class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) => colors[name] = value;

        public Color GetColor(string name) => colors[name];
    }

    public class Renderer : Component
    {
        Material own;

        public Material material => own ??= new Material();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the end of the frame the scene's objects, but for those kept, give way to the named scene's.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Host.sceneToLoad = sceneName;
            return Host.loading = new AsyncOperation();
        }
    }
}
