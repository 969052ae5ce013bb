/*
 * Refill point for the explosium inventory item. It can be used only while the user's inventory
 * could still take the configured pickup. A player's use sets the item's count straight to its
 * maximum and ends the use at once. ShouldShowInfo hides the prompt with -1 once the stack is
 * full.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/Pickups/ExplosiumDepot")]
public class ExplosiumDepot : UsableObject
{
    public PickableItem m_pickupObject;

    protected override void Awake()
    {
        m_canNotUseText = "ID_HINT_EXPLOSIUM_FULL";
        base.Awake();
    }

    /// <summary>
    /// The empty override stops the base Update from running each frame for this object.
    /// </summary>
    protected override void Update()
    {
    }

    public override bool CanUse(Pawn user)
    {
        if (user != null)
        {
            if (user.inventory.CanPickup(m_pickupObject.GetComponent<InventoryItem>()))
            {
                return base.CanUse(user);
            }
        }

        return false;
    }

    public override void Use()
    {
        base.Use();
        if (m_user != null && m_user.CompareTag("Player") && m_user.inventory != null)
        {
            // Only the item found under the "Explosium" identifier is refilled; non-player users
            // and missing items get nothing, but the use still ends below.
            NumerableInventoryItem item = (NumerableInventoryItem)m_user.inventory.FindItem("Explosium");
            if (item != null)
            {
                item.count = item.maxCount;
            }
        }
        EndUse();
    }

    public override void EndUse()
    {
        base.EndUse();
    }

    public override int ShouldShowInfo(Pawn user)
    {
        NumerableInventoryItem item = null;
        if (user != null && m_pickupObject != null)
        {
            InventoryItem itemToCheck = m_pickupObject.GetComponent<InventoryItem>();
            if (itemToCheck != null)
            {
                item = user.inventory.FindItem(itemToCheck.m_identifier) as NumerableInventoryItem;
            }
        }
        
        // Returns 0 when the user has no such numerable item, -1 when it is full, and otherwise
        // the base answer; for example, count 3 of max 5 defers to the base.
        if (item == null)
            return 0;

        if (item.m_count < item.m_maxCount)
            return base.ShouldShowInfo(user);

        return -1;
    }

    protected override void OnDrawGizmos()
    {
        Gizmos.color = new Color(1.0f, 0.95f, 0.06f, 1.0f);
        Gizmos.DrawSphere(transform.position, 0.1f);
    }
}
