using System;
using System.Collections;
using Gokit;
using UnityEngine;

public class EventFreeSpinMode : MonoBehaviour
{
    public const int FREE_SPIN_COUNT = 5;
    public bool IsFreeSpinMode { get; private set; }
    public bool IsStartFreeSpinMode { get; private set; }
    public bool IsLastFreeSpinMode { get; private set; }
    public int m_remainFreeSpin;

    public void ChangeNormalMode()
    {
        IsFreeSpinMode = IsStartFreeSpinMode = IsLastFreeSpinMode = false;
        m_remainFreeSpin = 0;
    }

    // 3 or more scatters start free spins and turn auto-spin on; each free spin after that counts
    // down (a retry pass doesn't count), and the last one turns auto-spin off.
    public IEnumerator BeginEvent(bool bRetry, int nCountScatter, Action<bool> callback)
    {
        IsStartFreeSpinMode = IsLastFreeSpinMode = false;
        if (!IsFreeSpinMode && nCountScatter >= 3)
        {
            IsFreeSpinMode = IsStartFreeSpinMode = true;
            m_remainFreeSpin = FREE_SPIN_COUNT;
            JsonTable_SavePath<SaveSlotTable>.Instance.TotalFreeSpinModeCount++;
            if (Singleton<iAudio>.Instance != null) AudioController.Play(SlotDefine.Instance.m_stSFX_FreeSpin);
            callback(true);
        }
        else if (IsFreeSpinMode && !bRetry && --m_remainFreeSpin <= 0)
        {
            IsLastFreeSpinMode = true;
            callback(false);
        }
        yield break;
    }

    public void EndEvent() { ChangeNormalMode(); }
}
