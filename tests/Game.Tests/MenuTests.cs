/*
 * Each test drives the game from outside, the way the player's input would reach it. It passes the
 * splash, sends named messages such as OnClick to canvases, advances frames or waited seconds, and
 * then checks the screen dump text, the host log and the live GameData. Line picks one object's
 * line out of the dump of a root. Menu and Missions press menu buttons. Cart opens the cart
 * additively on a chosen page. Tests that check saving call PlayerHost.Start again on the same
 * SaveFolder and read GameData afresh, so only what the game wrote to disk survives. Popups with
 * closing clips stay open until the test sends the clip's event.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu and its popups. Closing animations end in animation events that the test
/// sends, as Unity's clips would.
/// </summary>
public class MenuTests : GameFixture
{
    // Splash moves to the menu after 3 s.
    static void ToMenu()
    {
        // The 0.2 s beyond the splash's 3 s leaves room for the scene change to finish before the
        // level name is checked.
        PlayerHost.Wait(3.2f);
        Assert.Equal("MenuScene", Application.loadedLevelName);
    }

    static string Screen(string name) { return PlayerHost.Show(name); }

    // The line of that object on the screen under root.
    static string Line(string root, string name)
    {
        // Trims each dump line and matches the exact name or the name followed by a space, so
        // btn_sound cannot match a longer name that begins the same way. It returns null when
        // nothing matches, which the Assert.Null checks below rely on.
        return Screen(root).Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l == name || l.StartsWith(name + " "));
    }

    /// <summary>
    /// Two frames let the pressed button's screen or popup appear before the caller inspects it.
    /// </summary>
    static void Menu(int button) { PlayerHost.Send("cvs_Menu", "OnClick", button); PlayerHost.Frames(2); }

    static bool Logged(string line) { return PlayerHost.Log.Any(l => l.Contains(line)); }

    /// <summary>
    /// Read on each use, so after a restart it gives the newly loaded save, not the old object.
    /// </summary>
    static GameData Data { get { return GameDataManager.GameData; } }

    [Fact]
    public void MenuShowsTheHeartsAndEachButtonOpensItsScreen()
    {
        ToMenu();
        Data.TotalHeartCount = 12;
        PlayerHost.Frames(1);
        Assert.Contains("lb_amount text=\"12\"", Screen("cvs_Main"));
        Menu(0);
        Assert.Contains("btn_feature sprite=Textures/Quit/ad_feature", Screen("cvs_Quit"));
        Menu(3);
        Assert.Contains("btn_sound sprite=Textures/Setting/btn/btn_sound_on", Screen("cvs_Setting"));
        Menu(1);
        Assert.True(Open("cvs_Shop"));
        Menu(2);
        Assert.True(Open("cvs_Mission"));
        Menu(4);
        Assert.Equal("LevelScene", Application.loadedLevelName);
        Assert.Equal(0, PlayerHost.Errors);
    }

    /// <summary>
    /// The rows show that launch 3 prompts, launch 4 does not, and a save already rated never
    /// prompts, even on launch 3. The settings check shows that the prompt opens alone.
    /// </summary>
    [Theory]
    [InlineData(3, false, true)]
    [InlineData(4, false, false)]
    [InlineData(3, true, false)]
    public void TheRatePromptShowsOnEveryThirdLaunchUntilRated(int launch, bool rated, bool shown)
    {
        // The launch count and rated flag are set before the splash ends, because the prompt is
        // decided when the menu is reached.
        Data.LaunchCount = launch;
        Data.IsRateUs = rated;
        ToMenu();
        Assert.Equal(shown, Open("cvs_Rating"));
        Assert.False(Open("cvs_Setting"));
    }

    [Fact]
    public void BackClosesTheTopmostPopupElseOpensQuit()
    {
        ToMenu();
        Menu(3);
        // Settings button 9 opens the rating popup on top. The popups open in the order settings,
        // rating, shop, missions, but the Escapes below close them in the order rating, settings,
        // missions, shop.
        PlayerHost.Send("cvs_Setting", "OnClick", 9);
        Menu(1);
        Menu(2);
        PlayerHost.Key(KeyCode.Escape);                 // rating first: its closing clip starts
        Assert.Contains("IsDisappear=True", Screen("cvs_Rating"));
        // The rating popup stays in the dump until this event, which ends its closing clip,
        // arrives. Settings needs no such event.
        PlayerHost.Send("cvs_Rating", "ChangeState", 1);
        Assert.False(Open("cvs_Rating"));
        PlayerHost.Key(KeyCode.Escape);                 // then settings
        Assert.False(Open("cvs_Setting"));
        PlayerHost.Key(KeyCode.Escape);                 // then missions
        Assert.Contains("IsDisappear=True", Screen("cvs_Mission"));
        PlayerHost.Send("cvs_Mission", "DestoryMe");
        PlayerHost.Frames(1);
        Assert.False(Open("cvs_Mission"));
        Assert.True(Open("cvs_Shop"));
        PlayerHost.Key(KeyCode.Escape);                 // then the shop
        PlayerHost.Frames(1);
        Assert.False(Open("cvs_Shop"));
        PlayerHost.Key(KeyCode.Escape);                 // nothing open: the quit panel
        Assert.True(Open("cvs_Quit"));
        PlayerHost.Key(KeyCode.Escape);
        Assert.Contains("IsDisappear=True", Screen("cvs_Quit"));
        PlayerHost.Send("cvs_Quit", "DestoryMe");
        Assert.False(Open("cvs_Quit"));
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void SettingsToggleTheOptionsAndOpenHelpMoreGamesFeedbackAndRating()
    {
        ToMenu();
        Menu(3);
        Assert.False(Data.IsButtonMove);                // swipe is the new save's control
        // Button 5 picks slide control. Pressing it while slide is already chosen leaves
        // IsCheckButtonSlide false.
        PlayerHost.Send("cvs_Setting", "OnClick", 5);   // already chosen: nothing changes
        Assert.False(Data.IsCheckButtonSlide);
        // Buttons 2, 3 and 4 switch off sound, switch off music, and pick button control.
        foreach (int i in new[] { 2, 3, 4 }) PlayerHost.Send("cvs_Setting", "OnClick", i);
        Assert.False(Data.IsSoundOpen);
        Assert.False(Data.IsMusicOpen);
        Assert.True(Data.IsButtonMove);
        Assert.True(Data.IsCheckButtonSlide);
        Assert.Equal("btn_sound sprite=Textures/Setting/btn/btn_sound_off", Line("cvs_Setting", "btn_sound"));
        Assert.Equal("btn_music sprite=Textures/Setting/btn/btn_music_off", Line("cvs_Setting", "btn_music"));
        Assert.Equal("btn_button sprite=Textures/Setting/btn/btn_button_on", Line("cvs_Setting", "btn_button"));
        // The sprite names are checked exactly as the game spells them.
        Assert.Equal("btn_slide sprite=Textures/Setting/btn/btn_slile", Line("cvs_Setting", "btn_slide"));
        PlayerHost.Send("cvs_Setting", "OnClick", 5);
        Assert.False(Data.IsButtonMove);
        Assert.Equal("btn_slide sprite=Textures/Setting/btn/btn_slile_on", Line("cvs_Setting", "btn_slide"));
        PlayerHost.Send("cvs_Setting", "OnClick", 7);
        Assert.True(Logged("OpenURL: http://www.moregames.example/"));
        PlayerHost.Send("cvs_Setting", "OnClick", 8);
        Assert.True(Logged("Android Feedback()"));
        PlayerHost.Send("cvs_Setting", "OnClick", 9);
        Assert.True(Open("cvs_Rating"));
        PlayerHost.Send("cvs_Rating", "ChangeState", 1);
        PlayerHost.Send("cvs_Setting", "OnClick", 6);
        PlayerHost.Frames(1);
        Assert.Equal("HelpScene", Application.loadedLevelName);
        PlayerHost.Send("cvs_Help", "OnClick", 0);
        PlayerHost.Frames(2);
        Assert.Equal("MenuScene", Application.loadedLevelName);
        Assert.True(Open("cvs_Setting"));               // back from help, settings reopen
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void TheFirstRatingGivesThreeHeartsAndThreeHundredCoinsOnceAndSaves()
    {
        ToMenu();
        // The second pass ends with the same totals as the first, 8 hearts (5 + 3) and 800 coins
        // (500 + 300), so only the first rating pays. The Review call is still made on both
        // passes.
        for (int round = 0; round < 2; round++)
        {
            Menu(3);
            PlayerHost.Send("cvs_Setting", "OnClick", 9);
            PlayerHost.Send("cvs_Rating", "OnClick", 1);
            Assert.Contains("IsHide=True", Screen("cvs_Rating"));
            PlayerHost.Send("cvs_Rating", "ChangeState", 1);
            Assert.Equal(8, Data.TotalHeartCount);
            Assert.Equal(800, Data.TotalCoinCount);
        }
        Assert.Equal(2, PlayerHost.Log.Count(l => l == "Android Review()"));
        // After the restart the rated flag and the coins are still there, so the reward was
        // written to the save.
        PlayerHost.Start(SaveFolder, Seed);                   // the save holds it
        Assert.True(Data.IsRateUs);
        Assert.Equal(800, Data.TotalCoinCount);
    }

    [Fact]
    public void HelpPagesAndAddsBackgroundsThenGoesBackToTheMenu()
    {
        ToMenu();
        Menu(3);
        PlayerHost.Send("cvs_Setting", "OnClick", 6);
        PlayerHost.Frames(2);
        // Two presses of 2 and one of 1 leave the pager animator at To=1.
        PlayerHost.Send("cvs_Help", "OnClick", 2);
        PlayerHost.Send("cvs_Help", "OnClick", 2);
        PlayerHost.Send("cvs_Help", "OnClick", 1);
        Assert.Contains("animator[To=1]", Screen("cvs_Help"));
        PlayerHost.Wait(10.1f);                         // the first background comes within 5..10 s
        Assert.Equal("im_bg(Clone) sprite=Textures/Help/bg/wall_1", Line("cvs_Help", "im_bg(Clone)"));
        PlayerHost.Key(KeyCode.Escape);
        PlayerHost.Frames(1);
        Assert.Equal("MenuScene", Application.loadedLevelName);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void QuitShowsAHouseAdOpensItsLinkClosesOrSavesAndQuits()
    {
        ToMenu();
        Menu(0);
        Assert.Equal("btn_feature sprite=Textures/Quit/ad_feature", Line("cvs_Quit", "btn_feature"));
        // Button 2 opens the house ad's link, button 0 closes the panel, and button 1 quits.
        PlayerHost.Send("cvs_Quit", "OnClick", 2);
        Assert.True(Logged("OpenURL: https://example.com/"));
        PlayerHost.Send("cvs_Quit", "OnClick", 0);
        Assert.Contains("IsDisappear=True", Screen("cvs_Quit"));
        PlayerHost.Send("cvs_Quit", "DestoryMe");
        Assert.False(Open("cvs_Quit"));
        Menu(0);
        // The coins are set only in memory just before quitting, and after the restart they read
        // 77, so quitting saves GameData first.
        Data.TotalCoinCount = 77;
        PlayerHost.Send("cvs_Quit", "OnClick", 1);
        Assert.True(PlayerHost.QuitRequested);
        PlayerHost.Start(SaveFolder, Seed);
        Assert.Equal(77, Data.TotalCoinCount);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void ShopTabsAndBuyButtonsAskForTheProductsAndAPaidDoubleHeartShowsTheAlert()
    {
        ToMenu();
        Menu(1);
        Assert.Equal("btn_toggle sprite=Textures/Shop/btn/en-US/btn_cion", Line(null, "btn_toggle"));
        Assert.True(Open("go_mask_coin"));
        PlayerHost.Send("cvs_Shop", "OnClick", 1);
        Assert.Equal("btn_toggle sprite=Textures/Shop/btn/en-US/btn_hearts", Line(null, "btn_toggle"));
        Assert.True(Open("go_mask_heart"));
        Assert.False(Open("go_mask_coin"));
        // OnCoins 2 and OnHeart 5 ask for the coins.3000 and heart.1000 products. Only a purchase
        // callback grants anything, so the counts stay at the new save's values until then.
        PlayerHost.Send("cvs_Shop", "OnCoins", 2);
        PlayerHost.Send("cvs_Shop", "OnHeart", 5);
        PlayerHost.Send("cvs_Shop", "OnDoubleHeart");
        PlayerHost.Frames(5);
        foreach (string id in new[] { "coins.3000", "heart.1000", "heart.double" })
            Assert.True(Logged("Android purchaseProduct(com.melrarel.citydodge." + id + ", "));
        Assert.Equal(500, Data.TotalCoinCount);         // unpaid: nothing granted
        Assert.Equal(1, Data.DoubleHearts);
        Assert.Null(Line("cvs_Shop", "alertBase(Clone)"));
        // The test stands in for the store's answer. Only this callback raises DoubleHearts from 1
        // to 2 and brings up the alert.
        PlayerHost.Send("IAPHelper", "ProcessPurchaseFinished", "{\"pid\":\"" + IAPHelper.DoubleHeart + "\",\"amount\":\"1\"}");
        PlayerHost.Frames(1);
        Assert.Equal(2, Data.DoubleHearts);
        Assert.Contains("IsDoubleHeart=True", Screen("cvs_Shop"));
        Assert.Contains("lb_info text=\"You have got double hearts!\"", Screen("cvs_Shop"));
        PlayerHost.Send("cvs_Shop", "OnClick", 0);
        PlayerHost.Frames(1);
        Assert.False(Open("cvs_Shop"));
        Assert.Equal(0, PlayerHost.Errors);
    }

    // Opens the cart's props page for a category, as the play and level screens do.
    static void Cart(GoodCategory category)
    {
        // The category is set before the scene loads, so the cart opens on that page. LayerShow
        // then LayerChange 0 are sent in the same order the cart's own clips would send them.
        VB.Init.CartCategory = category;
        Application.LoadLevelAdditive("CartScene");
        PlayerHost.Frames(2);
        PlayerHost.Send("cvs_Cart", "LayerShow");
        PlayerHost.Send("cvs_Cart", "LayerChange", 0);
    }

    static void CartButton(int i, int times = 1)
    {
        for (int n = 0; n < times; n++) PlayerHost.Send("cvs_Cart", "OnClick", i);
    }

    /// <summary>
    /// This reads the chosen quantity under im_input, not the coin total, which also sits in an
    /// lb_amount under im_coin_box.
    /// </summary>
    static string Count { get { return Line("im_input", "lb_amount"); } }

    [Fact]
    public void CartBuysHintsForCoinsOrTurnsToTheCoinPageWhenShortThenGoesBack()
    {
        ToMenu();
        Cart(GoodCategory.Hint);
        Assert.Contains("IsProps=True", Screen("cvs_Cart"));
        Assert.Equal("im_props sprite=GoodSprite_0", Line("cvs_Cart", "im_props"));
        CartButton(2);                                  // minus at 1 stays 1
        Assert.Equal("lb_amount text=\"1\"", Count);
        CartButton(3, 2);
        Assert.Equal("lb_amount text=\"3\"", Count);
        // Each hint costs 50 coins here: 3 × 50 = 150.
        Assert.Equal("lb_cost text=\"150\"", Line("cvs_Cart", "lb_cost"));
        CartButton(4);
        // The purchase leaves 500 − 150 = 350 coins and 5 + 3 = 8 hints.
        Assert.Equal(350, Data.TotalCoinCount);
        Assert.Equal(8, Data.TotalHintCount);
        Assert.Equal("lb_info text=\"You have got 3 hints.\"", Line("cvs_Cart", "lb_info"));
        Assert.Equal("lb_amount text=\"350\"", Line("im_coin_box", "lb_amount"));
        Data.TotalCoinCount = 100;                      // too few for 150
        // Short of coins, Buy adds no hints and the cart slides to its coin page instead.
        CartButton(4);
        Assert.Equal(8, Data.TotalHintCount);
        Assert.Contains("IsToCoins=True", Screen("cvs_Cart"));
        CartButton(1);                                  // back from coins to the props
        Assert.Contains("IsToProps=True", Screen("cvs_Cart"));
        // The first button-1 press goes from coins back to props, and the second starts the cart's
        // hiding clip.
        CartButton(1);
        Assert.Contains("IsHideByProps=True", Screen("cvs_Cart"));
        PlayerHost.Send("cvs_Cart", "LayerChange", 2);
        PlayerHost.Frames(1);
        Assert.False(Open("cvs_Cart"));
        Assert.False(VB.Init.IsPopScene[SceneCategory.CartScene]);
        // The 100 coins were set only in memory and never saved, so after the restart the saved
        // 350 from the purchase is read back.
        PlayerHost.Start(SaveFolder, Seed);
        Assert.Equal(350, Data.TotalCoinCount);
        Assert.Equal(8, Data.TotalHintCount);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Theory]
    [InlineData(GoodCategory.Magnet, 1)]
    [InlineData(GoodCategory.Snatch, 2)]
    public void CartShowsAndPricesTheOtherProps(GoodCategory category, int sprite)
    {
        ToMenu();
        Cart(category);
        Assert.Equal("im_props sprite=GoodSprite_" + sprite, Line("cvs_Cart", "im_props"));
        Assert.Equal("lb_cost text=\"30\"", Line("cvs_Cart", "lb_cost"));
    }

    [Fact]
    public void CartCountStaysWithinOneTo999()
    {
        ToMenu();
        Cart(GoodCategory.Magnet);
        // The quantity stops at 999 however often plus is pressed, and 999 × 30 = 29970. A
        // thousand minus presses stop at 1.
        CartButton(3, 1000);
        Assert.Equal("lb_amount text=\"999\"", Count);
        Assert.Equal("lb_cost text=\"29970\"", Line("cvs_Cart", "lb_cost"));
        CartButton(2, 1000);
        Assert.Equal("lb_amount text=\"1\"", Count);
    }

    [Fact]
    public void EnergyCountGoesNoFurtherThanItsRoomAndTheLevelScreenOpensIt()
    {
        ToMenu();
        Data.TotalEnergyCount = 7;
        Data.BeginGrowingEnergyTime = System.DateTime.Now;
        Menu(4);
        // Level-screen button 0 opens the cart on the energy page, which uses good sprite 3.
        PlayerHost.Send("cvs_Level", "OnClick", 0);
        PlayerHost.Frames(2);
        PlayerHost.Send("cvs_Cart", "LayerShow");
        PlayerHost.Send("cvs_Cart", "LayerChange", 0);
        Assert.Equal("im_props sprite=GoodSprite_3", Line("cvs_Cart", "im_props"));
        // With 7 energy the room is 3. A third plus press reaches it and shows the limit text.
        CartButton(3, 3);
        Assert.Equal("lb_amount text=\"3\"", Count);
        Assert.Equal("lb_info text=\"Top to the current maximum energy limit.\"", Line("cvs_Cart", "lb_info"));
        CartButton(4);
        // Buying 3 fills energy to 10 and costs 3 × 30 = 90 coins: 500 − 90 = 410.
        Assert.Equal(10, Data.TotalEnergyCount);
        Assert.Equal(410, Data.TotalCoinCount);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void EnergyRegainedWhileWaitingCountsOnceInTheCart()
    {
        ToMenu();
        Data.TotalEnergyCount = 5;
        Data.BeginGrowingEnergyTime = System.DateTime.Now.AddMinutes(-5);   // two regained
        // Opening the cart adds the two regained points: 5 + 2 = 7.
        Cart(GoodCategory.Energy);
        CartButton(3, 3);
        Assert.Equal(7, Data.TotalEnergyCount);
        // The room left is 10 − 7 = 3, so three plus presses are all accepted.
        Assert.Equal("lb_amount text=\"3\"", Count);  // room for 3 more, not fewer
    }

    static void Missions()
    {
        PlayerHost.Send("cvs_Menu", "OnClick", 2);
        PlayerHost.Frames(2);
    }

    static string Mission(string layer) { return Line(layer, "lb_mission"); }

    [Fact]
    public void MissionsShowTwoAPageAndPageLeftThroughTheMetOnes()
    {
        ToMenu();
        for (int i = 0; i < 3; i++) Data.UnLockMission[i] = true;
        // With missions 0 to 2 met, the page opens on the next unmet pair. Button 3 pages right
        // and button 2 pages left, two missions a page.
        Missions();
        Assert.Equal("lb_mission text=\"Roll Over\"", Mission("go_top"));
        Assert.Equal("lb_mission text=\"Big Score\"", Mission("go_bottom"));
        PlayerHost.Send("cvs_Mission", "OnClick", 3);   // right: none further
        PlayerHost.Send("cvs_Mission", "OnClick", 2);
        // Each wait of 1.2 s lets a page turn finish before the labels are read.
        PlayerHost.Wait(1.2f);
        Assert.Equal("lb_mission text=\"Need a Clue\"", Mission("go_top"));
        Assert.Equal("lb_mission text=\"Heart Catcher\"", Mission("go_bottom"));
        PlayerHost.Send("cvs_Mission", "OnClick", 2);
        PlayerHost.Wait(1.2f);
        Assert.Equal("lb_mission text=\"First Steps\"", Mission("go_top"));
        PlayerHost.Send("cvs_Mission", "OnClick", 2);   // left: none further
        PlayerHost.Wait(1.2f);
        Assert.Equal("lb_mission text=\"First Steps\"", Mission("go_top"));
        PlayerHost.Send("cvs_Mission", "OnClick", 3);
        // Two right presses moved only one page, because the second came while the first turn was
        // still running.
        PlayerHost.Send("cvs_Mission", "OnClick", 3);   // ignored while the page turns
        PlayerHost.Wait(1.2f);
        Assert.Equal("lb_mission text=\"Need a Clue\"", Mission("go_top"));
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void MissionsMetInTheLastRoundAreTickedRewardedSavedAndReplaced()
    {
        ToMenu();
        // These indexes stand for the missions the last round met. Opening the missions screen
        // ticks, rewards and replaces them.
        VB.Init.FirstMissionIndex = 0;                  // the round met both missions shown
        VB.Init.SecondMissionIndex = 1;
        Missions();
        PlayerHost.Wait(0.5f);
        // The tick shows within 0.5 s. By 5 s both missions are saved as met and bonus 0 is
        // unlocked. Hints go from 5 to 7, and the shown pair moves on to the next unmet missions.
        Assert.True(Open("im_gou"));
        PlayerHost.Wait(4.5f);
        Assert.True(Data.UnLockMission[0] && Data.UnLockMission[1]);
        Assert.True(Data.UnLockBonus[0]);
        Assert.Equal(7, Data.TotalHintCount);
        Assert.Equal("lb_mission text=\"Need a Clue\"", Mission("go_top"));
        Assert.Equal("lb_mission text=\"Roll Over\"", Mission("go_bottom"));
        PlayerHost.Start(SaveFolder, Seed);
        Assert.True(Data.UnLockMission[1]);
        Assert.Equal(7, Data.TotalHintCount);
        Assert.Equal(0, PlayerHost.Errors);
    }

    /// <summary>
    /// Every mission before the tested one is marked met, so the tested one is shown first. Button
    /// 0 closes the screen at once, yet 3 s later the bonus has still arrived in the GameData field
    /// named by the row. The hearts row gives 5 + 3 × 2 = 11.
    /// </summary>
    [Theory]
    [InlineData(1, "TotalHintCount", 7)]
    [InlineData(3, "TotalMagnetCount", 7)]
    [InlineData(5, "TotalHeartCount", 11)]              // 3 hearts times DoubleHearts 2
    [InlineData(6, "DeltaProbability", 5)]
    [InlineData(8, "RefreshProbability", 1)]
    [InlineData(9, "TotalSnatchCount", 8)]
    public void AMissionBonusGoesByItsBonusTypeAndClosingEarlyLosesNothing(int mission, string field, int expected)
    {
        ToMenu();
        Data.DoubleHearts = 2;
        for (int i = 0; i < mission; i++) Data.UnLockMission[i] = true;
        VB.Init.FirstMissionIndex = mission;
        Missions();
        PlayerHost.Send("cvs_Mission", "OnClick", 0);
        PlayerHost.Wait(3);
        Assert.Equal(expected, (int)typeof(GameData).GetField(field).GetValue(Data));
        Assert.True(Data.UnLockMission[mission]);
        // Once the reward is given, the index is cleared to −1, so it is not given a second time.
        Assert.Equal(-1, VB.Init.FirstMissionIndex);
    }

    [Fact]
    public void AnAlertHidesAfterThreeSecondsOfUnscaledTimeOrOnClose()
    {
        ToMenu();
        Missions();
        PlayerHost.Send("cvs_Mission", "OnClick", 1);   // the missions' help alert
        Assert.Equal("lb_title text=\"Information\"", Line("AlertBase(Clone)", "lb_title"));
        Assert.Equal("lb_info text=\"Missions will be refreshed after the current game ends.\"", Line("AlertBase(Clone)", "lb_info"));
        // With the time scale at 0 only unscaled time moves. The alert is still up at 2.8 s and
        // hiding by 3.1 s, which shows it counts unscaled time.
        Time.timeScale = 0;
        PlayerHost.Wait(2.8f);
        Assert.Null(Line("cvs_Mission", "AlertBase(Clone) animator[IsHide=True]"));
        PlayerHost.Wait(0.3f);
        Assert.NotNull(Line("cvs_Mission", "AlertBase(Clone) animator[IsHide=True]"));
        // Alert button 1 stands for the end of the hiding clip, which removes the alert. Button 0
        // is the close button, which only starts the hide.
        PlayerHost.Send("AlertBase(Clone)", "OnClick", 1);   // the end of the hiding clip
        PlayerHost.Frames(1);
        Assert.False(Open("AlertBase(Clone)"));
        PlayerHost.Send("cvs_Mission", "OnClick", 1);
        PlayerHost.Frames(1);
        PlayerHost.Send("AlertBase(Clone)", "OnClick", 0);
        Assert.NotNull(Line("cvs_Mission", "AlertBase(Clone) animator[IsHide=True]"));
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void TextsFollowTheSystemLanguageWithTheirArguments()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // The culture is switched before the restart, so the game loads its Chinese texts.
            CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
            PlayerHost.Start(SaveFolder, Seed);
            ToMenu();
            Cart(GoodCategory.Magnet);
            CartButton(3);
            CartButton(4);
            Assert.Equal("lb_title text=\"恭喜！\"", Line("cvs_Cart", "lb_title"));
            // One plus press from 1 gives 2 magnets, which are placed into the Chinese sentence.
            Assert.Equal("lb_info text=\"您已经得到了 2 个磁铁。\"", Line("cvs_Cart", "lb_info"));
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            // After the culture switch, GetText returns English with its arguments filled in. The
            // culture is read when the text is asked for, not only at start.
            Assert.Equal("You have got 4 magnets.", GameHelper.Init.GetText(3, 4, "magnets"));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }
}
