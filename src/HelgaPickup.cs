using UnityEngine;

[AddComponentMenu ("Scripts/GameObjects/Pickups/HelgaPickup")]
public class HelgaPickup : Pickup 
{
	public string m_notifyEventString;

	/// <summary>
	/// Same as the Pickup version, plus a level event. The trophy is awarded on every pickup, with
	/// no trophyCollectibles check.
	/// </summary>
	protected override void OnTriggerEnter (Collider theCollider)
	{
		// If we're not activated or inited, then do nothing
		if (!m_activated || !m_initialized)
			return;
			
		// If we hit a pawn that is not dead then let them pickup
		Pawn pawn = theCollider.GetComponent<Pawn>();
		if (pawn != null && !pawn.IsDead())
		{
			// Try to pickup the item
			bool success = m_pickupObject.OnPickup(pawn, m_autoEquip);
			// If successful then record the collectible and destroy self if this is a one time pickup
			if (success)
			{
				// The log call runs before other effects. It tolerates a null pickup object and a
				// null player.
				FlightRecorder.WriteLine(FlightRecorder.EventTag.Pickup, "Picked up a " + name + " ID[" + m_collectibleID + "]"+((m_pickupObject != null)?m_pickupObject.transform.position.ToString():"no pickup object"), (player!=null)?player.transform.position:Vector3.zero, gameManager.activeCheckPointId, gameManager.timePlayedOnThisLevel, gameManager.currentMainLevel);
				levelScript.NotifyEvent(gameObject, m_notifyEventString);
				
				// Give out Trophies
				if (m_collectibleID.Contains("TROPHY"))
					gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.GoldCollectible);
				else if (m_collectibleID.Contains("UPGRADE"))
					gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.UpgradeCollectible);
				
				// Play Sound
				if (m_pickupSound != null)
				{
					m_pickupSound.m_sound.Play(transform.position);
				}
				
				// The profile and level are updated only for non-empty IDs.
				if (m_collectibleID != string.Empty)
				{
					gameManager.playerProfile.collectibles[m_collectibleID] = true;		
					levelScript.OnCollectible(m_collectibleID);	
				}
				
				if (m_oneTime)
				{
					JALTAVELDestroy(Pickup.GetPickupRoot(gameObject));
				}
			}
		}
	}
}
