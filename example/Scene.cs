using System;
using System.Linq;
using Gokit;
using UnityEngine;

// The host's part: the scene's objects built in code as the engine would load them, frames, and a print.
public static class Scene
{
    public static void Build()
    {
        Engine.Clear();
        foreach (var type in new[] { typeof(SlotDefine), typeof(LevelManager), typeof(UI_SlotFrame), typeof(UI_Button_Spin),
                                     typeof(UI_LabelInfo), typeof(UI_Popup), typeof(UI_DoubleUpMode), typeof(FXManagerWorld),
                                     typeof(PlayCameraCtrl), typeof(iAudio), typeof(GoScene) })
            new GameObject(type.Name).AddComponent(type);
        var slot = new GameObject("Slot");
        new GameObject("Reels").AddComponent<ReelManager>().transform.parent = slot.transform;
        new GameObject("Symbols").AddComponent<GenericSymbols>().transform.parent = slot.transform;
        foreach (var type in new[] { typeof(EventFreeSpinMode), typeof(EventBonusGame), typeof(SlotWin), typeof(Slot) })
            slot.AddComponent(type);
    }

    // Builds the scene and loads the slot; false when it went to the menu instead.
    public static bool Load(string id)
    {
        Build();
        Slot.Instance.StartCoroutine(Slot.Instance.Init(id));
        Run(30f);
        return Singleton<GoScene>.Instance.m_scene == null;
    }

    // Runs frames until nothing is running or the game time is up.
    public static void Run(float seconds)
    {
        float end = Time.time + seconds;
        while (!Engine.IsIdle && Time.time < end) Engine.Frame();
    }

    public static void Print()
    {
        var reels = Slot.Reel.Reels;
        for (int y = 0; y < reels[0].SymbolCount; ++y)
            Console.WriteLine(string.Join(" ", reels.Select(r => Name(r.GetLineToSymbol(y)))));
        var save = JsonTable_SavePath<SaveSlotTable>.Instance;
        var free = Slot.Instance.eventFreeSpinMode;
        Console.WriteLine("credits {0}  win {1}  level {2} exp {3}  bet {4}  button {5}{6}  table {7}  {8}{9}",
            save.Credits, UI_DoubleUpMode.Instance.m_win, save.CurLevel, save.Exp, LevelManager.Instance.totalBet,
            UI_Button_Spin.Instance.m_state, Slot.Instance.IsAutoSpin ? " (auto)" : "", Slot.Instance.CurPayTableName(),
            UI_LabelInfo.Instance.m_debug, free.IsFreeSpinMode ? "  free spins left " + free.m_remainFreeSpin : "");
    }

    // A spinning symbol shows as ~; a link symbol ends in +, a frozen one in *.
    static string Name(Symbol s)
    {
        string name = s == null ? "-" : !s.IsResultSymbol ? "~" : s.m_symbolName + (s.IsLinkSymbol ? "+" : s.IsFreezing ? "*" : "");
        return name.PadRight(20);
    }
}
