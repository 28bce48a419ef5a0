// A plain stand-in for the Unity engine: the built-in components, 2D physics queries and script
// attributes that the game's scripts call. Nothing is drawn or played; each keeps its state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    /// <summary>Maps the screen to the world one to one.</summary>
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main => Host.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Rigidbody2D : Component
    {
        public void MovePosition(Vector2 position)
        {
            transform.position = position;
        }
    }

    /// <summary>A box of the given size centred on its object.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal bool Contains(Vector2 point) =>
            Math.Abs(point.x - transform.position.x) * 2 <= size.x && Math.Abs(point.y - transform.position.y) * 2 <= size.y;

        internal bool Overlaps(Collider2D other) =>
            Math.Abs(other.transform.position.x - transform.position.x) * 2 < size.x + other.size.x
            && Math.Abs(other.transform.position.y - transform.position.y) * 2 < size.y + other.size.y;
    }

    public static class Physics2D
    {
        /// <summary>An enabled collider of an active object that holds the point, or null.</summary>
        public static Collider2D OverlapPoint(Vector2 point) => Host.Colliders(Host.objects).FirstOrDefault(c => c.Contains(point));
    }
}
