/*
 * Follows spins through the credit flow. A bet of 9 is charged when a spin starts, while its win
 * is held in the double-up screen and paid at the next spin. Other tests cover auto spin, low
 * credits, a spin during a double-up, fast mode, and how the level picks the pay table.
 */
using System.Linq;
using Gokit;
using UnityEngine;
using Xunit;

public class SpinTests : Game
{
    [Fact]
    public void SpinChargesTheBetAndPaysTheWinAtTheNextSpin()
    {
        Load("slot_normal");
        Slot.Instance.DoInput(false, 0);
        Engine.Frame();
        Assert.Equal(UI_Button_Spin.Button_State.stop, UI_Button_Spin.Instance.m_state);
        Assert.Contains(Slot.Reel.Reels, r => r.IsSpinning);
        Scene.Run(30f);
        // Only the bet is gone; the win is held in UI_DoubleUpMode.m_win until the next spin.
        Assert.Equal(1000 - 9, Save.Credits);
        Assert.All(Names(1), n => Assert.Equal("seven", n));
        int win = UI_DoubleUpMode.Instance.m_win;
        Assert.Equal(win, Win.m_total_win);
        Assert.True(win >= 500);
        Assert.Equal(UI_Button_Spin.Button_State.spin, UI_Button_Spin.Instance.m_state);
        Press();
        // The second spin takes another 9 and pays the held win, giving 1000 - 18 + win; two spins
        // of 9 also give the 18 exp.
        Assert.Equal(1000 - 18 + win, Save.Credits);
        Assert.Equal(2, Save.TotalSpinCount);
        Assert.Equal(18, Save.Exp);
    }

    [Fact]
    public void WildStandsInFromTheFirstReel()
    {
        Load("slot_normal");
        Press(supplied: 6);
        var wins = Win.WinSymbolListAll();
        Assert.Contains(new PayLineIndex(0, 1), wins);
        Assert.Contains(new PayLineIndex(2, 1), wins);
        Assert.DoesNotContain(new PayLineIndex(4, 1), wins);
    }

    [Fact]
    public void AutoSpinRunsUntilAPressSnapsIt()
    {
        Load("slot_normal");
        Press(auto: true, seconds: 5f);
        Assert.True(Slot.Instance.IsAutoSpin);
        Assert.True(Save.TotalSpinCount >= 2);
        // A press while auto spins are running snaps the reels instead of spinning. Auto spin
        // ends, and all reels are stopped one frame later.
        Slot.Instance.DoInput(false);
        Assert.Equal(UI_Button_Spin.Button_State.snap, UI_Button_Spin.Instance.m_state);
        Assert.False(Slot.Instance.IsAutoSpin);
        Engine.Frame();
        Assert.True(Slot.Reel.IsStopAll());
        Scene.Run(30f);
        Assert.Equal(UI_Button_Spin.Button_State.spin, UI_Button_Spin.Instance.m_state);
    }

    [Fact]
    public void PowerWinStopsAutoSpinUnlessNoneStop()
    {
        Load("slot_normal");
        // Supply 0 gives the all-seven win, which ends auto spin after the first spin unless
        // DebugNoneStop is set.
        Press(auto: true, supplied: 0);
        Assert.False(Slot.Instance.IsAutoSpin);
        Assert.Equal(1, Save.TotalSpinCount);

        SlotDefine.DebugNoneStop = true;
        Load("slot_normal");
        Press(auto: true, supplied: 0, seconds: 5f);
        Assert.True(Slot.Instance.IsAutoSpin);
    }

    [Fact]
    public void WithoutCreditsThePendingWinPaysOrTheShopOpens()
    {
        // With 9 credits the first bet leaves 0. The second press still spins because the held win
        // is paid first: 9 - 9 + win - 9 = win - 9.
        Load("slot_normal", "{\"Credits\":9}");
        Press(supplied: 0);
        int win = UI_DoubleUpMode.Instance.m_win;
        Press();
        Assert.Equal(win - 9, Save.Credits);

        // 5 credits can't cover a bet of 9, so no spin is counted, auto spin is dropped and the
        // shop alarm opens.
        Load("slot_normal", "{\"Credits\":5}");
        Press(auto: true);
        Assert.Equal(UI_Popup.PopupState.Shop_Alarm, UI_Popup.Instance.m_open);
        Assert.Contains("NO_MONEY", Log);
        Assert.False(Slot.Instance.IsAutoSpin);
        Assert.Equal(UI_Button_Spin.Button_State.spin, UI_Button_Spin.Instance.m_state);
        Assert.Equal(0, Save.TotalSpinCount);

        Load("slot_normal", "{\"Credits\":5}");
        // The stub destroys at once, so the double-up screen is gone before the press and no held
        // win can cover the bet.
        Object.Destroy(UI_DoubleUpMode.Instance.gameObject);
        Press();
        Assert.Equal(UI_Popup.PopupState.Shop_Alarm, UI_Popup.Instance.m_open);
    }

    [Fact]
    public void SpinDuringADoubleUpGivesTheBetBack()
    {
        Load("slot_normal");
        UI_DoubleUpMode.Instance.StartCoroutine(UI_DoubleUpMode.Instance.BeginGame(false, false, false, 0));
        Press();
        Assert.Equal(1000, Save.Credits);
        Assert.Equal(0, Save.TotalSpinCount);
        Assert.True(UI_Button_Spin.Instance.m_bOn);
        Assert.Equal(UI_Button_Spin.Button_State.spin, UI_Button_Spin.Instance.m_state);
    }

    [Fact]
    public void FastModeFillsAtOncePaysStraightToCredits()
    {
        SlotDefine.DebugFastMode = true;
        Load("slot_normal");
        Slot.Instance.DoInput(false);
        Assert.All(Slot.Reel.Reels, r => Assert.Equal(3, Slot.ResultSymbolList(r.m_ReelIndex).Count));
        Scene.Run(30f);
        int win = Win.m_total_win;
        Assert.True(win > 0);
        // The win is not held: m_win stays 0, and the next press leaves 1000 - 18 + win.
        Assert.Equal(0, UI_DoubleUpMode.Instance.m_win);
        Press();
        Assert.Equal(1000 - 18 + win, Save.Credits);
    }

    [Fact]
    public void PayTableFollowsTheLevel()
    {
        Load("slot_normal", "{\"CurLevel\":2}");
        Assert.Equal("PayOut_B", Slot.Instance.CurPayTableName());
        Assert.Equal(2, LevelManager.Instance.lineBet);

        Load("slot_normal", "{\"CurLevel\":4}");
        // Scene.Load here bypasses Game.Load, so the random state runs on across the ten loads
        // instead of being reseeded, and both tables turn up.
        var picks = Enumerable.Range(0, 10).Select(i =>
        {
            Scene.Load("slot_normal");
            return Slot.Instance.CurPayTableName();
        }).ToList();
        Assert.Contains("PayOut_A", picks);
        Assert.Contains("PayOut_B", picks);
    }

    [Fact]
    public void LevelUpChangesTheTableAndOpensANewGameUnlessPinned()
    {
        // 195 exp plus one spin's 9 brings a level-up; the table changes to PayOut_B and the game
        // heads to the menu.
        Load("slot_normal", "{\"Exp\":195}");
        Press();
        Assert.Equal(2, Save.CurLevel);
        Assert.Equal("PayOut_B", Slot.Instance.CurPayTableName());
        Assert.Equal(SceneList.menu, Singleton<GoScene>.Instance.m_scene);

        main.UsingDevMode = true;
        Load("slot_normal", "{\"Exp\":195}");
        // In dev mode, pinning the first table keeps PayOut_A through the level-up.
        Slot.Instance.Debug_Select_FirstTable();
        Press();
        Assert.Equal(2, Save.CurLevel);
        Assert.Equal("PayOut_A", Slot.Instance.CurPayTableName());
    }

    [Fact]
    public void LeavingTheSlotCashesOut()
    {
        Load("slot_normal");
        Press(supplied: 0);
        int credits = Save.Credits + UI_DoubleUpMode.Instance.m_win;
        // Destroying the slot pays the held win into credits during the call, since the stub runs
        // OnDestroy at once.
        Object.Destroy(Slot.Instance.gameObject);
        Assert.Equal(credits, Save.Credits);
    }
}
