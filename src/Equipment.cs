/*
 * Equipment items carry stats that EquipmentStats adds up. CalculateTotalStats looks up the
 * equipped crossbow and armor ids from the static settingRoomData in the global list and sums
 * their stats. In the selection room an item hides while it is equipped. Selecting an item
 * re-shows the previously equipped sibling of the same type, reports the choice to LocalPlayer and
 * hides itself. Items refresh their visibility in each frame where LocalPlayer.equipmentUpdated is
 * set.
 */
using UnityEngine;

[System.Serializable]
public struct EquipmentStats
{
	public float Attack;
	public float AttackCooldown;
	public float Defense;
	public float MoveSpeed;
	public float Weight;

	/// <summary>
	/// Null is skipped, so an empty slot, whose id of -1 makes the lookup return null, adds
	/// nothing.
	/// </summary>
	public void Add(Equipment other)
	{
		if (other == null)
			return;

		Attack += other.Stats.Attack;
		AttackCooldown += other.Stats.AttackCooldown;
		Defense += other.Stats.Defense;
		MoveSpeed += other.Stats.MoveSpeed;
		Weight += other.Stats.Weight;
	}
}

public class Equipment : MonoBehaviour {
	public static SettingRoomEquipment settingRoomData;

	public EquipmentType Type;
	public int ID;
	public string Name;
	public Color PrimaryColor;
	public EquipmentStats Stats;

	public static EquipmentStats CalculateTotalStats()
	{
		EquipmentStats stats = new EquipmentStats();

		//Only crossbow and armor mean anything to the game play;
		stats.Add (LocalPlayer.AllEquipment.GetEquipment(EquipmentType.Crossbow, settingRoomData.crossbowId));
		stats.Add (LocalPlayer.AllEquipment.GetEquipment(EquipmentType.Armor, settingRoomData.armorId));

		return stats;
	}


	public void UpdateVisibility()
	{
		// Types other than crossbow and armor stay visible.
		bool active = true;

		switch (Type)
		{
		case EquipmentType.Crossbow:
			active = ID != settingRoomData.crossbowId;
			break;
		case EquipmentType.Armor:
			active = ID != settingRoomData.armorId;
			break;
		}

		gameObject.SetActive(active);
	}


	public void SelectEquipment()
	{
		SettingRoomEquipment inSceneEquipments = settingRoomData;
		int lastEquippedIndex = -1;
		switch (Type)
		{
		case EquipmentType.Crossbow:
			lastEquippedIndex = inSceneEquipments.crossbowId;
			break;
		case EquipmentType.Armor:
			lastEquippedIndex = inSceneEquipments.armorId;
			break;
		}

		// Selecting the item that is already equipped changes nothing.
		if (lastEquippedIndex == ID)
			return;

		//Unselect the last equipment

		foreach (Transform other in transform.parent)
		{
			var otherEquipment = other.GetComponent<Equipment>();
			// Only the first sibling with the same type and the previous id is shown again.
			if (otherEquipment != null && otherEquipment.Type == Type && otherEquipment.ID == lastEquippedIndex)
			{
				otherEquipment.DeselectEquipment();
				break;
			}
		}

		LocalPlayer.Instance.SetPlayerEquipment(Type, ID, PrimaryColor);
		gameObject.SetActive (false);
	}


	public void DeselectEquipment()
	{
		gameObject.SetActive (true);
	}

	void Update()
	{
		// EquipmentInfoBoard clears this flag in LateUpdate, after every Update, so all items see
		// it in the same frame.
		if (LocalPlayer.Instance.equipmentUpdated)
		{
			UpdateVisibility();
		}
	}

	public void PrintEquipmentValues()
	{
		Debug.Log ("Equipment " + Type + ":" + Name + "/ id:" + ID);
		Debug.Log ("ATK:" + Stats.Attack + 
			" / DEF:" + Stats.Defense + 
			" / SPD:" + Stats.MoveSpeed + 
			" / CD: " + Stats.AttackCooldown +
			" / weight:" + Stats.Weight
		);
	}
}
