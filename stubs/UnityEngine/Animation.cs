// Stand-in for Unity: Animator as a small state machine (states with a clip length, transitions on a trigger or
// on the end of a state), AnimationClip, StateMachineBehaviour and the host's calls to set the states up.
// Not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [SerializeField] internal float m_Length;
        public float length => m_Length;
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;
        internal AnimatorStateInfo(string name, float length) { m_Name = name; this.length = length; }
        public float length { get; }
        public bool IsName(string name) => name == m_Name;
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip) { this.clip = clip; }
        public AnimationClip clip { get; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        [System.Serializable] internal class State { public string name; public AnimationClip clip; public StateMachineBehaviour[] behaviours; }
        [System.Serializable] internal class Transition { public string from, to, trigger; }

        // The set-up is serialized so a clone keeps it; the running state is not, as in Unity.
        [SerializeField] internal List<State> states = new List<State>();
        [SerializeField] internal List<Transition> transitions = new List<Transition>();
        internal State current;
        internal float stateTime;
        internal readonly HashSet<string> pending = new HashSet<string>();
        internal readonly List<string> triggerLog = new List<string>();

        public void SetTrigger(string name)
        {
            triggerLog.Add(name);
            pending.Add(name);
        }
        public void ResetTrigger(string name) => pending.Remove(name);

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var s = current ?? states.FirstOrDefault();
            return s == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(s.clip) };
        }

        void Update()
        {
            if (states.Count == 0) return;
            if (current == null) Enter(states[0]);
            else stateTime += Time.deltaTime;
            // Any State transitions first, then the current state's own; one transition per update.
            var t = transitions.Where(x => x.from == "Any" && x.trigger != null && pending.Contains(x.trigger)).FirstOrDefault()
                ?? transitions.FirstOrDefault(x => x.from == current.name &&
                    (x.trigger == null ? stateTime >= current.clip.length : pending.Contains(x.trigger)));
            if (t == null) return;
            if (t.trigger != null) pending.Remove(t.trigger);
            var next = states.FirstOrDefault(s => s.name == t.to);
            if (next == null) Debug.LogError("Animator on " + name + " has no state " + t.to);
            else Enter(next);
        }

        // Disabling the animator (or its object) resets it: back to the default state, triggers cleared.
        void OnDisable()
        {
            current = null;
            pending.Clear();
        }

        void Enter(State s)
        {
            current = s;
            stateTime = 0f;
            foreach (var b in s.behaviours)
                try { b.OnStateEnter(this, new AnimatorStateInfo(s.name, s.clip.length), 0); }
                catch (System.Exception e) { Debug.LogException(e); }
        }
    }

    public static partial class Host
    {
        /// <summary>Adds a state with a clip of that length; the first state added is the default state.</summary>
        public static void AddState(Animator animator, string state, float length, params StateMachineBehaviour[] behaviours) =>
            animator.states.Add(new Animator.State
            {
                name = state,
                clip = new AnimationClip { name = state, m_Length = length },
                behaviours = behaviours ?? new StateMachineBehaviour[0],
            });

        /// <summary>A transition on a trigger, or with trigger null when the from-state's length has passed;
        /// from "Any" means from any state.</summary>
        public static void AddTransition(Animator animator, string from, string to, string trigger) =>
            animator.transitions.Add(new Animator.Transition { from = from, to = to, trigger = trigger });

        /// <summary>Every trigger set on the animator so far, in order.</summary>
        public static List<string> Triggers(Animator animator) => new List<string>(animator.triggerLog);

        /// <summary>The current state's name, null before the first update (or after a reset).</summary>
        public static string State(Animator animator) => animator.current?.name;
    }
}
