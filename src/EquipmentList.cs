/*
 * Asset listing all equipment items. GetEquipment returns the first item matching both type and
 * id, or null for id -1 or when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentList : ScriptableObject
{
	public List<Equipment> list;

	public Equipment GetEquipment(EquipmentType type, int id)
	{
		if (id == -1)
			return null;

		foreach (var equipment in list)
		{
			if (equipment.Type == type && equipment.ID == id)
			{
				return equipment;
			}
		}

		return null;
	}
}
