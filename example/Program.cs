/*
 * Runs the slot from the console. The flags set dev and fast mode, and the last argument is the
 * slot id that Scene.Load builds and loads. After that, each input line becomes one spin or an
 * auto spin, then frames run and the board prints.
 */
using System;
using System.Linq;
using Gokit;

// The start: dotnet run --project example -- [--dev] [--fast] <slot id>, then spin, spin N or auto.
public static class Program
{
    public static void Main(string[] args)
    {
        main.UsingDevMode = args.Contains("--dev");
        SlotDefine.DebugFastMode = args.Contains("--fast");
        // Nothing runs without an argument, or when loading sent the game to the menu.
        if (args.Length == 0 || !Scene.Load(args.Last())) return;
        Scene.Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "auto") Slot.Instance.DoInput(true);
            else if (words[0] == "spin") Slot.Instance.DoInput(false, words.Length > 1 ? int.Parse(words[1]) : -1);
            else { Console.WriteLine("commands: spin, spin N (a supplied line), auto"); continue; }
            // Runs frames for up to ten seconds of game time, or until the engine goes idle.
            Scene.Run(10f);
            Scene.Print();
            // A scene set on GoScene means the game left the slot, so the loop ends.
            if (Singleton<GoScene>.Instance.m_scene != null) return;
        }
    }
}
