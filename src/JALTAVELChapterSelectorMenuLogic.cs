/*
 * Builds the five chapter entries, each with a collected/total count, and locks the chapters
 * beyond the player's progress before the base menu setup runs.
 */
using UnityEngine;

public class JALTAVELChapterSelectorMenuLogic : JALTAVELMenu {
    public int[]    m_levelCounts;
    protected int   m_maxSelection;

    protected override void OnEnable() {
        // Number of collectibles for each chapter
        int[][] maxCollectibles = new int[5][] {
            new int[5] { 5, 6, 6, 6, 7 }
            ,new int[3] { 7, 2, 6 }
            ,new int[4] { 6, 7, 7, 7 }
            ,new int[3] { 7, 4, 3 }
            ,new int[2] { 6, 0 }
        };

        m_entries = new MenuEntry[5];

        for (int i = 0; i < 5; i++) {
            MenuEntry entry = new MenuEntry();
            entry.m_id = "ID_CHAPTER_" + (i+1);
            int collectibles = 0;
            int maxCollect = 0;
            // m_levelCounts[i] sets how many levels are summed and must not exceed the length of
            // that chapter's row above. Profile keys look like _C2L3 for chapter 2, level 3.
            for (int j = 0; j < m_levelCounts[i]; j++) {
                collectibles += gameManager.playerProfile != null ? gameManager.playerProfile.NumCollectibles("_C" + (i + 1) + "L" + (j + 1)) : 0;
                maxCollect += maxCollectibles[i][j];
            }
            string additionalText = "    " + collectibles + "/" + maxCollect;
            // The count is hidden for chapters that have no collectibles.
            entry.m_additionalText = maxCollect > 0 ? additionalText : string.Empty;
            entry.m_callbackName = "MenuAction_SelectChapter";
            entry.m_data          = i;
            m_entries[i]          = entry;
        }

        // This parses as (flashlight toggle or F held) ? Application.isEditor : false, so showing
        // all chapters only works in the editor.
        bool showAllLevels     = inputController.toggleFlashlight || Input.GetKey(KeyCode.F) ? Application.isEditor : false;

        int progress = gameManager.playerProfile != null ? gameManager.playerProfile.m_progress[0] : 0;

        if (gameManager.playerProfile != null && !showAllLevels) {
            // Progress counts 10000 per chapter: a progress of 30000 gives 2, which unlocks
            // chapter indices 0 to 2.
            m_maxSelection = (progress / 10000) - 1;
        }
        else {
            m_maxSelection = m_entries.Length - 1;
        }
        // The trial build allows only the first chapter, whatever the progress.
        if (gameManager.trialVersion) {
            m_maxSelection = 0;
        }
        // The base setup runs last, after m_entries has been built.
        base.OnEnable();
    }

    protected override bool OnRenderEntry(ref MenuEntry entry) {
        entry.m_locked = (int)entry.m_data > m_maxSelection;
        return true;
    }

    protected override void UpdateDirtyState() {
    }

    protected void MenuAction_SelectChapter(int chapterID) {
        JALTAVELLevelSelectorMenuLogic levelSelectorMenu = GetMenu<JALTAVELLevelSelectorMenuLogic>();
        levelSelectorMenu.chapter = chapterID;
        levelSelectorMenu.OpenMenu();
    }
}
