using UnityEngine;
using System.Collections;

/// <summary>
/// Controls all the aspects of the Game HUD display 
/// </summary>
[AddComponentMenu("Scripts/GUI/HUD/MainHUDLogic")]
public class MainHUDLogic : JALTAVELMonoBehaviour
{
    /// <summary>
    /// Maximillians health bar.
    /// </summary>
    public GUITexture m_healthBarMaximillian;
    /// <summary>
    /// Cached original pixel-inset width of Maximillians health bar.
    /// </summary>
    public float m_originalHealtBarWidthMaximillian;
    /// <summary>
    /// The maximillian pawn.
    /// </summary>
    public Pawn m_maximillianPawn;
    public SingleSound m_infoSound;
    public SingleSound m_hintSound;
    public SingleSound m_objectiveSound;
    public GUITexture[] m_healthBar;
    public GUITexture[] m_healthMaxBar;
    public GUITexture[] m_heatBar;
    public GUITexture[] m_heatMaxBar;
    public GUITexture[] m_grenadesIcons;
    /// <summary>
    /// Arrays sized by MaxPlayerConnections are indexed by player id in Awake and Update. The
    /// inspector arrays m_healthBar, m_heatBar and the others need at least this many entries.
    /// </summary>
    public GUIElement[] m_pendingPlayerLabels = new GUIElement[GameManager.MaxPlayerConnections];
    public GUIElement[] m_playerJoinLabels = new GUIElement[GameManager.MaxPlayerConnections];
    protected float[] m_origHealthBarWidths = new float[GameManager.MaxPlayerConnections];
    protected float[] m_origHeatBarWidths = new float[GameManager.MaxPlayerConnections];
    public HUDIcon m_weaponIcon;
    public HUDIcon m_grenadeHighlightIcon;
    public GUIText m_explosiumCount;
    public HUDIcon m_healthIcon;

    public HUDTextItem m_currentObjective;
    public HUDTextItem m_currentHint;
    public HUDTextItem m_currentSubtitle;

    public HUDTextItem m_connectController;

    /// <summary>
    /// Whether the HUD is visible.
    /// </summary>
    protected bool m_visible = true;
    public Transform m_playerHUD;
    protected Color[] m_originalPlayerHUDColor;
    protected GUIElement[] m_hudElements;
    protected WeaponAttachmentProjectileBarrel m_rockCutter;

    /// <summary>
    /// Any watermark that needs to be rendered.
    /// </summary>
    public GUITexture m_waterMark;
    /// <summary>
    /// Show this "god mode" label if you are currently flagged as god.
    /// </summary>
    public GUIText m_godMode;

    /// <summary>
    /// Array of all GUIText objects that use the base font. Added at runtime
    /// so it can be preset per scene. Load event is too late to set an element 
    /// font in the heading. Not set on anything that uses the menu font.
    /// </summary>
    public GUIText[] m_baseFontGUITexts;
    /// <summary>
    /// Array of all GUIText objects that use the menu font. Added at runtime
    /// so it can be preset per scene. Load event is too late to set an element 
    /// font in the heading. Not set on anything that uses the base font.
    /// </summary>
    public GUIText[] m_menuFontGUITexts;

    /// <summary>
    /// The HUD camera.
    /// </summary>
    protected Camera m_hudCamera;
    protected bool m_hasGrenades;
    private float m_joystickPollTime = 0.0f;
    private int m_fadeGeneration = 0;

    /// <summary>
    /// Getter for <see cref="m_visible"/>
    /// </summary>
    /// <value><c>true</c> if is visible; otherwise, <c>false</c>.</value>
    public bool isVisible { get { return m_visible; } }

    public AudioListener listener
    {
        get
        {
            // This searches the children every time it is read and needs a main camera with a
            // child named AudioListener.
            return Camera.main.transform.FindChild("AudioListener").GetComponent<AudioListener>();
        }
    }

    /// <summary>
    /// Returns the HudCamera.
    /// </summary>
    /// <value>The hud camera.</value>
    public Camera hudCamera
    {
        get
        {
            return m_hudCamera;
        }
    }

    /// <summary>
    /// Called by records to set the visible status of the watermark.
    /// </summary>
    /// <value><c>true</c> if show water mark; otherwise, <c>false</c>.</value>
    public bool showWaterMark
    {
        set
        {
            if (m_waterMark != null)
            {
                m_waterMark.enabled = value;
            }
        }
    }

    public void PickedUpItemCallback(InventoryItem item)
    {
        WeaponAttachmentBarrel barrel = item.GetComponent<WeaponAttachmentBarrel>();

        if ( barrel != null && barrel.m_fireType == FireType.FireType_Secondary )
        {
            m_hasGrenades = true;
            m_grenadesIcons[barrel.m_hudIconIdx].enabled = true;
        }
        // The heat bars show once a rock cutter barrel is picked up here. Without one, the heat
        // bars stay hidden.
        if ( item.m_identifier == "RockCutterBarrel" )
        {
            m_rockCutter = item.GetComponent<WeaponAttachmentProjectileBarrel>();
        }
    }

    public void DroppedItemCallback(InventoryItem item)
    {
        WeaponAttachmentBarrel barrel = item.GetComponent<WeaponAttachmentBarrel>();

        if ( barrel != null && barrel.m_fireType == FireType.FireType_Secondary )
        {
            m_grenadesIcons[barrel.m_hudIconIdx].enabled = false;
            // m_hasGrenades is rebuilt from the icons that are still enabled, so dropping one
            // grenade type keeps the count visible while another type is held.
            bool hasGrenades = false;
            for ( int i = 0; i < m_grenadesIcons.Length; ++i )
            {
                if ( m_grenadesIcons[i].enabled )
                {
                    hasGrenades = true;
                }
            }
            m_hasGrenades = hasGrenades;
        }
        if ( item.m_identifier == "RockCutterBarrel" )
        {
            m_rockCutter = null;
        }
    }

    public void RegisterCallbacks(Inventory inv)
    {
        // Registering twice adds the handlers twice. Each registration needs a matching
        // UnRegisterCallbacks.
        inv.m_playerPickedUpCallbacks += PickedUpItemCallback;
        inv.m_playerDroppedCallbacks += DroppedItemCallback;
    }

    public void UnRegisterCallbacks(Inventory inv)
    {
        inv.m_playerPickedUpCallbacks -= PickedUpItemCallback;
        inv.m_playerDroppedCallbacks -= DroppedItemCallback;
    }

    /// <summary>
    /// Sets the HUD visible status.
    /// </summary>
    /// <param name="visible">If set to <c>true</c> visible.</param>
    public void SetVisible(bool visible)
    {
        SetVisible(visible, 0.0f);
    }

    /// <summary>
    /// Sets the HUD's visible status with a fade effect.
    /// </summary>
    /// <param name="visible">Visible.</param>
    /// <param name="fadeDuration">Fade duration.</param>
    public void SetVisible(bool visible, float fadeDuration)
    {
        m_visible = visible;
        ++m_fadeGeneration;
        // Indices match m_originalPlayerHUDColor, which CachePlayerHUDInfo fills in the same
        // order. Showing the HUD restores each element's cached alpha, not full opacity.
        for (int i = 0; i < m_hudElements.Length; ++i)
        {
            float destAlpha = 0.0f;
            if (visible)
            {
                destAlpha = m_originalPlayerHUDColor[i].a;
            }
            GUITexture elem = SafeCast<GUITexture>(m_hudElements[i]);
            if (elem != null)
            {
                // Each call starts new fades. Older fades see the changed generation and stop
                // before writing the alpha again.
                StartCoroutine(FadePlayerHUDtFunc(elem, fadeDuration, destAlpha));
            }
            else
            {
                GUIText text = SafeCast<GUIText>(m_hudElements[i]);
                // Elements that are neither textures nor texts reach this call as null and throw
                // when the fade starts.
                StartCoroutine(FadePlayerHUDtFunc(text, fadeDuration, destAlpha));
            }
        }
    }

    /// <summary>
    /// Fades the HUD element from its current alpha to destAlpha.
    /// </summary>
    /// <param name="elem">Elem.</param>
    /// <param name="fadeDuration">Fade duration.</param>
    /// <param name="destAlpha">Desired alpha.</param>
    protected IEnumerator FadePlayerHUDtFunc(GUITexture elem, float fadeDuration, float destAlpha)
    {
        float startAlpha = elem.color.a;
        float fadeT = 0.0f;
        int generation = m_fadeGeneration;
        while (fadeT < 1.0f && generation == m_fadeGeneration)
        {
            if (fadeDuration == 0.0f)
            {
                // A zero duration sets the alpha in a single frame.
                fadeT = 1.0f;
            }
            else
            {
                fadeT += Time.deltaTime / fadeDuration;
            }
            Color c = elem.color;
            c.a = Mathf.Lerp(startAlpha, destAlpha, fadeT);
            elem.color = c;
            yield return 0;
        }
    }

    protected IEnumerator FadePlayerHUDtFunc(GUIText elem, float fadeDuration, float destAlpha)
    {
        float startAlpha = elem.material.color.a;
        float fadeT = 0.0f;
        int generation = m_fadeGeneration;
        while (fadeT < 1.0f && generation == m_fadeGeneration)
        {
            if (fadeDuration == 0.0f)
            {
                fadeT = 1.0f;
            }
            else
            {
                fadeT += Time.deltaTime / fadeDuration;
            }
            Color c = elem.material.color;
            c.a = Mathf.Lerp(startAlpha, destAlpha, fadeT);
            elem.material.color = c;
            yield return 0;
        }
    }

    /// <summary>
    /// Caches the player HUD info so we can revert the opacity.
    /// </summary>
    private void CachePlayerHUDInfo()
    {
        // Passing true includes inactive children, so elements that are hidden when this runs
        // still fade with the others later.
        m_hudElements = m_playerHUD.GetComponentsInChildren<GUIElement>(true);
        m_originalPlayerHUDColor = new Color[m_hudElements.Length];
        for (int C = 0; C < m_hudElements.Length; ++C)
        {
            GUITexture elem = SafeCast<GUITexture>(m_hudElements[C]);
            if (elem != null)
            {
                m_originalPlayerHUDColor[C] = elem.color;
            }
            else
            {
                GUIText text = SafeCast<GUIText>(m_hudElements[C]);
                if (text != null)
                {
                    m_originalPlayerHUDColor[C] = text.material.color;
                }
                else
                {
                    // White is only a fallback for other element types. It gives them alpha 1 when
                    // the HUD is shown again.
                    m_originalPlayerHUDColor[C] = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// Stash-off of the HUD camera, as well as cache off the original x and y sizes, of the health bars.
    /// </summary>
    protected override void Awake()
    {
        m_waterMark.enabled = false;
        // This requires an object tagged HUDCamera to exist when Awake runs.
        m_hudCamera = GameObject.FindGameObjectWithTag("HUDCamera").camera;
     
        m_originalHealtBarWidthMaximillian = m_healthBarMaximillian.pixelInset.width;
        GameObject mainCameraObj = GameObject.FindWithTag("MainCamera");
        if (mainCameraObj != null)
        {
            LayerMask culler = (LayerMask)mainCameraObj.camera.cullingMask;
            // The HUD layer is removed from the main camera so HUD elements are drawn only by the
            // HUD camera.
            culler = culler & ~(1 << LayerMask.NameToLayer("HUD"));
            mainCameraObj.camera.cullingMask = (int)culler;
        }
        for (int i = 0; i < m_grenadesIcons.Length; ++i )
        {
            m_grenadesIcons[i].enabled = false;
        }
        for (int C = 0; C < GameManager.MaxPlayerConnections; ++C)
        {
            // Full widths are stored before the first update, because SetBar overwrites
            // pixelInset.width and would lose the original.
            m_origHealthBarWidths[C] = m_healthBar[C].pixelInset.width;
            m_origHeatBarWidths[C] = m_heatBar[C].pixelInset.width;

            UpdateGUIControlsForPlayer(C);
        }

        m_pendingPlayerLabels[0].guiText.text = locale.GetGameText("ID_JOHN_DIES");

        UpdateFonts();
        // This must run after UpdateGUIControlsForPlayer and UpdateFonts have set the initial
        // state, because the colours cached here are what SetVisible restores.
        CachePlayerHUDInfo();
    }

    protected virtual void Update()
    {
        for (int C = 0; C < GameManager.MaxPlayerConnections; ++C)
        {
            UpdateGUIControlsForPlayer(C);
        }
        UpdateMaximillianHealthBar();
        
        if (m_godMode != null && gameManager != null)
        {
            m_godMode.enabled = gameManager.m_godMode;
        }

        //  Do this polling every second or so, not every frame.
        if ( Time.realtimeSinceStartup - m_joystickPollTime > 1.0f )
        {
            if ( Input.GetJoystickNames().Length == 0 )
            {
                // Each poll shows the text for 0.5 s, so the warning stays up while no controller
                // is found and fades within about half a second after one connects.
                m_connectController.SetText( locale.GetMenuText( "ID_CONTROLLER_REQUIRED" ), 0.5f );
            }
            else
            {
                m_connectController.Disable();
            }
            m_joystickPollTime = Time.realtimeSinceStartup;
        }
    }

    public void UpdateFonts()
    {
        int count = m_baseFontGUITexts.Length;
        for (int i=0; i<count; i++)
        {
            m_baseFontGUITexts[i].font = locale.currentFont.m_baseFont;
            m_baseFontGUITexts[i].material = locale.currentFont.m_baseFont.material;
            m_baseFontGUITexts[i].lineSpacing = locale.currentFont.m_lineSpacing;
        }

        count = m_menuFontGUITexts.Length;
        for (int i = 0; i < count; i++)
        {
            m_menuFontGUITexts[i].font = locale.currentFont.m_menuFont;
            m_menuFontGUITexts[i].material = locale.currentFont.m_menuFont.material;
            m_menuFontGUITexts[i].lineSpacing = locale.currentFont.m_lineSpacing;
        }
    }

    public void UpdateMaximillianHealthBar()
    {
        float healthPCT = 0.0f;
        // A missing pawn or one at zero health hides the bar instead of drawing an empty one.
        if (m_maximillianPawn == null || m_maximillianPawn.GetHealth() == 0)
        {
            m_healthBarMaximillian.enabled = false;
            return;
        }
        // The cast to float avoids integer division. Example: 50 of 200 gives 0.25, so the bar is
        // a quarter of its original width.
        healthPCT = m_maximillianPawn.GetHealth() / (float)m_maximillianPawn.GetMaxHealth();
        SetBar(healthPCT, m_healthBarMaximillian, m_originalHealtBarWidthMaximillian);
        m_healthBarMaximillian.enabled = true;
    }

    protected virtual void UpdateGUIControlsForPlayer(int playerId)
    {
        m_pendingPlayerLabels[playerId].enabled = false;
        m_playerJoinLabels[playerId].enabled = false;
        m_healthBar[playerId].enabled = false;
        m_healthMaxBar[playerId].enabled = false;
        m_heatBar[playerId].enabled = false;
        m_heatMaxBar[playerId].enabled = false;
        m_explosiumCount.enabled = false;

        //  This has to happen regardless of whether the player controller is non-null.
        m_currentHint.Update();
        m_currentObjective.Update();
        m_currentSubtitle.Update();
        m_connectController.Update();

        SideviewPlayerController controller = GetControllerForPlayer(playerId);
        if (controller != null && !controller.pawn.IsDead())
        {
            m_healthIcon.SetIcon(0);

            Pawn p = controller.pawn;
            if (p != null && p.weapon != null)
            {
                if (p.weapon.primaryActiveBarrel != null)
                {
                    if (p.weapon.primaryActiveBarrel.overHeating)
                    {
                        m_weaponIcon.SetIcon(2);
                    }
                    else if (p.weapon.primaryActiveBarrel.isGrabbingObject)
                    {
                        m_weaponIcon.SetIcon(3);
                    }
                    else
                    {
                        m_weaponIcon.SetIcon(p.weapon.primaryActiveBarrel.hudIconIdx);
                    }
                }
                if (p.weapon.secondaryActiveBarrel != null)
                {
                    m_grenadeHighlightIcon.SetIcon(p.weapon.secondaryActiveBarrel.hudIconIdx);
                }
            }
            if (p != null)
            {
                // Bars are scaled against a fixed 200 instead of each pawn's maximum. Example: 150
                // health fills 75% of the bar. The max-health bar behind it shows how much of the
                // 200 the pawn can reach.
                float healthPCT = Mathf.Clamp01(p.GetHealth() / 200f);
                SetBar(healthPCT, m_healthBar[playerId], m_origHealthBarWidths[playerId]);

                float maxHealthPCT = Mathf.Clamp01(p.GetMaxHealth() / 200f);
                SetBar(maxHealthPCT, m_healthMaxBar[playerId], m_origHealthBarWidths[playerId]);

                m_healthBar[playerId].enabled = true;
                m_healthMaxBar[playerId].enabled = true;
            }

            // The weapon attaches a copy of the barrel picked up (AddAttachment instantiates it);
            // the bars read that copy, the one that fires and heats.
            WeaponAttachmentProjectileBarrel rockCutter = (p != null && p.weapon != null && m_rockCutter != null)
                ? SafeCast<WeaponAttachmentProjectileBarrel>(p.weapon.GetAttachment("RockCutterBarrel", p.weapon.transform)) : null;
            if (rockCutter != null)
            {
                // Heat is likewise scaled against a fixed 129 and clamped, so heat above 129 shows
                // as a full bar.
                float heatPCT = Mathf.Clamp01(rockCutter.heat / 129f);
                SetBar(heatPCT, m_heatBar[playerId], m_origHeatBarWidths[playerId]);

                float maxHeatPCT = Mathf.Clamp01(rockCutter.maxHeat / 129f);
                SetBar(maxHeatPCT, m_heatMaxBar[playerId], m_origHeatBarWidths[playerId]);

                m_heatBar[playerId].enabled = true;
                m_heatMaxBar[playerId].enabled = true;
            }

            if (p != null && p.inventory != null)
            {
                int explosiumCount = 0;
                NumerableInventoryItem explosiumStack = SafeCast<NumerableInventoryItem>(p.inventory.FindItem("Explosium"));
                if (explosiumStack != null)
                {
                    explosiumCount = explosiumStack.count;
                }
                // The count appears only after a grenade barrel is picked up, even if explosium is
                // already in the inventory.
                if (m_hasGrenades)
                {
                    m_explosiumCount.text = "" + explosiumCount;
                    m_explosiumCount.enabled = true;
                }
            }
        }
        else
        {
            if (controller != null)
            {
                m_healthIcon.SetIcon(1);
            }
            // A dead or missing player in any slot hides the shared texts, so one missing player
            // hides them for everyone.
            m_currentObjective.Disable();
            m_currentHint.Disable();
            m_currentSubtitle.Disable();
            if (gameManager != null && gameManager.IsPlayerConnected(playerId))
            {
                m_pendingPlayerLabels[playerId].enabled = true;
            }
        }
    }

    /// <summary>
    /// Sets the styling of a GUI image that is a bar to a certain percentage.
    /// </summary>
    /// <param name="pct">Pct.</param>
    /// <param name="elem">Elem.</param>
    /// <param name="origWidth">Original width, before style changes.</param>
    protected void SetBar(float pct, GUITexture elem, float origWidth)
    {
        if (elem != null)
        {
            Rect pixelInset = elem.pixelInset;
            // Only the width changes. The bar shrinks toward its left edge, and pct should be
            // between 0 and 1.
            pixelInset.width = pct * origWidth;
            elem.pixelInset = pixelInset;
        }
    }

    public void SetHUDObjective(int player, string text, float duration)
    {
        m_currentObjective.SetText(text, duration);
        if ( m_objectiveSound != null )
        {
            m_objectiveSound.Play( gameObject );
        }
    }

    public void ClearHUDObjective(int player)
    {
        m_currentObjective.FadeOut();
    }

    public void SetHUDHint(int player, string text, float duration)
    {
        SetHUDHint(player, text, duration, HUDHintPriority.high);
    }
    public void SetHUDHint(int player, string text, float duration, int priority)
    {
        SetHUDHint(player, text, duration, new HUDHintPriority(priority));
    }

    protected void SetHUDHint(int player, string text, float duration, HUDHintPriority priority)
    {
        // A new hint replaces the current one only if its priority is equal or higher. Once the
        // current hint is inactive, any priority is accepted.
        if (m_currentHint.m_active && m_currentHint.m_priority.m_value > priority.m_value)
        {
            return;
        }

        //  We strictly use the profile hint setting to control whether or not we shut hints off.
        //  This way the hints will re-activate if you load another game without exiting your profile.
        if(gameManager.playerProfile != null && gameManager.playerProfile.settings.m_hints == 0)
        {
            return;
        }

        // The hint sound plays only when the hint is actually shown.
        m_currentHint.SetText(text, duration, priority);
        if ( m_hintSound != null )
        {
            m_hintSound.Play( gameObject );
        }
    }

    public void ClearHUDHint(int player, int priority)
    {
        // Only hints at or below the given priority are cleared, so a low-priority clear cannot
        // remove a more important hint.
        if (m_currentHint.m_active && m_currentHint.m_priority.m_value <= priority)
        {
            ClearHUDHint(player);
        }
    }

    public void ClearHUDHint(int player)
    {
        m_currentHint.FadeOut();
    }

    public void SetHUDSubtitle(int player, string text, float duration)
    {
        // Setting subtitles to 0 in the profile blocks all new subtitles. Ones already showing
        // keep running until they expire.
        if(gameManager.playerProfile != null && gameManager.playerProfile.settings.m_subtitles == 0)
        {
            return;
        }

        m_currentSubtitle.SetText(text, duration);
    }

    public void ClearHUDSubtitle(int player)
    {
        m_currentSubtitle.FadeOut();
    }
}
