using System;
using Gokit;
using GoKit;
using UnityEngine;

public static class main
{
    public static bool UsingDevMode = false;
    // Where DownloadTable fetches the tables; SLOT_TABLE_URL points it at another server.
    public static string TableUrl = Environment.GetEnvironmentVariable("SLOT_TABLE_URL") ?? "https://tables.example/slot-game/";

    public static void SetEnvironment() { Debug.Log("SetEnvironment dev:" + UsingDevMode); }

    // A new game has opened: tell the player and go to the menu.
    public static void openLevel()
    {
        SingletonLauncher<GoMessageBoxNGUI>.Instance.Open(GoMessageBoxNGUI.ButtonType.OK, "A new game is open!", result =>
        {
            if (Singleton<GoScene>.Instance != null) Singleton<GoScene>.Instance.gotoScene(SceneList.menu);
        });
    }
}
