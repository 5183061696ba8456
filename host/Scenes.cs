/*
 * Builds the game's two scenes for the player loop. Register gives PlayerLoop one builder per
 * build index, and each builder returns a parentless Canvas whose tree LoadScene then wakes.
 * Builders make objects with the helpers at the end (Go, Txt, Img, Add). They wire components to
 * their UI and to one another through Set, which writes each property of an anonymous object into
 * the field of that name. Shared arrays keep rarity order, colours and case folders in step.
 * Objects made with new GameObject and no parent stay outside the returned root, so the loop never
 * walks them; they are handed to components as prefabs.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes, built in code from the real classes of src/ as Unity's scene loading would set
/// them up: scene 0 is the loading screen, scene 1 the game. Sprites and sounds are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Rarity order, lowest first. Index i matches DropColors[i], the i-th tier string given to
    /// Case, and the i-th entry of OpenCase's pref and PreIcons, which are named e.g. BlueDrop and
    /// BluePreview.
    /// </summary>
    static readonly string[] Rarities = { "Blue", "Purple", "Rose", "Red", "Gold" };
    /// <summary>
    /// One colour per rarity, by the same index as Rarities. Drop and Preview tint with it, and
    /// OpenCase and Craft receive the same array.
    /// </summary>
    static readonly Color32[] DropColors =
    {
        new Color32(75, 105, 255, 255), new Color32(136, 71, 255, 255), new Color32(211, 44, 230, 255),
        new Color32(235, 75, 75, 255), new Color32(228, 174, 57, 255)
    };
    /// <summary>
    /// Indexed by the case id passed to Case: id 0 registers its item sprites under StreetCase/, id
    /// 1 under VaultCase/.
    /// </summary>
    static readonly string[] CaseFolderName = { "StreetCase", "VaultCase" };

    /// <summary>
    /// Array position is the build index, so LoadScene(0) builds the loading screen and
    /// LoadScene(1) the game.
    /// </summary>
    public static void Register() => PlayerLoop.Scenes = new Func<GameObject>[] { LoadingScene, GameScene };

    /// <summary>
    /// A Canvas holding one Loading component, whose LogoBar field gets a child Image of that name.
    /// </summary>
    static GameObject LoadingScene()
    {
        var canvas = Go("Canvas");
        var loading = Go("Loading", canvas);
        // Fields set here are in place before Awake, since LoadScene wakes the tree only after the
        // builder returns.
        Add<Loading>(loading, new { LogoBar = Img("LogoBar", loading) });
        return canvas;
    }

    static GameObject GameScene()
    {
        var canvas = Go("Canvas");
        // Each Case takes a name, a case id, a BP price and whether a key is needed, then five
        // tier strings from Blue to Gold. So Street Case costs 500 BP, and its Blue tier holds Tin
        // Badge at 40 BP, Paper Crown at 60 and Clay Mug at 80.
        var cases = new[]
        {
            Case("Street Case", 0, 500, false, "Tin Badge:40;Paper Crown:60;Clay Mug:80", "Brass Compass:250;Glass Owl:300",
                "Silver Fox:900;Jade Frog:1100", "Ruby Lantern:2500", "Golden Comet:12000"),
            Case("Vault Case", 1, 1500, true, "Iron Ring:120;Steel Whistle:150", "Copper Dragon:700;Amber Beetle:800",
                "Opal Mask:2600", "Sapphire Crown:7000", "Diamond Phoenix:40000")
        };

        // All managers sit on one object and are created before any Set, because their fields
        // point at each other. PlayerStats points at AchivmentManager, InventoryManager at Craft
        // and SaveManager, and SaveManager back at several of them, so each must exist when the
        // references are written.
        var manager = Go("GameManager", canvas);
        Add<AudioSource>(manager);
        var ps = manager.AddComponent<PlayerStats>();
        var save = manager.AddComponent<SaveManager>();
        var achivments = manager.AddComponent<AchivmentManager>();
        var inventory = manager.AddComponent<InventoryManager>();
        var craft = manager.AddComponent<Craft>();
        var rewards = manager.AddComponent<RewardsManager>();
        var mmm = manager.AddComponent<MainMenuManager>();

        var messageObject = Go("MessageWindow", canvas);
        Add<AudioSource>(messageObject);
        var animator = Add<Animator>(messageObject);
        // The Animator's leadsTo table: the Active parameter set to true leads to
        // MessageWindowActive, and set to false to MessageWindowDontActive.
        animator.leadsTo[("Active", true)] = "MessageWindowActive";
        animator.leadsTo[("Active", false)] = "MessageWindowDontActive";
        // Starts inactive, so the loop does not walk the panel or its children until the panel is
        // activated.
        var messagePanel = Go("MessagePanel", messageObject, false);
        var messageWindow = Add<MessageWindow>(messageObject, new
        {
            TimerTime = 2f, AnimWindow = animator, panel = messagePanel,
            MessageText = Txt("MessageText", messagePanel), MessageImage = Img("MessageImage", messagePanel)
        });

        var top = Go("TopBar", canvas);
        var panelka = Go("Panelka", top);
        Img("LevelIcon", panelka, Sp("LevelIcon"));
        Txt("XPText", panelka);
        Txt("NextLevelText", panelka, "1");
        var keyDialogue = Go("KeyDialogue", canvas, false);
        Txt("KeyTitle", keyDialogue, "Buy keys");
        Txt("MinusButton", keyDialogue, "-");
        Txt("PlusButton", keyDialogue, "+");
        Img("KeyImage", keyDialogue, Sp("Key"));
        Txt("KeyCount", keyDialogue, "1");
        Txt("BuyText", Go("BuyButton", keyDialogue));
        // Member names become field names, so the shorthand messageWindow writes PlayerStats'
        // messageWindow field. Any name without a matching field, spelling included, makes Set
        // throw out of the builder.
        Set(ps, new
        {
            lvlUpText = "Level up!", lvlUpSprite = Sp("LevelUp"), messageWindow, achivmentManager = achivments,
            BPText = Txt("BPText", top), LevelText = Txt("LevelText", top), KeysText = Txt("KeysText", top),
            KeysPikcha = Img("KeysImage", top), KeysSpries = new[] { Sp("KeyGold"), Sp("KeySilver"), Sp("KeyBronze") },
            fillLevelXp = Img("XPBar", top), Panelka = panelka.transform, KeyDialoguePrefab = keyDialogue
        });
        // Index 0 is the sound-on sprite, which the volume button shows at first, and index 1 is
        // sound-off. MainMenuManager gets the same array as volumess.
        var volume = new[] { Sp("SoundOn"), Sp("SoundOff") };
        var volumeImage = Img("VolumeButton", top, volume[0]);
        var dailyButton = Add<Button>(Go("DailyRewardButton", top));
        // The daily reward button's label is its child DailyRewardText, and DailyRewardsBP is set
        // to 1000.
        Set(rewards, new { DailyRewardsButton = dailyButton, textButton = Txt("DailyRewardText", dailyButton.gameObject), playerStats = ps, DailyRewardsBP = 1000 });

        var casesPage = Go("CasesPage", canvas);
        Add<CaseSelector>(casesPage);
        // One label per case, built from its data, e.g. "Street Case: 500 BP" and "Vault Case:
        // 1500 BP and a key".
        for (int i = 0; i < cases.Length; i++)
            Txt("Case" + i, casesPage, cases[i].CrateName + ": " + cases[i].CratePrice + " BP" + (cases[i].UseKey ? " and a key" : ""));

        var caseMenu = Go("CaseMenu", canvas, false);
        // The tag is set in code, as a scene file would store it. OpenCase sits on this inactive
        // object, so it gets no Start or Update until the object is activated.
        caseMenu.tag = "co_obj";
        Add<AudioSource>(caseMenu);
        var openCase = caseMenu.AddComponent<OpenCase>();
        var inventoryPage = Go("InventoryPage", canvas, false);
        var itemsCount = Txt("ItemsCount", inventoryPage);
        var sortDropDown = Add<Dropdown>(Go("SortDropDown", inventoryPage));
        var inventoryBank = Go("InventoryBank", inventoryPage);
        var sellWindow = Go("SellItemWindow", inventoryPage, false);
        // MaxInventorySlots is set to 100. CellPrefab is a parentless InventoryCell template from
        // Item, carrying a DropItemMono.
        Set(inventory, new
        {
            CellPrefab = Item<DropItemMono>("InventoryCell"), InventoryBank = inventoryBank.transform,
            ItemsCountText = itemsCount, MaxInventorySlots = 100, OC = openCase, craft, SellItemWindow = sellWindow,
            TextWindow = Txt("SellItemName", sellWindow), BPTextWindow = Txt("SellItemPrice", sellWindow),
            ImageWindow = Img("SellItemImage", sellWindow), ColorWindow = Img("SellItemColor", sellWindow),
            playerStats = ps, SM = save, SortDropDown = sortDropDown, achivmentManager = achivments
        });

        var craftPage = Go("CraftPage", canvas, false);
        // Craft's two item templates come from Item, so each has its image as child 0 and its
        // rarity colour as child 1. Its result window is a DropWindow under the craft page.
        Set(craft, new
        {
            inventoryManager = inventory, CraftPanel = Go("CraftPanel", craftPage).transform,
            InventoryPanel = Go("CraftInventoryPanel", craftPage).transform,
            ItemInventPrefab = Item<ItemCraftButtonInvent>("CraftInventoryItem"),
            ItemCraftPrefab = Item<ItemCraftButton>("CraftItem"), CraftPage = craftPage, openCase, Ps = ps,
            achivmentManager = achivments, FinalDropWindow = DropWindow("CraftDrop", craftPage), DropColors
        });

        var achivmentsPage = Go("AchievementsPage", canvas, false);
        var achivProgress = Txt("AchivProgress", achivmentsPage);
        // The entries' parent is nested three deep: AchievementsPage, then AchievementsScroll,
        // then Viewport, then AchivmentsPanel.
        var achivmentsPanel = Go("AchivmentsPanel", Go("Viewport", Go("AchievementsScroll", achivmentsPage)));
        // A parentless template for one achievement row, with name, description, image and
        // progress-bar children wired into its AchivmentPrefab.
        var achivPrefab = new GameObject("Achivment");
        Add<AchivmentPrefab>(achivPrefab, new
        {
            AchivNameText = Txt("AchivName", achivPrefab), AchivDescriptText = Txt("AchivDescript", achivPrefab),
            AchivImage = Img("AchivImage", achivPrefab), AchivImageProg = Img("AchivProgressBar", achivPrefab)
        });
        // Each Achivments call makes one entry per target. For example, "Level", "Reach level
        // {0}", 2, 10 gives Level 1 with target 2 and description "Reach level 2", and Level 2
        // with target 10.
        Set(achivments, new
        {
            playerStats = ps, messageWindow, ReadySprite = Sp("AchivmentReady"), AchivPrefab = achivPrefab,
            AchivmentsPanel = achivmentsPanel.transform, achivmenProgress = achivProgress,
            achivmentsLvL = Achivments("Level", "Reach level {0}", 2, 10),
            achivmentsBP = Achivments("Spender", "Pay {0} BP for cases", 5000, 100000),
            achivmentsCase = Achivments("Opener", "Cases opened: {0}", 1, 50),
            achivmentsXP = Achivments("Learner", "Earn {0} XP", 100, 5000)
        });

        var casinoPage = Go("CasinoPage", canvas, false);
        var casinoWindow = Go("Casino", casinoPage);
        Img("CasinoSign", casinoWindow, Sp("CasinoSign"));
        var casino = casinoWindow.AddComponent<Casino>();
        var arcade = Go("ArcadeGames", casinoPage);
        // Both arcade games go under ArcadeGames, and the Roulette returned becomes Casino's rl
        // field. The casino is therefore built before the games that refer back to it.
        var roulette = CoinFlipAndRoulette(arcade, casino, ps);
        Set(casino, new { ArcadeGames = arcade, rl = roulette });

        var adWindow = Go("CBwindow", canvas, false);
        Txt("CBText", adWindow, "Watch a video for 5000 BP");
        var rewardWindow = Go("RewardWindow", canvas, false);
        Txt("RewardText", rewardWindow, "You got 5000 BP");
        // Pages go in this order: cases, inventory, craft, achievements, casino. The cases page is
        // the only one built active.
        Set(mmm, new
        {
            Pages = new[] { casesPage, inventoryPage, craftPage, achivmentsPage, casinoPage }, CaseMenu = caseMenu,
            IM = inventory, volumess = volume, VolumeIMG = volumeImage, CBwindow = adWindow, RewardWindow = rewardWindow, ps
        });
        Set(save, new { playerStats = ps, achivmentManager = achivments, inventoryManager = inventory, rewardsManager = rewards });

        var selector = Go("Selector", caseMenu);
        selector.transform.localPosition = new Vector3(1000, 0, 0);
        var warning = Go("WarningWindow", caseMenu, false);
        Txt("WarningText", warning, "Not enough BP or keys");
        var ruletka = Go("DropRuletka", caseMenu);
        // When a copy is parented under this object, PlayerLoop.Clone lines it up after its
        // siblings by width. With 200-wide drops, the first centre lands at x 100 and the second
        // at 300.
        Add<HorizontalLayoutGroup>(ruletka);
        // pref and PreIcons each hold one parentless template per rarity, built in Rarities order,
        // so pref[4] is GoldDrop tinted with DropColors[4].
        Set(openCase, new
        {
            achivmentManager = achivments, CI = cases, DropColors, CaseFolderName, Ps = ps, Inventory = inventory, MMM = mmm,
            pref = Rarities.Select((r, i) => Drop(r + "Drop", i)).ToArray(),
            PreIcons = Rarities.Select((r, i) => Preview(r + "Preview", i)).ToArray(),
            DropRuletka = ruletka.transform, DropList = Go("DropList", caseMenu).transform, Selectorr = selector.transform,
            OpenButton = Add<Button>(Go("OpenButton", caseMenu)).gameObject, ocp = casesPage,
            FinalDropPrefab = DropWindow("FinalDrop", caseMenu), CaseSounds = new[] { Clip("Tick"), Clip("Open"), Clip("Drop") },
            CaseIcon = Img("CaseIcon", caseMenu), KeyIcon = Img("KeyIcon", caseMenu, Sp("Key")),
            LockWindow = Go("LockWindow", caseMenu, false), WarningWindow = warning
        });

        var rateUs = Go("RateUs", canvas);
        var rateWindow = Go("RateWindow", rateUs, false);
        Txt("RateText", rateWindow, "Rate the game?");
        Add<FiveStarsWindow>(rateUs, new { Window = rateWindow, TimeOpenWindow = 60f, URL = "market://details?id=example.cases" });
        return canvas;
    }

    /// <summary>
    /// Builds the coin flip and roulette pages, both inactive under ArcadeGames, and returns the
    /// Roulette for Casino.
    /// </summary>
    static Roulette CoinFlipAndRoulette(GameObject arcade, Casino casino, PlayerStats ps)
    {
        var flipPage = Go("CoinFlip", arcade, false);
        var rollPage = Go("RouletteGame", arcade, false);

        var block = Go("BlockButtons", flipPage, false);
        var gs = Go("GameSettings", flipPage);
        var betField = Add<InputField>(Go("BetField", gs));
        var galochka = Go("Galochka", gs);
        var coinInterface = Go("CoinInterface", flipPage, false);
        Txt("CoinTitle", coinInterface, "Coin flip");
        var yourSide = Img("YourSide", coinInterface);
        // BetTextShadow is a child of BetText, not a sibling.
        Txt("BetTextShadow", Txt("BetText", coinInterface).gameObject);
        var otherSide = Img("OtherSide", coinInterface);
        Txt("VersusText", coinInterface, "vs");
        var coinHolder = Go("CoinHolder", coinInterface);
        Add<Animator>(coinHolder);
        var coin = Go("Coin", coinHolder);
        Add<Animator>(coin);
        var countdown = Go("Countdown", coinInterface, false);
        Add<Animator>(countdown);
        Txt("CountdownText", countdown);
        var sides = new[] { Sp("CoinSide0"), Sp("CoinSide1") };
        // CoinFlipGame gets the same PlayerStats through both ps and PS. CoinsHao holds the two
        // side images, YourSide first.
        Add<CoinFlipGame>(flipPage, new
        {
            BlockButtons = block, casino, ps, PS = ps, CoinInterface = coinInterface, CoinSprites = sides, BetField = betField,
            gs, coin, CoinsHao = new[] { yourSide, otherSide }, Galochka = galochka.transform
        });

        rollPage.tag = "roll_obj";
        Add<AudioSource>(rollPage);
        var strip = Go("RollStrip", rollPage);
        // Like DropRuletka, the strip lines up clones by width. A NumberStrip is 1800 wide, so the
        // first copy is centred at x 900 and the second at 2700.
        Add<HorizontalLayoutGroup>(strip);
        var selector = Go("RollSelector", rollPage);
        selector.transform.localPosition = new Vector3(600, 0, 0);
        // A parentless template holding fifteen 120-wide cells, so it is 15 * 120 = 1800 across.
        var cubik = new GameObject("NumberStrip");
        ((RectTransform)cubik.transform).sizeDelta = new Vector2(15 * 120, 120);
        Add<RollCubik>(cubik);
        // The order of the numbers along the strip, left to right; 0 is the eighth, at index 7.
        int[] numbers = { 1, 14, 2, 13, 3, 12, 4, 0, 11, 5, 10, 6, 9, 7, 8 };
        for (int i = 0; i < numbers.Length; i++)
        {
            var cell = Go("Cell" + numbers[i], cubik);
            cell.layer = 5;
            // Cell i is centred at i * 120 - 840, so centres run from -840 to 840. The cells cover
            // -900 to 900, the strip's 1800 width, with Cell0 at index 7 centred on x 0.
            cell.transform.localPosition = new Vector3(i * 120 - 840, 0, 0);
            Add<BoxCollider2D>(cell, new { size = new Vector2(120, 120) });
            Txt("Number", cell, numbers[i].ToString());
        }
        // Each bet button is the parent of a Text child, so .transform.parent yields the button's
        // transform. The array holds BetLow, BetZero and BetHigh in that order, with BetZero
        // labelled X14 and the others X2.
        return Add<Roulette>(rollPage, new
        {
            CubikiContainer = strip, Bet = Add<InputField>(Go("Bet", rollPage)), ps, Casino = casino, cubikPrefab = cubik,
            betButtons = new[] { "BetLow", "BetZero", "BetHigh" }.Select(n => Txt("Text", Go(n, rollPage), n == "BetZero" ? "X14" : "X2").transform.parent).ToArray(),
            PanelBlocker = Go("RollBlocker", rollPage, false), Selectorr = selector.transform,
            LastGames = Txt("LastGames", rollPage), ac = new[] { Clip("Win"), Clip("Spin") }
        });
    }

    /// <summary>Each tier is "name:price;name:price"; every item sprite is registered under its folder.</summary>
    static CrateItem Case(string name, int id, int price, bool key, params string[] tiers)
    {
        // Each tier string splits on ';' into entries, and each entry on ':' into name and price.
        // So "Iron Ring:120;Steel Whistle:150" gives two items; a price that is not an integer
        // makes int.Parse throw.
        var items = tiers.Select(t => t.Split(';').Select(i => i.Split(':')).Select(i =>
        {
            var sprite = Sp(i[0]);
            // The same sprite object goes into Resources under the case folder, e.g.
            // VaultCase/Iron Ring, and into the item's ItemImg.
            Resources.Add(CaseFolderName[id] + "/" + i[0], sprite);
            return new DropItem { ItemName = i[0], ItemImg = sprite, BPprice = int.Parse(i[1]) };
        }).ToArray()).ToArray();
        // Only the first five tiers are used, in Rarities order, and Rose goes to RozItems. Fewer
        // than five tiers throws on the index.
        return new CrateItem
        {
            CrateName = name, CrateImg = Sp(name), CratePrice = price, UseKey = key,
            BlueItems = items[0], PurpleItems = items[1], RozItems = items[2], RedItems = items[3], GoldItems = items[4]
        };
    }

    /// <summary>
    /// Entry i is named name plus i + 1, and its description is the format string filled with its
    /// target. All entries of one call share a sprite named after name.
    /// </summary>
    static Achivment[] Achivments(string name, string description, params int[] targets) =>
        targets.Select((t, i) => new Achivment
        {
            AchivName = name + " " + (i + 1), AchivDescript = string.Format(description, t), AchivSprite = Sp(name), AchivTarget = t
        }).ToArray();

    /// <summary>A case roulette entry: on layer 8, as wide as its box, scrolling with the case's speed.</summary>
    static GameObject Drop(string name, int rare)
    {
        var drop = new GameObject(name) { layer = 8 };
        ((RectTransform)drop.transform).sizeDelta = new Vector2(200, 200);
        Img("Icon", drop);
        // The drop's own Image takes the rarity colour. The cast is needed because
        // FieldInfo.SetValue does no implicit conversion, so a Color32 would not go into a Color
        // field.
        Add<Image>(drop, new { color = (Color)DropColors[rare] });
        // The collider matches the 200 by 200 size set on the transform above.
        Add<BoxCollider2D>(drop, new { size = new Vector2(200, 200) });
        Add<DropItemMono>(drop);
        Add<DropScroll>(drop);
        return drop;
    }

    static GameObject Preview(string name, int rare)
    {
        var preview = new GameObject(name);
        // This is a plain assignment, so here Color32 converts to Color implicitly.
        Img("Frame", preview).color = DropColors[rare];
        Img("Icon", preview);
        return preview;
    }

    /// <summary>An item button: child 0 the item's image, child 1 its rarity colour.</summary>
    static GameObject Item<T>(string name) where T : Component, new()
    {
        // Icon is added first and Rarity second, giving the child 0 and child 1 positions the
        // summary names. Reordering these lines swaps them.
        var item = new GameObject(name);
        Img("Icon", item);
        Img("Rarity", item);
        item.AddComponent<T>();
        return item;
    }

    /// <summary>The result window: 1/0 the image, 3/0 the sell text, 4 the colour with 4/0 the name.</summary>
    static GameObject DropWindow(string name, GameObject parent)
    {
        // The order of these children gives the indexes the summary names: 0 Title, 1 ItemFrame
        // with ItemImage, 2 TakeButton, 3 SellButton with SellText, and 4 ItemColor with ItemName.
        // Adding or moving a child shifts them.
        var window = Go(name, parent, false);
        Txt("Title", window, "You got");
        Img("ItemImage", Go("ItemFrame", window));
        Txt("TakeButton", window, "Take");
        Txt("SellText", Go("SellButton", window));
        Txt("ItemName", Img("ItemColor", window).gameObject);
        return window;
    }

    static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        // A null parent leaves the object parentless, as for the Canvas each builder returns as
        // the scene root.
        g.transform.SetParent(parent?.transform);
        // PlayerLoop.Objects skips an inactive object, so its behaviours get no Start or Update
        // until it is activated.
        g.SetActive(active);
        return g;
    }

    static T Add<T>(GameObject g, object fields = null) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        // With no fields object, the component keeps its defaults.
        if (fields != null) Set(c, fields);
        return c;
    }

    static Text Txt(string name, GameObject parent, string text = "") => Add<Text>(Go(name, parent), new { text });

    static Image Img(string name, GameObject parent, Sprite sprite = null) => Add<Image>(Go(name, parent), new { sprite });

    /// <summary>
    /// A blank sprite carrying only its name, which the host's show command prints.
    /// </summary>
    static Sprite Sp(string name) => new Sprite { name = name };

    /// <summary>
    /// Like Sp, a clip that carries only a name.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>Sets serialized fields, public or private, by name, as the scene file would.</summary>
    static void Set(object target, object fields)
    {
        // Each property of the anonymous object names one field. Values are taken as they are, so
        // the property's type must already be assignable to the field.
        foreach (var p in fields.GetType().GetProperties())
        {
            var type = target.GetType();
            FieldInfo f = null;
            // Walks up the base types because GetField does not return private fields declared in
            // a base class. The first match, most derived first, wins.
            for (; f == null && type != null; type = type.BaseType)
                f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A name that matches no field on the type or any base throws, naming both, so a
            // misspelt name stops the build rather than being ignored.
            if (f == null) throw new MissingFieldException(target.GetType().Name, p.Name);
            f.SetValue(target, p.GetValue(fields));
        }
    }
}
