// Stand-in for the Unity engine: coroutines and what they yield.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal double until;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// The coroutine waits while keepWaiting is true.
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}
}
