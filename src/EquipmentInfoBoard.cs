/*
 * Refreshes the stat texts and the paper doll once per equipment change. LateUpdate consumes
 * LocalPlayer's equipmentUpdated flag after every Equipment.Update has read it.
 */
using UnityEngine;

public class EquipmentInfoBoard : MonoBehaviour {

	public PapperDoll papperDoll;

	public UnityEngine.UI.Text hp;
	public UnityEngine.UI.Text atk;
	public UnityEngine.UI.Text def;
	public UnityEngine.UI.Text spd;
	public UnityEngine.UI.Text weight;
	public UnityEngine.UI.Text cd;

	public UnityEngine.UI.Text armorName;
	public UnityEngine.UI.Text bowName;

	void LateUpdate()
	{
		if (LocalPlayer.Instance.equipmentUpdated)
		{
			LocalPlayer.Instance.equipmentUpdated = false;


			SetDisplayStats();
			papperDoll.UpdatePapperDoll();
		}
	}

	public void SetDisplayStats()
	{
		EquipmentStats stats = Equipment.CalculateTotalStats();

		// EquipmentStats has no HP field, so this text shows 0.
		hp.text =  "0";
		atk.text = stats.Attack.ToString();
		def.text = stats.Defense.ToString();
		spd.text = stats.MoveSpeed.ToString();
		weight.text = stats.Weight.ToString();
		cd.text = stats.AttackCooldown.ToString();
	}
}
