/*
 * Controls an end-of-demo screen. On Start it swaps each listed renderer's texture for a localized
 * version when the system language is not English. Each frame it adds elapsed time until a jump,
 * melee or trigger input, the Esc button, or a timeout sets done. Callers poll done, and once it
 * is set it stays true. Both steps do nothing when no GameManager instance exists.
 */
using UnityEngine;



public class DemoEndLogic : JALTAVELMonoBehaviour {
	/*-----------------------------------------------------------------------------
	--       Public methods                                                      --
	-----------------------------------------------------------------------------*/



	public bool done { get { return m_done; } }


	/*-----------------------------------------------------------------------------
	--       Unity methods                                                       --
	-----------------------------------------------------------------------------*/
	protected void Start() {
		m_done = false;
		m_duration = 0.0f;

		if( GameManager.GetInstance() == null ) {
			return;
		}

		string languageString = locale.GetLanguageString( Application.systemLanguage );

		// "en" is the only language that keeps the original textures.
		if( languageString != "en" ) {
			string postfix = "_" + languageString;

			foreach( Renderer go in m_texts ) {
				Texture texture = go.material.mainTexture;
				// Looks up Locale/DemoEnd/<texture name>_<language> in Resources. If no such
				// texture exists, Load returns null and the material ends up with no main texture.
				Texture localized = ( Texture )Resources.Load( "Locale/DemoEnd/" + texture.name + postfix, typeof( Texture ) );
				go.material.mainTexture = localized;
			}
		}
	}



	protected void Update() {
		if( m_done == true ) {
			return;
		}
		if( GameManager.GetInstance() == null ) {
			return;
		}

		m_duration += Time.deltaTime;

		// The timeout is checked after this frame's delta is added, so the screen ends on the
		// first frame whose running total exceeds about 66.67 seconds.
		if( inputController.jump ||
			inputController.melee ||
			inputController.trigger1 ||
			Input.GetButtonDown( "Esc" ) ||
			m_duration > 66.666666f
			) {
			Debug.Log( "DemoEnd done" );
			m_done = true;
		}
	}



	/*-----------------------------------------------------------------------------
	--       Protected / private parameters and fields                           --
	-----------------------------------------------------------------------------*/
	// Public
	public Renderer[] m_texts;

	// Protected
	protected bool m_done;
	protected float m_duration;
};
