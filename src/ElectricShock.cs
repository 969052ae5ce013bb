/*
 * Periodically arcs a line-rendered bolt from this object to a nearby collider and, when a damage
 * type is set, applies point damage to it. Each frame with time passing, Update runs
 * CheckShocking, which counts down a random delay, scans a sphere of m_shockDistance and picks a
 * target, then UpdateShocking, which redraws the wavy line until the shock timer runs out.
 * StartShocking deals the damage, rearms both timers and shows the line, and EndShocking hides it.
 * Nothing is scanned while m_owner is null or grabbed by the gravity beam, and the owner itself is
 * never a target.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[AddComponentMenu("Scripts/Properties/ElectricShock")]
public class ElectricShock : JALTAVELMonoBehaviour
{
	public float m_shockDistance = 5.0f;
	public float m_shockDuration = 0.3f;
	/// <summary>
	/// Bounds in seconds for the random wait between shocks; a new wait is drawn in Start and again
	/// after every shock.
	/// </summary>
	public Range m_shockInterval = new Range(1.0f, 2.0f);
	public PointDamageType m_damageType;
	public float m_curveSpeed = 1.2f;
	public float m_curveDensity = 1.5f;
	public float m_curveAmount = 0.8f;
	public float m_vertexDistance = 0.3f;
	public float m_tilingFactor = 0.5f;
	public float m_randomAmount = 0.0f;
	public bool m_damageOnlyPawns = false;
	/// <summary>
	/// When zero or more, this is the damage dealt instead of the target's HittableObject hit
	/// points.
	/// </summary>
	public int m_damageOverride = -1;

	public Pawn m_owner;

	protected LineRenderer m_lineRenderer;
	protected float m_shockingTime;
	protected float m_currentDelay;
	protected float m_curveAngle;
	protected GameObject m_shockedObject;

	protected void Start()
	{
		m_lineRenderer = GetComponent<LineRenderer>();
		m_lineRenderer.SetVertexCount(2);
		m_lineRenderer.enabled = false;

		m_currentDelay = Random.Range(m_shockInterval.min, m_shockInterval.max);

		if (m_owner == null)
		{
			m_owner = GetComponentInParents<Pawn>();
		}
	}

	protected void Update()
	{
		// Paused frames are skipped, so timers neither count down nor start shocks while time is
		// stopped.
		if (Time.deltaTime > 0.0f)
		{
			CheckShocking();
			UpdateShocking();
		}
	}

	protected void CheckShocking()
	{
		if (m_owner == null)
		{
			return;
		}

		// Don't shock while grabbed
		GravityBeamAffector gba = m_owner.GetComponent<GravityBeamAffector>();
		if (gba != null && gba.isGrabbed)
		{
			return;
		}

		// Clamped at zero so the equality checks below can act as a ready flag.
		m_currentDelay = Mathf.Max(m_currentDelay - Time.deltaTime, 0.0f);

		GameObject shockedObject = null;
		int objectsFound = 0;

		Collider[] colliders = Physics.OverlapSphere(transform.position, m_shockDistance);
		foreach (Collider c in colliders)
		{
			GameObject go = c.gameObject;

			// Ignore the owner
			if (go == m_owner.gameObject)
			{
				continue;
			}

			// Always shock the player
			if (go.CompareTag("Player"))
			{
				// A Player-tagged collider other than the last target is shocked even before the
				// delay runs out; if this test fails, it still falls through to the pool check
				// below.
				if (m_currentDelay == 0.0f || go != m_shockedObject)
				{
					StartShocking(go);
					return;
				}
			}

			// Add objects to shock pool
			if (m_currentDelay == 0.0f && c.isTrigger == false)
			{
				// Only shock pawns when damaging
				if (m_damageOnlyPawns && go.GetComponent<Pawn>() == null)
				{
					continue;
				}

				++objectsFound;

				// Pick one new shocked object from the pool
				if (Random.value * objectsFound <= 1.0f)
				{
					shockedObject = c.gameObject;
				}
			}
		}

		if (shockedObject != null)
		{
			StartShocking(shockedObject);
		}
	}

	protected void StartShocking(GameObject shockedObject)
	{
		// Start shocking
		if (m_damageType != null)
		{
			Collider collider = shockedObject.collider;
			Vector3 hitPoint = shockedObject.transform.position;
			// Objects with a rigidbody are hit at their pivot; those with only a collider are hit
			// at the bounds point nearest this object.
			if ((shockedObject.rigidbody == null) && (collider != null))
			{
				hitPoint = collider.ClosestPointOnBounds(transform.position);
			}
			Vector3 hitDirection = (hitPoint - transform.position).normalized;

			int hitPoints = m_damageOverride;
			// A negative override defers to the target's own hit points, or 0 when it has no
			// HittableObject.
			if (hitPoints < 0)
			{
				HittableObject h = shockedObject.GetComponent<HittableObject>();
				hitPoints = (h != null) ? h.hitPoints : 0;
			}

			CausePointDamage(shockedObject, hitPoints, hitPoint, hitDirection, -hitDirection, 0.0f, this, m_damageType, collider);
		}

		m_shockedObject = shockedObject;
		m_shockingTime = m_shockDuration;
		m_lineRenderer.enabled = true;
		m_currentDelay = Random.Range(m_shockInterval.min, m_shockInterval.max);
		// A random phase keeps consecutive bolts from sharing the same wave shape.
		m_curveAngle = Random.Range(0.0f, 1000.0f);
	}

	protected void UpdateShocking()
	{
		if (m_shockingTime > 0.0f)
		{
			m_shockingTime = Mathf.Max(m_shockingTime - Time.deltaTime, 0.0f);
			if (m_shockingTime == 0.0f)
			{
				EndShocking();
			}
			else if (m_shockedObject != null)
			{
				Vector3 endPos = m_shockedObject.transform.position;
				if (m_shockedObject.rigidbody == null && m_shockedObject.collider != null)
				{
					endPos = m_shockedObject.collider.ClosestPointOnBounds(transform.position);
				}

				// Extend the shock towards the target over 0.1 seconds
				float speed = Mathf.Min((m_shockDuration - m_shockingTime) / 0.1f, 1.0f);
				endPos = Vector3.Lerp(transform.position, endPos, speed);

				// Get direction and vector to right
				Vector3 dir = endPos - transform.position;
				float distance = dir.magnitude;

				// One vertex per m_vertexDistance plus the end point: 3 units at 0.3 gives 11
				// vertices.
				int vertexCount = Mathf.CeilToInt(distance / m_vertexDistance) + 1;
				// Perpendicular in the XY plane only; a bolt running purely along Z gets a zero
				// offset and stays straight.
				Vector3 offsetDir = new Vector3(dir.y, -dir.x, 0.0f);
				offsetDir.Normalize();

				// Advancing the phase every frame makes the wave crawl along the bolt.
				m_curveAngle += m_curveSpeed * m_vertexDistance;
				float step = -m_curveAngle;

				// Set points
				m_lineRenderer.material.SetTextureScale("_MainTex", new Vector2(m_tilingFactor * distance, 1.0f));
				m_lineRenderer.SetVertexCount(vertexCount);
				for (int i = 0; i < vertexCount; ++i)
				{
					Vector3 pos = Vector3.Lerp(transform.position, endPos, (float)i / (float)(vertexCount - 1));
					if (i > 0)
					{
						// Two sines at a non-integer frequency ratio give an irregular wiggle of
						// at most half m_curveAmount; vertex 0 is skipped so the bolt leaves
						// exactly from this object.
						pos += offsetDir * m_curveAmount * 0.25f * (Mathf.Sin(step) - Mathf.Sin(step * 1.731f));
						step += m_curveDensity * m_vertexDistance;
					}

					// Jitter applies to every vertex, both ends included.
					pos += offsetDir * Random.Range(-m_randomAmount, m_randomAmount) * 0.5f;

					m_lineRenderer.SetPosition(i, pos);
				}
			}
		}
	}

	protected void EndShocking()
	{
		// Only the line is hidden; m_shockedObject is kept for the Player check in CheckShocking.
		m_lineRenderer.enabled = false;
	}
}
