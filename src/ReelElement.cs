using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// One reel: a symbol for each result row of its box, top row first.
public class ReelElement
{
    public int m_ReelIndex;
    public bool IsSpinning { get; private set; }
    public bool IsLock { get; private set; }
    readonly UI_SlotBox m_box;
    readonly Symbol[] m_symbols;
    float m_speed, m_travel;
    bool m_bFreeSpin;
    List<int> m_supplieds;

    public ReelElement(UI_SlotBox box)
    {
        m_box = box;
        m_symbols = new Symbol[box.RESULT_LINE_COUNT];
    }

    public int SymbolCount { get { return m_symbols.Length; } }
    public Symbol GetLineToSymbol(int line) { return m_symbols[line]; }
    public Symbol FindPaySymbol(int line)
    {
        var symbol = m_symbols[line];
        return symbol != null && symbol.IsResultSymbol ? symbol : null;
    }
    public Symbol FindPayLinkSymbol(int line) { return FindPaySymbol(line); }
    public void Lock() { IsLock = true; }
    public void UnLock() { IsLock = false; }

    // Frozen symbols stay results; the others are drawn again.
    public void ResetReel()
    {
        foreach (var symbol in m_symbols)
        {
            if (symbol != null && !symbol.IsFreezing) symbol.IsResultSymbol = false;
        }
    }

    // Draws every row that holds no result: the supplied line's symbol on the middle row, else a random one.
    public void FirstAddSymbol(int index, bool bFreeSpin, List<int> supplieds)
    {
        m_ReelIndex = index;
        for (int y = 0; y < m_symbols.Length; ++y)
        {
            if (m_symbols[y] == null)
            {
                m_symbols[y] = new GameObject("Symbol").AddComponent<Symbol>();
                m_symbols[y].transform.parent = m_box.transform;
            }
            var symbol = m_symbols[y];
            if (!symbol.IsResultSymbol)
            {
                symbol.m_symbolName = supplieds != null && y == m_symbols.Length / 2
                    ? (SymbolInfo.SymbolName)supplieds[index] : Slot.genericSymbol.RandomSymbol();
                symbol.IsResultSymbol = true;
                symbol.IsLinkSymbol = false;
            }
            symbol.LINE_X = index;
            symbol.LINE_Y = y;
            symbol._transform.position = m_box.transform.position + m_box.m_moveDir * y;
        }
    }

    public void Spin(float speed, bool bFreeSpin, List<int> supplieds)
    {
        m_speed = speed;
        m_bFreeSpin = bFreeSpin;
        m_supplieds = supplieds;
        m_travel = 0;
        ResetReel();
        IsSpinning = true;
    }

    // The spinning symbols move along the box's direction and wrap around it.
    public void Move()
    {
        if (!IsSpinning) return;
        m_travel = (m_travel + m_speed * Time.deltaTime) % m_symbols.Length;
        foreach (var symbol in m_symbols.Where(s => !s.IsResultSymbol))
            symbol._transform.position = m_box.transform.position + m_box.m_moveDir * ((symbol.LINE_Y + m_travel) % m_symbols.Length);
    }

    public void Stop()
    {
        if (!IsSpinning) return;
        IsSpinning = false;
        FirstAddSymbol(m_ReelIndex, m_bFreeSpin, m_supplieds);
    }

    public void DestroySymbol(Symbol symbol)
    {
        m_symbols[symbol.LINE_Y] = null;
        UnityEngine.Object.Destroy(symbol.gameObject);
    }

    public Symbol ChangeSymbol(Symbol target, SymbolInfo.SymbolName symbolName, bool bEffect)
    {
        target.m_symbolName = symbolName;
        if (bEffect) FXManagerWorld.Instance.CreateFx(0, target._transform.position, 1f, 0f);
        return target;
    }

    // The symbols above an empty row drop into it, and new ones fill in from the top.
    public void Drop()
    {
        var left = m_symbols.Where(s => s != null).ToArray();
        Array.Clear(m_symbols);
        left.CopyTo(m_symbols, m_symbols.Length - left.Length);
        FirstAddSymbol(m_ReelIndex, m_bFreeSpin, null);
    }

    // Takes the next reel's symbols; with no next reel, draws new ones.
    public void ShiftFrom(ReelElement next)
    {
        for (int y = 0; next != null && y < m_symbols.Length; ++y)
        {
            m_symbols[y].m_symbolName = next.m_symbols[y].m_symbolName;
            m_symbols[y].IsLinkSymbol = next.m_symbols[y].IsLinkSymbol;
        }
        if (next == null) ResetReel();
        FirstAddSymbol(m_ReelIndex, m_bFreeSpin, null);
    }
}
