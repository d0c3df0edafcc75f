// Stand-in for the Unity engine (see Core.cs): behaviours and their coroutines, which Player runs
// frame by frame in game time.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        /// <summary>The routine runs at once up to its first yield, then on the frames that follow.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Player.Start(new Coroutine(this, routine));

        /// <summary>Starts this behaviour's method of that name, private ones too, with an optional argument.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            return StartCoroutine((IEnumerator)method.Invoke(this, arguments));
        }

        /// <summary>Stops every routine of this behaviour; the one that calls it ends at its next yield.</summary>
        public void StopAllCoroutines() => Player.Stop(this);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private object waitingFor;
        private float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool AtEndOfFrame => waitingFor is WaitForEndOfFrame;

        /// <summary>null or a number wait one frame; the others until their time or their end.</summary>
        internal bool Ready => waitingFor switch
        {
            WaitForSeconds _ => Player.time >= resumeAt,
            AsyncOperation operation => operation.isDone,
            Coroutine other => other.done,
            _ => true,
        };

        /// <summary>Runs to the next yield. An exception is logged and ends the routine, as in Unity.</summary>
        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                done = true;
                return;
            }
            waitingFor = routine.Current;
            if (waitingFor is WaitForSeconds wait) resumeAt = Player.time + wait.seconds;
        }
    }
}
