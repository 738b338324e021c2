// Plain stand-in for the Unity engine: the components the game's scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        // Mass is 1, so an impulse adds itself to the velocity.
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    // Every collider is an axis-aligned box of size Extent on its object's world position.
    public abstract class Collider : Component
    {
        public bool isTrigger;

        internal abstract Vector3 Extent { get; }
        internal Vector3 Min => transform.position - Extent / 2;
        internal Vector3 Max => transform.position + Extent / 2;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Vector3 Extent => size;
    }

    public class CapsuleCollider : Collider
    {
        public float height = 2, radius = 0.5f;

        /// <summary>
        /// The capsule is treated as a box of its diameter and height, where Unity uses a rounded
        /// shape.
        /// </summary>
        internal override Vector3 Extent => new Vector3(radius * 2, height, radius * 2);
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Collider collider;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class MinAttribute : Attribute
    {
        public MinAttribute(float min) { }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3? target;
        public Vector3 velocity;
        public float stoppingDistance, speed = 3.5f;

        public Vector3 destination
        {
            get => target ?? transform.position;
            set => target = value;
        }

        // Walks on the x-z plane toward the destination and stands once within stoppingDistance.
        internal void Move()
        {
            var way = destination - transform.position;
            way.y = 0;
            // The agent moves in a straight line toward the destination with no path search, where
            // Unity's agent follows the navigation mesh.
            float step = Mathf.Clamp(way.magnitude - stoppingDistance, 0, speed * Time.deltaTime);
            transform.position += way.normalized * step;
            velocity = way.normalized * (step / Time.deltaTime);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and true is returned. Unity's mixer returns false for a parameter
        /// that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UI
{
    public class Dropdown : Behaviour
    {
        public List<string> options = new List<string>();
        public int value;

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> newOptions) => options.AddRange(newOptions);
        // Nothing is drawn here.
        public void RefreshShownValue() { }
    }
}
