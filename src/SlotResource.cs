/*
 * A slot's asset: settings matching SlotDefine's fields, prefabs for the frame, background and win
 * box, and the JSON tables for paylines, two pay tables, supplied lines and levels.
 */
using UnityEngine;

public class SlotResource : ScriptableObject
{
    public SlotDefine.GameMode m_GameMode;
    public string m_stBGM_AutoSpin, m_stBGM_FreeSpin, m_stSFX_FreeSpin;
    public float Spin_Speed, Free_Speed, DelaySpinTime;
    public bool UsingTutorialMode, UsingFreeSpinMode;
    public GameObject m_prefabReelBox, m_prefabSlotBG_Thema, m_prefabWinBox;
    public Vector3[] m_Dirs;
    public TextAsset m_PayLinesTable, PayOutTable_First, PayOutTable_Second, m_SuppliedTable, m_LevelTable;
    public Color m_frameBGColor;
}
