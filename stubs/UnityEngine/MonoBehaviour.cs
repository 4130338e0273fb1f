// Stand-in for the Unity engine: MonoBehaviour with its coroutines and the yield instructions.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool isEnabled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            Host.Advance(co);
            return co;
        }

        /// <summary>
        /// Any coroutine of this behaviour whose iterator came from a method of this name is
        /// stopped, whereas Unity's string overload stops only coroutines that were started by
        /// name.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in Host.coroutines.Where(c => c.owner == this && c.name == methodName))
            {
                co.done = true;
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Host.coroutines.Where(c => c.owner == this && c.stack.Contains(routine)))
            {
                co.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Host.coroutines.Where(c => c.owner == this))
            {
                co.done = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal readonly string name;
        internal bool done;
        internal object wait;
        internal double until;
        internal int steppedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            // A compiler-made iterator is named "<Method>d__N".
            string typeName = routine.GetType().Name;
            int end = typeName.IndexOf('>');
            name = typeName.StartsWith("<") && end > 1 ? typeName.Substring(1, end - 1) : typeName;
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
