// Stand-in for MaterialUI's InputFieldConfig: the material look of an input field, refreshed from its text.
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
	public class InputFieldConfig : MonoBehaviour
	{
		// The text last read from the input field beside it (what the material look shows).
		public string ShownText { get; private set; }

		public void RefreshInputField()
		{
			ShownText = GetComponent<InputField>().text;
		}
	}
}
