/*
 * Drives whole bonus features frame by frame. One test triggers free spins with seed 2 and supply
 * 1, then checks invariants on every frame until no coroutine is left. The other checks that the
 * bonus payout is added to the spin's win.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EventTests : Game
{
    // Frame by frame: free spins run by themselves, never charge, and keep frozen wilds in place.
    [Fact]
    public void ThreeScattersStartFreeSpinsThatKeepWildsFrozen()
    {
        Load("slot_normal", seed: 2);
        Slot.Instance.DoInput(false, 1);
        int credits = Save.Credits;
        var frozen = new List<Symbol>();
        bool freeMusic = false, sawFrozen = false;
        // IsIdle means every coroutine has finished, so the loop covers the paid spin and all the
        // free spins after it.
        while (!Engine.IsIdle)
        {
            Engine.Frame();
            Assert.True(Save.Credits >= credits);
            credits = Save.Credits;
            var free = Slot.Instance.eventFreeSpinMode;
            if (!free.IsFreeSpinMode) continue;
            Assert.True(Slot.Instance.IsAutoSpin);
            freeMusic |= AudioController.IsPlaying("bgm_free");
            // Symbols frozen on the previous frame must still exist and still be frozen wild
            // result symbols.
            Assert.All(frozen, s => Assert.True(s && s.IsFreezing && s.IsResultSymbol && s.GetSymbolType == SymbolInfo.TYPE.wild));
            frozen = Slot.ResultSymbolListAll().FindAll(s => s.IsFreezing);
            sawFrozen |= frozen.Count > 0;
        }
        Assert.True(freeMusic);
        Assert.True(sawFrozen);
        Assert.Equal(1 + EventFreeSpinMode.FREE_SPIN_COUNT, Save.TotalSpinCount);
        Assert.Equal(1, Save.TotalFreeSpinModeCount);
        Assert.Equal(1000 - 9 + PassWins().Take(5).Sum(), Save.Credits);
        Assert.False(Slot.Instance.IsAutoSpin);
        Assert.DoesNotContain(Slot.ResultSymbolListAll(), s => s.IsFreezing);
    }

    [Fact]
    public void ThreeBonusSymbolsPayTheBonusIntoTheWin()
    {
        Load("slot_expend");
        Press(supplied: 2);
        // The payout index is the bonus count less one: three bonus symbols read entry 2.
        int bonus = Slot.GetPayOut("bonus", Slot.ResultSymbolTypeList(SymbolInfo.TYPE.bonus).Count - 1);
        Assert.Contains("Bonus game " + bonus, Log);
        Assert.Equal(PassWins().Sum() + bonus, Win.m_total_win);
    }
}
