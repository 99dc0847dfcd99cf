/*
 * Equippable item base. An item counts as equipped whenever Holder is set. The holder must
 * implement IInventory, which decides whether it may take the item and records each equip and
 * unequip.
 */
using UnityEngine;

public class R_Item : R_Object
{
    public R_Object Holder { get; internal set; }
    public bool IsEquipped
    {
        get
        {
            return Holder != null;
        }
    }

    public bool Equip(R_Object holder)
    {
        // OnTryEquip runs before the CanEquip check, so its effects happen even when equipping is
        // refused.
        OnTryEquip(holder);
        if (!CanEquip(holder))
            return false;
        
        Holder = holder;
        (holder as IInventory).EquipItem(this);
        OnEquipped();

        return true;
    }

    public void Unequip()
    {
        OnUnequipped();
        (Holder as IInventory).UnequipItem(this);
        Holder = null;
    }

    protected virtual bool CanEquip(R_Object holder)
    {
        return (holder as IInventory).CanEquipItem(this);
    }

    protected virtual void OnTryEquip(R_Object holder)
    {
    }

    protected virtual void OnEquipped()
    {
    }

    protected virtual void OnUnequipped()
    {
    }
    
    public virtual void OnHolderInteraction(R_Object holder, string id, GameObject target, Vector3 position)
    {
    }
}
