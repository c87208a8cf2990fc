// Stand-in for the analytics and ads service: it logs the event.
using UnityEngine;

public static class EasyADS
{
    public static void AnalyticsInitGame(string slot, string table) { Debug.Log("[analytics] init " + slot + " " + table); }
    public static void AnalyticsMsg(string message) { Debug.Log("[analytics] " + message); }
}
