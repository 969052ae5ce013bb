/*
 * Loads the text and subtitle entries for one language from a LocaleData asset and serves them by
 * ID, replacing button placeholder tokens with text that matches the player's input device.
 * InitLocale builds the language table in BuildConfig order and picks the current index, falling
 * back to the first entry. It then chooses a font set, fills the ID dictionary and the cached key
 * labels, and builds the placeholder table, in that order. ReloadLanguage repeats the last three
 * steps for an index chosen in a menu. GetMenuText, GetGameText and GetSubtitles read that shared
 * state, so they need this setup first; an unknown ID gives "!ERROR" text instead of an exception.
 * Key and mouse binding names come from the cached localized labels, with digits, an optional
 * special table or the enum name as fallbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("Scripts/Core/Locale")]
public class Locale : JALTAVELMonoBehaviour
{
	/// <summary>
	/// Languages in BuildConfig.s_languages order, filled by InitLocale. Both currentLanguage and
	/// GetLanguageCodeByIndex index into it, and entry 0 is the fallback language.
	/// </summary>
	protected LocaleLanguage[] m_languages;
	
	/// <summary>
	/// Index into m_languages. It is -1 only inside InitLocale, while the requested code is being
	/// searched for.
	/// </summary>
	protected int m_currentLanguageIndex;
	
	/// <summary>
	/// Maps text and subtitle IDs to the entries of the current language. LoadLocalizedTexts
	/// replaces the whole dictionary on each load instead of clearing it, so a reference taken
	/// earlier through localizedItemDictionary keeps the old language.
	/// </summary>
	protected Dictionary<string,LocalizedEntry> m_localizedItemDictionary = new Dictionary<string, LocalizedEntry>();

    /// <summary>
    /// Maps each placeholder token, such as "$CROSS_BUTTON", to the text shown in its place. It is
    /// null until InitReplaceStrings runs, and it is rebuilt on every language reload because the
    /// chosen glyphs depend on the current font.
    /// </summary>
    protected Dictionary<string, string> m_replaceStrings;
	
	[Serializable]
	public class Fonts
	{
		/// <summary>
		/// InitReplaceStrings compares this by prefix: names starting with "Default" or "Chinese"
		/// get one glyph set, and any other name gets the second set.
		/// </summary>
		public string m_name;
		
		public Font m_baseFont;
		
		public Font m_menuFont;
		
		public Font m_infolaserTitleFont;
		
		public Font m_infolaserDescriptionFont;
		
		public GUISkin m_menuSkin;

		public float m_lineSpacing;
	}
	
	/// <summary>
	/// Needs at least three entries, since GetFontIndexForLanguage can return 2.
	/// </summary>
	public Fonts[] m_fonts;
	
	/// <summary>
	/// Set by LoadFont. InitReplaceStrings reads its name, so LoadFont must run before it.
	/// </summary>
	protected Locale.Fonts m_currentFont;

    /// <summary>
    /// Optional table from KeyCode to label, checked by GetLocalizedKeyCodeString after its fixed
    /// cases. It may be null.
    /// </summary>
    public Dictionary<KeyCode, string> m_specialKeyCodeCharacterDictionary;

    /// <summary>
    /// Localized key and mouse-button labels copied from the dictionary by LoadLanguageInternal. A
    /// label whose ID is missing in the new language keeps its previous value, or stays null if it
    /// was never loaded.
    /// </summary>
    public string m_cachedKeySpace;
    public string m_cachedKeyLeftControl;
    public string m_cachedKeyRightControl;
    public string m_cachedKeyLeftShift;
    public string m_cachedKeyRightShift;
    public string m_cachedKeyCapsLock;
    public string m_cachedKeyLeftArrow;
    public string m_cachedKeyRightArrow;
    public string m_cachedKeyDownArrow;
    public string m_cachedKeyUpArrow;
    public string m_cachedKeyKeypadPlus;
    public string m_cachedKeyKeypadMinus;
    public string m_cachedKeyKeypadMultiply;
    public string m_cachedKeyKeypadDivide;
    public string m_cachedKeyKeypad0;
    public string m_cachedKeyKeypad1;
    public string m_cachedKeyKeypad2;
    public string m_cachedKeyKeypad3;
    public string m_cachedKeyKeypad4;
    public string m_cachedKeyKeypad5;
    public string m_cachedKeyKeypad6;
    public string m_cachedKeyKeypad7;
    public string m_cachedKeyKeypad8;
    public string m_cachedKeyKeypad9;
    public string m_cachedKeyKeypadPeriod;
    public string m_cachedKeyEquals;
    public string m_cachedKeyBackquote;
    public string m_cachedKeySemicolon;
    public string m_cachedKeyQuote;
    public string m_cachedKeyLeftBracket;
    public string m_cachedKeyRightBracket;
    public string m_cachedKeyMinus;
    public string m_cachedKeyBackslash;
    public string m_cachedKeyPeriod;
    public string m_cachedKeyComma;
    public string m_cachedKeySlash;
    public string m_cachedLMB;
    public string m_cachedRMB;
    public string m_cachedMMB;
    /// <summary>
    /// Template containing "$NUMBER". GetKeyString fills it in for mouse buttons beyond the third.
    /// </summary>
    public string m_cachedMouseButtonGeneric;    
	
	/// <summary>
	/// Returns the live dictionary. Callers get a different instance after each language load.
	/// </summary>
	public Dictionary<string,LocalizedEntry> localizedItemDictionary
	{
		get { return this.m_localizedItemDictionary; }
	}
	
	public LocaleLanguage[] languages
	{
		get { return this.m_languages; }
	}
	
	public int currentLanguageIndex
	{
		get { return this.m_currentLanguageIndex; }
		set { this.m_currentLanguageIndex = value; }
	}
	
	public LocaleLanguage currentLanguage
	{
		// Valid only after InitLocale has filled m_languages. It throws if the stored index falls
		// outside that array.
		get { return this.m_languages[this.m_currentLanguageIndex]; }
	}
	
	public Fonts currentFont
	{
		get { return this.m_currentFont; }
	}
	
	/// <summary>
	/// Overrides the base Awake with an empty body and does not call the base. Locale setup waits
	/// for an explicit InitLocale call.
	/// </summary>
	override protected void Awake()	
	{
	}

    /// <summary>
    /// Describes a gamepad binding as display text. The enum value is used directly as the index
    /// into m_gamepadBindings.
    /// </summary>
    protected string GetGamepadInputString( PlayerSettings settings, PlayerSettings.GamepadBindings bind )
    {
        PlayerSettings.GamepadBinding holder = settings.m_gamepadBindings[(int)bind];

        // Checked first, so a binding that has both a button and an axis reports the button. The
        // zero-based button is shown one-based: button 0 gives "Button 1".
        if (holder.button > -1)
        {
            return "Button " + (holder.button + 1).ToString();
        }
        else if (holder.axis > 0)
        {
            return holder.axisString;
        }
        else
        {
            // Reached when the button is -1 or less and the axis is 0 or less.
            return "NO_BIND";
        }
    }

    /// <summary>
    /// Describes a keyboard or mouse binding. A key code takes priority over a mouse button. The
    /// mouse labels are the cached localized strings, so they exist only after a language load.
    /// </summary>
    protected string GetKeyString( PlayerSettings settings, PlayerSettings.KeyMouseBindings bind )
    {
        PlayerSettings.KeyMouseBinding holder = settings.m_keymouseBindings[(int)bind];

        if (holder.keyCode != KeyCode.None)
        {
            return GetLocalizedKeyCodeString(holder.keyCode);
        }
        else if (holder.mouseButton == 0)
        {
            return m_cachedLMB;
        }
        else if (holder.mouseButton == 1)
        {
            return m_cachedRMB;
        }
        else if (holder.mouseButton == 2)
        {
            return m_cachedMMB;
        }
        else
        {
            // Buttons past the middle one use the template with a one-based number: button 3 turns
            // "$NUMBER" into "4".
            return m_cachedMouseButtonGeneric.Replace("$NUMBER",(holder.mouseButton+1).ToString());
        }
    }

	/// <summary>
	/// Entry point for locale setup. It loads the asset once, resolves the requested language
	/// against BuildConfig, then runs the font, text and placeholder steps through
	/// ReloadLanguageInternal. If the asset is missing, it logs and returns with every field left
	/// as it was.
	/// </summary>
	public void InitLocale( string languageCode )
	{
		LocaleData data = LocaleData.LoadAssetAtDefaultPath();
		
		if(data == null)
		{
			Debug.LogError("No locale object found in assets!");		
			return;
		}

        // old code might send an int for the language. If so, convert the int to a languageCode
        int legacyLanguageIndex = -1;
        // For example, "3" becomes "de". A normal code such as "fr" fails the parse and passes
        // through unchanged.
        if (int.TryParse(languageCode, out legacyLanguageIndex))
        {
            languageCode = GetLanguageStringByLegacyIndex(legacyLanguageIndex);
        }

		// Sized from BuildConfig rather than from the asset, so only the languages listed there
		// are offered, in BuildConfig order.
		m_languages = new LocaleLanguage[BuildConfig.s_languages.Length];
		m_currentLanguageIndex = -1;
		
		for(int i = 0; i < m_languages.Length; i++)
		{			
			LocaleLanguage curLang = data.GetLanguageByLanguageCode(BuildConfig.s_languages[i]);
			
			m_languages[i] = curLang; 
			
			// There is no break, so if the same code appears twice in BuildConfig, the later index
			// is used.
			if(languageCode == curLang.m_languageCode)
			{
				m_currentLanguageIndex = i;
			}
		}
		
		// An unknown code falls back to index 0. For example, "sv", when BuildConfig lists only en
		// and fr, selects en and logs a warning.
		if(m_currentLanguageIndex == -1)
		{
			Debug.LogWarning("No language code '"+languageCode+"' found in BuildConfig! Defaulting to "+ m_languages[0].m_languageName+"("+m_languages[0].m_languageCode+")" );
			m_currentLanguageIndex = 0;
		}

		// Passes the asset that is already loaded, so it is not loaded a second time.
		// ReloadLanguage goes through LoadLanguage instead, which loads it again.
		ReloadLanguageInternal(data);
	}

    /// <summary>
    /// Rebuilds the placeholder table for the player's current input device. Each branch adds the
    /// same fourteen tokens: four face buttons, four d-pad directions, select, start and four
    /// shoulder or trigger tokens. Known controller families get fixed strings, and any other
    /// device gets the user's own bindings. Dictionary.Add throws on a duplicate key, so a branch
    /// must not add a token twice. Needs m_currentFont and gameManager.playerProfile to be set.
    /// </summary>
    public void InitReplaceStrings()
    {
        m_replaceStrings = new Dictionary<string,string>();
        
        PlayerSettings playerSettings = gameManager.playerProfile.settings;
        
        // Xbox-style pads on PC, Mac and Linux, and the Wii U controller, share one table.
        if(
        		playerSettings.m_inputDevice == PlayerSettings.InputDevice.PC_XBOX360Controller 
        	||	playerSettings.m_inputDevice == PlayerSettings.InputDevice.MAC_XBOX360Controller
        	||	playerSettings.m_inputDevice == PlayerSettings.InputDevice.LINUX_XBOX360Controller
        	||	playerSettings.m_inputDevice == PlayerSettings.InputDevice.WiiUController
        )
        {
            // The glyph for a button depends on the font that renders it. The "Default" and
            // "Chinese" font sets use the first code set; every other font uses the second.
            if (m_currentFont.m_name.StartsWith("Default") || m_currentFont.m_name.StartsWith("Chinese"))
            {
                m_replaceStrings.Add("$SQUARE_BUTTON", "\uE017");
                m_replaceStrings.Add("$CIRCLE_BUTTON", "\uE000");
                m_replaceStrings.Add("$TRIANGLE_BUTTON", "\uE015");
                m_replaceStrings.Add("$CROSS_BUTTON", "\uE014");
                m_replaceStrings.Add("$RIGHT_BUTTON", "\uE01E");
                m_replaceStrings.Add("$UP_BUTTON", "\uE018");
                m_replaceStrings.Add("$DOWN_BUTTON", "\uE021");
                m_replaceStrings.Add("$LEFT_BUTTON", "\uE01F");
            }
            else
            {
                    m_replaceStrings.Add("$SQUARE_BUTTON", "\uFB0F");
                    m_replaceStrings.Add("$CIRCLE_BUTTON", "\uFB0D");
                    m_replaceStrings.Add("$TRIANGLE_BUTTON", "\uFB0E");
                    m_replaceStrings.Add("$CROSS_BUTTON", "\uFB0C");
                    m_replaceStrings.Add("$RIGHT_BUTTON", "\uFB11");
                    m_replaceStrings.Add("$UP_BUTTON", "\uFB10");
                    m_replaceStrings.Add("$DOWN_BUTTON", "\uFB12");
                    m_replaceStrings.Add("$LEFT_BUTTON", "ﬓ");
            }
            // Menu and shoulder buttons are plain labels, the same for both font groups.
            m_replaceStrings.Add("$SELECT_BUTTON", "BACK");
            m_replaceStrings.Add("$START_BUTTON", "START");
            m_replaceStrings.Add("$LT_BUTTON", "LT");
            m_replaceStrings.Add("$LB_BUTTON", "LB");
            m_replaceStrings.Add("$RT_BUTTON", "RT");
            m_replaceStrings.Add("$RB_BUTTON", "RB");

        }
        else if(playerSettings.m_inputDevice == PlayerSettings.InputDevice.MAC_PS3Controller)
        {
            if (m_currentFont.m_name.StartsWith("Default") || m_currentFont.m_name.StartsWith("Chinese"))
            {

                    m_replaceStrings.Add("$SQUARE_BUTTON", "Ð");
                    m_replaceStrings.Add("$CIRCLE_BUTTON", "½");
                    m_replaceStrings.Add("$TRIANGLE_BUTTON", "Þ");
                    m_replaceStrings.Add("$CROSS_BUTTON", "¼");
                    m_replaceStrings.Add("$RIGHT_BUTTON", "Æ");
                    m_replaceStrings.Add("$UP_BUTTON", "\u00AD");
                    m_replaceStrings.Add("$DOWN_BUTTON", "Ł");
                    m_replaceStrings.Add("$LEFT_BUTTON", "Ø");
            }
            else
            {
                    m_replaceStrings.Add("$SQUARE_BUTTON", "\uFB07");
                    m_replaceStrings.Add("$CIRCLE_BUTTON", "\uFB08");
                    m_replaceStrings.Add("$TRIANGLE_BUTTON", "\uFB0A");
                    m_replaceStrings.Add("$CROSS_BUTTON", "\uFB0B");
                    m_replaceStrings.Add("$RIGHT_BUTTON", "ﬃ");
                    m_replaceStrings.Add("$UP_BUTTON", "ﬄ");
                    m_replaceStrings.Add("$DOWN_BUTTON", "ﬅ");
                    m_replaceStrings.Add("$LEFT_BUTTON", "ﬆ");
            }
            m_replaceStrings.Add("$SELECT_BUTTON", "SELECT");
            m_replaceStrings.Add("$START_BUTTON", "START");
            m_replaceStrings.Add("$LT_BUTTON", "L2");
            m_replaceStrings.Add("$LB_BUTTON", "L1");
            m_replaceStrings.Add("$RT_BUTTON", "R2");
            m_replaceStrings.Add("$RB_BUTTON", "R1");

        }
        else if(
        		playerSettings.m_inputDevice == PlayerSettings.InputDevice.Android_ShieldController
        	||	playerSettings.m_inputDevice == PlayerSettings.InputDevice.Android_XBOX360Controller
        	||	playerSettings.m_inputDevice == PlayerSettings.InputDevice.Android_RedSamuraiController
        	||	playerSettings.m_inputDevice == PlayerSettings.InputDevice.Android_OUYAController
        	||	playerSettings.m_inputDevice == PlayerSettings.InputDevice.Android_MOGAProController
        	||	playerSettings.m_inputDevice == PlayerSettings.InputDevice.Android_LogitechDualAction
        	||	playerSettings.m_inputDevice == PlayerSettings.InputDevice.Android_UnknownController
        )
        {
            if (m_currentFont.m_name.StartsWith("Default") || m_currentFont.m_name.StartsWith("Chinese"))
            {
                m_replaceStrings.Add("$SQUARE_BUTTON", "\uE017");
                m_replaceStrings.Add("$CIRCLE_BUTTON", "\uE000");
                m_replaceStrings.Add("$TRIANGLE_BUTTON", "\uE015");
                m_replaceStrings.Add("$CROSS_BUTTON", "\uE014");
                m_replaceStrings.Add("$RIGHT_BUTTON", "\uE01E");
                m_replaceStrings.Add("$UP_BUTTON", "\uE018");
                m_replaceStrings.Add("$DOWN_BUTTON", "\uE021");
                m_replaceStrings.Add("$LEFT_BUTTON", "\uE01F");
                m_replaceStrings.Add("$SELECT_BUTTON", "\uE021");
            }
            else
            {
                    m_replaceStrings.Add("$SQUARE_BUTTON", "\uFB0F");
                    m_replaceStrings.Add("$CIRCLE_BUTTON", "\uFB0D");
                    m_replaceStrings.Add("$TRIANGLE_BUTTON", "\uFB0E");
                    m_replaceStrings.Add("$CROSS_BUTTON", "\uFB0C");
                    m_replaceStrings.Add("$RIGHT_BUTTON", "\uFB11");
                    m_replaceStrings.Add("$UP_BUTTON", "\uFB10");
                    m_replaceStrings.Add("$DOWN_BUTTON", "\uFB12");
                    m_replaceStrings.Add("$LEFT_BUTTON", "ﬓ");
                    m_replaceStrings.Add("$SELECT_BUTTON", "\uFB12");
            }
            m_replaceStrings.Add("$START_BUTTON", "BACK");
            m_replaceStrings.Add("$LT_BUTTON", "L2");
            m_replaceStrings.Add("$LB_BUTTON", "L1");
            m_replaceStrings.Add("$RT_BUTTON", "R2");
            m_replaceStrings.Add("$RB_BUTTON", "R1");
        }
        else if(playerSettings.m_inputDevice == PlayerSettings.InputDevice.Android_PS3Controller)
        {
            if (m_currentFont.m_name.StartsWith("Default") || m_currentFont.m_name.StartsWith("Chinese"))
            {

                    m_replaceStrings.Add("$SQUARE_BUTTON", "Ð");
                    m_replaceStrings.Add("$CIRCLE_BUTTON", "½");
                    m_replaceStrings.Add("$TRIANGLE_BUTTON", "Þ");
                    m_replaceStrings.Add("$CROSS_BUTTON", "¼");
                    m_replaceStrings.Add("$RIGHT_BUTTON", "Æ");
                    m_replaceStrings.Add("$UP_BUTTON", "\u00AD");
                    m_replaceStrings.Add("$DOWN_BUTTON", "Ł");
                    m_replaceStrings.Add("$LEFT_BUTTON", "Ø");
                    m_replaceStrings.Add("$SELECT_BUTTON", "Ł");
            }
            else
            {
                    m_replaceStrings.Add("$SQUARE_BUTTON", "\uFB07");
                    m_replaceStrings.Add("$CIRCLE_BUTTON", "\uFB08");
                    m_replaceStrings.Add("$TRIANGLE_BUTTON", "\uFB0A");
                    m_replaceStrings.Add("$CROSS_BUTTON", "\uFB0B");
                    m_replaceStrings.Add("$RIGHT_BUTTON", "ﬃ");
                    m_replaceStrings.Add("$UP_BUTTON", "ﬄ");
                    m_replaceStrings.Add("$DOWN_BUTTON", "ﬅ");
                    m_replaceStrings.Add("$LEFT_BUTTON", "ﬆ");
                    m_replaceStrings.Add("$SELECT_BUTTON", "ﬅ");
            }
            m_replaceStrings.Add("$START_BUTTON", "START");
            m_replaceStrings.Add("$LT_BUTTON", "L2");
            m_replaceStrings.Add("$LB_BUTTON", "L1");
            m_replaceStrings.Add("$RT_BUTTON", "R2");
            m_replaceStrings.Add("$RB_BUTTON", "R1");
        }
        else
        {
            m_replaceStrings.Add("$SQUARE_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.USE) );
	        m_replaceStrings.Add("$CIRCLE_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.MELEE) );
	        m_replaceStrings.Add("$TRIANGLE_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.WEAPONCYCLE) );
	        m_replaceStrings.Add("$CROSS_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.JUMP) );
	        m_replaceStrings.Add("$RIGHT_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.DPAD_RIGHT) );
	        m_replaceStrings.Add("$UP_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.DPAD_UP) );
	        m_replaceStrings.Add("$DOWN_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.DPAD_DOWN) );
	        m_replaceStrings.Add("$LEFT_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.DPAD_LEFT) );
            
            m_replaceStrings.Add("$SELECT_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.FLASHLIGHT) );
            m_replaceStrings.Add("$START_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.START) );
            m_replaceStrings.Add("$LT_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.CROUCH) );
            m_replaceStrings.Add("$LB_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.LOWG) );
            m_replaceStrings.Add("$RT_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.FIRE) );
            m_replaceStrings.Add("$RB_BUTTON", GetGamepadInputString(playerSettings, PlayerSettings.GamepadBindings.GRENADETHROW) );
        }
    }
	
	/// <summary>
	/// Switches language from a menu choice. The value is stored as the current index, and its code
	/// drives the font, the text load and the placeholder rebuild. The order matters because
	/// InitReplaceStrings reads the new font. An index out of range loads index 0's code.
	/// </summary>
	public void ReloadLanguage(int menuOptionValue)
	{
        m_currentLanguageIndex = menuOptionValue;

		string languageCode = GetLanguageCodeByIndex(m_currentLanguageIndex);

		LoadFont(languageCode);
		
		LoadLanguage(languageCode);
        
        InitReplaceStrings();
	}

    /// <summary>
    /// Same sequence as ReloadLanguage, but it uses the current index and an asset that is already
    /// loaded.
    /// </summary>
    private void ReloadLanguageInternal(LocaleData localeData)
    {
        string languageCode = GetLanguageCodeByIndex(m_currentLanguageIndex);

        LoadFont(languageCode);

        LoadLanguageInternal(languageCode, localeData);

        InitReplaceStrings();
    }
    
    /// <summary>
    /// Substitutes every token in the table into the text. Replace returns a new string, so the
    /// text is reassigned for each key. InitReplaceStrings must have run first.
    /// </summary>
    protected string ReplaceButtonStrings( string text )
    {
        foreach(string key in m_replaceStrings.Keys)
        {
            text = text.Replace(key , m_replaceStrings[key]);
        }
        return text;
    }

    /// <summary>
    /// With useButtonTexts false, the tokens are removed instead of replaced: "Press $CROSS_BUTTON"
    /// becomes "Press ".
    /// </summary>
    protected string ReplaceButtonStrings( string text, bool useButtonTexts )
    {
        if (m_replaceStrings == null)
        {
            Debug.LogError("NULL replace strings dictionary!");    
        }

        foreach(string key in m_replaceStrings.Keys)
        {
            if (useButtonTexts)
            {
                text = text.Replace(key , m_replaceStrings[key]);
            }
            else
            {
                text = text.Replace(key , string.Empty);
            }
        }
        return text;
    }
    
	/// <summary>
	/// Looks up a plain text entry. An unknown ID, or an ID that maps to a subtitle entry, logs an
	/// error and yields "!ERROR &lt;id&gt;" with false, so the caller always gets text it can
	/// display.
	/// </summary>
	public bool GetText(string textID, int index, out string text)
	{
		LocalizedEntry item;
		bool exists = m_localizedItemDictionary.TryGetValue(textID, out item);
		if(!exists)
		{
			Debug.LogError("Invalid text ID "+textID);
			text = "!ERROR "+textID;
			return false;
		}
		
		if(!(item is LocalizedTextEntry ) )
		{
			Debug.LogError("Invalid text ID "+textID);
			text = "!ERROR "+textID;
			return false;
		}
		
		text = (item as LocalizedTextEntry).m_text;
		
		return true;
	}
	
	/// <summary>
	/// Menu text with button tokens substituted, the default behavior.
	/// </summary>
	public string GetMenuText(string menuTextID)
	{
		return GetMenuText( menuTextID, true );
	}
	
	/// <summary>
	/// With false, tokens are stripped from the text rather than substituted. Failure text also
	/// goes through the replace step.
	/// </summary>
	public string GetMenuText(string menuTextID, bool useButtonReplaces)
	{
		string s;
		bool success = GetText( menuTextID, 0, out s);
		if(!success)
		{
			s = "!ERROR "+menuTextID;
		}
        return ReplaceButtonStrings(s, useButtonReplaces);
    }
	
	/// <summary>
	/// Game text always uses the single-argument replace, so tokens are always substituted.
	/// </summary>
	public string GetGameText(string gameTextID)
	{
		string s;
		bool success = GetText( gameTextID, 0, out s);
		if(!success)
		{
			s = "!ERROR "+gameTextID;
		}
		return ReplaceButtonStrings(s);
	}

    /// <summary>
    /// Resolves a key to display text in priority order: fixed keys use the cached localized
    /// labels, then top-row digits, then the optional special table, then the uppercase enum name.
    /// KeypadEquals shares the Equals label. A cached label that was never loaded comes back as
    /// null.
    /// </summary>
    public string GetLocalizedKeyCodeString(KeyCode code)
    {
        if (code == KeyCode.LeftShift)
        {
            return m_cachedKeyLeftShift;
        }
        if (code == KeyCode.RightShift)
        {
            return m_cachedKeyRightShift;
        }

        if (code == KeyCode.LeftControl)
        {
            return m_cachedKeyLeftControl;
        }
        if (code == KeyCode.RightControl)
        {
            return m_cachedKeyRightControl;
        }

        if (code == KeyCode.Space)
        {
            return m_cachedKeySpace;
        }

        if (code == KeyCode.CapsLock)
        {
            return m_cachedKeyCapsLock;
        }

        if (code == KeyCode.LeftArrow)
        {
            return m_cachedKeyLeftArrow;
        }
        if (code == KeyCode.RightArrow)
        {
            return m_cachedKeyRightArrow;
        }

        if (code == KeyCode.DownArrow)
        {
            return m_cachedKeyDownArrow;
        }
        if (code == KeyCode.UpArrow)
        {
            return m_cachedKeyUpArrow;
        }
        if (code == KeyCode.KeypadPlus)
        {
            return m_cachedKeyKeypadPlus;
        }
        if (code == KeyCode.KeypadMinus)
        {
            return m_cachedKeyKeypadMinus;
        }

        if (code == KeyCode.KeypadMultiply)
        {
            return m_cachedKeyKeypadMultiply;
        }
        if (code == KeyCode.KeypadDivide)
        {
            return m_cachedKeyKeypadDivide;
        }
        if (code == KeyCode.Keypad0)
        {
            return m_cachedKeyKeypad0;
        }
        if (code == KeyCode.Keypad1)
        {
            return m_cachedKeyKeypad1;
        }
        if (code == KeyCode.Keypad2)
        {
            return m_cachedKeyKeypad2;
        }
        if (code == KeyCode.Keypad3)
        {
            return m_cachedKeyKeypad3;
        }
        if (code == KeyCode.Keypad4)
        {
            return m_cachedKeyKeypad4;
        }
        if (code == KeyCode.Keypad5)
        {
            return m_cachedKeyKeypad5;
        }
        if (code == KeyCode.Keypad6)
        {
            return m_cachedKeyKeypad6;
        }
        if (code == KeyCode.Keypad7)
        {
            return m_cachedKeyKeypad7;
        }
        if (code == KeyCode.Keypad8)
        {
            return m_cachedKeyKeypad8;
        }
        if (code == KeyCode.Keypad9)
        {
            return m_cachedKeyKeypad9;
        }
        if (code == KeyCode.KeypadPeriod)
        {
            return m_cachedKeyKeypadPeriod;
        }

        if (code == KeyCode.Equals || code == KeyCode.KeypadEquals)
        {
            return m_cachedKeyEquals;
        }

        if (code == KeyCode.BackQuote)
        {
            return m_cachedKeyBackquote;
        }

        if (code == KeyCode.Semicolon)
        {
            return m_cachedKeySemicolon;
        }

        if (code == KeyCode.Quote)
        {
            return m_cachedKeyQuote;
        }

        if (code == KeyCode.LeftBracket)
        {
            return m_cachedKeyLeftBracket;
        }

        if (code == KeyCode.RightBracket)
        {
            return m_cachedKeyRightBracket;
        }

        if (code == KeyCode.Minus)
        {
            return m_cachedKeyMinus;
        }

        if (code == KeyCode.Backslash)
        {
            return m_cachedKeyBackslash;
        }

        if (code == KeyCode.Period)
        {
            return m_cachedKeyPeriod;
        }

        if (code == KeyCode.Comma)
        {
            return m_cachedKeyComma;
        }

        if (code == KeyCode.Slash)
        {
            return m_cachedKeySlash;
        }

        // Check for numbers
        int digitValue = code - KeyCode.Alpha0;
        // Relies on Alpha0 through Alpha9 being consecutive enum values, so Alpha7 minus Alpha0
        // gives 7 and returns "7". Any other code falls outside 0 to 9 and falls through.
        if ( digitValue >= 0 && digitValue <= 9 )
        {
            return digitValue.ToString();
        }

        string query;
        // A null table is allowed and skipped.
        if( m_specialKeyCodeCharacterDictionary != null && m_specialKeyCodeCharacterDictionary.TryGetValue(code, out query))
        {
            return query;
        }

        // Last resort is the enum name: KeyCode.F5 gives "F5" and KeyCode.Return gives "RETURN".
        return code.ToString().ToUpper();
    }

	/// <summary>
	/// Returns the subtitle lines for an ID. For a missing ID, or an ID that holds a text entry, it
	/// logs and returns a one-line array timed from 0 to 1 that carries the error message, so
	/// playback still has something to show.
	/// </summary>
	public LocalizedSubtitleLineEntry[] GetSubtitles(string subtitleID)
	{
		LocalizedEntry item;
		bool exists = m_localizedItemDictionary.TryGetValue(subtitleID, out item);
		if(!exists)
		{
			Debug.LogError("Invalid subtitle ID '"+subtitleID+"'");
            LocalizedSubtitleEntry errorHolder = new LocalizedSubtitleEntry(subtitleID, 1);
            errorHolder.m_lines[0] = new LocalizedSubtitleLineEntry("!ERROR '"+subtitleID+"' not found", 0, 1, string.Empty, string.Empty);
            return errorHolder.m_lines;
		}
		
		
		if(!(item is LocalizedSubtitleEntry))
		{
			Debug.LogError("Invalid localized item type "+item.GetType()+", '"+subtitleID+"'");
            LocalizedSubtitleEntry errorHolder = new LocalizedSubtitleEntry(subtitleID, 1);
            errorHolder.m_lines[0] = new LocalizedSubtitleLineEntry("!ERROR '"+subtitleID+"' item of wrong type", 0, 1, string.Empty, string.Empty);
            return errorHolder.m_lines;
		}
		
		return (item as LocalizedSubtitleEntry).m_lines;
	}
	
	/// <summary>
	/// Maps a system language to a short code. The GameManager.s_enUS flag forces "en" for every
	/// language, and unlisted languages also give "en". A code that is not in BuildConfig makes
	/// InitLocale fall back to index 0.
	/// </summary>
	public string GetLanguageString( SystemLanguage language )
	{
		if(GameManager.s_enUS)
		{
			return "en";
		}
		
		switch(language)
		{
			case SystemLanguage.French:
				return "fr";
			
			case SystemLanguage.Italian:
				return "it";
			
			case SystemLanguage.German:
				return "de";
			
			case SystemLanguage.Spanish:
				return "es";

            case SystemLanguage.Portuguese:
                return "pt";

            case SystemLanguage.Polish:
                return "pl";

            case SystemLanguage.Russian:
                return "ru";

            case SystemLanguage.Hungarian:
                return "hu";
				
			default:
				return "en"; //default: English
		}
	}

    /// <summary>
    /// An out-of-range index, such as -1 or m_languages.Length, returns the first language's code.
    /// Requires InitLocale to have filled m_languages.
    /// </summary>
    public string GetLanguageCodeByIndex(int index)
    {
        if (index < 0 || index >= m_languages.Length)
        {
            return m_languages[0].m_languageCode;
        }
        return m_languages[index].m_languageCode;
    }

    /// <summary>
    /// Converts the old numeric language setting used by InitLocale. 0, negative numbers and
    /// anything above 6 map to "en".
    /// </summary>
    public string GetLanguageStringByLegacyIndex( int index )
    {
        string str;

	    switch( index ) {
		    case 1:		str = "fr"; break;
		    case 2:		str = "it"; break;
		    case 3:		str = "de"; break;
		    case 4:		str = "es"; break;
		    case 5:		str = "nl"; break;
		    case 6:		str = "pt"; break;

            default:	str = "en"; break;
	    }

        return str;
    }

	/// <summary>
	/// Builds a menu text ID from the language's display name. For example, "Brazilian Portuguese"
	/// gives "ID_OPTIONS_LANGUAGE_BRAZILIAN_PORTUGUESE". An index outside m_languages throws.
	/// </summary>
	public string GetLanguageOptionIdByLanguageIndex(int index)
	{
        LocaleLanguage language = m_languages[index];
        return "ID_OPTIONS_LANGUAGE_" + language.m_languageName.ToUpper().Replace(' ', '_');
	}
	

    /// <summary>
    /// Chooses a position in m_fonts for a language code. The listed European codes share entry 0
    /// and "zh-CN" uses 2. "en-US" and every unlisted code, such as "ru" or "pl" from
    /// GetLanguageString, use 1.
    /// </summary>
    public int GetFontIndexForLanguage(string languageCode)
    {
	    switch( languageCode )
	    {
		    case "en":		
            case "fr":
            case "it":
            case "de":
            case "es":
            case "nl":
        	case "pt":
            case "pt-BR":
            case "hu":
        		return 0;
		    
		    case "zh-CN": 	
			    return 2;

		    default:		
            case "en-US":
        		return 1;
	    }
    }

    /// <summary>
    /// The comparison only skips an assignment that would change nothing; the result is the same
    /// either way. Throws if m_fonts is shorter than the chosen index.
    /// </summary>
    public void LoadFont(string languageCode)
    {
        Fonts newFont = m_fonts[GetFontIndexForLanguage(languageCode)];

        if (m_currentFont != newFont)
        {
            m_currentFont = newFont;
        }
    }
	
	/// <summary>
	/// Public entry that loads the asset itself. LoadLanguageInternal handles a null asset by
	/// logging and keeping the current texts.
	/// </summary>
	public void LoadLanguage( string languageCode )
	{
		LocaleData data = LocaleData.LoadAssetAtDefaultPath();

        LoadLanguageInternal(languageCode, data);
	}

    /// <summary>
    /// Finds the language by code among all languages in the asset, not only those in BuildConfig,
    /// rebuilds the dictionary and refreshes the cached key labels. On a null asset or an unknown
    /// code, it logs and returns, leaving the previous texts and labels untouched.
    /// </summary>
    private void LoadLanguageInternal(string languageCode, LocaleData localeData)
    {

        if (localeData == null)
        {
            Debug.LogError("No locale object found in assets!");
            return;
        }

        LocaleLanguage lang = null;
        // There is no break, so if codes repeat, the last match is used.
        foreach (LocaleLanguage item in localeData.m_languages)
        {
            if (item.m_languageCode == languageCode)
            {
                lang = item;
            }
        }
        if (lang == null)
        {
            Debug.LogError("No language with code=" + languageCode + " was found in LocaleData object!");
            return;
        }

        LoadLocalizedTexts(lang, localeData);

        // Cache some common ones that are used to set an input for display (faster than Replace()).
        LocalizedEntry entry;
        // Each cast assumes the ID holds a text entry; a subtitle entry stored under one of these
        // IDs would throw InvalidCastException. A label whose ID is absent keeps its old value.
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_CAPSLOCK", out entry))
        {
            m_cachedKeyCapsLock = ((LocalizedTextEntry)entry).m_text;
        }

        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_LEFTARROW", out entry))
        {
            m_cachedKeyLeftArrow = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_RIGHTARROW", out entry))
        {
            m_cachedKeyRightArrow = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_DOWNARROW", out entry))
        {
            m_cachedKeyDownArrow = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_UPARROW", out entry))
        {
            m_cachedKeyUpArrow = ((LocalizedTextEntry)entry).m_text;
        }

        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPADPLUS", out entry))
        {
            m_cachedKeyKeypadPlus = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPADMINUS", out entry))
        {
            m_cachedKeyKeypadMinus = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPADMULTIPLY", out entry))
        {
            m_cachedKeyKeypadMultiply = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPADDIVIDE", out entry))
        {
            m_cachedKeyKeypadDivide = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPAD0", out entry))
        {
            m_cachedKeyKeypad0 = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPAD1", out entry))
        {
            m_cachedKeyKeypad1 = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPAD2", out entry))
        {
            m_cachedKeyKeypad2 = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPAD3", out entry))
        {
            m_cachedKeyKeypad3 = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPAD4", out entry))
        {
            m_cachedKeyKeypad4 = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPAD5", out entry))
        {
            m_cachedKeyKeypad5 = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPAD6", out entry))
        {
            m_cachedKeyKeypad6 = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPAD7", out entry))
        {
            m_cachedKeyKeypad7 = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPAD8", out entry))
        {
            m_cachedKeyKeypad8 = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPAD9", out entry))
        {
            m_cachedKeyKeypad9 = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_KEYPADPERIOD", out entry))
        {
            m_cachedKeyKeypadPeriod = ((LocalizedTextEntry)entry).m_text;
        }

        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_EQUALS", out entry))
        {
            m_cachedKeyEquals = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_MINUS", out entry))
        {
            m_cachedKeyMinus = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_BACKQUOTE", out entry))
        {
            m_cachedKeyBackquote = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_SEMICOLON", out entry))
        {
            m_cachedKeySemicolon = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_QUOTE", out entry))
        {
            m_cachedKeyQuote = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_LEFTBRACKET", out entry))
        {
            m_cachedKeyLeftBracket = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_RIGHTBRACKET", out entry))
        {
            m_cachedKeyRightBracket = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_BACKSLASH", out entry))
        {
            m_cachedKeyBackslash = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_PERIOD", out entry))
        {
            m_cachedKeyPeriod = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_COMMA", out entry))
        {
            m_cachedKeyComma = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_SLASH", out entry))
        {
            m_cachedKeySlash = ((LocalizedTextEntry)entry).m_text;
        }

        // Mouse labels feed GetKeyString: left, right and middle directly, and other buttons
        // through the "$NUMBER" template.
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_LMB", out entry))
        {
            m_cachedLMB = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_RMB", out entry))
        {
            m_cachedRMB = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_MMB", out entry))
        {
            m_cachedMMB = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_MOUSE_N", out entry))
        {
            m_cachedMouseButtonGeneric = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_SPACE", out entry))
        {
            m_cachedKeySpace = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_LCTRL", out entry))
        {
            m_cachedKeyLeftControl = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_RCTRL", out entry))
        {
            m_cachedKeyRightControl = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_LSHIFT", out entry))
        {
            m_cachedKeyLeftShift = ((LocalizedTextEntry)entry).m_text;
        }
        if (m_localizedItemDictionary.TryGetValue("ID_CONTROLS_KEY_RSHIFT", out entry))
        {
            m_cachedKeyRightShift = ((LocalizedTextEntry)entry).m_text;
        }
    }
    
	/// <summary>
	/// Builds a fresh dictionary from the asset. Each text entry adds its text from the column at
	/// the language's m_languageIndex. Each subtitle adds its lines with that column's text plus
	/// timing, character and look-at values copied unchanged.
	/// </summary>
	protected void LoadLocalizedTexts(LocaleLanguage language, LocaleData data)
	{
		m_localizedItemDictionary = new Dictionary<string, LocalizedEntry>();

		foreach(LocaleGameText textEntry in data.m_textEntries)
		{
			if(language.m_languageIndex < 0 || language.m_languageIndex >= textEntry.m_texts.Length)
			{
                Debug.LogError("Text entry " + textEntry.m_id + ": Language " + language.m_languageName + " index " + language.m_languageIndex + " out of array range " + 0 + "/" + (textEntry.m_texts.Length - 1));		
			}
			
			LocalizedTextEntry result = new LocalizedTextEntry(textEntry.m_id, textEntry.m_texts[language.m_languageIndex].m_text);
			
			// Add throws on a repeated ID, including a subtitle ID equal to a text ID. IDs must
			// therefore be unique across both lists.
			m_localizedItemDictionary.Add(textEntry.m_id, result);
		}
		
		foreach(LocaleSubtitle subtitle in data.m_subtitleEntries )
		{
			LocalizedSubtitleLineEntry[] lines = new LocalizedSubtitleLineEntry[subtitle.m_lines.Length];
			for( int c=0; c < lines.Length; ++c )
			{
				// Subtitle lines use the same language column as text entries, so every line needs
				// a text at that index.
				lines[c] = new LocalizedSubtitleLineEntry( subtitle.m_lines[c].m_texts[language.m_languageIndex].m_text,
															subtitle.m_lines[c].m_startTime,
															subtitle.m_lines[c].m_endTime,
															subtitle.m_lines[c].m_character,
															subtitle.m_lines[c].m_lookat);
			}
			
			LocalizedSubtitleEntry result = new LocalizedSubtitleEntry(subtitle.m_id, lines);

			// Subtitles go into the same dictionary as texts, which is why GetText and
			// GetSubtitles both check the entry type.
			m_localizedItemDictionary.Add(result.m_id, result);
		}
	}
}
