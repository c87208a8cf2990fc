using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SlotWin : MonoBehaviour
{
    // A spin that wins this many total bets or more is a power win.
    const int POWER_WIN_BETS = 10;
    public int m_total_win;
    public bool IsDisplayWins { get; private set; }
    GameObject m_winBox;
    List<PayLineIndex> m_win_indexs = new List<PayLineIndex>();

    public void Init(GameObject prefabWinBox)
    {
        m_winBox = Instantiate(prefabWinBox);
        m_winBox.transform.parent = transform;
    }

    public void Reset()
    {
        m_total_win = 0;
        m_win_indexs.Clear();
    }

    // Each payline pays from the first reel: its symbol is the first one that is not wild, and wild
    // stands in for it. Scatter and bonus symbols don't pay on lines.
    int Evaluate()
    {
        int win = 0;
        m_win_indexs = new List<PayLineIndex>();
        foreach (var line in Slot.payline_table.Values.Take(Slot.total_payline_count))
        {
            var run = new List<PayLineIndex>();
            var name = SymbolInfo.SymbolName.wild;
            for (int x = 0; x < line.rows.Count; ++x)
            {
                var index = new PayLineIndex(x, line.rows[x]);
                var symbol = Slot.FindPaySymbol(index);
                if (symbol == null) break;
                if (symbol.GetSymbolType != SymbolInfo.TYPE.wild)
                {
                    if (name == SymbolInfo.SymbolName.wild) name = symbol.m_symbolName;
                    else if (symbol.m_symbolName != name) break;
                }
                run.Add(index);
            }
            var type = SymbolInfo.TypeOf(name);
            if (type == SymbolInfo.TYPE.scatter || type == SymbolInfo.TYPE.bonus) continue;
            int pay = Slot.GetPayOut(name.ToString(), run.Count - 1) * LevelManager.Instance.lineBet;
            if (pay > 0)
            {
                win += pay;
                m_win_indexs.AddRange(run);
            }
        }
        m_win_indexs = m_win_indexs.Distinct().ToList();
        return win;
    }

    public IEnumerator BeginWin(bool bAutoSpin, bool bFreeSpin, Action<bool> callback)
    {
        yield return null;
        callback(Evaluate() > 0);
    }

    // Settles the pass after any between-win step and adds it to the spin's total.
    public IEnumerator EndWin(bool bFreeSpin, Action<bool> callback)
    {
        int win = Evaluate();
        m_total_win += win;
        Debug.Log("Win " + win + " total " + m_total_win);
        callback(m_total_win >= POWER_WIN_BETS * LevelManager.Instance.totalBet);
        yield break;
    }

    public List<PayLineIndex> WinSymbolListAll() { return m_win_indexs; }

    public void CreateFXWins(Vector3 position, Color color) { FXManagerWorld.Instance.CreateFx(0, position, 1f, 0f); }

    public void StartDisplayWins()
    {
        IsDisplayWins = true;
        foreach (var index in m_win_indexs) CreateFXWins(Slot.FindPaySymbol(index)._transform.position, Color.white);
    }

    public void StopDisplayWins() { IsDisplayWins = false; }
}
