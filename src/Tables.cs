using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

// A JSON table: an object keyed by id, each value a row.
public class JsonTable<TKey, TRow>
{
    public Dictionary<TKey, TRow> Instance;
    public bool Load(TextAsset asset) { return asset != null && Load(asset.text); }
    public bool Load(string text)
    {
        try { Instance = JsonConvert.DeserializeObject<Dictionary<TKey, TRow>>(text); }
        catch (JsonException e) { Debug.LogError(e.Message); }
        return Instance != null;
    }
}

// The result row that the line takes on each reel.
public class PayLinesTables : JsonTable<int, PayLinesTables> { public List<int> rows; }

// Per symbol name: its weight in the random draw and its pays, indexed by matched count - 1.
public class PayOutTables : JsonTable<string, PayOutTables>
{
    public string table_id;
    public int frequency;
    public List<int> pays;
}

// Per key: a symbol per reel, shown on that reel's middle row.
public class SuppliedTables : JsonTable<int, SuppliedTables> { public List<int> Supplieds; }

// Per level: exp to the next level, max line bet, and pay "a" (easy table) or "b" (hard).
public class LevelTables : JsonTable<int, LevelTables>
{
    public int exp, max_bet;
    public string pay;
}

// Per slot id: the level at which it opens.
public class StageTable : JsonTable<string, int>
{
    static StageTable s_table;
    public static bool IsOpenNewGame(int level)
    {
        if (s_table == null)
        {
            s_table = new StageTable();
            s_table.Load(Resources.Load<TextAsset>("Tables/Stage"));
        }
        return s_table.Instance.ContainsValue(level);
    }
}
