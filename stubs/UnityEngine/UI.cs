// Stand-in for the Unity engine: uGUI components (UnityEngine.UI).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float m_FillAmount = 1f;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		public float minValue, maxValue = 1f;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		float m_Value;

		// Clamped to minValue..maxValue; listeners hear only real changes.
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
		bool m_Focused;
		/// <summary>
		/// Here isFocused turns true as soon as ActivateInputField is called, unlike Unity, where
		/// the field takes focus only on its next update.
		/// </summary>
		public bool isFocused { get { return m_Focused; } }

		// As in Unity, an inactive or non-interactable field does not take focus.
		public void ActivateInputField() { if (isActiveAndEnabled && interactable) m_Focused = true; }
		public void DeactivateInputField() { m_Focused = false; }
	}

	public class ScrollRect : UIBehaviour
	{
		public Vector2 normalizedPosition;
	}
}
