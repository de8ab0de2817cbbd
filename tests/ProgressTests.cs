/*
 * Plays the recipe, seller, achievement and daily-task panels through GameRun. Each test checks
 * the printed screen lines in order and then the save that was written. Texts collects every
 * quoted value on lines whose path ends in a given tail, top to bottom, so list assertions compare
 * whole rows in screen order. The Recipe, Seller and Claim paths are tapped as the screen's rows
 * stand, which in these runs reaches the top row. Reward, cost and progress figures follow from
 * the numbers each test writes into its save.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Recipes, sellers, achievements and daily tasks from the main screen's buttons.
    /// </summary>
    public class ProgressTests
    {
        /// <summary>
        /// These are row-button paths inside the cookbook, seller and achievement lists.
        /// </summary>
        const string Recipe = "CookbookItem(Clone)/m_Bg/m_OnLock";
        const string Seller = "StallHolderItem(Clone)/m_UpgradeBtn";
        const string Claim = "AchievementItem(Clone)/m_ClickBtn";

        static List<string> Texts(string screen, string pathTail)
        {
            // Screen lines have the form path: "text". The value after : " is taken and trailing
            // quotes are trimmed, so …/m_NameText: "Tea Stall income x2" gives Tea Stall income
            // x2. Lines without that form are skipped.
            return screen.Split('\n').Where(l => l.Contains(pathTail + ": \"")).Select(l => l.Substring(l.IndexOf(": \"") + 3).TrimEnd('"')).ToList();
        }

        [Fact]
        public void RecipesSpendGoldRaiseBoothOrStreetAndRefill()
        {
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                GameRun.SetCoin(save, 1, 800);
                // Street 0 already has recipes 2 to 8 bought. The purchases in this test add 1 and
                // then 9.
                save["m_CookBookData"]["AllTypeCookBookDataList"][0]["m_CookBookedList"] = new JsonArray(2, 3, 4, 5, 6, 7, 8);
            });
            // The screens are the cookbook before buying, the bottom bar after the first buy, the
            // cookbook after the second buy, and the gaming panel.
            List<string> screens = run.Play("wait 1", "tap m_CookbookBtn", "wait 1", "screen CookbookPanel", "tap " + Recipe, "wait 1",
                "screen GamingPanel/Bottom", "tap " + Recipe, "wait 1", "screen CookbookPanel", "screen GamingPanel");
            Assert.Equal(new[] { "Tea Stall income x2", "All stalls income x3", "Tea Stall income x2", "Dumpling Stand income x2", "Noodle Bar income x2" },
                Texts(screens[0], "m_NameText"));
            Assert.Equal(new[] { "100", "600", "750", "930", "1200" }, Texts(screens[0], "m_OnLock/m_Cost"));
            // m_UnCost appears only on rows costing more than the gold held. At 800 gold that is
            // 930 and 1200; after both buys, at 100 gold, it is all five rows.
            Assert.Equal(new[] { "930", "1200" }, Texts(screens[0], "m_UnlockBtn/m_UnCost"));
            // After the first buy, 700 gold still covers the 600 row, so the red point shows. At
            // 100 gold nothing is affordable and the red point is gone.
            Assert.Contains("m_CookBookRedPoint <redpoint>", screens[1]);
            // Bought rows leave the list and new ones fill in from below at 1500 and 1800.
            Assert.Equal(new[] { "750", "930", "1200", "1500", "1800" }, Texts(screens[2], "m_OnLock/m_Cost"));
            Assert.Equal(Texts(screens[2], "m_OnLock/m_Cost"), Texts(screens[2], "m_UnlockBtn/m_UnCost"));
            // 800 − 100 − 600 = 100 gold is left.
            Assert.Equal("100", GameRun.Text(screens[3], "m_GoldText"));
            Assert.DoesNotContain("m_CookBookRedPoint", screens[3]);
            JsonNode save = run.ReadSave();
            JsonNode street = save["m_CookBookData"]["AllTypeCookBookDataList"][0];
            // Bought ids are appended in purchase order. The street total becomes 3, booth 1's
            // CookBookAdd becomes 2, and booth 2's stays at 1.
            Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8, 1, 9 }, street["m_CookBookedList"].AsArray().Select(n => (int)n));
            Assert.Equal("3", (string)street["m_TotalCookBookAdd"]);
            Assert.Equal("2", (string)GameRun.Booth(save, 1)["CookBookAdd"]);
            Assert.Equal("1", (string)GameRun.Booth(save, 2)["CookBookAdd"]);
            Assert.Equal("100", GameRun.Coin(save, 1));
        }

        [Fact]
        public void TheLastRecipesAreBoughtOnceAndNoOtherStreetsRefill()
        {
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                // Coin counts are stored as strings. This gives 10^18 gold, so the price never
                // limits the purchase.
                save["m_CoinData"]["AllTypeCoinDataList"][0]["Count"] = "1000000000000000000";
                // Ids 1 to 160 are already bought.
                save["m_CookBookData"]["AllTypeCookBookDataList"][0]["m_CookBookedList"] = new JsonArray(Enumerable.Range(1, 160).Select(i => JsonValue.Create(i)).ToArray());
            });
            // A second tap during the row's slide finds the recipe bought.
            string panel = run.Play("wait 1", "tap m_CookbookBtn", "wait 1", "tap " + Recipe, "tap " + Recipe, "wait 1", "screen CookbookPanel")[0];
            // With no recipe of this street left to offer, the bought row stays as it was.
            Assert.Equal(new[] { "400aa", "500aa", "630aa", "780aa", "320aa" }, Texts(panel, "m_OnLock/m_Cost"));
            JsonNode save = run.ReadSave();
            // Only one recipe is bought: the list grows to ids 1 through 161. The coin drop of
            // 10^18 − 680000000000000000 = 320000000000000000 matches the row shown as 320aa.
            Assert.Equal(Enumerable.Range(1, 161), save["m_CookBookData"]["AllTypeCookBookDataList"][0]["m_CookBookedList"].AsArray().Select(n => (int)n));
            Assert.Equal("680000000000000000", GameRun.Coin(save, 1));
        }

        [Fact]
        public void SellerUpgradeSpendsDiamondsUpToLevelTen()
        {
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                GameRun.Booth(save, 1)["unlock"] = true;
                // Booth 1 starts at seller level 9 and booth 2 at level 1, with 95 in coin 2,
                // which the main screen shows as diamonds.
                GameRun.Booth(save, 1)["SellerLv"] = 9;
                GameRun.Booth(save, 2)["unlock"] = true;
                GameRun.SetCoin(save, 2, 95);
            });
            // The screens are the seller panel, the seller panel after upgrading, the gaming
            // panel, and the root after the panel closes.
            List<string> screens = run.Play("wait 1", "tap m_SellerBtn", "wait 1", "screen StallHolderPanel", "tap " + Seller, "wait 1",
                "screen StallHolderPanel", "screen GamingPanel", "tap StallHolderPanel/m_CloseBtn", "wait 1", "screen UIRoot");
            // All eight slots are listed. The two unlocked booths have names; slots 3 to 8 have
            // empty names and a hide image per slot.
            Assert.Equal(new[] { "Tea Stall income x3.5", "Dumpling Stand income x1", "", "", "", "", "", "" }, Texts(screens[0], "m_NameText"));
            Assert.Equal(new[] { "Lv.9", "Lv.1" }, Texts(screens[0], "m_LevelText").Take(2));
            // The upgrade costs 90 at Lv.9 and 10 at Lv.1.
            Assert.Equal(new[] { "90", "10" }, Texts(screens[0], "m_UpgradeBtn/m_Cost").Take(2));
            Assert.DoesNotContain("m_UnlockBtn", screens[0]);
            for (int i = 3; i <= 8; i++)
            {
                Assert.Contains("m_LockRoot/m_LockHideImg <BoothItemNameHide" + i + ">", screens[0]);
            }
            Assert.Equal(new[] { "Lv.10", "Lv.1" }, Texts(screens[1], "m_LevelText").Take(2));
            Assert.Equal("10/10", GameRun.Text(screens[1], "m_FillPercentText"));
            Assert.Equal("Tea Stall income x4", GameRun.Text(screens[1], "m_NameText"));
            // Level 10 shows Max. Booth 2's 10 moves to m_UnCost because 5 diamonds is less than
            // 10.
            Assert.Equal(new[] { "Max", "10" }, Texts(screens[1], "m_UnlockBtn/m_UnCost"));
            // 95 − 90 = 5 diamonds are left, and the seller red point goes away.
            Assert.Equal("5", GameRun.Text(screens[2], "m_DiamondText"));
            Assert.DoesNotContain("m_SellerRedPoint", screens[2]);
            Assert.DoesNotContain("StallHolderPanel", screens[3]);
            JsonNode save = run.ReadSave();
            Assert.Equal(10, (int)GameRun.Booth(save, 1)["SellerLv"]);
            Assert.Equal(1, (int)GameRun.Booth(save, 2)["SellerLv"]);
            Assert.Equal("5", GameRun.Coin(save, 2));
            // One upgrade adds 1 to achievement 3 and to daily task 1.
            Assert.Equal(1, (int)save["m_AchievementData"]["m_AcievementList"][3]);
            Assert.Equal(1, (int)save["m_DailyTaskData"]["m_DailyTaskList"][1]);
        }

        [Fact]
        public void AchievementClaimsPayEachTierOnceUpToTheLast()
        {
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                // Achievement 0 has progress 5 at level 1, and achievement 8 has progress 50 at
                // level 5.
                save["m_AchievementData"]["m_AcievementList"] = new JsonArray(5, 3, 0, 0, 0, 0, 0, 0, 50);
                save["m_AchievementData"]["m_AchievementLevel"] = new JsonArray(1, 1, 1, 1, 1, 1, 1, 1, 5);
            });
            // Four claim taps are made. The screens are taken before any tap, after each of the
            // first two, after the fourth, and on the gaming panel.
            List<string> screens = run.Play("wait 1", "tap m_AchievementBtn", "wait 1", "screen AchievementPanel", "tap " + Claim, "wait 0.5",
                "screen AchievementPanel", "tap " + Claim, "wait 0.5", "screen AchievementPanel", "tap " + Claim, "wait 0.5", "tap " + Claim,
                "wait 1", "screen AchievementPanel", "screen GamingPanel");
            // Claimable rows first, in the table's reverse order; the rest as listed.
            Assert.Equal(new[] { "Redecorate stalls 50 times", "Unlock 2 stalls", "Level up stalls 20 times" }, Texts(screens[0], "m_NameText").Take(3));
            // Each row reads progress/target, so 5/2 means 5 done toward a target of 2.
            Assert.Equal(new[] { "50/50", "5/2", "3/20" }, Texts(screens[0], "m_FillPercentText").Take(3));
            // m_Earn is shown only on the two claimable rows, with 100 and 10.
            Assert.Equal(new[] { "100", "10" }, Texts(screens[0], "m_GetObjList/m_Earn"));
            Assert.Equal(2, screens[0].Split('\n').Count(l => l.EndsWith("m_ClickBtn [button]")));
            // The last tier claimed: the row is finished and goes last.
            Assert.Equal("Unlock 2 stalls", Texts(screens[1], "m_NameText")[0]);
            Assert.Equal("Redecorate stalls 50 times", Texts(screens[1], "m_NameText").Last());
            Assert.EndsWith("m_Bg <chengjiu_bg_1>", screens[1].Split('\n').Last(l => l.Contains("m_Bg")));
            Assert.Equal("50/50", Texts(screens[1], "m_FillPercentText").Last());
            Assert.Equal(1, screens[1].Split('\n').Count(l => l.EndsWith("m_ClickBtn [button]")));
            // Five passes the second tier too; after it the third (8) is out of reach.
            Assert.Equal("5/4", GameRun.Text(screens[2], "m_FillPercentText"));
            Assert.Equal("20", GameRun.Text(screens[2], "m_Earn"));
            Assert.Equal("Unlock 8 stalls", GameRun.Text(screens[3], "m_NameText"));
            Assert.Equal("5/8", GameRun.Text(screens[3], "m_FillPercentText"));
            Assert.Equal("30", GameRun.Text(screens[3], "m_UnEarn"));
            Assert.DoesNotContain("m_ClickBtn [button]\n", screens[3]);
            // Three taps pay 100 + 10 + 20 = 130. The fourth finds no claimable row because 5/8 is
            // out of reach.
            Assert.Equal("130", GameRun.Text(screens[4], "m_DiamondText"));
            // 130 diamonds brings the seller red point back.
            Assert.Contains("m_SellerRedPoint <redpoint>", screens[4]);
            JsonNode save = run.ReadSave();
            Assert.Equal("130", GameRun.Coin(save, 2));
            // Achievement 0 rose two tiers, from level 1 to 3, and achievement 8 rose from 5 to 6.
            Assert.Equal(3, (int)save["m_AchievementData"]["m_AchievementLevel"][0]);
            Assert.Equal(6, (int)save["m_AchievementData"]["m_AchievementLevel"][8]);
        }

        [Fact]
        public void DailyTaskDoneShowsTheRedPointAndPays()
        {
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                GameRun.Booth(save, 1)["unlock"] = true;
                GameRun.SetCoin(save, 1, 1000);
                // Task 0 at 9 and achievement 1 at 19 each need one more level-up, which the long
                // click gives: 10 and 20.
                save["m_DailyTaskData"]["m_DailyTaskList"][0] = 9;
                save["m_AchievementData"]["m_AcievementList"][1] = 19;
            });
            // The screens are the bottom bar after the level-up, the root with the task panel
            // open, and the root after claiming.
            List<string> screens = run.Play("wait 1", "tap Booth1/booth_LevelUpBtn", "wait 1", "tap BoothLevelUpPanel/m_LongClickBtn", "wait 0.5",
                "tap BoothLevelUpPanel/m_CloseBtn", "wait 1", "screen GamingPanel/Bottom", "tap m_TeskBtn", "wait 1", "screen UIRoot",
                "tap DailyTaskItem(Clone)/m_ClickBtn", "wait 1", "screen UIRoot");
            // Both finished goals light their red points at once. Opening the task panel clears
            // the task red point.
            Assert.Contains("m_TeskRedPoint <redpoint>", screens[0]);
            Assert.Contains("m_AchieveRedPoint <redpoint>", screens[0]);
            Assert.DoesNotContain("m_TeskRedPoint", screens[1]);
            Assert.Equal("Level up stalls 10 times", GameRun.Text(screens[1], "DailyTaskItem(Clone)/m_NameText"));
            Assert.Equal("10/10", GameRun.Text(screens[1], "m_FillPercentText"));
            Assert.Equal("Claim", GameRun.Text(screens[1], "m_CangetLan"));
            Assert.Equal("5", GameRun.Text(screens[1], "m_Earn"));
            Assert.Equal(new[] { "Train sellers 1 times", "0/1" }, new[] { Texts(screens[1], "m_NameText")[1], Texts(screens[1], "m_FillPercentText")[1] });
            // Claiming raises task 0 to level 2 with a target of 30. Its progress of 10 is kept,
            // and the next reward of 10 is shown unclaimable; the claim itself paid 5 diamonds.
            Assert.Equal("Level up stalls 30 times", GameRun.Text(screens[2], "DailyTaskItem(Clone)/m_NameText"));
            Assert.Equal("10/30", GameRun.Text(screens[2], "m_FillPercentText"));
            Assert.Equal("10", GameRun.Text(screens[2], "m_UnEarn"));
            Assert.Equal("5", GameRun.Text(screens[2], "m_DiamondText"));
            JsonNode save = run.ReadSave();
            Assert.Equal(2, (int)save["m_DailyTaskData"]["m_DailyTaskLevel"][0]);
            Assert.Equal(20, (int)save["m_AchievementData"]["m_AcievementList"][1]);
        }

        [Fact]
        public void DailyTasksStartOverOnANewDayAndAchievementsStay()
        {
            int today = 0;
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                // Today is read from the prepared save and the stored day is set to yesterday.
                today = (int)save["DailyTask_Day"];
                save["DailyTask_Day"] = today - 1;
                // Task progress and levels are raised, and so is achievement 1, so the test can
                // show that only the tasks are reset.
                save["m_DailyTaskData"]["m_DailyTaskList"] = new JsonArray(30, 1, 0, 0, 0, 0);
                save["m_DailyTaskData"]["m_DailyTaskLevel"] = new JsonArray(3, 2, 1, 1, 1, 1);
                save["m_AchievementData"]["m_AcievementList"][1] = 30;
                save["m_AchievementData"]["m_AchievementLevel"][1] = 2;
            });
            // Opened again while open, the panel still lists each task once.
            string panel = run.Play("wait 1", "tap m_TeskBtn", "wait 1", "tap m_TeskBtn", "wait 1", "screen DailyTaskPanel")[0];
            Assert.Equal(6, Texts(panel, "m_NameText").Count);
            Assert.Equal("Level up stalls 10 times", GameRun.Text(panel, "m_NameText"));
            Assert.Equal(new[] { "0/10", "0/1" }, Texts(panel, "m_FillPercentText").Take(2));
            JsonNode save = run.ReadSave();
            // Loading writes today back and resets all six tasks to progress 0 at level 1, while
            // achievement 1 keeps 30 and level 2.
            Assert.Equal(today, (int)save["DailyTask_Day"]);
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, save["m_DailyTaskData"]["m_DailyTaskList"].AsArray().Select(n => (int)n));
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, save["m_DailyTaskData"]["m_DailyTaskLevel"].AsArray().Select(n => (int)n));
            Assert.Equal(30, (int)save["m_AchievementData"]["m_AcievementList"][1]);
            Assert.Equal(2, (int)save["m_AchievementData"]["m_AchievementLevel"][1]);
        }
    }
}
