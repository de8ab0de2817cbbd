/*
 * Checks offline earnings and how saves load, all through GameRun. Away builds a save with the
 * guides finished, booth 1 unlocked at level 4, and the last offline time set the given number of
 * seconds in the past. An optional edit is applied last. Each test then plays commands and reads
 * the printed screens, the save written back, or the log. The expected money is worked out from
 * PER_SECOND and the fifth that a normal claim pays.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test builds its save through Away, so booth 1 always earns PER_SECOND unless an edit
    /// changes it.
    /// </summary>
    public class OfflineTests
    {
        /// <summary>
        /// Booth 1 at level 4 earns 2 a second: 6 × 100 × 1 / 100 / 3 s.
        /// </summary>
        const int PER_SECOND = 2;

        /// <summary>
        /// The edit runs after Away's own changes, so it can override or remove them; one test
        /// drops m_LastOfflineTime. The time is written with DateTime.ToString in the current
        /// culture's format.
        /// </summary>
        static GameRun Away(double seconds, Action<JsonNode> edit = null)
        {
            return GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                GameRun.Booth(save, 1)["unlock"] = true;
                GameRun.Booth(save, 1)["lv"] = 4;
                save["m_LastOfflineTime"] = DateTime.Now.AddSeconds(-seconds).ToString();
                edit?.Invoke(save);
            });
        }

        /// <summary>
        /// The whole field text is parsed as a long, so any other text in the field throws.
        /// </summary>
        static long Money(string screen, string field)
        {
            return long.Parse(GameRun.Text(screen, field));
        }

        [Fact]
        public void AnHourAwayPaysAFifthOfTheIncomeOnClaim()
        {
            GameRun run = Away(3600);
            var screens = run.Play("wait 1", "screen OfflinePanel", "tap OfflinePanel/m_NormalClaimBtn", "wait 1", "screen GamingPanel/Top");
            long money = Money(screens[0], "m_MoneyText");
            // The range runs from 2 × 3600 / 5 = 1440 to 2 × 3610 / 5 = 1444. The extra 10 seconds
            // covers the time taken to start and wait.
            Assert.InRange(money, PER_SECOND * 3600 / 5, PER_SECOND * 3610 / 5);
            // The ad button's amount is always exactly twice the normal amount.
            Assert.Equal(money * 2, Money(screens[0], "m_ADMoneyText"));
            // After the claim, the save's coin 1 count equals the claimed amount exactly, and the
            // panel is gone from the later screen.
            Assert.Equal(money.ToString(), GameRun.Coin(run.ReadSave(), 1));
            Assert.DoesNotContain("OfflinePanel", screens[1]);
        }

        [Fact]
        public void TheAdPaysDouble()
        {
            GameRun run = Away(3600);
            var screens = run.Play("wait 1", "screen OfflinePanel", "tap OfflinePanel/m_AdClaimBtn", "wait 2");
            // The ad claim pays twice the normal amount shown on the panel.
            Assert.Equal((Money(screens[0], "m_MoneyText") * 2).ToString(), GameRun.Coin(run.ReadSave(), 1));
        }

        [Fact]
        public void AwayTimeCountsUpToTwoHoursFromFiveMinutes()
        {
            // Five hours away is capped at 7200 s, which pays 2 × 7200 / 5 = 2880, while the
            // details text still shows the full 5h0m.
            string capped = Away(5 * 3600).Play("wait 1", "screen OfflinePanel")[0];
            Assert.Equal(PER_SECOND * 7200 / 5, Money(capped, "m_MoneyText"));
            Assert.Contains("5h0m", GameRun.Text(capped, "m_DetailsText"));

            // The panel appears for 310 s away but not for 200 s, so the threshold lies between
            // those two values.
            Assert.Contains("OfflinePanel", Away(310).Play("wait 1", "screen")[0]);
            Assert.DoesNotContain("OfflinePanel", Away(200).Play("wait 1", "screen")[0]);
        }

        [Fact]
        public void PauseStampsAndResumeMeasuresTheTimeAway()
        {
            // libfaketime (Debian's faketime) moves this run's clock on by an offset read from a file.
            string library = Directory.GetDirectories("/usr/lib").Select(d => Path.Combine(d, "faketime", "libfaketimeMT.so.1")).First(File.Exists);
            // The clock file holds the offset that is added to this run's clock. It starts at +0.
            string clock = Path.Combine(Path.GetTempPath(), "clock-" + Guid.NewGuid().ToString("N"));
            File.WriteAllText(clock, "+0\n");
            // Away(0) means no time has passed, so no offline panel appears at start.
            GameRun run = Away(0);
            run.Env["LD_PRELOAD"] = library;
            run.Env["FAKETIME_TIMESTAMP_FILE"] = clock;
            // With NO_CACHE every clock read goes back to the file. DONT_FAKE_MONOTONIC leaves the
            // monotonic clock real, so only wall time jumps.
            run.Env["FAKETIME_NO_CACHE"] = "1";
            run.Env["FAKETIME_DONT_FAKE_MONOTONIC"] = "1";
            string panel;
            using (GameRun.Session game = run.Start())
            {
                game.Send("wait 1");
                Assert.DoesNotContain("OfflinePanel", game.Screen());
                // Reading a screen after "pause" makes sure the game has handled the pause before
                // the file moves the clock an hour ahead.
                game.Send("pause");
                game.Screen();
                File.WriteAllText(clock, "+3600\n");
                game.Send("resume");
                game.Send("wait 1");
                panel = game.Screen("screen OfflinePanel");
            }
            // The hour added by the clock file pays the same 1440 to 1444 as a save stamped an
            // hour back.
            Assert.InRange(Money(panel, "m_MoneyText"), PER_SECOND * 3600 / 5, PER_SECOND * 3610 / 5);
            // The run's log must hold exactly four "Notification at" lines across the whole
            // session.
            Assert.Equal(4, run.Log.Split('\n').Count(l => l.Contains("Notification at")));
        }

        [Fact]
        public void ASaveWithoutItsLastTimeCountsNoTimeAway()
        {
            // Without m_LastOfflineTime no time away is counted, so no panel appears. m_DoubleTime
            // still counts down during the second that is waited, giving 3590 to 3600.
            GameRun run = Away(0, save =>
            {
                save.AsObject().Remove("m_LastOfflineTime");
                save["m_DoubleTime"] = 3600;
            });
            Assert.DoesNotContain("OfflinePanel", run.Play("wait 1", "screen")[0]);
            Assert.InRange((int)run.ReadSave()["m_DoubleTime"], 3590, 3600);
        }

        [Fact]
        public void WhatThePlayerDidIsThereAtTheNextStart()
        {
            // 1000 coin 1 is enough to pay for unlocking booth 2.
            GameRun run = Away(0, save => GameRun.SetCoin(save, 1, 1000));
            run.Play("wait 1", "tap Booth2/booth_UnlockBtn", "wait 1", "tap BoothUnlockPanel/m_UnlockBtn", "wait 1",
                "tap BoothLockedPanel/m_CloseBtn", "wait 4");
            // The second Play starts again from the save the first run wrote, so booth 2 at Lv.1,
            // booth 1 at Lv.4 and the gold left over must all come back.
            string screen = run.Play("wait 1", "screen")[0];
            Assert.Equal("Lv.1", GameRun.Text(screen, "Booth2/booth_LevelUpBtn/booth_LevelUI"));
            Assert.Equal("Lv.4", GameRun.Text(screen, "Booth1/booth_LevelUpBtn/booth_LevelUI"));
            Assert.StartsWith("5", GameRun.Text(screen, "m_GoldText"));
        }

        [Fact]
        public void AnOlderSaveIsCompletedAtLoad()
        {
            // Turns a current save into an older shape. It removes newer sections, puts back flat
            // recipe keys, shortens several lists and stores a large m_DoubleTime. Loading is
            // expected to rebuild every one of these.
            GameRun run = Away(3600, save =>
            {
                save.AsObject().Remove("m_CookBookData");
                save.AsObject().Remove("m_LionData");
                save.AsObject().Remove("m_AchievementData");
                // The flat recipe list and total reappear after load inside the street entry whose
                // id is 0.
                save["m_CookBookedList"] = new JsonArray(1, 2, 3);
                save["m_TotalCookBookAdd"] = "4";
                JsonArray booths = save["m_Seven_BoothData"]["Seven_DataList"].AsArray();
                // Only the first 8 booth entries are kept; after load the list has 32 entries
                // again.
                while (booths.Count > 8)
                {
                    booths.RemoveAt(8);
                }
                save["m_MailList"].AsArray().RemoveAt(2);
                save["m_StreetIsUnlockList"].AsArray().RemoveAt(3);
                // A stored 7200 comes back at most 3600 after load, and a few seconds are used up
                // while running.
                save["m_DoubleTime"] = 7200;
                foreach (string list in new[] { "m_DailyTaskList", "m_DailyTaskLevel" })
                {
                    JsonArray tasks = save["m_DailyTaskData"][list].AsArray();
                    while (tasks.Count > 3)
                    {
                        tasks.RemoveAt(3);
                    }
                }
            });
            // The normal claim is tapped first because the save is an hour old and the offline
            // panel covers the screen.
            string tasks = run.Play("wait 1", "tap OfflinePanel/m_NormalClaimBtn", "wait 1", "tap m_TeskBtn", "wait 1", "screen DailyTaskPanel")[0];
            // The daily-task lists were cut to 3 entries, yet the panel lists 6 tasks.
            Assert.Equal(6, tasks.Split('\n').Count(l => l.Contains("DailyTaskItem(Clone)/m_NameText")));
            JsonNode loaded = run.ReadSave();
            JsonNode street1 = loaded["m_CookBookData"]["AllTypeCookBookDataList"].AsArray().First(c => (int)c["id"] == 0);
            Assert.Equal(new[] { 1, 2, 3 }, street1["m_CookBookedList"].AsArray().Select(n => (int)n));
            Assert.Equal("4", (string)street1["m_TotalCookBookAdd"]);
            Assert.Equal(4, loaded["m_LionData"]["AllTypeLionDataList"].AsArray().Count);
            Assert.Equal(32, loaded["m_Seven_BoothData"]["Seven_DataList"].AsArray().Count);
            Assert.Equal(7, loaded["m_MailList"].AsArray().Count);
            Assert.Equal(4, loaded["m_StreetIsUnlockList"].AsArray().Count);
            Assert.InRange((int)loaded["m_DoubleTime"], 3580, 3600);
            Assert.Equal(9, loaded["m_AchievementData"]["m_AchievementLevel"].AsArray().Count);
        }

        [Fact]
        public void AnOlderSaveWithoutDailyTasksGetsThemOnANewDay()
        {
            GameRun run = Away(0, save =>
            {
                save.AsObject().Remove("m_DailyTaskData");
                // Setting DailyTask_Day to 1 makes the load see a day other than the stored one,
                // so it creates six new task levels.
                save["DailyTask_Day"] = 1;
            });
            run.Play("wait 1");
            Assert.Equal(6, run.ReadSave()["m_DailyTaskData"]["m_DailyTaskLevel"].AsArray().Count);
        }
    }
}
