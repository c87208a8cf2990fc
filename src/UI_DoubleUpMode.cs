using System.Collections;
using Gokit;

// Holds a spin's win until the next spin or a cash-out pays it into credits.
public class UI_DoubleUpMode : Singleton<UI_DoubleUpMode>
{
    public int m_win;
    public bool IsPlaying { get; private set; }

    public IEnumerator BeginGame(bool bAutoSpin, bool bFreeSpin, bool bMaxBet, int win)
    {
        IsPlaying = true;
        m_win = win;
        yield return null;
        IsPlaying = false;
    }

    public IEnumerator EndGame()
    {
        DoCashOutNow();
        yield break;
    }

    public void DoCashOutNow()
    {
        JsonTable_SavePath<SaveSlotTable>.Instance.IncreaseCredits(m_win);
        m_win = 0;
    }
}
