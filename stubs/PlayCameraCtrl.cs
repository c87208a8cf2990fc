// Stand-in for the renderer's camera: it keeps the colour it was given.
using Gokit;
using UnityEngine;

public class PlayCameraCtrl : Singleton<PlayCameraCtrl>
{
    public Color m_bgColor;
    public void Init(Color color) { m_bgColor = color; }
}
