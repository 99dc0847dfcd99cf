/*
 * Achievement list entry holding its widgets; ShowInfo passes its title and description to the
 * CollectionDirector dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectibleElement : MonoBehaviour 
{
	public CollectionDirector Director;
	public string Id;
	public Image Icon;
    public Text Name;
    public Text Buffs;

	public string Description;

	public void ShowInfo()
	{
		Director.ShowInfo(Id, Name.text, Description);
	}
}
