/*
 * Shows a frame-rate readout in a GUIText near the top right of the screen. It is refreshed every
 * updateInterval seconds with the average rate and the longest and shortest frames of that
 * interval, plus counts of pawns and of non-kinematic rigidbodies that refresh more slowly. Update
 * gathers per-frame figures into the private fields and resets them after each readout, and
 * CalcPawns fills the count fields.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Core/Debugging/HUDFPS")]
public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	public float updateIntervalSlow = 2.0f;

	private float			accum;
	private int				frames;
	private float			thisFrameLength;
	private float			thisFrameRate;
	private float 			slowestFrameLength;
	private float 			slowestFrameRate;
	private float 			fastestFrameLength;
	private float 			fastestFrameRate;
	private float 			timeleft;
	private float 			timeleftSlow;

	private int m_characters;
	private int m_pawns;
	private int m_awakeObjects;
	private int m_totalObjects;

	void Start()
	{
		if (!guiText)
		{
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}

		// GUIText positions are viewport coordinates, so this is 90% across and 95% up.
		guiText.transform.position = new Vector3(0.9f, 0.95f, 0f);
		timeleft = updateInterval;
	}

	void Update()
	{
		timeleft -= Time.deltaTime;
		timeleftSlow -= Time.deltaTime;
		// Frame time in milliseconds and rate, both scaled by timeScale: a 0.02 s frame at time
		// scale 1 gives 20 ms and 50 FPS.
		thisFrameLength = Time.timeScale * Time.deltaTime * 1000;
		thisFrameRate = Time.timeScale / Time.deltaTime;

		// Change the slowest frame time we have if we have a new record.
		if (thisFrameLength > slowestFrameLength)
		{
			slowestFrameLength = thisFrameLength;
			slowestFrameRate = thisFrameRate;
		}

		// Change the fastest frame time we have if we have a new record.
		if (thisFrameLength < fastestFrameLength)
		{
			fastestFrameLength = thisFrameLength;
			fastestFrameRate = thisFrameRate;
		}

		// Average the FPS.
		accum += thisFrameRate;
		frames++;

		// Check if we're at the end of the interval.
		if (timeleft <= 0.0f)
		{
		 	// This averages per-frame rates, not frames over elapsed time: frames of 50 and 25 FPS
		 	// average 37.5.
		 	float fps = accum / frames;

			if (timeleftSlow <= 0.0f)
			{
				// timeleftSlow starts at zero, so counts are first taken at the first readout; it
				// is checked only at readouts, so counts refresh at the first readout after each
				// slow interval passes.
				timeleftSlow += updateIntervalSlow;
				CalcPawns();
			}
			
		 	//DisplayText
			var txt = string.Format(	"{0:F2} FPS\n" +
										"\n" +
										"Max:{1:F2}ms ({2:F0} FPS)\n" +
										"Min:{3:F2}ms ({4:F0} FPS)\n" +
										"\n" +
										"Pawns:\n" +
										"  {5} Chars\n" +
										"  {6} Others\n" +
										"\n" +
										"Physics:\n" +
										"  {7} Awake\n" +
										"  {8} Total", fps, 
										fastestFrameLength, fastestFrameRate, 
										slowestFrameLength, slowestFrameRate, 
										m_characters, m_pawns, 
										m_awakeObjects, m_totalObjects);
			guiText.text = txt;

			// Change color.
			if (fps > 29.9f)
			{
				guiText.material.color = Color.green;
			}
			else if (fps > 14.9f)
			{
				guiText.material.color = Color.yellow;
			}
			else
			{
				guiText.material.color = Color.red;
			}

			// Adding instead of assigning carries any overshoot into the next interval; the
			// extremes reset to MinValue and MaxValue so the next frame sets both.
			timeleft += updateInterval;
			slowestFrameLength = float.MinValue;
			slowestFrameRate = 0;

			fastestFrameLength = float.MaxValue;
			fastestFrameRate = 0;

			accum = 0.0f;
			frames = 0;
		}
	}

	void CalcPawns()
	{
		// Populate pawns.
		var all = FindSceneObjectsOfType(typeof(Pawn)) as Pawn[];

		m_characters = 0;
		m_pawns = 0;
		foreach (var p in all)
		{
			if (p is CharacterPawn)
			{
				m_characters++;
			}
			else
			{
				m_pawns ++;
			}
		}

		// Populate rigidbodies.
		var allRbs = FindSceneObjectsOfType(typeof(Rigidbody)) as Rigidbody[];

		m_awakeObjects = 0;
		m_totalObjects = 0;
		foreach (var rb in allRbs)
		{
			// Ignore kinematics, assume they don't update themselves anyway.
			if (rb.isKinematic)
			{
				continue;
			}

			m_totalObjects ++;

			// A body counts as awake whenever the physics engine has not put it to sleep.
			if (!rb.IsSleeping())
			{
				m_awakeObjects++;
			}
		}
	}
}
