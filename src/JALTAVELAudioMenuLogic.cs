/*
 * Keeps working copies of the music, effects and ambient volumes for an options menu, and applies
 * each change to the sound mixer straight away so it can be heard. OnEnable snapshots the starting
 * values, and the dirty flag compares the working values against those snapshots. OK writes the
 * values into the player profile and saves it, while discarding replays the snapshots through the
 * same actions.
 */
using UnityEngine;

public class JALTAVELAudioMenuLogic : JALTAVELMenu {
    protected int m_musicVolume;
    protected int m_sfxVolume;
    protected int m_ambientVolume;
    protected int m_originalMusicVolume;
    protected int m_originalSfxVolume;
    protected int m_originalAmbientVolume;

    protected override void OnEnable() {
        base.OnEnable();

        // Values are reloaded only when there are no pending changes, so re-enabling the menu
        // keeps unsaved edits and their original snapshot.
        if (!m_dirty) {
            if (gameManager.playerProfile != null) {
                m_musicVolume   = gameManager.playerProfile.settings.m_musicVolume;
                m_sfxVolume     = gameManager.playerProfile.settings.m_sfxVolume;
                m_ambientVolume = gameManager.playerProfile.settings.m_ambientVolume;
            }
            m_originalMusicVolume   = m_musicVolume;
            m_originalSfxVolume     = m_sfxVolume;
            m_originalAmbientVolume = m_ambientVolume;
        }
    }

    /// <summary>
    /// Pushes the working values into the matching entries on every render, so the sliders show
    /// them.
    /// </summary>
    protected override bool OnRenderEntry(ref MenuEntry entry) {
        if (entry.m_id == "ID_OPTIONS_MUSIC_VOLUME") {
            entry.intData = m_musicVolume;
        }
        if (entry.m_id == "ID_OPTIONS_SOUND_EFFECT_VOLUME") {
            entry.intData = m_sfxVolume;
        }
        if (entry.m_id == "ID_OPTIONS_AMBIENT_VOLUME") {
            entry.intData = m_ambientVolume;
        }
        return true;
    }

    protected override void UpdateDirtyState() {
        m_dirty = (((m_musicVolume != m_originalMusicVolume) || (m_sfxVolume != m_originalSfxVolume)) || (m_ambientVolume != m_originalAmbientVolume));
    }

    protected void MenuAction_MusicVolume(int newValue) {
        m_musicVolume = newValue;
        if (gameManager != null && gameManager.soundMixer != null) {
            gameManager.soundMixer.SetGroupVolumes(SoundGroup.Music, m_musicVolume);
        }
    }
    /// <summary>
    /// The effects volume also goes straight into the profile, and it sets both the VO group and
    /// the looping effects.
    /// </summary>
    protected void MenuAction_SfxVolume(int newValue) {
        m_sfxVolume = newValue;
        if (gameManager != null && gameManager.soundMixer != null) {
            gameManager.playerProfile.settings.m_sfxVolume = m_sfxVolume;
            gameManager.soundMixer.SetGroupVolumes(SoundGroup.VO, m_sfxVolume);
            gameManager.soundMixer.SetLoopSfxVolumes(m_sfxVolume);
        }
    }
    protected void MenuAction_AmbientVolume(int newValue) {
        m_ambientVolume = newValue;
        if (gameManager != null && gameManager.soundMixer != null) {
            gameManager.soundMixer.SetGroupVolumes(SoundGroup.Ambience, m_ambientVolume);
        }
    }

    public override void OnDiscardAccept() {
        base.OnDiscardAccept();
        // The actions put every group's volume, and the effects volume in the profile, back.
        MenuAction_MusicVolume(m_originalMusicVolume);
        MenuAction_SfxVolume(m_originalSfxVolume);
        MenuAction_AmbientVolume(m_originalAmbientVolume);
        GoToPreviousMenu();
    }

    /// <summary>
    /// Saving and then moving the snapshots to the current values makes UpdateDirtyState report
    /// clean.
    /// </summary>
    public override void OnOK() {
        base.OnOK();
        gameManager.playerProfile.settings.m_musicVolume    = m_musicVolume;
        gameManager.playerProfile.settings.m_sfxVolume      = m_sfxVolume;
        gameManager.playerProfile.settings.m_ambientVolume  = m_ambientVolume;
        gameManager.saveGameManager.SaveProfile();
        m_originalMusicVolume   = m_musicVolume;
        m_originalSfxVolume     = m_sfxVolume;
        m_originalAmbientVolume = m_ambientVolume;
        if(CutsceneBase.current != null) {
            // The setting is divided by 10 for the audio volume, so 7 becomes 0.7.
            CutsceneBase.current.audio.volume = gameManager.playerProfile.settings.m_sfxVolume / 10f; //hack
        }
    }
}
