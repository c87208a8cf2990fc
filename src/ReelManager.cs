using System.Collections;
using System.Collections.Generic;
using Gokit;
using UnityEngine;

public class ReelManager : MonoBehaviour
{
    public List<ReelElement> Reels { get; } = new List<ReelElement>();
    public ReelElement LastReel { get { return Reels[Reels.Count - 1]; } }

    // One reel per box of the slot frame.
    public void Init()
    {
        for (int i = 0; UI_SlotFrame.BOX(i) != null; ++i)
        {
            Reels.Add(new ReelElement(UI_SlotFrame.BOX(i)));
            Reels[i].FirstAddSymbol(i, false, null);
        }
    }

    public ReelElement GetReel(int index) { return index >= 0 && index < Reels.Count ? Reels[index] : null; }
    public bool IsStopAll() { return Reels.TrueForAll(r => !r.IsSpinning); }

    // Every unlocked reel spins; they stop one after another, DelaySpinTime apart, unless snapped first.
    public IEnumerator DoSpinAll(bool bFreeSpin, List<int> supplieds)
    {
        float speed = bFreeSpin ? SlotDefine.Instance.FREESPIN_SPEED : SlotDefine.Instance.SPIN_SPEED;
        foreach (var reel in Reels)
        {
            if (!reel.IsLock) reel.Spin(speed, bFreeSpin, supplieds);
        }
        foreach (var reel in Reels)
        {
            float stopTime = Time.time + SlotDefine.Instance.DelaySpinTime;
            while (reel.IsSpinning && Time.time < stopTime)
            {
                Reels.ForEach(r => r.Move());
                yield return null;
            }
            reel.Stop();
        }
    }

    public IEnumerator DoSnap()
    {
        Reels.ForEach(r => r.Stop());
        yield break;
    }

    // In free spins the frozen symbols show their effect once the reels stop.
    public IEnumerator DoFreezingMode(bool bFreeSpin)
    {
        if (bFreeSpin)
        {
            foreach (var symbol in Slot.ResultSymbolListAll().FindAll(s => s.IsFreezing))
                FXManagerWorld.Instance.CreateFx(2, symbol._transform.position, 1f, 0f);
        }
        yield break;
    }

    // The reel rolls on alone, a row at a time: its bottom symbol leaves and a new one drops in at the top.
    public IEnumerator DoExtendModeSpin(int index, bool bFreeSpin, int remainCount)
    {
        var reel = Reels[index];
        float speed = bFreeSpin ? SlotDefine.Instance.FREESPIN_SPEED : SlotDefine.Instance.SPIN_SPEED;
        if (Singleton<iAudio>.Instance != null) AudioController.Play("reel_more_spin");
        for (int i = 0; i < remainCount; ++i)
        {
            reel.DestroySymbol(reel.GetLineToSymbol(reel.SymbolCount - 1));
            reel.Drop();
            if (!SlotDefine.DebugFastMode) yield return new WaitForSeconds(1f / speed);
        }
    }

    public IEnumerator WaitingStopSymbol()
    {
        Reels.ForEach(r => r.Drop());
        if (!SlotDefine.DebugFastMode) yield return new WaitForSeconds(0.3f);
    }

    // Reel 0 is cut: the others move over one reel, and the last gets new symbols.
    public void ShiftReel()
    {
        for (int i = 0; i < Reels.Count; ++i) Reels[i].ShiftFrom(GetReel(i + 1));
    }
}
