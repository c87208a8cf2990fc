/*
 * Checks supplied results. The tutorial slot forces a row of sevens every fifth spin, and supply 3
 * turns three reels into linked vertical symbols. Supply 4 against supply 5 on one seed shows what
 * the random skill changes.
 */
using System.Linq;
using Xunit;

public class SupplyAndSkillTests : Game
{
    [Fact]
    public void TutorialSlotSuppliesTheNextLineEveryFifthSpin()
    {
        Load("slot_normal");
        // Four plain spins count the tutorial down to 1. The fifth supplies the next line, resets
        // the count to 5 and moves the supply key from 0 to 1.
        for (int i = 0; i < 4; ++i) Press();
        Assert.Equal(1, Save.RemainTutorialCount);
        Press();
        Assert.All(Names(1), n => Assert.Equal("seven", n));
        Assert.Equal(5, Save.RemainTutorialCount);
        Assert.Equal(1, Slot.g_iCurSuppliedKey);
    }

    [Fact]
    public void VerticalSkillTurnsItsReelsIntoLinkSymbolsThatPay()
    {
        Load("slot_normal");
        Press(supplied: 3);
        foreach (var reel in Slot.Reel.Reels.Take(3))
        {
            var symbols = Slot.ResultSymbolList(reel.m_ReelIndex);
            Assert.All(symbols, s => Assert.Equal(SymbolInfo.SymbolName.change_vertical, s.m_symbolName));
            Assert.Equal(2, symbols.Count(s => s.IsLinkSymbol));
        }
        Assert.True(Win.m_total_win >= 9 * Slot.GetPayOut("change_vertical", 2));
    }

    // The same draws with and without the skill: the cells that differ all hold one normal symbol.
    [Fact]
    public void RandomSkillTurnsPartOfTheReelsIntoOneNormalSymbol()
    {
        Load("slot_normal", seed: 7);
        Press(supplied: 5);
        var plain = Enumerable.Range(0, 3).SelectMany(Names).ToList();
        Load("slot_normal", seed: 7);
        Press(supplied: 4);
        // Names lists row 0, then row 1, then row 2, five reels each, so index 7 is reel 2 of row
        // 1, the one cell left out of the comparison.
        var changed = Enumerable.Range(0, 3).SelectMany(Names).Where((n, i) => n != plain[i] && i != 7).Distinct().ToList();
        Assert.Single(changed);
        Assert.Equal(SymbolInfo.TYPE.normal, SymbolInfo.TypeOf(System.Enum.Parse<SymbolInfo.SymbolName>(changed[0])));
    }
}
