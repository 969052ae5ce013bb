/*
 * Bends the paths of nearby non-kinematic rigidbodies tagged Bullet or Grenade, skipping anything
 * parented under this object. Each physics step, FixedUpdate scans a sphere of m_radius. For each
 * candidate whose predicted position is past the reference point on its line of travel, it records
 * a BulletInfo with the start velocity, a start and target rotation about Z, and a turn speed. The
 * same step then rotates each tracked body's original velocity toward its target. Entries are
 * dropped when the body is gone, is deactivated, or is a grenade outside the radius.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// repel/attract bullets
/// </summary>
[AddComponentMenu("Scripts/Weapons/GWell")]
public class GWell : JALTAVELMonoBehaviour
{
    protected static int InitialObjectBufferSize = 20;

    /// <summary>
    /// Per-body state captured once, when a body is first caught; m_time accumulates the seconds
    /// spent turning.
    /// </summary>
    protected class BulletInfo
    {
        public Rigidbody m_rigidBody = null;
        public Vector3 m_originalVelocity;
        public Quaternion m_minRotation;
        public Quaternion m_finalRotation;
        public float m_time;
		
        public float m_rotationSpeed;
    }

    protected System.Collections.ArrayList m_affectedBullets = new System.Collections.ArrayList(InitialObjectBufferSize);
    public float m_radius;

    public float m_minAngle = 0.01f;
    public float m_maxAngle = 179.99f;

    public float m_bulletRotationMinSpeed = 10.0f;
    public float m_bulletRotationMaxSpeed = 30.0f;
    /// <summary>
    /// x and y are passed to RemapClamp as the source pair for distance/m_radius, and z and w as
    /// the target pair; z and w are also the source pair when choosing the turn speed.
    /// </summary>
    public Vector4 m_remapDistance = new Vector4(0.2f, 1.0f, 0.0f, 1.0f);

    /// <summary>
    /// Entries are matched by rigidbody, so a body already tracked keeps its first BulletInfo and
    /// later captures are discarded.
    /// </summary>
    private void AddUnique(ref System.Collections.ArrayList array, BulletInfo bi)
    {
        foreach (BulletInfo i in array)
        {
            if (i.m_rigidBody == bi.m_rigidBody)
                return;
        }

        array.Add(bi);
    }

    protected void FixedUpdate()
    {
        foreach (Collider o in Physics.OverlapSphere(transform.position, m_radius))
        {

            if (o.transform.IsChildOf(transform) || (!o.CompareTag("Bullet") && !o.CompareTag("Grenade")))
                continue;
			
            // if the object has a rigidbody, add it to the list
            if (o.attachedRigidbody != null && !o.attachedRigidbody.isKinematic)
            {
                Rigidbody rb = o.attachedRigidbody;
                // calculate final position instead of current position
                Vector3 objectLocation = 
                    new Vector3 ( rb.position.x, rb.position.y, 0.0f ) + rb.velocity * Time.deltaTime;
				
				// calculate attraction direction
				Vector3 dirToCenter = rb.velocity.normalized;
				
				// find distance to center of attractor
				Vector3 result;
				float distance = JALTAVELMath.PointDistToLine(
					transform.position, dirToCenter, objectLocation, out result);
				
				// attract, fade out using distance to center
				float dirRatio = distance/m_radius;
				dirRatio = JALTAVELMath.RemapClamp(
					dirRatio, m_remapDistance.x, m_remapDistance.y, m_remapDistance.z, m_remapDistance.w);
				
				Quaternion minRotation = Quaternion.identity;
				Quaternion finalRotation = Quaternion.identity;
				Plane dirPlane = new Plane(dirToCenter, result);
				// check if point is in the slope direction (attraction or repulsion)
				if (dirPlane.GetSide(objectLocation))
				{
					// Perpendicular to the velocity in the XY plane; the side of the well the body
					// lies on picks the sign of the turn about Z, so bodies on opposite sides bend
					// opposite ways.
					Vector3 rotDir = Vector3.Cross(Vector3.forward, dirToCenter.normalized);
					Plane orientationPlane = new Plane(rotDir.normalized, transform.position);
					if (orientationPlane.GetSide(objectLocation))
					{
						minRotation = Quaternion.AngleAxis(-m_minAngle, Vector3.forward);
						finalRotation = Quaternion.AngleAxis(-m_maxAngle, Vector3.forward);
					}
					else
					{
						minRotation = Quaternion.AngleAxis(m_minAngle, Vector3.forward);
						finalRotation = Quaternion.AngleAxis(m_maxAngle, Vector3.forward);
					}
					
					// Add bullet to the list
					BulletInfo bulletInfo = new BulletInfo();
					bulletInfo.m_rigidBody = rb;
					bulletInfo.m_minRotation = minRotation;
					// Slerp runs from the max-angle rotation toward the min-angle one. A ratio of
					// 0 keeps the full m_maxAngle turn and 1 leaves only m_minAngle; at 0.5 with
					// the default angles the target is roughly a 90 degree turn.
					bulletInfo.m_finalRotation = Quaternion.Slerp(finalRotation, minRotation, dirRatio);
					bulletInfo.m_originalVelocity = rb.velocity;
					// The target pair is ordered max then min, so the low end of the remapped
					// ratio gets m_bulletRotationMaxSpeed.
					bulletInfo.m_rotationSpeed = JALTAVELMath.RemapClamp(dirRatio, m_remapDistance.z, m_remapDistance.w, m_bulletRotationMaxSpeed, m_bulletRotationMinSpeed);
					
					AddUnique (ref m_affectedBullets, bulletInfo);
				}
            }
        }

        // modify bullet velocity untill final rotation is achived
        System.Collections.ArrayList removeList = new System.Collections.ArrayList();
        for (int i = 0; i < m_affectedBullets.Count; ++i)
        {
            BulletInfo info = (BulletInfo)m_affectedBullets[i];
            // Bullets stay tracked after leaving the radius; only grenades are dropped for
            // distance.
            if (info.m_rigidBody == null 
                || ((info.m_rigidBody.position - transform.position).sqrMagnitude > m_radius*m_radius
                    && info.m_rigidBody.CompareTag("Grenade")))
            {
                removeList.Add(info);
                continue;
            }
			if (!info.m_rigidBody.gameObject.active)
			{
				removeList.Add(info);
				continue;
			}
			
            Quaternion curRot = Quaternion.FromToRotation(info.m_originalVelocity, info.m_rigidBody.velocity);
            // Within 10 degrees of the target, the velocity snaps to the final rotation of the
            // original velocity, which keeps the speed captured at first contact.
            if (Quaternion.Angle(curRot, info.m_finalRotation) < 10.0f)
            {
                info.m_rigidBody.velocity = info.m_finalRotation * info.m_originalVelocity;
            }
            else
            {
                // Slerp clamps its factor to 0..1, so with a turn speed of 10 the target is
                // reached once m_time totals 0.1 seconds.
                info.m_rigidBody.velocity = Quaternion.Slerp(info.m_minRotation, info.m_finalRotation, info.m_rotationSpeed*info.m_time) * info.m_originalVelocity;
                info.m_time+=Time.deltaTime;
            }
        }

        // Removal waits until here so indices in the loop above stay valid.
        foreach (BulletInfo i in removeList)
            m_affectedBullets.Remove(i);
    }

    protected void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, m_radius);
    }
}
