// Stand-in for UnityEngine's built-in components: AudioSource, Animation, Animator, Rigidbody and Collider.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool mute;
        public float pitch = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        /// <summary>The clip that Play plays and its length in seconds (set in the host's scene).</summary>
        public string clip = "Default";
        public float length = 1;

        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private float _time;

        public bool isPlaying { get; private set; }

        public AnimationState this[string name]
        {
            get
            {
                if (!_states.ContainsKey(name))
                {
                    _states[name] = new AnimationState();
                }
                return _states[name];
            }
        }

        public void Play()
        {
            _time = 0;
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        internal override void Tick(float deltaTime)
        {
            _time += deltaTime * this[clip].speed;
            isPlaying = isPlaying && _time < length;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly List<string> _triggers = new List<string>();

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
        }

        /// <summary>Consumes a trigger, as the state machine does when it fires (the host does it once it shows it).</summary>
        public void ResetTrigger(string name)
        {
            _triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return _bools.TryGetValue(name, out bool value) && value;
        }

        /// <summary>The triggers set and not yet consumed (for the host's screen).</summary>
        public List<string> triggers
        {
            get { return new List<string>(_triggers); }
        }

        /// <summary>The names of the bools set so far (for the host's screen).</summary>
        public IEnumerable<string> parameters
        {
            get { return _bools.Keys; }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;

        /// <summary>World units a second, moved on each physics step.</summary>
        public Vector3 velocity;

        /// <summary>A force over one physics step on a body of mass 1.</summary>
        public void AddForce(Vector3 force)
        {
            velocity = velocity + force * 0.02f;
        }
    }

    /// <summary>A sphere around the object's position.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
    }
}
