/*
 * Shared base for the test classes. The constructor sends all console output, and so every
 * Debug.Log from the stub engine, into a per-test buffer and resets static flags. Load and Press
 * then drive a slot, while Log and PassWins read back what it printed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from the defaults, with its own save folder and the table server at a closed port.
public abstract class Game
{
    readonly StringWriter m_log = new StringWriter();

    protected Game()
    {
        Console.SetOut(m_log);
        main.UsingDevMode = SlotDefine.DebugFastMode = SlotDefine.DebugNoneStop = false;
        main.TableUrl = "http://127.0.0.1:9/";
        // Static, so a value left by an earlier test would carry over; the tutorial test expects
        // it to move from 0 to 1.
        Slot.g_iCurSuppliedKey = 0;
    }

    protected string Log { get { return m_log.ToString(); } }
    protected static SaveSlotTable Save { get { return JsonTable_SavePath<SaveSlotTable>.Instance; } }
    protected static SlotWin Win { get { return Slot.Instance.GetComponent<SlotWin>(); } }

    protected static bool Load(string id, string save = null, int seed = 1)
    {
        // A fresh temporary folder on every Load, so a second Load in the same test starts from a
        // new save rather than the one the previous run wrote.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        if (save != null) File.WriteAllText(Path.Combine(Application.persistentDataPath, "SaveSlotTable.json"), save);
        bool ready = Scene.Load(id);
        // Seeded after the scene has loaded, so one seed gives the same draws from the first spin
        // on, whatever loading itself drew.
        UnityEngine.Random.InitState(seed);
        return ready;
    }

    protected static void Press(bool auto = false, int supplied = -1, float seconds = 30f)
    {
        Slot.Instance.DoInput(auto, supplied);
        Scene.Run(seconds);
    }

    protected static List<Symbol> Row(int y) { return Slot.Reel.Reels.Select(r => r.GetLineToSymbol(y)).ToList(); }
    protected static List<string> Names(int y) { return Row(y).Select(s => s.m_symbolName.ToString()).ToList(); }

    // The win of each pass of the last spins, as SlotWin logs them.
    protected List<int> PassWins()
    {
        // Log keeps growing across Loads in one test, so this returns every pass since the test
        // began; a line such as "Win 120" gives 120.
        return Log.Split('\n').Where(l => l.StartsWith("Win ")).Select(l => int.Parse(l.Split(' ')[1])).ToList();
    }
}
