// Stand-in for the Unity engine: UnityEvent and UnityAction (UnityEngine.Events).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
		}
	}
}
