/*
 * Checks the street map and travel between streets by starting the game from edited saves. Street
 * builds each save with guides done, today's day, no time away and booth 1 open, then applies the
 * test's edit. Unlocked reads back which streets the save records as unlocked. Tests about street
 * 4's hours attach a DateServer so the game sees a fixed time of day. The last test checks that a
 * settings toggle outlasts a restart through the prefs file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    public class StreetTests
    {
        /// <summary>
        /// The edit runs last, so it can undo any of these defaults, such as the cleared offline
        /// stamps.
        /// </summary>
        static GameRun Street(Action<JsonNode> edit)
        {
            return GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                DateServer.Settle(save);
                GameRun.Booth(save, 1)["unlock"] = true;
                edit(save);
            });
        }

        static bool[] Unlocked(GameRun run)
        {
            // One flag per street, in street order.
            return run.ReadSave()["m_StreetIsUnlockList"].AsArray().Select(b => (bool)b).ToArray();
        }

        [Fact]
        public void StreetTwoUnlocksIsEnteredAndNextStartOpensOnIt()
        {
            GameRun run = Street(save =>
            {
                // Opening booth 8 meets what street 2 asks for. Booth 9 is street 2's first booth,
                // and its level 5 appears in the street view.
                GameRun.Booth(save, 8)["unlock"] = true;
                GameRun.Booth(save, 9)["unlock"] = true;
                GameRun.Booth(save, 9)["lv"] = 5;
                // 1000 coins of kind 1 are there for the unlock, and the kind 3 balance of 777
                // shows up as gold once the player is on street 2.
                GameRun.SetCoin(save, 1, 1000);
                save["m_CoinData"]["AllTypeCoinDataList"].AsArray().Add(new JsonObject { ["id"] = 3, ["Count"] = "777" });
            });
            string street = run.Play("wait 1", "tap m_MapBtn", "wait 1", "tap Area2/m_LockImage/m_UnlockBtn", "wait 0.5", "tap Area2/m_ChooseButton",
                "wait 0.5", "tap Area2/m_EnterBtn", "wait 2", "screen")[0];
            Assert.Equal("Herb Camp", GameRun.Text(street, "m_StreetName"));
            Assert.Equal("777", GameRun.Text(street, "m_GoldText"));
            Assert.Equal("Lv.5", GameRun.Text(street, "East_Street(Clone)/Booths/Booth1/booth_LevelUpBtn/booth_LevelUI"));
            // Street 2's second booth is still locked, at an unlock cost of 500.
            Assert.Equal("500", GameRun.Text(street, "East_Street(Clone)/Booths/Booth2/booth_UnlockBtn/m_UnlockCostTest"));
            // No Seven_Street object is left once street 2 is entered.
            Assert.DoesNotContain("Seven_Street", street);
            Assert.DoesNotContain("ChooseMapPanel", street);
            // Settle cleared every offline stamp, so entering the new street opens no offline
            // panel.
            Assert.DoesNotContain("OfflinePanel", run.Log);
            // m_CurentStreet counts from 0, so "1" means street 2.
            Assert.Equal("1", (string)run.ReadSave()["m_CurentStreet"]);
            Assert.Equal(new[] { true, true, false, false }, Unlocked(run));

            // Street 2 is recorded unlocked; choosing the street the player is on only closes the map.
            List<string> again = run.Play("wait 1", "screen GamingPanel/Top", "tap m_MapBtn", "wait 1", "screen Area2", "tap Area2/m_ChooseButton", "wait 0.5",
                "tap Area2/m_EnterBtn", "wait 1", "screen");
            Assert.Equal("Herb Camp", GameRun.Text(again[0], "m_StreetName"));
            Assert.Equal("777", GameRun.Text(again[0], "m_GoldText"));
            Assert.Equal(GameRun.Text(again[0], "m_IncomeText"), GameRun.Text(street, "m_IncomeText"));
            // The area now shows its lit icon and no lock.
            Assert.Contains("Area2/m_ChooseButton [button] <dt-2-liang>", again[1]);
            Assert.DoesNotContain("m_LockImage", again[1]);
            Assert.Contains("East_Street(Clone)/Booths/Booth1", again[2]);
            Assert.DoesNotContain("ChooseMapPanel", again[2]);
        }

        [Fact]
        public void FirstEntryAfterAnHourAwayStartsGuideThirteenAndOpensOfflinePanel()
        {
            GameRun run = Street(save =>
            {
                // Street 2 is already unlocked with an hour away recorded, and guide 13 is reset
                // to unfinished so that entering can start it.
                save["m_StreetIsUnlockList"][1] = true;
                save["m_StreetOfflineTime"][1] = DateTime.Now.AddHours(-1).ToString();
                save["m_MyGuideData"]["AllMyGuideBaseDataList"].AsArray().First(g => (int)g["id"] == 13)["isFinish"] = false;
            });
            List<string> screens = run.Play("wait 1", "tap m_MapBtn", "wait 1", "tap Area2/m_ChooseButton", "wait 0.5", "tap Area2/m_EnterBtn", "wait 0.2",
                "screen UIRoot", "wait 2", "screen UIRoot");
            // Taken 0.2 after entering, this screen catches the offline panel before the guide
            // starts.
            Assert.Contains("/OfflinePanel/", screens[0]);
            // The guide closes the open panels when it starts.
            Assert.Equal("Welcome to a new street!\\nEach street has its own gold.", GameRun.Text(screens[1], "MyGuideTipsPanel/m_Bubble/m_TipsText"));
            Assert.DoesNotContain("/OfflinePanel/", screens[1]);
        }

        [Fact]
        public void EachStreetPaysItsOwnTimeAway()
        {
            GameRun run = Street(save =>
            {
                // Booths 2 to 10 are opened so both streets have open booths.
                for (int id = 2; id <= 10; id++)
                {
                    GameRun.Booth(save, id)["unlock"] = true;
                }
                string hourAgo = DateTime.Now.AddHours(-1).ToString();
                save["m_StreetIsUnlockList"][1] = true;
                // The game starts on street 2, an hour away. Street 1's stamp is two hours old,
                // and it is only paid on entering that street.
                save["m_CurentStreet"] = "1";
                save["m_LastOfflineTime"] = hourAgo;
                save["m_StreetOfflineTime"][1] = hourAgo;
                save["m_StreetOfflineTime"][0] = DateTime.Now.AddHours(-2).ToString();
            });
            List<string> screens = run.Play("wait 1", "screen OfflinePanel", "tap OfflinePanel/m_NormalClaimBtn", "wait 1",
                "tap m_MapBtn", "wait 1", "tap Area1/m_ChooseButton", "wait 0.5", "tap Area1/m_EnterBtn", "wait 2", "screen OfflinePanel",
                "tap OfflinePanel/m_NormalClaimBtn", "wait 1", "tap m_MapBtn", "wait 1", "tap Area2/m_ChooseButton", "wait 0.5",
                "tap Area2/m_EnterBtn", "wait 2", "screen UIRoot");
            // The screens are: street 2's panel at start, the panel on entering street 1, and the
            // whole UI after going back to street 2.
            Assert.Contains("away for 1h0m.", GameRun.Text(screens[0], "m_DetailsText"));
            Assert.Contains("away for 2h0m.", GameRun.Text(screens[1], "m_DetailsText"));
            Assert.Equal("Herb Camp", GameRun.Text(screens[2], "m_StreetName"));
            // Street 2 was already paid at start, so going back shows no second panel.
            Assert.DoesNotContain("OfflinePanel", screens[2]);
        }

        [Fact]
        public void AreasShowTheirStatesAndAnswerWhatIsMissing()
        {
            using var server = new DateServer("21:00:00");
            // 21:00 is inside street 4's hours, so only the missing booth 4 keeps it closed; with
            // booth 16 open, street 3 can be unlocked.
            GameRun run = server.Use(Street(save => GameRun.Booth(save, 16)["unlock"] = true));
            List<string> screens = run.Play("wait 1", "tap m_MapBtn", "wait 1", "screen ChooseMapPanel", "tap Area2/m_LockImage/m_UnlockBtn", "wait 0.5",
                "screen FloatMessagePanel", "tap Area4/m_LockImage/m_UnlockBtn", "wait 0.5", "screen FloatMessagePanel",
                "tap Area3/m_LockImage/m_UnlockBtn", "wait 0.5", "screen Area3");
            string map = screens[0];
            // Locked (enterable), UnLock (not yet unlockable), CanUnlock, and street 4 without booth 4.
            Assert.Contains("Area1/m_ChooseButton [button] <dt-1-liang>", map);
            Assert.DoesNotContain("Area1/m_LockImage", map);
            Assert.Contains("Area2/m_ChooseButton [button, off]", map);
            Assert.Contains("Area2/m_ChooseButton/m_IconImg <dt-2-hui>", map);
            Assert.Contains("Area2/m_LockImage <dt-lock-2>", map);
            Assert.Contains("Area3/m_ChooseButton [button, off]", map);
            Assert.Contains("Area3/m_ChooseButton/m_IconImg <dt-3-liang>", map);
            Assert.Contains("Area3/m_LockImage <dt-lock-1>", map);
            Assert.Equal("Closed", GameRun.Text(map, "Area4/KaiFang"));
            // Each refused unlock names the stall it lacks: stall 8 for street 2 and stall 4 for
            // street 4.
            Assert.Equal("Open stall 8 in Old Town Street first", GameRun.Text(screens[1], "m_MessageText"));
            Assert.Equal("Open stall 4 in Old Town Street first", GameRun.Text(screens[2], "m_MessageText"));
            Assert.Contains("Area3/m_ChooseButton [button]", screens[3]);
            Assert.DoesNotContain("m_LockImage", screens[3]);
            // Only street 3 is added by the taps.
            Assert.Equal(new[] { true, false, true, false }, Unlocked(run));
        }

        [Fact]
        public void StreetFourOpensFromEightToTenAtNight()
        {
            // The start reads noon, the first map 22:00:01, the second 20:00.
            using var server = new DateServer("12:00:00", "22:00:01", "20:00:00");
            // Booth 4 is open, so only the time of day decides: the unlock tap at 22:00:01 leaves
            // the area closed, and the reopened map at 20:00 shows it open and enterable.
            GameRun run = server.Use(Street(save => GameRun.Booth(save, 4)["unlock"] = true));
            List<string> screens = run.Play("wait 1", "tap m_MapBtn", "wait 1", "tap Area4/m_LockImage/m_UnlockBtn", "wait 0.3", "screen Area4",
                "tap m_CLoseBtn", "wait 1", "tap m_MapBtn", "wait 1", "screen Area4", "tap Area4/m_ChooseButton", "wait 0.5", "tap Area4/m_EnterBtn", "wait 2", "screen");
            Assert.Equal("Closed", GameRun.Text(screens[0], "Area4/KaiFang"));
            Assert.Contains("Area4/m_ChooseButton [button, off]", screens[0]);
            Assert.Contains("Area4/Tips <tips>", screens[0]);
            Assert.Equal("Open", GameRun.Text(screens[1], "Area4/KaiFang"));
            Assert.Contains("Area4/m_ChooseButton [button]", screens[1]);
            Assert.Equal("Night Clinic", GameRun.Text(screens[2], "m_StreetName"));
            Assert.Contains("Sky_Street(Clone)/Booths/Booth1/booth_UnlockBtn [button]", screens[2]);
            // The save ends with street 4 recorded as unlocked, next to street 1.
            Assert.Equal(new[] { true, false, false, true }, Unlocked(run));
        }

        [Fact]
        public void VibrationToggleKeepsItsStateAcrossARestart()
        {
            var run = new GameRun();
            // Preferences are kept as tab-separated lines in PlayerPrefs.txt under the run's data
            // folder.
            string prefs = Path.Combine(run.DataPath, "PlayerPrefs.txt");
            List<string> screens = run.Play("wait 1", "tap m_SettingBtn", "wait 1", "screen SettingPanel", "tap m_BuzzerToggle", "wait 0.5",
                "screen SettingPanel", "tap SettingPanel/m_CloseBtn", "wait 1", "screen UIRoot");
            Assert.Contains("SettingPanel/m_BuzzerToggle [toggle, on]", screens[0]);
            Assert.Contains("SettingPanel/m_CloseBtn [button]", screens[0]);
            Assert.Contains("SettingPanel/m_BuzzerToggle [toggle, off]", screens[1]);
            Assert.DoesNotContain("SettingPanel", screens[2]);
            // The toggle shown off is stored as BUZZER 1, and shown on it is stored as BUZZER 0.
            Assert.Contains("BUZZER\t1", File.ReadAllLines(prefs));

            // Loaded as off, one tap turns it on again.
            run.Play("wait 1", "tap m_SettingBtn", "wait 1", "tap m_BuzzerToggle", "wait 0.5");
            Assert.Contains("BUZZER\t0", File.ReadAllLines(prefs));
        }
    }
}
