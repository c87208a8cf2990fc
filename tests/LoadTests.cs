/*
 * Checks how a slot comes up. Every shipped id loads into a five-reel machine, while unknown ids
 * and broken tables show an error and head to the menu. The built program, run as a child process,
 * keeps its save between runs. A local HttpListener serving stubs/tables decides which pay tables
 * are used live, in dev mode and when the server's data fails to parse.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Gokit;
using GoKit;
using UnityEngine;
using Xunit;

public class LoadTests : Game
{
    [Fact]
    public void EveryShippedSlotLoadsReady()
    {
        foreach (var id in new[] { "slot_normal", "slot_expend", "slot_tetris", "slot_cutreel" })
        {
            Assert.True(Load(id));
            Assert.True(Slot.Instance.IsReadyToSlotMachine);
            Assert.Equal(5, Slot.Reel.Reels.Count);
            Assert.All(Slot.Reel.Reels, r => Assert.Equal(3, Slot.ResultSymbolList(r.m_ReelIndex).Count));
            Assert.Equal(1, UI_SlotFrame.BOX(1).m_moveDir.y);
            Assert.Equal("PayOut_A", UI_LabelInfo.Instance.m_release);
            Assert.Equal("Round 0/0/5", UI_LabelInfo.Instance.m_debug);
        }
    }

    [Fact]
    public void UnknownSlotOrBrokenTableGoesToMenu()
    {
        Assert.False(Load("slot_none"));
        // m_text and m_scene are the stub's records of the last message shown and the last scene
        // requested.
        Assert.Contains("Error:887", Singleton<GoMessageBoxNGUI>.Instance.m_text);
        Assert.Equal(SceneList.menu, Singleton<GoScene>.Instance.m_scene);

        Assert.False(Load("slot_broken"));
        Assert.Contains("Error:888", Singleton<GoMessageBoxNGUI>.Instance.m_text);
        Assert.False(Slot.Instance.IsReadyToSlotMachine);
    }

    // The start, run twice on one save folder: it prints the ready machine, and the save outlives it.
    [Fact]
    public void StartPrintsTheMachineAndKeepsTheSave()
    {
        string home = Directory.CreateTempSubdirectory().FullName;
        string first = Start(home, "slot_normal", "spin 0\n");
        Assert.Contains("credits 1000  win 0  level 1", first);
        Assert.Contains(string.Join(" ", Enumerable.Repeat("seven".PadRight(20), 5)), first);
        // Takes the credits part of the last status line: "credits 1000  win 0  level 1" gives
        // "credits 1000". The slot_tetris run must start from that value with no win.
        string credits = first.Split('\n').Last(l => l.StartsWith("credits")).Split("  ")[0];
        Assert.Contains(credits + "  win 0", Start(home, "slot_tetris", ""));
        Assert.Contains("Oops! [Error:887]", Start(home, "slot_none", ""));
    }

    static string Start(string home, string id, string input)
    {
        // On Unix, .NET's LocalApplicationData follows XDG_DATA_HOME, so persistentDataPath and
        // the save land under home and survive from one run to the next.
        var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "example.dll"), id })
        {
            RedirectStandardInput = true, RedirectStandardOutput = true,
            Environment = { ["XDG_DATA_HOME"] = home, ["SLOT_TABLE_URL"] = "http://127.0.0.1:9/" },
        };
        using var process = Process.Start(start);
        process.StandardInput.Write(input);
        // Closing stdin lets the child see end of input after the given commands.
        process.StandardInput.Close();
        // Reading all output before WaitForExit keeps a full pipe from stalling the child.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    // The table server's replacement: the static files in stubs/tables.
    [Fact]
    public void TablesComeFromTheServerWhenItRuns()
    {
        // Walks up from the output folder to the directory holding stubs, where the table files
        // are.
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root);
        using var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:18734/");
        listener.Start();
        // A background thread, so a listener still blocked in GetContext doesn't keep the test
        // process alive.
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    var context = listener.GetContext();
                    var path = context.Request.Url.AbsolutePath;
                    var file = Path.Combine(root, "stubs/tables" + path);
                    // Any path under /broken/ answers with a lone '{', which can't parse; other
                    // paths serve the matching file or a 404.
                    byte[] body = path.StartsWith("/broken/") ? new[] { (byte)'{' } : File.Exists(file) ? File.ReadAllBytes(file) : null;
                    context.Response.StatusCode = body != null ? 200 : 404;
                    if (body != null) context.Response.OutputStream.Write(body);
                    context.Response.Close();
                }
                catch (HttpListenerException) { }
            }
        }) { IsBackground = true }.Start();

        main.TableUrl = "http://127.0.0.1:18734/";
        Assert.True(Load("slot_normal"));
        Assert.Equal("live@PayOut_A", Slot.Instance.CurPayTableName());
        Assert.Equal(1000, Slot.GetPayOut("seven", 4));

        // Dev mode switches to the server's test@ tables, whose seven entry at index 4 is 800
        // instead of 1000.
        main.UsingDevMode = true;
        Assert.True(Load("slot_normal"));
        Assert.Equal("test@PayOut_A", UI_LabelInfo.Instance.m_release);
        Assert.Equal(800, Slot.GetPayOut("seven", 4));

        // Tables that fail to parse give way to the slot's own.
        main.TableUrl = "http://127.0.0.1:18734/broken/";
        Assert.True(Load("slot_normal"));
        Assert.Equal("PayOut_A", UI_LabelInfo.Instance.m_release);
        // Supply 0 still lands sevens on row 1 with the slot's own tables.
        Press(supplied: 0);
        Assert.All(Names(1), n => Assert.Equal("seven", n));
    }
}
