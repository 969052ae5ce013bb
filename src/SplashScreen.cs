/*
 * Runs the splash sequence. On Android outside the editor, it finds the expansion file path,
 * requests a download if the main file is absent and polls for it in a coroutine. It then creates
 * the game manager and runs StartNextScreen, which walks the screens through pre-delay, fade-in,
 * show and fade-out. When the screens are done, it waits for the download flag and loads
 * m_nextScene. The coroutine only sets m_fadeDelta; Update integrates it into m_fadeT, which OnGUI
 * uses as alpha. The first key press sets m_hasSkipped, halving every later fade, and skippable
 * screens end their show time on a key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashScreens : JALTAVELMonoBehaviour
{
    public SplashScreen[] m_screens;
    public SplashScreen[] m_extraScreens;
    /// <summary>
    /// Replacement screens for an entry whose text ID is RATING.
    /// </summary>
    public SplashScreen m_esrbScreen, m_pegiScreen;
    public GUIStyle m_textStyle;
    public string m_nextScene;
    public GameObject m_gameManager;
    public ScriptableObject m_localeData;

	protected SplashScreen m_currentScreen;
    protected string m_currentText;
    protected float m_fadeT;
    protected float m_fadeDelta;
    protected bool m_hasSkipped;

    protected string m_expPath;
    /// <summary>
    /// Starts true so non-Android runs never wait; set false only while pollOBB runs.
    /// </summary>
    protected bool m_downloadCompleted = true;

    [System.Serializable]
    public class SplashScreen
    {
        public Texture2D m_texture;
        public string m_textID;
        public float m_preDelay;
        public float m_fadeInDuration;
        public float m_showDuration;
        public float m_fadeOutDuration;
        public bool m_allowSkipping;
    }

    /// <summary>
    /// Replaces the base Awake with nothing, so the base class's Awake logic does not run for this
    /// component.
    /// </summary>
    protected override void Awake()
    {
    }

	private void Start()
	{
        // Skip OBB checking / load if running on the editor
        if ( !UnityEngine.Application.isEditor && GooglePlayDownloader.RunningOnAndroid() )
        {
            m_expPath = GooglePlayDownloader.GetExpansionFilePath();
            if (m_expPath != null)
            {
                string mainPath = GooglePlayDownloader.GetMainOBBPath(m_expPath);
                string patchPath = GooglePlayDownloader.GetPatchOBBPath(m_expPath);

                UnityEngine.Debug.Log("expPath = " + m_expPath);
                UnityEngine.Debug.Log("MainPath = " + (mainPath != null ? mainPath : "null"));

                if (mainPath == null)
                {
                    GooglePlayDownloader.FetchOBB();
                }

	            // Wait for OBB in coroutine so we don't hold up the main thread
	            m_downloadCompleted = false;
	            // The flag is cleared before the coroutine starts, so StartNextScreen waits at its
	            // end until pollOBB sets it again.
	            StartCoroutine(pollOBB());

            } else {
                UnityEngine.Debug.Log("External storage is not available!");
            }
        }
        else {
            UnityEngine.Debug.Log("Skipping OBB loader");
        }


        GameManager.CreateInstance(m_gameManager);
        
        ChooseScreens();
        StartCoroutine(StartNextScreen());
    }

	protected void ChooseScreens()
    {
        List<SplashScreen> liste = new List<SplashScreen>(m_screens);

        // Rebuilds m_screens as a new array with the same entries in the same order.
        m_screens = liste.ToArray();
    }
	
	protected IEnumerator StartNextScreen()
    {
        for (int i = 0; i < m_screens.Length; ++i)
        {
            m_currentScreen = m_screens[i];

            if (m_currentScreen.m_textID == "RATING") // if trial and en-US
            {
                // A RATING screen is shown only when both conditions hold; otherwise it is skipped
                // entirely. Within this branch s_enUS is already true, so the ESRB screen is the
                // one chosen.
                if (gameManager.trialVersion && GameManager.s_enUS)
                {
                    m_currentScreen = GameManager.s_enUS ? m_esrbScreen : m_pegiScreen; // find current screen as ESRB or PEGI
                    // if not en-US, skip the current screen
                }
                else
                {
                    continue;
                }

            }

            // An empty text ID means the screen shows no text.
            m_currentText = (m_currentScreen.m_textID != string.Empty) ? locale.GetMenuText(m_currentScreen.m_textID) : null;

            float fadeInTime = m_currentScreen.m_fadeInDuration * (m_hasSkipped ? 0.5f : 1.0f); // if skipped, set fadein half

			yield return new WaitForSeconds(m_currentScreen.m_preDelay);
            // A 0.5 s fade gives a delta of 2 per second, so m_fadeT reaches 1 as the wait ends. A
            // zero duration gives an infinite delta, which Clamp01 in Update turns into an instant
            // jump.
            m_fadeDelta = 1.0f / fadeInTime; // fade in delta
			yield return new WaitForSeconds(fadeInTime);


            float startTime = Time.time;
            // Show time is counted in frames of real game time. On a skippable screen any key cuts
            // it short.
            while (Time.time - startTime < m_currentScreen.m_showDuration)
            {
                if (m_currentScreen.m_allowSkipping && inputController.anyKey) // if skipping allowed and any key pressed
                {
                    break;
                }
                yield return null;
            }

            float fadeOutTime = m_currentScreen.m_fadeOutDuration * ( m_hasSkipped ? 0.5f : 1.0f); // if skipped, set fadeout half
            m_fadeDelta = -1.0f / fadeOutTime; // fade out delta
            // The extra 10 ms lets m_fadeT reach 0 before the next screen replaces
            // m_currentScreen.
            yield return new WaitForSeconds(fadeOutTime + 0.01f);
			
        }
        
        // Wait for OBB to download if in progress
        while (!m_downloadCompleted)
            yield return null;

        // Loading only happens after every screen has finished and any expansion download has
        // completed.
        gameManager.LoadLevel(m_nextScene, null);
    }
	
	protected void Update()
    {
        if (m_fadeDelta != 0.0f)
        {
            // m_fadeDelta is never reset to zero, so after the last fade m_fadeT simply stays
            // clamped at 0.
            m_fadeT = Mathf.Clamp01(m_fadeT + m_fadeDelta * Time.deltaTime);
        }

        if ( m_hasSkipped == false && inputController != null && inputController.anyKey)
        {
            m_hasSkipped = true;
        }
    }
    
    protected void OnGUI()
    {
        if (m_fadeT > 0.0f)
        {
            m_textStyle.font = locale.currentFont.m_baseFont;
            m_textStyle.fontSize = 21;
            m_textStyle.normal.background = null;

            // Support 16:10 monitors
            float ar = ((float)Screen.width / (float)Screen.height) / (16.0f / 9.0f);
	        float screenHeight = (float) Screen.height;
	        // Builds a 16:9 rectangle at full screen height, centred horizontally. On 1920x1200
	        // the width becomes 1200 * 16 / 9, about 2133, so the image overhangs both sides by
	        // about 107 pixels.
	        float screenWidth = (float)Screen.width / ar;

	        Rect screenRect = new Rect( (Screen.width-screenWidth) * 0.5f, (Screen.height-screenHeight) * 0.5f, 
	        							screenWidth, screenHeight );
            
            // The whole screen, image and text, is drawn with m_fadeT as its alpha.
            GUI.color = new Color(1.0f, 1.0f, 1.0f, m_fadeT);
            if (m_currentScreen.m_texture != null)
            {
                GUI.DrawTexture(screenRect, m_currentScreen.m_texture);
            }

            if (m_currentText != null)
            {
                GUI.Label(screenRect, m_currentText, m_textStyle);
            }
        }
    }

	
	protected IEnumerator pollOBB()
    {
		bool waiting = false;
		// Checks every 0.1 s until the main expansion file has a path. The activity indicator is
		// started once on the first wait and stopped only if it was started.
		while( GooglePlayDownloader.GetMainOBBPath(m_expPath) == null)
        {
			if ( !waiting ) {
                Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.InversedLarge);
                Handheld.StartActivityIndicator();
                waiting = true;
        	}
			UnityEngine.Debug.Log("Waiting GetMainOBBPath()");
			yield return new WaitForSeconds(0.1f);
		}
		if ( waiting ) {
            Handheld.StopActivityIndicator();
        }

		m_downloadCompleted = true;
    }

}
