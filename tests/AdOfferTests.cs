/*
 * Ad-offer tests build a save past the tutorial with booth 1 at a chosen level and star level,
 * then run it through GameRun.Play with a script of waits, taps and screen dumps. Play returns one
 * dump per "screen" step in script order, so screens[i] is the i-th dump. After the run the tests
 * check those dumps, the save and the PlayerPrefs text file. Claimed offers spend points kept
 * under POINTS, and truck ad claims are counted under SHIP_ADS. Ad rewards are told apart from
 * sales by taking Guests × ORDER away from Gold.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using SydaTia.Game;
using Xunit;

namespace Tests
{
    public class AdOfferTests
    {
        /// <summary>
        /// A run where no offer is claimed still reads 20 under this key, and each claimed star or
        /// lion offer leaves it one lower.
        /// </summary>
        const string POINTS = "point_count_key_ls001";
        /// <summary>
        /// Counts truck ad claims; starting it at 9 leaves one claim before the tenth takes the ad
        /// button off the panel.
        /// </summary>
        const string SHIP_ADS = "current_ad_count_key_ls02";
        // An order of booth 1 at level 30 with two stars pays 74; made in 3 s, that is 24 a second.
        const long ORDER = 74;

        /// <summary>
        /// Past the tutorial, with booth 1 open at the given level and star level.
        /// </summary>
        static GameRun Street(int level, int stars, Action<JsonNode> edit = null)
        {
            // edit runs after the booth fields are set, so a test can override them or change
            // other parts of the save.
            return GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                JsonNode booth = GameRun.Booth(save, 1);
                booth["unlock"] = true;
                booth["lv"] = level;
                booth["BigLv"] = stars;
                edit?.Invoke(save);
            });
        }

        static string PrefsPath(GameRun run)
        {
            // PlayerPrefs live as text here, one key and its value per line, separated by a tab;
            // tests seed the file in the same form.
            return Path.Combine(run.DataPath, "PlayerPrefs.txt");
        }

        static int Pref(GameRun run, string key)
        {
            // Reads the value after the tab on the first line that starts with the key and a tab;
            // First throws if the key was never written.
            return int.Parse(File.ReadAllLines(PrefsPath(run)).First(l => l.StartsWith(key + "\t")).Split('\t')[1]);
        }

        static long Gold(JsonNode save)
        {
            return long.Parse(GameRun.Coin(save, 1));
        }

        static long Guests(JsonNode save)
        {
            // The tests treat each served guest as paying one ORDER, so Gold minus Guests × ORDER
            // leaves only what claimed rewards added; with no claims, as in the no-ad test, that
            // remainder must be 0.
            return long.Parse((string)save["m_ReceviedGuestsList"][0]);
        }

        static int Achievement(JsonNode save, AchievementType type)
        {
            // Indexes the saved list by the enum's numeric value, so the list's order must follow
            // the enum.
            return (int)save["m_AchievementData"]["m_AcievementList"][(int)type];
        }

        static int DailyTask(JsonNode save, DailyTaskType type)
        {
            return (int)save["m_DailyTaskData"]["m_DailyTaskList"][(int)type];
        }

        [Fact]
        public void StarOfferRaisesTheBoothStarLevel()
        {
            // Timeline: no offer at 45 s, the star button by 47 s, its panel a second after the
            // tap, and no button 4 s after the ad claim; the claim raises BigLv from 1 to 2 and
            // spends one point, 20 to 19.
            GameRun run = Street(30, 1);
            List<string> screens = run.Play("wait 45", "screen GamingPanel", "wait 2", "screen GamingPanel",
                "tap m_BoothBigLevelUpBtn", "wait 1", "screen BoothBigLevelUpPanel", "tap BoothBigLevelUpPanel/m_AdBtn", "wait 4", "screen GamingPanel");
            Assert.DoesNotContain("m_BoothBigLevelUpBtn", screens[0]);
            Assert.Contains("m_BoothBigLevelUpBtn [button]", screens[1]);
            Assert.Equal("Tea Stall", GameRun.Text(screens[2], "m_NameText"));
            Assert.Contains("<BigLevelUpIcon1-1>", GameRun.Line(screens[2], "m_AddIcon"));
            Assert.Equal("Star 2: income x2, serves 1 at once", GameRun.Text(screens[2], "m_IncreaseDscText"));
            Assert.DoesNotContain("m_BoothBigLevelUpBtn", screens[3]);
            JsonNode save = run.ReadSave();
            Assert.Equal(2, (int)GameRun.Booth(save, 1)["BigLv"]);
            Assert.Equal(1, Achievement(save, AchievementType.Decorate));
            Assert.Equal(1, DailyTask(save, DailyTaskType.BoothBigLevelUp));
            Assert.Equal(19, Pref(run, POINTS));
        }

        [Fact]
        public void ClosedStarOfferPaysNothingAndTheNextComes35SecondsLater()
        {
            GameRun run = Street(30, 1);
            // Closed at about 48 s, the offer is still absent 32 s later, at 80 s, and back 4 s
            // after that; neither the star level nor the points change.
            List<string> screens = run.Play("wait 47", "tap m_BoothBigLevelUpBtn", "wait 1", "tap BoothBigLevelUpPanel/m_CloseBtn", "wait 32",
                "screen GamingPanel", "wait 4", "screen GamingPanel");
            Assert.DoesNotContain("m_BoothBigLevelUpBtn", screens[0]);
            Assert.Contains("m_BoothBigLevelUpBtn [button]", screens[1]);
            Assert.Equal(1, (int)GameRun.Booth(run.ReadSave(), 1)["BigLv"]);
            Assert.Equal(20, Pref(run, POINTS));
        }

        [Fact]
        public void FullStarsGetTheLionOfferWhichRetractsAndCoolsDownToRichMan()
        {
            // At star level 7 no star offer comes; the lion button is up at 47 s, gone by 73 s,
            // and by 109 s the Regal button shows instead.
            GameRun run = Street(500, 7);
            List<string> screens = run.Play("wait 47", "screen GamingPanel", "wait 26", "screen GamingPanel", "wait 36", "screen GamingPanel");
            Assert.Contains("m_LionBtn [button]", screens[0]);
            Assert.DoesNotContain("m_BoothBigLevelUpBtn", screens[0]);
            Assert.DoesNotContain("m_LionBtn", screens[1]);
            Assert.Contains("m_RegalBtn [button]", screens[2]);
            Assert.DoesNotContain("m_LionBtn", screens[2]);
        }

        [Fact]
        public void PointsUsedUpStopOffersUntilOneComesBack()
        {
            GameRun run = Street(30, 1);
            // Overwrites the whole file, so POINTS is its only key and starts at 0.
            File.WriteAllText(PrefsPath(run), POINTS + "\t0\n");
            // No offer by 170 s; by 195 s one point has come back and an offer is showing, and
            // showing it does not spend that point.
            List<string> screens = run.Play("wait 170", "screen GamingPanel", "wait 25", "screen GamingPanel");
            Assert.DoesNotContain("m_BoothBigLevelUpBtn", screens[0]);
            Assert.Contains("m_BoothBigLevelUpBtn", screens[1]);
            Assert.Equal(1, Pref(run, POINTS));
        }

        [Fact]
        public void LionDanceCountsDownAndSavesWhatIsLeft()
        {
            GameRun run = Street(30, 2);
            // The lion is claimed about 48 s in, and both dumps come 11.5 s after the claim.
            List<string> screens = run.Play("wait 47", "tap m_LionBtn", "wait 1", "screen LionPanel", "tap LionPanel/m_GetBtn", "wait 11.5",
                "screen GamingPanel/m_LionTimeDownBtn", "screen LionObj(Clone)");
            Assert.Equal("Lion Dance", GameRun.Text(screens[0], "m_TitleLan"));
            // 02:50 here matches the 170 seconds left that the save holds below.
            Assert.Equal("02:50", GameRun.Text(screens[1], "m_LionTimeText"));
            // The lion shows nothing, so its screen is empty; a missing one would print "[nothing".
            Assert.Equal("", screens[2]);
            JsonNode save = run.ReadSave();
            JsonNode lion = save["m_LionData"]["AllTypeLionDataList"][0];
            // m_MakeFoodSpeedUpState is 2 while the lion runs and 1 once it has ended, as the
            // rich-man test checks.
            Assert.Equal(2, (int)lion["m_MakeFoodSpeedUpState"]);
            Assert.Equal(170, (int)lion["m_LionTime"]);
            Assert.Equal(1, Achievement(save, AchievementType.LionDance));
            Assert.Equal(19, Pref(run, POINTS));
        }

        [Fact]
        public void RichManPaysWhatThePanelShowedAndTheLionEnds()
        {
            GameRun run = Street(30, 2);
            // The lion is claimed at about 48 s, the Regal offer is tapped about 42 s later, and
            // the last two dumps come 145 s after that claim.
            List<string> screens = run.Play("wait 47", "tap m_LionBtn", "wait 1", "tap LionPanel/m_GetBtn", "wait 42", "tap m_RegalBtn", "wait 1",
                "screen RegalPanel", "tap RegalPanel/m_GetBtn", "wait 145", "screen GamingPanel", "screen LionObj(Clone)");
            JsonNode save = run.ReadSave();
            string gold = GameRun.Text(screens[0], "m_GoldObj/m_GoldCountText");
            string diamonds = GameRun.Text(screens[0], "m_DiamondObj/m_DiamondCountText");
            // == binds tighter than ^, so this holds when exactly one of the gold and diamond
            // lines is shown.
            Assert.True(gold == null ^ diamonds == null);
            if (gold != null)
            {
                // 100 times the 24 a second the booth earns.
                Assert.Equal("2400", gold);
                Assert.Equal(2400, Gold(save) - Guests(save) * ORDER);
            }
            else
            {
                Assert.InRange(int.Parse(diamonds), 45, 54);
                // The diamonds shown equal the whole saved coin 2, so the run starts with none.
                Assert.Equal(diamonds, GameRun.Coin(save, 2));
            }
            Assert.Equal(1, Achievement(save, AchievementType.RichManInvest));
            Assert.Equal(1, DailyTask(save, DailyTaskType.RichManInvest));
            Assert.DoesNotContain("m_LionTimeDownBtn", screens[1]);
            Assert.StartsWith("[nothing at LionObj", screens[2]);
            JsonNode lion = save["m_LionData"]["AllTypeLionDataList"][0];
            Assert.Equal(1, (int)lion["m_MakeFoodSpeedUpState"]);
            // After the long wait the lion's state is back to 1 with no time left.
            Assert.Equal(0, (int)lion["m_LionTime"]);
        }

        [Fact]
        public void TruckOrderIsClaimedAndTheNextTruckComes()
        {
            GameRun run = Street(30, 2);
            // The dumps are the truck just after one tap, the claim panel 95 s later, the play
            // screen after the claim, and the next truck 70 s after that.
            List<string> screens = run.Play("wait 22", "tap m_IngImg/m_ClickBtn", "wait 0.1", "screen ShipObj(Clone)", "wait 95",
                "tap GamingPanel/m_ShipBtn", "wait 1", "screen ShipPanel", "tap ShipPanel/m_GetBtn", "wait 1", "screen GamingPanel", "wait 70", "screen ShipObj(Clone)/m_IngImg");
            string count = GameRun.Text(screens[0], "m_CountText");
            // m_CountText reads filled/needed, for example 1/20 after one tap.
            int items = int.Parse(count.Split('/')[1]);
            Assert.Equal("1", count.Split('/')[0]);
            Assert.True(items == 20 || items == 30);
            Assert.Equal("+1", GameRun.Text(screens[0], "ShipAddTips(Clone)/m_text"));
            // The panel offers one ORDER per item: 20 items show 1480 and 30 show 2220.
            Assert.Equal((items * ORDER).ToString(), GameRun.Text(screens[1], "m_RewardText"));
            Assert.DoesNotContain("m_ShipBtn", screens[2]);
            Assert.NotNull(GameRun.Text(screens[3], "m_CountText"));
            JsonNode save = run.ReadSave();
            // The claim adds exactly the reward the panel showed on top of sales.
            Assert.Equal(items * ORDER, Gold(save) - Guests(save) * ORDER);
            Assert.Equal(1, (int)save["m_LiftFinishShipCount"]);
            Assert.Equal(1, Achievement(save, AchievementType.TakeOutTimes));
            Assert.Equal(1, DailyTask(save, DailyTaskType.Ship));
        }

        [Fact]
        public void AdClaimPaysDoubleTenTimesADay()
        {
            GameRun run = Street(30, 2);
            // Replaces the prefs file, so only SHIP_ADS is set, at 9.
            File.WriteAllText(PrefsPath(run), SHIP_ADS + "\t9\n");
            // Taps fill each order at once; the second truck docks about 70 s after the first leaves.
            string[] fill = Enumerable.Repeat("tap m_IngImg/m_ClickBtn", 30).Concat(new[] { "wait 1", "tap GamingPanel/m_ShipBtn", "wait 1" }).ToArray();
            // The first fill script runs at 22 s and ends on the first truck's panel; after the ad
            // claim and 75 s, the same script fills the second truck.
            var commands = new List<string> { "wait 22" };
            commands.AddRange(fill.Concat(new[] { "screen ShipPanel", "tap ShipPanel/m_AdBtn", "wait 75" }).Concat(fill));
            commands.Add("screen ShipPanel");
            List<string> screens = run.Play(commands.ToArray());
            // reward is the first panel's figure; the second panel is only dumped, never claimed.
            long reward = long.Parse(GameRun.Text(screens[0], "m_RewardText"));
            Assert.Contains("m_AdBtn [button]", screens[0]);
            Assert.DoesNotContain("m_AdBtn", screens[1]);
            Assert.Contains("m_GetBtn [button]", screens[1]);
            JsonNode save = run.ReadSave();
            // So the single ad claim paid double the shown reward, and the count has reached its
            // tenth claim.
            Assert.Equal(2 * reward, Gold(save) - Guests(save) * ORDER);
            Assert.Equal(10, Pref(run, SHIP_ADS));
        }

        [Fact]
        public void DoubleIncomeAddsTwoHoursThatCountDown()
        {
            GameRun run = Street(30, 2);
            // The boost panel is dumped 1 s after the tap, then the play screen's boost button 2.5
            // s and 7.5 s after the ad claim.
            List<string> screens = run.Play("wait 2", "tap m_DoubleRewardBtn", "wait 1", "screen BoostPanel", "tap BoostPanel/m_AdBtn", "wait 2.5",
                "screen GamingPanel/m_DoubleRewardBtn", "wait 5", "screen GamingPanel/m_DoubleRewardBtn");
            Assert.Equal("00:00", GameRun.Text(screens[0], "m_BoostTimesText"));
            Assert.Contains("m_AdBtn [button]", screens[0]);
            // The 5 s between the two dumps shows as 01:59:59 falling to 01:59:54.
            Assert.Equal("01:59:59", GameRun.Text(screens[1], "m_DoubleText"));
            Assert.Equal("01:59:54", GameRun.Text(screens[2], "m_DoubleText"));
            JsonNode save = run.ReadSave();
            Assert.Equal(2, (int)save["m_DoubleRate"]);
            Assert.Equal(1, (int)save["m_WatchAdTimes"]);
            Assert.Equal(1, Achievement(save, AchievementType.DoubleTimes));
            Assert.Equal(1, DailyTask(save, DailyTaskType.DoubleIncome));
        }

        [Fact]
        public void BoostGreysPastSixHoursAndTheThirdAdPaysDiamondsOnce()
        {
            // The script claims one boost ad, then reopens the panel and dumps it; both runs below
            // use it.
            string[] commands = { "wait 1", "tap m_DoubleRewardBtn", "wait 1", "tap BoostPanel/m_AdBtn", "wait 2", "tap m_DoubleRewardBtn", "wait 1", "screen BoostPanel" };
            // Starts with 14000 s of boost and two ads already watched, so this claim is the
            // third.
            GameRun run = Street(30, 2, save => { save["m_DoubleTime"] = 14000; save["m_WatchAdTimes"] = 2; });
            string panel = run.Play(commands)[0];
            Assert.Contains("m_AdBtn [button, off]", panel);
            Assert.NotNull(GameRun.Text(panel, "m_UnClickImgObj/m_UnActiveLan"));
            JsonNode save = run.ReadSave();
            // 14000 plus the two hours, 7200, is 21200; the seconds the script spends count it
            // down into this range.
            Assert.InRange((int)save["m_DoubleTime"], 21150, 21200);
            // The third ad pays 30 diamonds and marks the day as paid.
            Assert.Equal("30", GameRun.Coin(save, 2));
            Assert.True((bool)save["m_IsEarnToday"]);

            // This run leaves m_DoubleTime unset and the button stays on; with the day already
            // marked paid, the fourth ad pays no diamonds but is still counted.
            run = Street(30, 2, save => { save["m_WatchAdTimes"] = 3; save["m_IsEarnToday"] = true; });
            panel = run.Play(commands)[0];
            Assert.Contains("m_AdBtn [button]", panel);
            save = run.ReadSave();
            Assert.Equal("0", GameRun.Coin(save, 2));
            Assert.Equal(4, (int)save["m_WatchAdTimes"]);
        }

        [Fact]
        public void NoAdReadyOffersNothingAndPaysNothing()
        {
            GameRun run = Street(30, 2);
            // With GAME_ADS_READY at 0 the run behaves as if no ad were ready at any point.
            run.Env["GAME_ADS_READY"] = "0";
            // The first dump is at 70 s, past the 47 s lion offer; the last is the whole screen
            // after the truck ad tap, with the truck panel still open beside the message.
            List<string> screens = run.Play("wait 70", "screen GamingPanel", "tap m_DoubleRewardBtn", "wait 1", "tap BoostPanel/m_AdBtn", "wait 0.5",
                "screen FloatMessagePanel", "tap BoostPanel/m_CLoseBtn", "wait 100", "tap GamingPanel/m_ShipBtn", "wait 1", "tap ShipPanel/m_AdBtn", "wait 0.5", "screen");
            Assert.DoesNotContain("m_LionBtn", screens[0]);
            Assert.Equal("No ad is ready. Please try again later.", GameRun.Text(screens[1], "m_MessageText"));
            Assert.Contains("ShipPanel/m_RewardText", screens[2]);
            Assert.Contains("FloatMessagePanel", screens[2]);
            JsonNode save = run.ReadSave();
            // Neither the boost time, the truck reward nor the truck count changed.
            Assert.Equal(0, (int)save["m_DoubleTime"]);
            Assert.Equal(0, Gold(save) - Guests(save) * ORDER);
            Assert.Equal(0, (int)save["m_LiftFinishShipCount"]);
        }
    }
}
