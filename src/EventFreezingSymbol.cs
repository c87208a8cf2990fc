using System.Collections;
using UnityEngine;

// In free spins, wild result symbols freeze where they landed; the reels keep them until EndEvent.
public class EventFreezingSymbol : MonoBehaviour
{
    public IEnumerator BeginEvent()
    {
        var wilds = Slot.ResultSymbolTypeList(SymbolInfo.TYPE.wild);
        if (wilds != null) wilds.ForEach(s => s.IsFreezing = true);
        yield break;
    }

    public void EndEvent() { Slot.ResultSymbolListAll().ForEach(s => s.IsFreezing = false); }
}
