/*
 * Shows a floating title and description panel for the object the player has aimed at long enough,
 * and UpdateDisplay drives it each frame. UpdateDisplay picks the target, and SetTarget turns
 * target changes into pending info or close requests. UpdateState then advances a small state
 * machine (Closed, Open, Display, DelayedClose, Close) whose m_scale runs from 0 to 1 and back.
 * SetState does the one-time work of entering a state, and m_scale then drives text alpha and
 * light intensity. A new target makes the current panel close fully before the pending one opens.
 * The panel is scaled by camera distance and kept inside the viewport.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Weapons/InfoLaserDisplay")]
public class InfoLaserDisplay : JALTAVELMonoBehaviour {
	public float m_activateDuration = 1.5f;
	public float m_offset = 1.5f;
	public float m_fadeDuration = 0.2f;
	public float m_flickerIntensity = 0.3f;
	public TextMesh m_titleMesh;
	public Transform m_titleBackgoundPlane;
	public TextMesh m_descriptionMesh;
	public Transform m_descriptionBackgoundPlane;
	public Light m_light;
	public bool m_alignToHitPoint;
	public Color m_textColor;
	public Vector3 m_hoverAmplitude;
	public Vector3 m_hoverSpeed;
	public float m_cameraDistanceMin;
	public float m_cameraDistanceMax;
	public float m_scaleMultiplier;
	public SingleSound m_openSound;
	
	/// <summary>
	/// Close has no entry work in SetState, so it keeps the current m_scale and the fade-out starts
	/// from wherever the fade-in had reached. Uninitialized is the field's default until Start sets
	/// Closed.
	/// </summary>
	protected enum State {
		Uninitialized,
		Closed,
		Open,
		Display,
		Close,
		DelayedClose,
	}
		
	protected bool m_infoEnabled = false;
	protected float m_lightIntensity = 0f;
	/// <summary>
	/// Next description to show. It waits here while the current panel closes and is moved into
	/// m_info when Open is entered.
	/// </summary>
	protected InfoLaserDescription m_pendingInfo;
	protected InfoLaserDescription m_info;
	
	protected float m_scale;
	protected Vector3 m_titleHoverAngle;
	protected Vector3 m_descriptionHoverAngle;
	
	/// <summary>
	/// m_lastAimingObject and m_time form the dwell timer: m_time counts seconds spent aiming at
	/// the same transform.
	/// </summary>
	protected Transform m_lastAimingObject;
	protected float m_time;
	protected float m_timeStartedToClose;
	
	protected State m_state;
	
	protected void Start()
	{
		if(m_light != null)
		{
			m_lightIntensity = m_light.intensity;
		}

		// Detaching makes the display a root object, so the world position set each frame in
		// UpdateDisplay is used directly.
		transform.parent = null;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = ScaleFactor();
		
		m_titleHoverAngle = Vector3.zero;
		m_descriptionHoverAngle = new Vector3(5.0f, 10.0f, 15.0f) + Random.insideUnitSphere * 10.0f;
		
		SetState(State.Closed);
	}
	
	public Vector3 ScaleFactor() {
		Camera viewCamera = Camera.main;
		if (viewCamera == null)
		{
			return Vector3.one;
		}
		// The camera's distance along z, clamped to [min, max], is mapped linearly to a scale from
		// 1 to 1 + m_scaleMultiplier. Example: min 10, max 30, multiplier 0.5 and camera at z =
		// -20 give (20 - 10) / 20 = 0.5, so the scale is 1.25.
		float newZUnit = Mathf.Clamp(Mathf.Abs(viewCamera.transform.position.z), m_cameraDistanceMin, m_cameraDistanceMax);
		float scale;
		// When the clamped distance equals the minimum, including when min equals max, the scale
		// is 1 and the division with a zero range is never reached.
		if(newZUnit - m_cameraDistanceMin > 0)
		{
			scale = m_cameraDistanceMax - m_cameraDistanceMin;
			scale = (newZUnit - m_cameraDistanceMin)/ scale;
			scale = scale * m_scaleMultiplier + 1.0f;
		}
		else
		{
			scale = 1.0f;
		}
		return new Vector3(scale, scale, scale);
	}
	
	public void SetTarget(InfoLaserDescription info)
	{
		if (info != null)
		{
			// Passing the current or already pending target does nothing, so calling this every
			// frame with the same info doesn't restart the panel.
			if (info != m_info && info != m_pendingInfo)
			{
				m_pendingInfo = info;
				// An open panel fades out first, and UpdateState's Closed case then opens the
				// pending info.
				if (m_state != State.Closed)
				{
					SetState(State.Close);
				}
			}
		}
		else
		{
			// Losing the target closes the panel only from Display, through a one-second delay; in
			// Open or Close the running fade continues.
			if (m_state == State.Display)
			{
				SetState(State.DelayedClose);
			}
		}
	}
	
	protected void SetState(State newState)
	{
		// Re-entering the same state is ignored, so the entry work below runs once per change.
		if (m_state == newState)
		{
			return;
		}
		
		m_state = newState;
		
		switch (m_state)
		{
		case State.Open:
			m_titleMesh.gameObject.SetActiveRecursively(true);
			m_descriptionMesh.gameObject.SetActiveRecursively(true);
			// The light is turned on only when the quality settings allow at least five pixel
			// lights.
			if (m_light != null && QualitySettings.pixelLightCount >= 5)
			{
				m_light.gameObject.active = true;
			}
			
			// Open is entered from Closed only once pending info is set (see UpdateState), and
			// this hand-over relies on that.
			m_info = m_pendingInfo;
			m_pendingInfo = null;
			
			// set up text
			m_info.UpdateText();
			m_titleMesh.text = m_info.title;			
			m_descriptionMesh.text = m_info.description;
			
			m_scale = 0.0f;
			
			// set up plane sizes
			if (m_titleBackgoundPlane != null)
			{
				Bounds txtBounds = m_titleMesh.renderer.bounds;
				// Each background plane is sized from its text's renderer bounds as 2.5 times the
				// extents plus a fifth of the x extent. Example: extents (2, 0.5, 0) give a scale
				// of (5.4, 1.25, 0). The plane is shifted right by the x extent, upward for the
				// title and downward for the description.
				m_titleBackgoundPlane.transform.localScale = txtBounds.extents * 2.5f + new Vector3(txtBounds.extents.x / 5.0f, 0.0f, 0.0f);
				m_titleBackgoundPlane.transform.localPosition = new Vector3(txtBounds.extents.x, txtBounds.extents.y, 0.0f);
			}
			
			if (m_descriptionBackgoundPlane != null)
			{
				Bounds txtBounds = m_descriptionMesh.renderer.bounds;
				m_descriptionBackgoundPlane.transform.localScale = txtBounds.extents * 2.5f+ new Vector3(txtBounds.extents.x / 5.0f, 0.0f, 0.0f);
				m_descriptionBackgoundPlane.transform.localPosition = new Vector3(txtBounds.extents.x, -txtBounds.extents.y, 0.0f);
			}
			
			if (m_openSound != null)
			{
				m_openSound.Play(gameObject);
			}
			
			levelScript.NotifyEvent(m_info.gameObject, "InfoLaserOpened");
			break;
		case State.Display:
			m_scale = 1.0f;
			break; //nothing else to do
		case State.DelayedClose:
			m_timeStartedToClose = Time.time;
			break; //wait until done...            
		// Closing hides the text and the light. The closed event is sent only if a description had
		// been shown.
		case State.Closed:
			m_titleMesh.gameObject.SetActiveRecursively(false);
			m_descriptionMesh.gameObject.SetActiveRecursively(false);
			if (m_light != null)
			{
				m_light.gameObject.active = false;
			}
			m_scale = 0.0f;
			
			if (m_info != null)
			{
				levelScript.NotifyEvent(m_info.gameObject, "InfoLaserClosed");
			}
			
			m_info = null;
			break;
		}
	}
	
	protected void UpdateState()
	{
		switch (m_state)
		{
		case State.Open:
			// m_scale grows at 1 / m_fadeDuration per second, so with the default 0.2 the fade
			// takes 0.2 seconds. Display then pins the scale at exactly 1.
			m_scale += Time.deltaTime / m_fadeDuration;
			if (m_scale >= 1.0f)
			{
				SetState(State.Display);
			}
			break;
		case State.Close:
			m_scale -= Time.deltaTime / m_fadeDuration;
			if (m_scale <= 0.0f)
			{
				SetState(State.Closed);
			}
			break;
		case State.DelayedClose:
			// The delay is fixed at one second after DelayedClose was entered.
			if (Time.time - m_timeStartedToClose > 1.0f)
			{
				SetState(State.Close);
			}
			break;
		case State.Closed:
			// A pending target opens here, one update after the previous panel finished closing.
			if (m_pendingInfo != null)
			{
				SetState(State.Open);
			}
			break;
		}
	}
	
	/// <summary>
	/// Clears the dwell timer and forces Closed. m_pendingInfo is left as is, so a pending target
	/// still opens on the next UpdateState.
	/// </summary>
	public void ResetDisplay()
	{
		m_lastAimingObject = null;
		m_time = 0.0f;
		SetTarget(null);
		SetState(State.Closed);
	}
	
	public void UpdateDisplay(Transform aimingHitObject, Vector3 aimingHitPoint, Vector3 fireEffectPosition)
	{
		// Changing the aim target, including to or from null, restarts the dwell time.
		if (m_lastAimingObject != aimingHitObject)
		{
			m_time = 0.0f;
		}
		m_time += Time.deltaTime;
		
		m_lastAimingObject = aimingHitObject;
		InfoLaserDescription info = null;
		// Info appears only after aiming at the same object for longer than m_activateDuration
		// seconds, and never for an object held by the gravity beam.
		if (aimingHitObject != null && m_time > m_activateDuration)
		{
			info = aimingHitObject.GetComponent<InfoLaserDescription>();
			if (info != null)
			{
				GravityBeamAffector affector = info.GetComponent<GravityBeamAffector>();
				if (affector != null && affector.isGrabbed)
				{
					//Item is being grabbed, so don't show the info
					info = null;
				}
			}
		}
		
		// A cutscene that hides the player, or an inactive player, hides the panel whatever is
		// aimed at.
		if ((CutsceneBase.current != null && CutsceneBase.current.isPlayerVisible == false) || player != null && player.active == false)
		{
			info = null;
		}
		
		SetTarget(info);
		UpdateState();
		
		// Pulse the info , for one thing, this scripts state is ticked before the zoom state is set, so doing things here 
		// may be more appropriate
		if (m_state != State.Closed && m_info != null)
		{
			// The panel anchors either at the exact hit point or at the described object's own
			// position.
			transform.position = m_alignToHitPoint ? aimingHitPoint : m_info.transform.position;
			
			transform.localScale = ScaleFactor();
			
			// The panel is pushed m_offset units from the anchor toward the fire effect, then
			// shifted horizontally to stay inside the viewport, shrunk when it is wider than that.
			Vector3 translate = ConstrainToViewport(Vector3.Normalize(fireEffectPosition - transform.position) * m_offset);
			transform.Translate(translate);
			
			// The title bobs on a sine wave on each axis around its parent. The angles advance by
			// m_hoverSpeed radians per second.
			translate.x = m_hoverAmplitude.x * Mathf.Sin(m_titleHoverAngle.x);
			translate.y = m_hoverAmplitude.y * Mathf.Sin(m_titleHoverAngle.y);
			translate.z = m_hoverAmplitude.z * Mathf.Sin(m_titleHoverAngle.z);
			m_titleMesh.transform.localPosition = translate;
			m_titleHoverAngle += m_hoverSpeed * Time.deltaTime;
			
			Color col = m_textColor;
			float flicker = m_flickerIntensity / 3f;
			// Random.Range(0, 3) with ints yields 0, 1 or 2, so alpha jumps between three levels
			// that top out at m_scale. With m_flickerIntensity 0.3, flicker is 0.1 and alpha is
			// m_scale times 0.8, 0.9 or 1.0.
			col.a = m_scale * (Random.Range(0, 3) * flicker + (1.0f - flicker * 2f));
			m_titleMesh.renderer.material.color = col;
			m_descriptionMesh.renderer.material.color = col;
			
			if (m_light)
			{
				m_light.intensity = m_lightIntensity * m_scale;
			}
			
			// Fonts follow the current locale. The renderer material is replaced with the font's
			// own material at the same time so glyphs draw from the matching texture.
			if(m_titleMesh.font != locale.currentFont.m_infolaserTitleFont)
			{
				m_titleMesh.font = locale.currentFont.m_infolaserTitleFont;
				m_titleMesh.renderer.material = locale.currentFont.m_infolaserTitleFont.material;
			}
			if(m_descriptionMesh.font != locale.currentFont.m_infolaserDescriptionFont)
			{
				m_descriptionMesh.font = locale.currentFont.m_infolaserDescriptionFont;
				m_descriptionMesh.renderer.material = locale.currentFont.m_infolaserDescriptionFont.material;
			}
		}
	}
	
	/// <summary>
	/// Returns offset with its x adjusted so the panel, measured from anchor plus offset along +x,
	/// fits between 10% and 90% of the viewport width. It shrinks transform.localScale when the
	/// panel can't fit.
	/// </summary>
	protected Vector3 ConstrainToViewport (Vector3 offset)
	{
		// compute the viewport position of the description
		if (m_titleMesh != null && m_descriptionMesh != null)
		{
			// Reset the scale factor so we start getting what it actually is...
			transform.localScale = ScaleFactor();
			
			float length = 0;
			// Panel width is the wider of the title and the description plus a 0.2 unit margin.
			if (m_titleMesh.renderer.bounds.size.x > m_descriptionMesh.renderer.bounds.size.x + 0.2f)
			{
				length = m_titleMesh.renderer.bounds.size.x;
			}
			else
			{
				length = m_descriptionMesh.renderer.bounds.size.x + 0.2f;
			}
			
			// compute origin point and length
			float minX = 0.1f;
			float maxX = 0.9f;
			Vector3 worldOrigin = transform.position + offset;
			Vector3 worldEnd = transform.position + offset + new Vector3(length, 0.0f, 0.0f);
			Vector3 viewOrigin = Camera.main.WorldToViewportPoint(worldOrigin);
			Vector3 viewEnd = Camera.main.WorldToViewportPoint(worldEnd);
			Vector3 minvPoint = new Vector3(minX, viewOrigin.y, viewOrigin.z);
			Vector3 maxvPoint = new Vector3(maxX, viewEnd.y, viewEnd.z);
			Ray originRay = Camera.main.ViewportPointToRay(minvPoint);
			// Rays through the viewport limits are intersected with the z = 0 plane (t = -origin.z
			// / direction.z), giving the world x of the left and right limits there.
			Vector3 wOrigin = originRay.origin + originRay.direction * (-originRay.origin.z / originRay.direction.z);
			
			originRay = Camera.main.ViewportPointToRay(maxvPoint);
			Vector3 wEnd = originRay.origin + originRay.direction * (-originRay.origin.z / originRay.direction.z);
			
			float wLength = wEnd.x - wOrigin.x;
			// A panel that is too wide shrinks by the ratio of the widths. For example, length 8
			// and wLength 6 give 0.75 times ScaleFactor and a new length of 6.
			if (length > wLength)
			{
				transform.localScale = ScaleFactor() * (wLength /length);
				length = length * (wLength /length);
				
				worldEnd = transform.position + offset + new Vector3(length, 0.0f, 0.0f);
				viewEnd = Camera.main.WorldToViewportPoint(worldEnd);
				maxvPoint = new Vector3(maxX, viewEnd.y, viewEnd.z);
			}
			
			// Left overflow shifts the panel right so its left edge lands on the 10% line;
			// otherwise right overflow shifts it left onto the 90% line. The debug lines mark the
			// clamped side in red.
			if (viewOrigin.x < minX)
			{
				Debug.DrawLine(worldOrigin, wOrigin, Color.red);
				Debug.DrawLine(worldEnd, wEnd, Color.green);
				
				Debug.DrawLine(wOrigin-Vector3.up * 0.25f, wOrigin+Vector3.up * 0.25f, Color.red);
				Debug.DrawLine(wEnd-Vector3.up * 0.25f, wEnd+Vector3.up * 0.25f, Color.green);
				
				offset += new Vector3(wOrigin.x - worldOrigin.x, 0.0f, 0.0f);
			}
			else if (viewEnd.x > maxX)
			{
				Debug.DrawLine(worldOrigin, wOrigin, Color.green);
				Debug.DrawLine(worldEnd, wEnd, Color.red);
				
				Debug.DrawLine(wOrigin-Vector3.up * 0.25f, wOrigin+Vector3.up * 0.25f, Color.green);
				Debug.DrawLine(wEnd-Vector3.up * 0.25f, wEnd+Vector3.up * 0.25f, Color.red);
				
				offset += new Vector3(wEnd.x - worldEnd.x, 0.0f, 0.0f);
			}
			else
			{
				Debug.DrawLine(worldOrigin, wOrigin, Color.green);
				Debug.DrawLine(worldEnd, wEnd, Color.green);
				
				Debug.DrawLine(wOrigin-Vector3.up * 0.25f, wOrigin+Vector3.up * 0.25f, Color.green);
				Debug.DrawLine(wEnd-Vector3.up * 0.25f, wEnd+Vector3.up * 0.25f, Color.green);
			}
		}
		return offset;
	}
}
