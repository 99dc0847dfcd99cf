/*
 * Shows the equipped armor and crossbow on a 2D doll. Each id from settingRoomData picks a sprite
 * from its array, and id -1 hides that piece. Armor also toggles the helmet, and the crossbow also
 * toggles its string. The feather and cape images are disabled on every call.
 */
using UnityEngine;

public class PapperDoll : MonoBehaviour
{
	public UnityEngine.UI.Image papperdoll_armor;
	public UnityEngine.UI.Image papperdoll_bow;
	public UnityEngine.UI.Image papperdoll_bowString;
	public UnityEngine.UI.Image papperdoll_helmet;

	public UnityEngine.UI.Image papperdoll_feather;
	public UnityEngine.UI.Image papperdoll_cape;

	//index -1: no armor, 0:1:2 different armors.
	public Sprite[] papperdoll_armors;
	public Sprite[] papperdoll_bows;

	public Sprite[] papperdoll_feathers;
	public Sprite[] papperdoll_capes;

	public void UpdatePapperDoll()
	{
		int id = -1;
		Color color = Color.white;
		id = Equipment.settingRoomData.armorId;
		if (id == -1)
		{
			papperdoll_armor.enabled = false;
			papperdoll_helmet.enabled = false;
		}
		else
		{
			// The id indexes the sprite array directly, so array order must match equipment IDs;
			// armorId 2 uses papperdoll_armors[2].
			papperdoll_armor.sprite = papperdoll_armors[id];
			papperdoll_armor.enabled = true;
			papperdoll_helmet.enabled = true;
		}
		id = Equipment.settingRoomData.crossbowId;

		if (id == -1)
		{
			papperdoll_bow.enabled = false;
			papperdoll_bowString.enabled = false;
		}
		else
		{
			papperdoll_bow.sprite = papperdoll_bows[id];
			papperdoll_bow.enabled = true;
			papperdoll_bowString.enabled = true;
		}
		id = -1;
		if (id == -1)
		{
			papperdoll_feather.enabled = false;
		}
		else
		{
			color = LocalPlayer.AllEquipment.GetEquipment(EquipmentType.Feather, id).PrimaryColor;
			papperdoll_feather.color = color;
			papperdoll_feather.enabled = true;
		}

		id = -1;
		if (id == -1)
		{
			papperdoll_cape.enabled = false;
		}
		else
		{
			color = LocalPlayer.AllEquipment.GetEquipment(EquipmentType.Cape, id).PrimaryColor;
			papperdoll_cape.color = color;
			papperdoll_cape.enabled = true;
		}
	}

}
