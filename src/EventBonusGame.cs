using System.Collections;
using Gokit;
using UnityEngine;

// 3 or more bonus symbols pay the bonus symbol's payout into the spin's win.
public class EventBonusGame : MonoBehaviour
{
    public IEnumerator BeginEvent(int nCountBonus)
    {
        if (nCountBonus < 3) yield break;
        int win = Slot.GetPayOut(SymbolInfo.SymbolName.bonus.ToString(), nCountBonus - 1) * LevelManager.Instance.lineBet;
        GetComponent<SlotWin>().m_total_win += win;
        Debug.Log("Bonus game " + win);
        if (Singleton<iAudio>.Instance != null) AudioController.Play("bonus");
        if (!SlotDefine.DebugFastMode) yield return new WaitForSeconds(1f);
    }
}
