/*
 * Held item with limited uses. Each Attack from its holder spawns FX on all clients and counts
 * down a label, and the item unequips when its charges run out.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpEquip : PowerUp 
{
	public int Quantity;
    public AimTypeEnum AimType;
	
	int remainingQuantity;
	Text quantityText;

	protected override void Start()
	{
		base.Start();

		remainingQuantity = Quantity;
		Transform c = WorldObject.transform.Find("Image-Quantity");
		if (c != null)
		{
			quantityText = c.GetComponentInChildren<Text>();
			quantityText.text = Quantity.ToString();
		}
	}

	public override void OnHolderInteraction(R_Object holder, string id, GameObject target, Vector3 position)
	{
		if (id.Equals("Attack"))
		{
            // Foot-aimed items place the FX at the target instead of at the hit point.
            if (AimType == AimTypeEnum.Foot)
                position = target.transform.position;

			(holder as R_RemotePlayer).AllSpawnFX(FX, position, Quaternion.identity);
			
			remainingQuantity--;
			if (quantityText != null)
				quantityText.text = remainingQuantity.ToString();

			// With Quantity 3, the third attack unequips it.
			if (remainingQuantity <= 0)
				Unequip();
		}
	}
}
