/*
 * Keeps each symbol's draw weight from the current pay table and draws symbols in proportion to
 * those weights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GenericSymbols : MonoBehaviour
{
    Dictionary<SymbolInfo.SymbolName, int> m_frequency;

    public void Init(string id)
    {
        m_frequency = new Dictionary<SymbolInfo.SymbolName, int>();
        Debug.Log("GenericSymbols " + id);
    }

    public void ReloadFrequency(Dictionary<string, PayOutTables> table)
    {
        // Every key must be a SymbolName name; Enum.Parse throws on any other key.
        m_frequency = table.ToDictionary(row => Enum.Parse<SymbolInfo.SymbolName>(row.Key), row => row.Value.frequency);
    }

    // A symbol drawn by the weights of the current pay table.
    public SymbolInfo.SymbolName RandomSymbol()
    {
        // With weights cherry 3 and lemon 1, the pick is 0 to 3. Picks 0 to 2 fall below zero on
        // cherry; pick 3 falls below zero on lemon.
        int pick = UnityEngine.Random.Range(0, m_frequency.Values.Sum());
        foreach (var row in m_frequency)
        {
            if ((pick -= row.Value) < 0) return row.Key;
        }
        // Reached only when no row took the pick, as with all-zero weights.
        return m_frequency.Keys.Last();
    }
}
