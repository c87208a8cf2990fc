/*
 * Covers reel modes that spin again within one spin: slot_expend's locked last reel, and the retry
 * modes of slot_tetris and slot_cutreel. Each is judged by its sounds, reel states and logged pass
 * wins.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ModeTests : Game
{
    [Fact]
    public void ExpendWildSpinsTheLockedLastReelOnAWin()
    {
        Load("slot_expend");
        var last = Slot.Reel.LastReel;
        // The last reel's three symbols before the spin; all of them must be destroyed afterwards,
        // showing the reel was filled anew.
        var before = Enumerable.Range(0, 3).Select(last.GetLineToSymbol).ToList();
        Slot.Instance.DoInput(false, 0);
        Engine.Frame();
        Assert.True(last.IsLock && !last.IsSpinning && Slot.Reel.Reels[0].IsSpinning);
        Scene.Run(30f);
        Assert.False(last.IsLock);
        Assert.All(before, s => Assert.False(s));
        Assert.True(AudioController.IsPlaying("reel_more_spin"));
        Assert.Equal(PassWins().Single(), Win.m_total_win);
        Assert.True(Win.m_total_win >= Slot.GetPayOut("seven", 3));
    }

    // Each pass's win adds to the spin's total, and a pass that wins is followed by another.
    [Theory]
    [InlineData("slot_tetris", "skill_electric_end")]
    [InlineData("slot_cutreel", "reel_cut")]
    public void RetryModesCountWinsAgainUntilNoneAreLeft(string id, string sound)
    {
        Load(id);
        Press(supplied: 0);
        var passes = PassWins();
        Assert.True(passes.Count >= 2);
        // The final pass wins nothing, which is what ends the retries; passes of 40, 15 and 0
        // would give a total win of 55.
        Assert.Equal(0, passes.Last());
        Assert.All(passes.Take(passes.Count - 1), w => Assert.True(w > 0));
        Assert.Equal(passes.Sum(), Win.m_total_win);
        Assert.True(AudioController.IsPlaying(sound));
        Assert.False(UI_SlotFrame.BOX(0).IsWaitFX);
    }
}
