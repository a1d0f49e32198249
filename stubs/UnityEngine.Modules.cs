// Stand-in for the Unity engine's physics, media, UI, navigation and scene modules: only the members
// that src/ calls, and what the example and tests need to lay out a scene. Every collider is a
// sphere. Sound and movies are devices: what is played is recorded, nothing is heard or drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => Vector3.Distance(c.transform.position, position) <= radius + c.radius).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Cast(origin, direction, maxDistance, layerMask).collider;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = Cast(origin, direction, maxDistance, layerMask);
            return hitInfo.collider;
        }

        static IEnumerable<Collider> Colliders(int layerMask) =>
            SceneLoop.Live().OfType<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);

        /// <summary>The nearest sphere on the ray within maxDistance; one the ray starts inside is not hit.</summary>
        static RaycastHit Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            var hit = new RaycastHit();
            var dir = direction.normalized;
            foreach (var c in Colliders(layerMask))
            {
                var toCentre = c.transform.position - origin;
                float along = Vector3.Dot(toCentre, dir);
                float offRay = Vector3.Dot(toCentre, toCentre) - along * along;
                if (toCentre.magnitude < c.radius || offRay > c.radius * c.radius) continue;
                float distance = along - (float)Math.Sqrt(c.radius * c.radius - offRay);
                if (distance < 0 || distance > maxDistance || (hit.collider && hit.distance <= distance)) continue;
                hit = new RaycastHit { collider = c, point = origin + dir * distance, distance = distance };
            }
            return hit;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;

        /// <summary>A velocity away from the explosion, falling off to none at its radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var away = transform.position - explosionPosition;
            if (away.magnitude > explosionRadius) return;
            velocity = velocity + away.normalized * (explosionForce * (1f - away.magnitude / explosionRadius) / mass);
        }
    }

    public class Animator : Component
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        /// <summary>Stand-in only: the names of the clips played, in order.</summary>
        public readonly List<string> played = new List<string>();
        public void Play() => played.Add(clip ? clip.name : name);
        public void PlayOneShot(AudioClip clip) => played.Add(clip.name);
    }

    public enum FullScreenMovieControlMode { CancelOnInput }

    public enum FullScreenMovieScalingMode { AspectFit }

    public static class Handheld
    {
        /// <summary>Stand-in only: the movies played, in order.</summary>
        public static readonly List<string> moviesPlayed = new List<string>();

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode,
            FullScreenMovieScalingMode scalingMode)
        {
            moviesPlayed.Add(path);
            return true;
        }
    }

    public class Texture : Object { }

    public enum RenderTextureFormat { ARGB32 }

    public class RenderTexture : Texture
    {
        public int width, height;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) => (this.width, this.height) = (width, height);
        public void Release() { }
    }

    public class Camera : Component
    {
        public RenderTexture targetTexture;
        public float aspect;
    }

    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public Color color = Color.white;
    }

    public class RawImage : Component
    {
        public Texture texture;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves its transform straight to the destination at speed; there is no navmesh.</summary>
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        void Update()
        {
            if (destination == null) return;
            var way = destination.Value - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = way.magnitude <= step ? destination.Value : transform.position + way.normalized * step;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Holds the namespace that VideoSplash names; nothing in it is called.</summary>
    public static class SceneManager { }
}
