/*
 * Each test starts a fresh game through the Play constructor, drives it with the same command
 * strings the host accepts, and then checks what the player sees: balance, texts, visibility and
 * inventory. Every expected figure is built from the starting balance of 15000 BP, so a change to
 * starting funds or prices shows up in these worked numbers. The two casino tests share
 * PlayRounds, which plays 100 BP rounds until both a win and a loss have occurred. Tests run one
 * at a time because Play swaps the process-wide console and sets an environment variable.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Play
{
    [Fact]
    public void CaseOpening_NeedsThePriceAndForKeyCasesAKey()
    {
        // With no key bought, case 1 shows the warning, and the key icon is expected at full
        // alpha.
        Do("call OpenCase.UpdateCaseMenu 1");
        Assert.True(Shown("WarningWindow"));
        Assert.Equal(255, ((Color32)Find("KeyIcon").GetComponent<Image>().color).a);
        // The refused open keeps the 15000 start balance and adds no children to the roulette
        // strip.
        Do("call OpenCase.OpenCaseID");
        Assert.Equal((15000, 0), (Balance, Find("DropRuletka").transform.childCount));

        // One key at 700 BP clears the warning, and opening then spends that key and the 1500 BP
        // for the case: 15000 - 700 - 1500 = 12800.
        Do("call PlayerStats.AddKeyDialogue", "call PlayerStats.BuyKeys", "call OpenCase.UpdateCaseMenu 1");
        Assert.False(Shown("WarningWindow"));
        Do("call OpenCase.OpenCaseID");
        Assert.Equal((15000 - 700 - 1500, "Keys: 0"), (Balance, Text("KeysText")));
        // Let the roulette stop so that this open finishes before the next one starts.
        Do("wait 5");

        // 499 BP is below the price of case 0, so the open must leave the balance unchanged and
        // IsOpened false.
        Get<PlayerStats>().BP = new SecureInt(499);
        Do("call OpenCase.UpdateCaseMenu 0");
        Assert.True(Shown("WarningWindow"));
        Do("call OpenCase.OpenCaseID");
        Assert.Equal(499, Get<PlayerStats>().BP.GetInt());
        Assert.False(Get<OpenCase>().IsOpened);
    }

    [Fact]
    public void Achievements_UnlockAtTheTargetWithOneNoticeOnly()
    {
        // One call at count 1 unlocks the first case achievement; a call at count 2 gives the
        // second one progress 0.04, but it stays locked.
        var manager = Get<AchivmentManager>();
        manager.CheckAchivments(manager.achivmentsCase, 1);
        manager.CheckAchivments(manager.achivmentsCase, 2);
        Assert.Equal((true, false, 0.04f), (manager.achivmentsCase[0].unLock, manager.achivmentsCase[1].unLock, manager.achivmentsCase[1].AchivProg));
        // The notice appears after about 2 s and hides about 2 s later, and it is shown only once
        // even though two checks ran.
        Do("wait 2.1");
        Assert.True(Shown("MessagePanel"));
        Assert.Equal("Opener 1", Text("MessageText"));
        Do("wait 2");
        Assert.False(Shown("MessagePanel"));
        Do("wait 2.1");
        Assert.False(Shown("MessagePanel"));
    }

    [Fact]
    public void Levels_RiseOneAFrameKeepingTheRestAndStopAtMaxLevel()
    {
        // With 1000 XP per level, one frame turns 2500 XP into level 1 with 1500 XP left, and the
        // next frame gives level 2 with 500 XP.
        Get<PlayerStats>().XP = 2500;
        Do("wait 0.02");
        Assert.Equal((1, 1500), (Get<PlayerStats>().Level, Get<PlayerStats>().XP));
        Do("wait 0.02");
        Assert.Equal(("2", "500/1000"), (Text("LevelText"), Text("XPText")));
        // At level 99, a full 1000 XP does not raise the level, and the display shows 0/1000.
        Get<PlayerStats>().Level = 99;
        Get<PlayerStats>().XP = 1000;
        Do("wait 0.1");
        Assert.Equal(("99", "0/1000"), (Text("LevelText"), Text("XPText")));
    }

    [Fact]
    public void Inventory_SellingFromTheGroupedViewRemovesTheClickedItem()
    {
        // Three items with rarity 0, 4 and 1, priced 40, 40000 and 300 BP.
        GiveItems(1, 0, 0, 40);
        GiveItems(1, 4, 1, 40000);
        GiveItems(1, 1, 0, 300);
        // The clicked entry is the 300 BP item, so selling it gives 15300, and the view still
        // lists rarity 4 before rarity 0.
        Do("call MainMenuManager.OpenInv", "call DropItemMono.ClickItem #2", "call InventoryManager.Sell");
        Assert.Equal(15300, Balance);
        Assert.Equal(new[] { 40, 40000 }, Get<InventoryManager>().InvItems.Select(i => i.BPprice));
        Assert.Equal(new[] { 4, 0 }, Enumerable.Range(0, 2).Select(i => Find("InventoryBank").transform.GetChild(i).GetComponent<DropItemMono>().RareItem));
    }

    [Fact]
    public void Craft_TakesOnlyOneCaseAndNeedsExactlyTen()
    {
        // Nine common items from case 0 and three from case 1, so all twelve are listed at rarity
        // 0.
        GiveItems(9, 0, 0);
        GiveItems(3, 0, 1);
        Do("call MainMenuManager.CloseOtherPages 2", "call Craft.EnterRareSetting 0");
        Assert.Equal(12, Find("CraftInventoryPanel").transform.childCount);
        // Picking one case 0 item also hides the three case 1 items, which leaves 8 in the list.
        Do("call ItemCraftButtonInvent.OnClick");
        Assert.Equal(8, Find("CraftInventoryPanel").transform.childCount);
        // Nine items are now chosen and the list is empty, but nine is short of ten, so StartCraft
        // shows no drop and takes no items.
        for (int i = 0; i < 8; i++) Do("call ItemCraftButtonInvent.OnClick");
        Assert.Equal(0, Find("CraftInventoryPanel").transform.childCount);
        Do("call Craft.StartCraft");
        Assert.False(Shown("CraftDrop"));
        Assert.Equal(12, Get<InventoryManager>().InvItems.Count);
        // Returning the nine items restores all twelve in the list; rarity 1 has none to show.
        for (int i = 0; i < 9; i++) Do("call ItemCraftButton.OnClick");
        Assert.Equal(12, Find("CraftInventoryPanel").transform.childCount);
        Do("call Craft.EnterRareSetting 1");
        Assert.Equal(0, Find("CraftInventoryPanel").transform.childCount);
        // Ten rarity 3 items from case 1 craft into one rarity 4 item from that case's gold items:
        // 22 - 10 + 1 = 13.
        GiveItems(10, 3, 1);
        Do("call Craft.EnterRareSetting 3");
        for (int i = 0; i < 10; i++) Do("call ItemCraftButtonInvent.OnClick");
        Do("call Craft.StartCraft", "call Craft.TakeFinalDrop");
        var gold = Get<InventoryManager>().InvItems.Last();
        Assert.Equal((4, 1, 13), (gold.Rare, gold.CaseID, Get<InventoryManager>().InvItems.Count));
        Assert.Contains(gold.ItemName, Get<OpenCase>().CI[1].GoldItems.Select(i => i.ItemName));
        // This item and the nine case 0 commons make ten; selling the result leaves the three case
        // 1 commons on the panel.
        GiveItems(1, 0, 0);
        Do("call Craft.EnterRareSetting 0");
        for (int i = 0; i < 10; i++) Do("call ItemCraftButtonInvent.OnClick");
        Do("call Craft.StartCraft", "call Craft.SellFinalDrop");
        Assert.Equal(3, Find("CraftInventoryPanel").transform.childCount);
        // Selling one more item leaves only case 1 items, and no exception is printed along the
        // way.
        Do("call MainMenuManager.CloseOtherPages 1", "call DropItemMono.ClickItem", "call InventoryManager.Sell");
        Assert.Equal(new[] { 1, 1, 1 }, Get<InventoryManager>().InvItems.Select(i => i.CaseID));
        Assert.DoesNotContain("Exception", Output);
    }

    [Fact]
    public void Keys_CountNeverDropsBelowOneAndAShortBalanceBuysNothing()
    {
        // Decreasing the count from 1 keeps it at 1. After raising it, the price is above the 1000
        // BP held, so nothing is bought and the dialogue stays open.
        Do("call PlayerStats.AddKeyDialogue", "call PlayerStats.KeyCountOper false");
        Assert.Equal(("1", "Buy (700 BP)"), (Text("KeyCount"), Text("BuyText")));
        Get<PlayerStats>().BP = new SecureInt(1000);
        Do("call PlayerStats.KeyCountOper true", "call PlayerStats.BuyKeys");
        Assert.Equal((1000, 0), (Get<PlayerStats>().BP.GetInt(), Get<PlayerStats>().Keys));
        Assert.True(Shown("KeyDialogue"));
    }

    [Fact]
    public void CoinFlip_TakesTheBetOnceAndPaysDoubleOnlyOnAWin()
    {
        // A bet above the balance, a non-numeric bet and a play without a valid bet all leave
        // 15000 and keep the coin interface hidden.
        Do("call MainMenuManager.CloseOtherPages 4", "call Casino.CoinFlipp", "set BetField 15001", "call CoinFlipGame.SdelatBet",
            "call CoinFlipGame.ChangeStackaCoin 1", "call CoinFlipGame.PlayOfTheGame", "set BetField ten", "call CoinFlipGame.SdelatBet",
            "call CoinFlipGame.PlayOfTheGame");
        Assert.Equal(15000, Balance);
        Assert.False(Shown("CoinInterface"));
        Do("set BetField 100", "call CoinFlipGame.SdelatBet");
        // A round counts as a win when the coin's animator is in state flippp after 6.1 s.
        PlayRounds("call CoinFlipGame.PlayOfTheGame", "wait 6.1",
            () => Find("Coin").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("flippp"));
    }

    [Fact]
    public void Roulette_RefusesBadBetsAndPaysDoubleOnlyOnTheChosenColour()
    {
        // Colour 0 is chosen; a bet of 15001 and a non-numeric bet are refused without charging
        // and without throwing.
        Do("call MainMenuManager.CloseOtherPages 4", "call Casino.OpenRoll", "call Roulette.StavkaTo 0", "set Bet 15001",
            "call Roulette.SetCustomBetValue", "call Roulette.StartRoll", "call Roulette.ClearBet", "set Bet ten",
            "call Roulette.SetCustomBetValue", "call Roulette.StartRoll");
        Assert.Equal(15000, Balance);
        Assert.DoesNotContain("Exception", Output);
        Do("call Roulette.SdelatBet 100");
        PlayRounds("call Roulette.StartRoll", "wait 7", () =>
        {
            // The last number in LastGames decides the round; 1 to 7 counts as a win for the
            // chosen colour.
            var number = int.Parse(Text("LastGames").Split(", ", StringSplitOptions.RemoveEmptyEntries).Last());
            return number > 0 && number < 8;
        });
    }

    [Fact]
    public void DailyReward_PaysAgainOnceADayHasPassed()
    {
        // Moving NextDailyRewards into the past lets a second claim pay again: 15000 + 2 x 1000 =
        // 17000.
        Do("call RewardsManager.DailyRewards");
        Get<RewardsManager>().NextDailyRewards = DateTime.Now.AddSeconds(-1);
        Do("call RewardsManager.DailyRewards");
        Assert.Equal(17000, Balance);
    }

    [Fact]
    public void Save_ABrokenInventoryFileLeavesTheRestOfTheSave()
    {
        // Quitting saves the key purchase; data.sv is then overwritten with junk, yet after the
        // restart the balance of 14300 and the key are still there and only the inventory is
        // empty.
        Do("call PlayerStats.AddKeyDialogue", "call PlayerStats.BuyKeys", "quit");
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "data.sv"), "not a save");
        Host.Start();
        Assert.Equal((14300, "Keys: 1"), (Balance, Text("KeysText")));
        Assert.Empty(Get<InventoryManager>().InvItems);
    }

    /// <summary>Plays rounds of a 100 BP bet until a win and a loss have both been seen: each round takes the
    /// bet once, and only a win pays it back double.</summary>
    static void PlayRounds(string play, string wait, Func<bool> won)
    {
        // outcomes[0] records a loss seen and outcomes[1] a win; the loop ends when both are set
        // or after 20 rounds.
        var outcomes = new bool[2];
        for (int round = 0; round < 20 && !outcomes.All(o => o); round++)
        {
            var before = Balance;
            Do(play);
            // The bet is taken as soon as play starts, before the outcome is known.
            Assert.Equal(before - 100, Balance);
            Do(wait);
            var win = won();
            // A win pays back 200, a net gain of 100, while a loss keeps the 100 deducted.
            Assert.Equal(before + (win ? 100 : -100), Balance);
            outcomes[win ? 1 : 0] = true;
        }
        // Fails if 20 rounds pass without both a win and a loss.
        Assert.All(outcomes, Assert.True);
    }
}
