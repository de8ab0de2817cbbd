/*
 * Checks sign-in rewards and the letter collection by running the game against a small local time
 * server. DateServer hands out fixed times of day in HTTP Date headers, and Use points a GameRun
 * at it. Settle rewrites a save so the game starts on today's day with no time away. The tests
 * then play scripted taps and read back the screens and the save. WindowsIncludeBothEnds and
 * MailRefreshTests call the controllers in this process instead of starting a game.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Qarth;
using SydaTia.Game;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A local web server answering each request with the next of the given times of day (the
    /// last one stays) in its Date header; the times are local to Zone, where Use starts the game.
    /// </summary>
    sealed class DateServer : IDisposable
    {
        /// <summary>
        /// In the tz database the Etc zones invert the sign, so Etc/GMT-3 is three hours ahead of
        /// UTC; ZONE_HOURS must change along with it.
        /// </summary>
        public const string Zone = "Etc/GMT-3";
        const int ZONE_HOURS = 3;

        /// <summary>
        /// Port 0 lets the system pick a free port, and Url reads back the port that was actually
        /// bound.
        /// </summary>
        readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
        readonly string[] m_Times;
        int m_Count;

        public DateServer(params string[] times)
        {
            m_Times = times;
            m_Listener.Start();
            // Serving starts here and runs in the background until Dispose stops the listener.
            Task.Run(Serve);
        }

        public string Url { get { return "http://127.0.0.1:" + ((IPEndPoint)m_Listener.LocalEndpoint).Port + "/"; } }

        public GameRun Use(GameRun run)
        {
            // Both values go into the run's environment, so they must be set before the run
            // starts; the same run is returned so calls can be chained.
            run.Env["TZ"] = Zone;
            run.Env["GAME_WEBTIME_URL"] = Url;
            return run;
        }

        /// <summary>
        /// Today in Zone, and no time away from the game or its streets.
        /// </summary>
        public static void Settle(JsonNode save)
        {
            // Counts whole days from DateTime's zero point to today's date in the zone; a test
            // that subtracts one makes the save look a day old.
            save["DailyTask_Day"] = (int)(DateTime.UtcNow.AddHours(ZONE_HOURS).Date.Ticks / TimeSpan.TicksPerDay);
            save["m_LastOfflineTime"] = "0";
            JsonArray stamps = save["m_StreetOfflineTime"].AsArray();
            for (int i = 0; i < stamps.Count; i++)
            {
                stamps[i] = "0";
            }
        }

        async Task Serve()
        {
            try
            {
                while (true)
                {
                    using TcpClient client = await m_Listener.AcceptTcpClientAsync();
                    var stream = client.GetStream();
                    var reader = new System.IO.StreamReader(stream);
                    // Reads past the request line and headers up to the blank line; a closed
                    // stream returns null, which also ends the loop.
                    while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
                    {
                    }
                    // Once the list runs out, the last time repeats: with three times, the fourth
                    // request still gets index 2.
                    string time = m_Times[Math.Min(m_Count++, m_Times.Length - 1)];
                    // Moves the zone time back three hours to UTC and formats it as RFC 1123, so
                    // 11:00:00 in the zone goes out as 08:00:00 GMT.
                    string date = DateTime.Parse("2024-01-15 " + time, CultureInfo.InvariantCulture).AddHours(-ZONE_HOURS).ToString("r");
                    // Sends an empty body and closes the connection, and the using disposes the
                    // client, so each request gets exactly one answer.
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nDate: " + date + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                }
            }
            catch (Exception)
            {
                // Stopped.
            }
        }

        public void Dispose()
        {
            // The pending accept then throws, which ends Serve; later asks from the game get no
            // answer.
            m_Listener.Stop();
        }
    }

    public class SignInMailTests
    {
        /// <summary>
        /// The edit runs after Settle, so a test can override what Settle wrote, such as the day
        /// number.
        /// </summary>
        static GameRun Run(DateServer server, Action<JsonNode> edit = null)
        {
            return server.Use(GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                DateServer.Settle(save);
                edit?.Invoke(save);
            }));
        }

        [Fact]
        public void SigningInTheOpenWindowPaysFiftyDiamondsOnce()
        {
            using var server = new DateServer("11:00:00");
            GameRun run = Run(server);
            // Play returns only the output of its screen commands, in order: the sign button, the
            // panel before signing, and the panel after two taps.
            List<string> screens = run.Play("wait 1", "screen GamingPanel/m_SignBtn", "tap GamingPanel/m_SignBtn", "wait 1", "screen SigninPanel",
                "tap m_SignBtn10", "wait 1", "tap m_SignBtn10", "wait 1", "screen SigninPanel");
            // 11:00 lies in the 10 to 12 window, so the main screen marks the button and only slot
            // 10 can be tapped.
            Assert.Contains("m_SignBtn/redpoint <redpoint>", screens[0]);
            Assert.Contains("m_SignBtn10 [button] <qd-2>", screens[1]);
            Assert.Contains("m_SignBtn18 [button, off] <qd-3>", screens[1]);
            // The second tap lands on a button that is already off, so the reward and the sign day
            // are counted once.
            Assert.Contains("m_SignBtn10 [button, off] <qd-3>", screens[2]);
            Assert.Equal("Signed in", GameRun.Text(screens[2], "m_SignText10"));
            JsonNode save = run.ReadSave();
            Assert.Equal("50", GameRun.Coin(save, 2));
            Assert.True((bool)save["m_IsEarn10"]);
            Assert.Equal(1, (int)save["m_SignDays"]);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OnlyTheFirstSignOfADayCountsASignDay(bool newDay)
        {
            using var server = new DateServer("19:00:00");
            GameRun run = Run(server, save =>
            {
                // Slot 10 is already signed; with newDay the day number is one behind, and the
                // panel offers slot 10 again.
                save["m_IsEarn10"] = true;
                save["m_IsSignToday"] = true;
                save["m_SignDays"] = 1;
                save["DailyTask_Day"] = (int)save["DailyTask_Day"] - (newDay ? 1 : 0);
            });
            string panel = run.Play("wait 1", "tap GamingPanel/m_SignBtn", "wait 1", "tap m_SignBtn18", "wait 1", "screen SigninPanel")[0];
            Assert.Equal(newDay ? "Sign in" : "Signed in", GameRun.Text(panel, "m_SignText10"));
            Assert.Equal("Signed in", GameRun.Text(panel, "m_SignText18"));
            JsonNode save = run.ReadSave();
            Assert.Equal("50", GameRun.Coin(save, 2));
            // The coin total is the single 50 from the 18 sign, and a sign day is added only when
            // the earlier sign lies on another day.
            Assert.Equal(newDay ? 2 : 1, (int)save["m_SignDays"]);
        }

        [Fact]
        public void OutsideTheWindowsNothingCanBeSigned()
        {
            // The start reads 11:59:59, the panel 12:00:01, the next start 13:00.
            using var server = new DateServer("11:59:59", "12:00:01", "13:00:00");
            GameRun run = Run(server);
            // The second answer, 12:00:01, is one second past the window, so both slots are off
            // and tapping slot 10 pays nothing.
            List<string> screens = run.Play("wait 1", "tap GamingPanel/m_SignBtn", "wait 1", "screen SigninPanel", "tap m_SignBtn10", "wait 1");
            Assert.Contains("m_SignBtn10 [button, off] <qd-3>", screens[0]);
            Assert.Contains("m_SignBtn18 [button, off] <qd-3>", screens[0]);
            Assert.Equal("0", GameRun.Coin(run.ReadSave(), 2));
            // A second Play starts the game again and takes the third answer, 13:00, which is
            // outside every window, so there is no sign button.
            Assert.DoesNotContain("m_SignBtn", run.Play("wait 1", "screen GamingPanel")[0]);
        }

        [Fact]
        public void WithoutAnAnswerSignInAndStreetFourStayClosed()
        {
            // No DateServer is attached, so the game gets no time answer at all, even though booth
            // 4 is open.
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                GameRun.Booth(save, 4)["unlock"] = true;
            });
            List<string> screens = run.Play("wait 1", "screen GamingPanel", "tap m_MapBtn", "wait 1", "screen Area4");
            Assert.DoesNotContain("m_SignBtn", screens[0]);
            Assert.Equal("Closed", GameRun.Text(screens[1], "Area4/KaiFang"));
        }

        [Fact]
        public void AFailedAskClosesTheWindowsTheLastAnswerOpened()
        {
            // Not in a using, because the server is disposed partway through the session.
            var server = new DateServer("11:00:00");
            GameRun run = Run(server);
            string panel;
            using (GameRun.Session game = run.Start())
            {
                game.Send("wait 1");
                Assert.Contains("m_SignBtn/redpoint", game.Screen("screen GamingPanel"));
                // The listener stops after the 11:00 answer opened slot 10; the next ask fails,
                // and the panel turns the slot off.
                server.Dispose();
                game.Send("tap GamingPanel/m_SignBtn");
                game.Send("wait 1");
                panel = game.Screen("screen SigninPanel");
            }
            Assert.Contains("m_SignBtn10 [button, off]", panel);
        }

        /// <summary>
        /// Both ends of each window count, checked against the last fetched time.
        /// </summary>
        [Theory]
        [InlineData("09:59:59", "")]
        [InlineData("10:00:00", "10")]
        [InlineData("12:00:00", "10")]
        [InlineData("12:00:01", "")]
        [InlineData("17:59:59", "")]
        [InlineData("18:00:00", "18")]
        [InlineData("20:00:00", "18 20")]
        [InlineData("22:00:00", "20")]
        [InlineData("22:00:01", "")]
        public void WindowsIncludeBothEnds(string time, string open)
        {
            WebTimeCtrl ctrl = WebTimeCtrl.S;
            // Sets the last fetched time on the shared controller directly, with no server.
            ctrl.m_dateTime = DateTime.Parse("2024-01-15 " + time, CultureInfo.InvariantCulture);
            var windows = new List<string>();
            if (ctrl.CheckIs10_12()) windows.Add("10");
            if (ctrl.CheckIs18_20()) windows.Add("18");
            // 20:00:00 is the end of the 18 window and the start of the 20 window, so both report
            // open and the result is "18 20".
            if (ctrl.CheckIs20_22()) windows.Add("20");
            Assert.Equal(open, string.Join(" ", windows));
        }

        [Fact]
        public void NewLetterOpensTheNoticeTheListAndTheLetter()
        {
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                GameRun.Booth(save, 1)["unlock"] = true;
                // Level 10 on booth 1 meets letter 0's need, so the game announces a new letter on
                // start.
                GameRun.Booth(save, 1)["lv"] = 10;
            });
            // The screens are, in order: the mail button, the notice after two seconds, the list,
            // the opened letter, and the item after reading.
            List<string> screens = run.Play("wait 1", "screen GamingPanel/m_MailBtn", "wait 2", "screen BoothLockedPanel", "tap BoothLockedPanel/m_CloseBtn", "wait 1",
                "screen EmailCollectPanel", "tap MailItem(Clone)/m_ClickBtn", "wait 1", "screen EmailShowPanel", "screen MailItem(Clone)");
            Assert.Contains("m_MailBtn/redpoint <redpoint>", screens[0]);
            Assert.Equal("New Letter", GameRun.Text(screens[1], "m_Title"));
            Assert.Equal("Thanks", GameRun.Text(screens[1], "m_NameImg"));
            // Splitting on the item button's marker and skipping the text before the first one
            // gives one piece per letter, seven in all.
            string[] items = screens[2].Split("MailItem(Clone)/m_ClickBtn [button]").Skip(1).ToArray();
            Assert.Equal(7, items.Length);
            Assert.Equal("A Letter from Grandpa", GameRun.Text(items[0], "m_MailName"));
            Assert.Contains("m_EmailImg <mail_envelope_1>", items[0]);
            Assert.Contains("m_RedPoint <redpoint>", items[0]);
            // A letter whose need is not met shows only question marks.
            Assert.Equal("? ? ?", GameRun.Text(items[1], "m_MailName"));
            Assert.Equal("A Letter from Grandpa", GameRun.Text(screens[3], "m_TitleText"));
            Assert.Contains("m_IconImg <mail_icon_big_1>", screens[3]);
            // 300 wide at font size 20 holds 30 characters, and each text takes one more.
            Assert.Equal("Your tea smells just like the o", GameRun.Text(screens[3], "m_Text1"));
            // The letter runs on across m_Text2 and m_Text3, so the two are joined before
            // comparing.
            Assert.Equal("ld days. Keep it up!\\nFrom:Grandpa Li", GameRun.Text(screens[3], "m_Text2") + GameRun.Text(screens[3], "m_Text3"));
            Assert.DoesNotContain("m_RedPoint", screens[4]);
            // In these tests m_MailList holds 0 for locked, 1 for unlocked and unread, and 2 for
            // read.
            Assert.Equal(2, (int)run.ReadSave()["m_MailList"][0]);
        }

        /// <summary>
        /// Letters 0 to 6 want booth 1 at level 10, booth 2 at 25, 100 guests on street 1, 2 sign
        /// days, booth 8 at 50, 200 guests on street 2 and 7 sign days; letter 1 was read before.
        /// </summary>
        [Fact]
        public void LettersUnlockByBoothLevelGuestsAndSignDays()
        {
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                // Booth 1, one level short, keeps letter 0 locked. Letters 2 to 4 are met exactly.
                // 199 guests and 2 sign days leave letters 5 and 6 locked.
                GameRun.Booth(save, 1)["lv"] = 9;
                GameRun.Booth(save, 2)["lv"] = 25;
                GameRun.Booth(save, 8)["lv"] = 50;
                save["m_ReceviedGuestsList"] = new JsonArray("100", "199", "0");
                save["m_SignDays"] = 2;
                save["m_MailList"][1] = 2;
            });
            // The first item is the still-locked letter 0, and tapping it raises the float message
            // checked last.
            List<string> screens = run.Play("wait 1", "tap GamingPanel/m_MailBtn", "wait 1", "tap MailItem(Clone)/m_ClickBtn", "wait 0.5",
                "screen EmailCollectPanel", "screen FloatMessagePanel");
            // Letter 1 keeps its 2 even though its need is met as well.
            Assert.Equal(new[] { 0, 2, 1, 1, 1, 0, 0 }, run.ReadSave()["m_MailList"].AsArray().Select(m => (int)m));
            Assert.Equal(new[] { "? ? ?", "Dumpling Fan", "Busy Street", "Welcome Back", "Roast Duck Praise", "? ? ?", "? ? ?" },
                screens[0].Split('\n').Where(l => l.Contains("m_MailName")).Select(l => GameRun.Text(l, "m_MailName")));
            Assert.Equal("暂时还未收到信件", GameRun.Text(screens[1], "m_MessageText"));
        }

        [Fact]
        public void ReadLettersShowTheButtonWithoutRedPointOrNotice()
        {
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                GameRun.Booth(save, 1)["lv"] = 10;
                // Letter 0 is met but already read, so after three seconds there is neither a red
                // point nor a notice panel.
                save["m_MailList"][0] = 2;
            });
            string screen = run.Play("wait 3", "screen UIRoot")[0];
            Assert.Contains("GamingPanel/m_MailBtn [button]", screen);
            Assert.DoesNotContain("redpoint", screen);
            Assert.DoesNotContain("BoothLockedPanel", screen);
        }
    }

    [Collection("Engine")]
    public class MailRefreshTests
    {
        [Fact]
        public void ANewLetterIsAnnouncedOnce()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory("mailtest").FullName);
            foreach (TDTableMetaData meta in new[] { TDLanguageTable.metaData, TDBoothTable.metaData, TDMyAchievementTable.metaData, TDDailyTaskTable.metaData,
                TDMyGuideTable.metaData, TDStreetTable.metaData, TDEmailCollectTable.metaData })
            {
                meta.onParse(File.ReadAllBytes(TableMgr.TablePath(meta.tableName)));
            }
            new PlayerInfoMgr();
            // Level 10 on booth 1 meets letter 0, the letter the refresh calls can announce.
            DataClassHandler<GameData>.data.m_Seven_BoothData.GetSeven_Cell_Data(1).SetLv(10);
            GameMgr.S.AddCom<UIDataModule>();
            int refreshes = 0;
            Qarth.OnEvent count = (key, args) => refreshes++;
            // The handler is removed before the scene runs, so refreshes counts only events raised
            // inside the two InitMailRefresh calls; the second call must not announce the letter
            // again.
            TSingleton<Qarth.EventSystem>.S.Register(EventID.OnMailRefresh, count);
            MailInfoCtrl.S.InitMailRefresh();
            MailInfoCtrl.S.InitMailRefresh();
            TSingleton<Qarth.EventSystem>.S.UnRegister(EventID.OnMailRefresh, count);
            // After 2.1 the notice panel is open and can be closed; the further 0.1 shows that
            // closing it does not bring up another.
            SceneComponentTests.Run(2.1f);
            UIMgr.S.FindPanel(UIID.BoothLockedPanel).CloseSelfPanel();
            SceneComponentTests.Run(0.1f);
            Assert.Equal(1, refreshes);
            Assert.Null(UIMgr.S.FindPanel(UIID.BoothLockedPanel));
        }
    }
}
