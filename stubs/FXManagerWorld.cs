// Stand-in for the renderer's effects: it keeps the effects it was asked for.
using System.Collections.Generic;
using Gokit;
using UnityEngine;

public class FXManagerWorld : Singleton<FXManagerWorld>
{
    public readonly List<int> m_fx = new List<int>();
    public void CreateFx(int id, Vector3 position, float scale, float delay) { m_fx.Add(id); }
}
