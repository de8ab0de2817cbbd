/*
 * Booth tests start from a save past the tutorial with booth 1 open and a set amount of gold, play
 * a script through GameRun, and check the screen dumps against the save. They cover unlocking a
 * booth, single and held level-up presses and their costs, a press without enough gold, the top
 * level of 500, sales to customers, and the income and cost figures the level-up panel derives
 * from a booth's fields.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    public class BoothTests
    {
        /// <summary>
        /// Past the tutorial, with booth 1 open and the given gold.
        /// </summary>
        static GameRun Street(long gold)
        {
            return GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                GameRun.Booth(save, 1)["unlock"] = true;
                GameRun.SetCoin(save, 1, gold);
            });
        }

        [Fact]
        public void UnlockSpendsTheCostAndShortGoldUnlocksNothing()
        {
            GameRun run = Street(1000);
            // Dumps: the unlock panel, the panel shown after unlocking, booth 2 after closing it,
            // and booth 3's unlock panel with 500 gold left.
            List<string> screens = run.Play("wait 1", "tap Booth2/booth_UnlockBtn", "wait 1", "screen BoothUnlockPanel",
                "tap BoothUnlockPanel/m_UnlockBtn", "wait 1", "screen BoothLockedPanel", "tap BoothLockedPanel/m_CloseBtn", "wait 4",
                "screen Booth2", "tap Booth3/booth_UnlockBtn", "wait 1", "tap BoothUnlockPanel/m_UnlockBtn", "wait 1", "screen BoothUnlockPanel");
            Assert.Equal("500", GameRun.Text(screens[0], "m_UnlockBtn/m_Cost"));
            Assert.Equal("Dumpling Stand", GameRun.Text(screens[1], "BoothLockedPanel/m_NameImg"));
            Assert.Equal("Lv.1", GameRun.Text(screens[2], "Booth2/booth_LevelUpBtn/booth_LevelUI"));
            // Booth 3 costs more than the 500 left, so its unlock button is off and it stays
            // locked.
            Assert.Contains("BoothUnlockPanel/m_UnlockBtn [button, off]", screens[3]);
            JsonNode save = run.ReadSave();
            Assert.True((bool)GameRun.Booth(save, 2)["unlock"]);
            Assert.False((bool)GameRun.Booth(save, 3)["unlock"]);
            Assert.Equal("500", GameRun.Coin(save, 1));
            // Achievement index 0 counts the one booth unlocked.
            Assert.Equal(1, (int)save["m_AchievementData"]["m_AcievementList"][0]);
        }

        [Fact]
        public void LevelUpPressesSpendTheLevelCost()
        {
            GameRun run = Street(1000);
            // The tap and the 1 s hold both press m_LongClickBtn; the last dump is booth 1's level
            // button after the hold.
            List<string> screens = run.Play("wait 1", "tap Booth1/booth_LevelUpBtn", "wait 1", "screen BoothLevelUpPanel",
                "tap BoothLevelUpPanel/m_LongClickBtn", "wait 0.5", "screen", "hold BoothLevelUpPanel/m_LongClickBtn 1", "screen Booth1/booth_LevelUpBtn");
            Assert.Equal("10", GameRun.Text(screens[0], "m_LongClickBtn/m_CostText"));
            Assert.Equal("Lv.2", GameRun.Text(screens[1], "Booth1/booth_LevelUpBtn/booth_LevelUI"));
            Assert.Equal("Lv.2", GameRun.Text(screens[1], "BoothLevelUpPanel/m_LowText/m_NowLevel"));
            // Substring(3) drops the Lv. prefix.
            int level = int.Parse(GameRun.Text(screens[2], "booth_LevelUI").Substring(3));
            Assert.True(level > 3, "a hold raises several levels");
            JsonNode save = run.ReadSave();
            Assert.Equal(level, (int)GameRun.Booth(save, 1)["lv"]);
            long spent = 0;
            for (int lv = 1; lv < level; lv++)
            {
                // Going from lv to lv + 1 costs 10 + (lv - 1) × 3, the 10 shown at level 1;
                // reaching level 4 spends 10 + 13 + 16 = 39, leaving 961.
                spent += 10 + (lv - 1) * 3;
            }
            Assert.Equal((1000 - spent).ToString(), GameRun.Coin(save, 1));
            // Achievement index 1 and daily task index 0 both count one per level gained.
            Assert.Equal(level - 1, (int)save["m_AchievementData"]["m_AcievementList"][1]);
            Assert.Equal(level - 1, (int)save["m_DailyTaskData"]["m_DailyTaskList"][0]);
        }

        [Fact]
        public void PressWithoutTheGoldDoesNothing()
        {
            // 5 gold is below the 10 that a level-1 press costs.
            GameRun run = Street(5);
            List<string> screens = run.Play("wait 1", "tap Booth1/booth_LevelUpBtn", "wait 1", "tap BoothLevelUpPanel/m_LongClickBtn", "wait 0.5", "screen");
            Assert.Equal("Lv.1", GameRun.Text(screens[0], "Booth1/booth_LevelUpBtn/booth_LevelUI"));
            Assert.Contains("BoothLevelUpPanel/m_UnClickImg", screens[0]);
            Assert.Equal("5", GameRun.Coin(run.ReadSave(), 1));
        }

        [Fact]
        public void LevelFiveHundredShowsTheTopView()
        {
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                GameRun.Booth(save, 1)["unlock"] = true;
                // One press from 499 reaches 500; the billion gold makes sure it can be paid.
                GameRun.Booth(save, 1)["lv"] = 499;
                GameRun.SetCoin(save, 1, 1000000000);
            });
            string panel = run.Play("wait 1", "tap Booth1/booth_LevelUpBtn", "wait 1", "tap BoothLevelUpPanel/m_LongClickBtn", "wait 0.5", "screen BoothLevelUpPanel")[0];
            Assert.NotNull(GameRun.Text(panel, "m_TopText/m_TopLevelLan"));
            // At 500 the now-level text is gone and the top-level label shows instead.
            Assert.Null(GameRun.Text(panel, "m_LowText/m_NowLevel"));
            Assert.Equal(500, (int)GameRun.Booth(run.ReadSave(), 1)["lv"]);
        }

        [Fact]
        public void CustomersBuyFoodAndPay()
        {
            GameRun run = Street(0);
            // Booth 1 at level 1 sells for 120 s, starting from 0 gold.
            List<string> screens = run.Play("wait 120", "screen GamingPanel/Top");
            long gold = long.Parse(GameRun.Coin(run.ReadSave(), 1));
            Assert.True(gold > 0);
            Assert.Equal(gold.ToString(), GameRun.Text(screens[0], "m_GoldText"));
            Assert.Equal("1/s", GameRun.Text(screens[0], "m_IncomeText"));
            long guests = long.Parse((string)run.ReadSave()["m_ReceviedGuestsList"][0]);
            Assert.True(guests > 0);
            // At level 1 each guest pays 3, so gold is exactly three times the guests served; the
            // top bar's gold matches the save.
            Assert.Equal(gold, guests * 3);
        }

        [Fact]
        public void IncomePerOrderMultipliesLevelSellerStarsAndRecipes()
        {
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                JsonNode booth = GameRun.Booth(save, 1);
                booth["unlock"] = true;
                booth["lv"] = 30;
                booth["BigLv"] = 3;
                booth["SellerLv"] = 2;
                // Recipe bonuses are stored as strings, both on the booth and for the street.
                booth["CookBookAdd"] = "2";
                save["m_CookBookData"]["AllTypeCookBookDataList"][0]["m_TotalCookBookAdd"] = "3";
            });
            // The income line works out to 79920 / 100, which integer division cuts to 799.
            string panel = run.Play("wait 1", "tap Booth1/booth_LevelUpBtn", "wait 1", "screen BoothLevelUpPanel")[0];
            // Level value 29 + (30 - 26) * 2, profit 120, stars' revenue 3, recipes 2 and 3, / 100.
            Assert.Equal((37 * 120 * 3 * 2 * 3 / 100).ToString(), GameRun.Text(panel, "m_IncomeText"));
            // Level 30's cost, written as 88 plus 6 for each of the 4 levels past 26, is 112, not
            // the 97 that 10 + (lv - 1) × 3 would give at level 30.
            Assert.Equal((88 + 4 * 6).ToString(), GameRun.Text(panel, "m_CostText"));
        }
    }
}
