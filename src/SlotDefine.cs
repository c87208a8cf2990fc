/*
 * The running slot's settings: game mode, music and sound names, spin speeds and stop delay, and
 * which features it uses. The static flags are debug switches.
 */
using Gokit;

public class SlotDefine : Singleton<SlotDefine>
{
    public enum GameMode { Normal, ExpendWild, TetrisMode, CutReel }
    public static bool DebugFastMode = false;
    public static bool DebugNoneStop = false;
    public GameMode m_gameMode = GameMode.Normal;
    public string m_stBGM_AutoSpin, m_stBGM_FreeSpin, m_stSFX_FreeSpin;
    public float SPIN_SPEED, FREESPIN_SPEED, DelaySpinTime;
    public bool UsingTutorialMode, UsingFreeSpinMode;
}
