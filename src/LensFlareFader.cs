/*
 * Animates a LensFlare on the same object through fade-in, hold and fade-out phases. At the end it
 * either destroys the object or freezes the flare at its end values. SetState starts each phase by
 * resetting the progress t and choosing its rate. LateUpdate then advances t and blends color and
 * brightness until t reaches 1 and the next phase begins. The object also drifts upward in world
 * space every frame.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Graphics/LensFlareFader")]
public class LensFlareFader : JALTAVELMonoBehaviour
{
	public float m_fadeInDuration;
	public float m_holdDuration;
	public float m_fadeOutDuration;
	public Color m_startColor;
	public Color m_color;
	public Color m_endColor;
	public float m_startBrightness;
	public float m_brightness;
	public float m_endBrightness;
	public float m_upSpeed;
	public bool m_destroyAtEnd = true;

	private State state;
	private LensFlare flare;

	/// <summary>
	/// t is the current phase's progress from 0 to 1, and dt is its rate per second; a 2 second
	/// fade-in gives dt 0.5, so t is 0.5 after 1 second.
	/// </summary>
	private float t, dt;

	protected void Start()
	{
		flare = GetComponent<LensFlare>();
		SetState(State.FadeIn);
	}

	protected void LateUpdate()
	{
		t += dt * Time.deltaTime;
		if (t >= 1f)
		{
			// Relies on enum order, so FadeIn moves to Hold, Hold to FadeOut and FadeOut to End.
			SetState(state + 1);
		}
		else
		{
			switch (state)
			{
			case State.Hold:
			{
				break;
			}
			case State.FadeIn:
			{
				SetFlare(Color.Lerp(m_startColor, m_color, t), Mathf.Lerp(m_startBrightness, m_brightness, t));
				break;
			}
			case State.FadeOut:
			{
				SetFlare(Color.Lerp(m_color, m_endColor, t), Mathf.Lerp(m_brightness, m_endBrightness, t));
				break;
			}
			}
		}

		transform.Translate(Vector3.up * Time.deltaTime * m_upSpeed, Space.World);
	}

	/// <summary>
	/// The parameters share their names with the fields, so inside this method m_color and
	/// m_brightness mean the arguments.
	/// </summary>
	private void SetFlare(Color m_color, float m_brightness)
	{
		flare.color = m_color;
		flare.brightness = m_brightness;
	}

	private void SetState(State newState)
	{
		state = newState;
		t = 0f;
		switch (state)
		{
		case State.FadeIn:
		{
			SetFlare(m_startColor, m_startBrightness);
			SetDelta(m_fadeInDuration);
			break;
		}
		case State.Hold:
		{
			SetFlare(m_color, m_brightness);
			SetDelta(m_holdDuration);
			break;
		}
		case State.FadeOut:
		{
			SetFlare(m_color, m_brightness);
			SetDelta(m_fadeOutDuration);
			break;
		}
		case State.End:
		{
			if (!m_destroyAtEnd)
			{
				SetFlare(m_endColor, m_endBrightness);
				// With dt at 0, t stays 0 and the End state never changes the flare again; only
				// the upward movement continues.
				dt = 0f;
			}
			else
			{
				JALTAVELDestroy(gameObject);
			}
			break;
		}
		}
	}

	private void SetDelta(float duration)
	{
		if (duration > 0f)
		{
			dt = 1f / duration;
			return;
		}
		// A zero or negative duration skips the phase at once by recursing into the next state, so
		// all-zero durations run straight through to End.
		SetState(state + 1);
	}

	private enum State
	{
		FadeIn,
		Hold,
		FadeOut,
		End
	}
}
