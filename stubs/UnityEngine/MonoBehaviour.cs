// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the routine at once up to its first yield; the frame loop resumes it (it stops when the object is destroyed or deactivated).</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            var m = EngineHost.FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.Log("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void Invoke(string methodName, float time) => EngineHost.Schedule(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.Schedule(this, methodName, time, repeatRate);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine { }
}
