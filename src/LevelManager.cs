/*
 * Holds the line bet and the level table. It turns each spin's total bet into experience and
 * level-ups in the saved slot table, and reloads the pay table on a level-up.
 */
using System.Collections;
using Gokit;
using UnityEngine;

public class LevelManager : Singleton<LevelManager>
{
    public int lineBet = 1;
    LevelTables m_table;

    static SaveSlotTable SaveTable { get { return JsonTable_SavePath<SaveSlotTable>.Instance; } }
    public static LevelTables cur_level_table { get { return Instance.m_table.Instance.TryGetValue(SaveTable.CurLevel, out var row) ? row : null; } }
    /// <summary>
    /// The top level is the one with no table row after it.
    /// </summary>
    public bool IsMaxLevel { get { return !m_table.Instance.ContainsKey(SaveTable.CurLevel + 1); } }
    public bool IsMaxBet { get { return lineBet >= cur_level_table.max_bet; } }
    /// <summary>
    /// For example, line bet 2 on 20 paylines is 40.
    /// </summary>
    public int totalBet { get { return lineBet * Slot.total_payline_count; } }

    // A downloaded table (CreateTable) is kept; the slot's own is the fallback.
    public bool LoadTable(SlotResource resources)
    {
        // A table already set, by CreateTable or an earlier call, is kept.
        if (m_table != null) return true;
        m_table = new LevelTables();
        return m_table.Load(resources.m_LevelTable);
    }

    public void CreateTable(string text)
    {
        m_table = new LevelTables();
        // A failed parse leaves no table, so LoadTable later falls back to the slot's own.
        if (m_table.Load(text) == false) m_table = null;
    }

    public void OnButton_MaxBet() { lineBet = cur_level_table.max_bet; }

    // Each spin adds its total bet as exp; true when that reaches the next level.
    public bool AccumulateExp()
    {
        var save = SaveTable;
        save.Exp += totalBet;
        // For example, with 100 exp needed and Exp at 90, a total bet of 20 gives 110, so Exp
        // becomes 10 and the level goes up one; a call never raises more than one level.
        bool bLevelUp = !IsMaxLevel && save.Exp >= cur_level_table.exp;
        if (bLevelUp)
        {
            // The current level's requirement is read before CurLevel changes.
            save.Exp -= cur_level_table.exp;
            save.CurLevel++;
        }
        JsonTable_SavePath<SaveSlotTable>.Save();
        return bLevelUp;
    }

    // The new level may change the pay table.
    public IEnumerator BeginEvent()
    {
        Debug.Log("Level up: " + SaveTable.CurLevel);
        if (Singleton<iAudio>.Instance != null) AudioController.Play("level_up");
        Slot.Instance.ChangePayOutTable();
        if (!SlotDefine.DebugFastMode) yield return new WaitForSeconds(1f);
    }

    public IEnumerator DoLikeUs()
    {
        Debug.Log("Like us!");
        yield break;
    }
}
