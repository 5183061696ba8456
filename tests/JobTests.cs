/*
 * Drives the game through strings passed to Do, such as "call Type.Method argument", "set Name
 * value", "wait seconds" and "pause", then reads the scene back by object name: whether an object
 * is shown, its text or sprite, the balance and the console output. The worked numbers rest on a
 * new player's balance of 15000, which the first test checks. Each test after the first starts on
 * the main menu without resetting the loop itself, while TransformExtensions.Children lets the
 * asserts walk a transform's children in index order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of JOBS.md, with the calls that the README lists for it.</summary>
public class JobTests : Play
{
    [Fact]
    public void Start_FillsTheLogoBarThenOpensTheGameWithTheBannerAndNewPlayersBalance()
    {
        // Two frames are enough to move the logo bar off both ends, then one more simulated second
        // finishes loading scene 1.
        PlayerLoop.Reset();
        PlayerLoop.LoadScene(0);
        PlayerLoop.RunFrame();
        PlayerLoop.RunFrame();
        Assert.InRange(Find("LogoBar").GetComponent<Image>().fillAmount, 0.1f, 0.9f);
        Host.Wait(1);
        Assert.Equal(1, PlayerLoop.SceneIndex);
        Assert.Equal(15000, Balance);
        Assert.Contains("[Appodeal stand-in] banner", Output);
    }

    [Fact]
    public void MenuPages_ShowOnePageAndTheVolumeToggles()
    {
        Do("call MainMenuManager.CloseOtherPages 2");
        Assert.True(Shown("CraftPage"));
        Assert.False(Shown("CasesPage"));
        Do("call MainMenuManager.OpenInv");
        Assert.True(Shown("InventoryPage"));
        Assert.False(Shown("CraftPage"));
        Do("call MainMenuManager.ChangeVolume");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("SoundOff", Sprite("VolumeButton"));
        Do("call MainMenuManager.ChangeVolume");
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void OpeningACase_PaysRollsFortyEntriesAndShowsTheOneUnderTheSelector()
    {
        // Case 0 lists 9 possible drops before opening, and no warning appears because the balance
        // covers the price.
        Do("call OpenCase.UpdateCaseMenu 0", "call CaseSelector.ChangeCaseID 0");
        Assert.Equal(9, Find("DropList").transform.childCount);
        Assert.False(Shown("WarningWindow"));
        // CloseCasePage is called during the roll and the case menu stays open, so closing is
        // refused while the roulette runs. The price follows from the balance: 15000 - 500 =
        // 14500.
        Do("call OpenCase.OpenCaseID", "call OpenCase.CloseCasePage");
        Assert.Equal(14500, Balance);
        Assert.Equal(40, Find("DropRuletka").transform.childCount);
        Assert.True(Shown("CaseMenu"));
        Assert.False(Find("OpenButton").GetComponent<Button>().interactable);
        // After 5 seconds the strip has stopped; the final drop must be the single entry whose x
        // lies within 100 of the selector.
        Do("wait 5");
        Assert.True(Shown("FinalDrop"));
        var selector = Find("Selector").transform.position.x;
        var under = Find("DropRuletka").transform.Children().Single(t => Math.Abs(t.position.x - selector) <= 100);
        var drop = under.GetComponent<DropItemMono>();
        Assert.Same(drop, Get<OpenCase>().FinalDrop);
        Assert.Equal(drop.DDI.ItemName, Text("ItemName"));
        Assert.Equal("Sell (" + drop.DDI.BPprice + "BP)", Text("SellText"));
        Assert.True(Find("OpenButton").GetComponent<Button>().interactable);
        // Once the roll has finished the same call closes the menu and returns to the cases page.
        Do("call OpenCase.CloseCasePage");
        Assert.False(Shown("CaseMenu"));
        Assert.True(Shown("CasesPage"));
    }

    [Fact]
    public void DroppedItem_SoldGivesPriceAndXpTakenGoesIntoTheSavedInventory()
    {
        OpenCase(0);
        var price = Get<OpenCase>().FinalDrop.DDI.BPprice;
        // Selling pays the price and gives price / 20 XP by integer division, so a price of 419
        // would give 20 XP and show "20/1000".
        Do("call OpenCase.SellFinalDrop");
        Assert.Equal(14500 + price, Balance);
        Assert.Equal(price / 20 + "/1000", Text("XPText"));
        Assert.False(Shown("FinalDrop"));

        OpenCase(0);
        var drop = Get<OpenCase>().FinalDrop;
        Do("call OpenCase.TakeFinalDrop");
        // The taken item keeps the drop's name, price and rarity, and its image path is the case
        // folder plus the item name; taking also writes data.sv.
        var item = Get<InventoryManager>().InvItems.Single();
        Assert.Equal((drop.DDI.ItemName, drop.DDI.BPprice, drop.RareItem, "StreetCase/" + drop.DDI.ItemName),
            (item.ItemName, item.BPprice, item.Rare, item.ItemImg));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "data.sv")));
    }

    [Fact]
    public void Inventory_ListsSortsAndSellsTheClickedItem()
    {
        // Items of rarity 0 (price 40) and rarity 4 (price 12000): the default sort puts rarity 4
        // first, sort type 1 puts rarity 0 first.
        GiveItems(1, 0, 0, 40);
        GiveItems(1, 4, 0, 12000);
        Do("call MainMenuManager.OpenInv");
        Assert.Equal("Items: 2", Text("ItemsCount"));
        Assert.Equal(4, Find("InventoryBank").transform.GetChild(0).GetComponent<DropItemMono>().RareItem);
        Do("set SortDropDown 1", "call InventoryManager.UpdateSortType");
        Assert.Equal(0, Find("InventoryBank").transform.GetChild(0).GetComponent<DropItemMono>().RareItem);
        // After the sort the second item is the 12000 one, so selling it gives 15000 + 12000 =
        // 27000 and leaves one item.
        Do("call DropItemMono.ClickItem #2");
        Assert.True(Shown("SellItemWindow"));
        Assert.Equal("12000BP", Text("SellItemPrice"));
        Do("call InventoryManager.Sell");
        Assert.Equal(27000, Balance);
        Assert.Equal("Items: 1", Text("ItemsCount"));
        Assert.False(Shown("SellItemWindow"));
        // Clicking an item and then closing must hide the sell window again.
        Do("call DropItemMono.ClickItem", "call InventoryManager.Close");
        Assert.False(Shown("SellItemWindow"));
    }

    [Fact]
    public void Craft_TradesTenItemsOfOneRarityForOneOfTheNext()
    {
        // The rarity-1 item must not be offered when rarity 0 is chosen, so the craft inventory
        // panel lists only the ten rarity-0 items.
        GiveItems(10, 0, 0);
        GiveItems(1, 1, 0);
        Do("call MainMenuManager.CloseOtherPages 2", "call Craft.EnterRareSetting 0");
        Assert.Equal(10, Find("CraftInventoryPanel").transform.childCount);
        for (int i = 0; i < 10; i++) Do("call ItemCraftButtonInvent.OnClick");
        // Taking one item back out of the craft panel and putting it in again leaves the count at
        // 10.
        Do("call ItemCraftButton.OnClick", "call ItemCraftButtonInvent.OnClick");
        Assert.Equal(10, Find("CraftPanel").transform.childCount);
        // Crafting consumes the ten, draws from case 0's purple items, and the result enters the
        // inventory only on TakeFinalDrop, giving two rarity-1 items.
        Do("call Craft.StartCraft");
        Assert.True(Shown("CraftDrop"));
        var purple = Get<OpenCase>().CI[0].PurpleItems.Select(i => i.ItemName);
        Assert.Contains(Text("CraftDrop/ItemName"), purple);
        Assert.Single(Get<InventoryManager>().InvItems);
        Do("call Craft.TakeFinalDrop");
        Assert.Equal(new[] { 1, 1 }, Get<InventoryManager>().InvItems.Select(i => i.Rare));
        Assert.False(Shown("CraftDrop"));
    }

    [Fact]
    public void Keys_AreBoughtAt700EachAndTheKeyImageChanges()
    {
        // The dialogue starts at one key; two increments make 3, priced 3 × 700 = 2100, so buying
        // leaves 15000 - 2100 = 12900.
        Do("call PlayerStats.AddKeyDialogue", "call PlayerStats.KeyCountOper true", "call PlayerStats.KeyCountOper true");
        Assert.Equal("3", Text("KeyCount"));
        Assert.Equal("Buy (2100 BP)", Text("BuyText"));
        Do("call PlayerStats.BuyKeys");
        Assert.Equal(12900, Balance);
        Assert.Equal("Keys: 3", Text("KeysText"));
        Assert.False(Shown("KeyDialogue"));
        // Closing without buying must not change the key count; a second later the key image shows
        // one of the key sprites.
        Do("call PlayerStats.AddKeyDialogue", "call PlayerStats.CloseKeyDialogue");
        Assert.False(Shown("KeyDialogue"));
        Do("wait 1");
        Assert.StartsWith("Key", Sprite("KeysImage"));
    }

    [Fact]
    public void XpAndLevels_SalesGivePriceOver20XpAndTheLevelRisesWithANotice()
    {
        // 990 XP plus 419 / 20 = 20 makes 1010, so the level rises from 0 to 1 and 10 XP remains;
        // the bar fills to 10 / 1000 = 0.01.
        Get<PlayerStats>().XP = 990;
        GiveItems(1, 2, 0, 419);
        // The extra 2.1 seconds let the level-up notice come up.
        Do("call MainMenuManager.OpenInv", "call DropItemMono.ClickItem", "call InventoryManager.Sell", "wait 2.1");
        Assert.Equal("10/1000", Text("XPText"));
        Assert.Equal("1", Text("LevelText"));
        Assert.Equal("2", Text("NextLevelText"));
        Assert.Equal(0.01f, Find("XPBar").GetComponent<Image>().fillAmount, 3);
        Assert.True(Shown("MessagePanel"));
        Assert.Equal("Level up!", Text("MessageText"));
    }

    [Fact]
    public void Achievements_UnlockWithANoticeAndThePageListsEveryEntry()
    {
        // Opening one case unlocks "Opener 1"; its notice is up 2.1 seconds later and gone after 3
        // more.
        Do("call OpenCase.UpdateCaseMenu 0", "call OpenCase.OpenCaseID", "wait 2.1");
        Assert.True(Shown("MessagePanel"));
        Assert.Equal("Opener 1", Text("MessageText"));
        Do("wait 3");
        Do("call MainMenuManager.CloseOtherPages 3");
        Assert.Equal("1/8", Text("AchivProgress"));
        var entries = Find("AchivmentsPanel").transform.Children().ToList();
        Assert.Equal(8, entries.Count);
        // Each entry's first child holds the title and its fourth child is a progress image, full
        // for the unlocked one.
        var opener = entries.Single(e => e.GetChild(0).GetComponent<Text>().text == "Opener 1");
        Assert.Equal(1, opener.GetChild(3).GetComponent<Image>().fillAmount);
        // Leaving the achievements page empties its panel within 0.1 seconds.
        Do("call MainMenuManager.CloseOtherPages 0", "wait 0.1");
        Assert.Equal(0, Find("AchivmentsPanel").transform.childCount);
    }

    [Fact]
    public void Notices_ShowOneAtATimeEachForTimerTime()
    {
        var window = Get<MessageWindow>();
        // Two notices queued at once appear one after the other: the first after 2.1 seconds,
        // hidden 2 seconds later, the second after another 2.1. Their order is not fixed, so both
        // texts are sorted before comparing.
        window.MessageWindowOn(null, "first");
        window.MessageWindowOn(null, "second");
        Do("wait 2.1");
        Assert.True(Shown("MessagePanel"));
        var shown = Text("MessageText");
        Do("wait 2");
        Assert.False(Shown("MessagePanel"));
        Do("wait 2.1");
        Assert.True(Shown("MessagePanel"));
        Assert.Equal(new[] { "first", "second" }, new[] { shown, Text("MessageText") }.OrderBy(s => s));
    }

    [Fact]
    public void DailyReward_PaysOnceAndTheButtonShowsTheTimeLeft()
    {
        Assert.Equal("1000BP", Text("DailyRewardText"));
        // The second call pays nothing: 15000 + 1000 = 16000, and the button text becomes a
        // countdown starting at 23:59.
        Do("call RewardsManager.DailyRewards", "call RewardsManager.DailyRewards");
        Assert.Equal(16000, Balance);
        Assert.Matches(new Regex(@"^23:59:\d+$"), Text("DailyRewardText"));
        Assert.False(Find("DailyRewardButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void SaveAndLoad_TheNextStartRestoresWhatWasSaved()
    {
        // One key (700), the daily reward (1000) and one case (500) give 15000 - 700 + 1000 - 500
        // = 14800; "pause" comes before Restart so that this state is restored.
        Do("call PlayerStats.AddKeyDialogue", "call PlayerStats.BuyKeys", "call RewardsManager.DailyRewards");
        OpenCase(0);
        Do("call OpenCase.TakeFinalDrop");
        Get<PlayerStats>().XP = 250;
        Get<PlayerStats>().Level = 3;
        Do("pause");
        var item = Get<InventoryManager>().InvItems.Single().ItemName;
        Restart();
        Assert.Equal(15000 - 700 + 1000 - 500, Balance);
        Assert.Equal(("Keys: 1", "3", "250/1000"), (Text("KeysText"), Text("LevelText"), Text("XPText")));
        Assert.Equal((1, 500), (Get<AchivmentManager>().CaseOpenedCount, Get<AchivmentManager>().CasePayCount));
        Assert.False(Find("DailyRewardButton").GetComponent<Button>().interactable);
        Assert.Equal(item, Get<InventoryManager>().InvItems.Single().ItemName);
        // After the restart no notice comes up again for achievements already unlocked.
        Do("wait 2.1");
        Assert.False(Shown("MessagePanel"));
        // With k set to 99 both in SaveManager and in PlayerPrefs, a balance set as a SecureInt of
        // 30000000 survives the next restart.
        Get<SaveManager>().k = 99;
        PlayerPrefs.SetInt("k", 99);
        Get<PlayerStats>().BP = new SecureInt(30000000);
        Restart();
        Assert.Equal(30000000, Balance);
    }

    [Fact]
    public void CoinFlip_CountsDownFlipsAndPaysDoubleOnAWin()
    {
        // A bet of 100 on side 0 leaves 14900 and hides the casino behind a countdown from 3.
        Do("call MainMenuManager.CloseOtherPages 4", "call Casino.CoinFlipp", "set BetField 100", "call CoinFlipGame.SdelatBet",
            "call CoinFlipGame.ChangeStackaCoin 0", "call CoinFlipGame.PlayOfTheGame");
        Assert.False(Shown("Casino"));
        Assert.Equal(14900, Balance);
        Assert.Equal("3", Text("CountdownText"));
        // CloseFlip during the countdown is refused, and one second later the countdown reads 2.
        Do("call Casino.CloseFlip", "wait 1");
        Assert.True(Shown("CoinFlip"));
        Assert.Equal("2", Text("CountdownText"));
        Do("wait 2.1");
        // The coin's animator ending in the "flipp" state means a win, paying double: 14900 + 200
        // = 15100.
        var won = Find("Coin").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("flipp");
        Assert.Equal(won ? 15100 : 14900, Balance);
        // Three seconds after the result the bet settings return; only then does CloseFlip go back
        // to the casino.
        Do("wait 3");
        Assert.True(Shown("GameSettings"));
        Assert.False(Shown("CoinInterface"));
        Do("call Casino.CloseFlip");
        Assert.True(Shown("Casino"));
        Assert.False(Shown("CoinFlip"));
    }

    [Fact]
    public void Roulette_ScrollsStopsOnANumberAndPaysTheBetOnAWin()
    {
        // ClearBet undoes the earlier bets, so only the custom bet of 300, placed by StavkaTo 1 on
        // zero, counts, leaving 14700.
        Do("call MainMenuManager.CloseOtherPages 4", "call Casino.OpenRoll", "call Roulette.SdelatBet 100", "call Roulette.IksDva",
            "call Roulette.OdnaVtoraya", "call Roulette.SdelatBet 50", "call Roulette.ClearBet", "set Bet 300",
            "call Roulette.SetCustomBetValue", "call Roulette.StavkaTo 1", "call Roulette.StartRoll");
        Assert.Equal("300 BP", Find("BetZero").transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal(14700, Balance);
        Assert.True(Shown("RollBlocker"));
        Do("call Casino.CloseRoll", "wait 7");
        Assert.True(Shown("RouletteGame"));
        // LastGames holds the stopped number followed by a comma; a win on zero pays 300 × 14,
        // giving 18900.
        var number = int.Parse(Text("LastGames").TrimEnd(',', ' '));
        Assert.Equal(number == 0 ? 14700 + 300 * 14 : 14700, Balance);
        Assert.False(Shown("RollBlocker"));
        // VaBank fills the bet field with the whole balance.
        Do("call Roulette.VaBank");
        Assert.Equal(Balance.ToString(), Find("Bet").GetComponent<InputField>().text);
        Do("call Casino.CloseRoll");
        Assert.True(Shown("Casino"));
    }

    [Fact]
    public void Ads_InterstitialAfterFivePaidOpeningsAndRewardedVideoGives5000()
    {
        // The first four paid openings show no interstitial; the fifth shows exactly one.
        Assert.True(Shown("CBwindow"));
        for (int i = 0; i < 4; i++) OpenCase(0);
        Assert.DoesNotContain("interstitial", Output);
        OpenCase(0);
        Assert.Single(Regex.Matches(Output, "interstitial"));
        var balance = Balance;
        // The rewarded video adds 5000 and opens the reward window.
        Do("call MainMenuManager.SeeRewardedVideo");
        Assert.Contains("rewarded video", Output);
        Assert.True(Shown("RewardWindow"));
        Assert.Equal(balance + 5000, Balance);
        Do("call MainMenuManager.CloseRewardWindow");
        Assert.False(Shown("RewardWindow"));
    }

    [Fact]
    public void RatePrompt_ShowsAfterTimeOpenWindowAndOkOpensTheUrlOnce()
    {
        // The rate prompt is still hidden at 30 seconds and shown by 61.
        Do("wait 30");
        Assert.False(Shown("RateWindow"));
        Do("wait 31");
        Assert.True(Shown("RateWindow"));
        Do("call FiveStarsWindow.Close");
        Assert.False(Shown("RateWindow"));
        // Ok after a second WindowShow must not open the URL again, so it is opened once in all.
        Do("call FiveStarsWindow.WindowShow", "call FiveStarsWindow.Ok", "call FiveStarsWindow.WindowShow", "call FiveStarsWindow.Ok");
        Assert.Single(Regex.Matches(Output, "OpenURL"));
        Do("call FiveStarsWindow.Never");
        Assert.False(Shown("RateWindow"));
    }
}

static class TransformExtensions
{
    /// <summary>
    /// The count is read when Children is called, and each child is fetched by index as the
    /// sequence is enumerated.
    /// </summary>
    public static IEnumerable<Transform> Children(this Transform t) =>
        Enumerable.Range(0, t.childCount).Select(t.GetChild);
}
