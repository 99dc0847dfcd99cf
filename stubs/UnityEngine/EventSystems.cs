// Stand-in for the Unity engine: the UI event system (UnityEngine.EventSystems).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Enabled = new List<EventSystem>();
		GameObject m_Selected;

		static EventSystem() { Engine.Resetting += () => s_Enabled.Clear(); }

		// The first enabled EventSystem, as in Unity.
		public static EventSystem current { get { return s_Enabled.Count > 0 ? s_Enabled[0] : null; } }
		public GameObject currentSelectedGameObject { get { return m_Selected; } }
		public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }

		void OnEnable() { s_Enabled.Add(this); }
		void OnDisable() { s_Enabled.Remove(this); }
	}
}
