/*
 * Drives the game in two ways. KeyTests replays commands through GameRun and checks the printed
 * screens and the save that is written back. MessageTests calls the engine's popup, float message,
 * input, table and network-time code directly in this process and advances it with EngineLoop
 * frames. The static constructor points the game's data path at a fresh temporary directory before
 * UIDataModule is added. Both classes that carry the "Engine" collection attribute run one test at
 * a time, so the singletons they share never see two tests at once.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The keys from the start command; the back key quits, so the screen after it is empty and
    /// the save holds what F4 did.
    /// </summary>
    public class KeyTests
    {
        [Fact]
        public void F1AddsDiamondsF4RaisesTheStreetAndEscapeQuits()
        {
            var run = GameRun.WithSave(GameRun.FinishAllGuides);
            // Play sends the commands in order and returns one entry for each "screen" command.
            // Here screens[0] is taken after F1, and screens[1] is taken after Escape, which is
            // why it is empty.
            var screens = run.Play("wait 2", "key F1", "screen", "key F4", "wait 3", "key Escape", "screen");
            Assert.Equal("100", GameRun.Text(screens[0], "m_DiamondText"));
            Assert.Equal("", screens[1]);
            JsonNode save = run.ReadSave();
            for (int id = 1; id <= 8; id++)
            {
                JsonNode booth = GameRun.Booth(save, id);
                // Booths 1 to 8 each end unlocked with lv 499 and BigLv 7, while booth 9 stays
                // locked, so F4 covers exactly the first eight booths.
                Assert.Equal((true, 499, 7), ((bool)booth["unlock"], (int)booth["lv"], (int)booth["BigLv"]));
            }
            Assert.False((bool)GameRun.Booth(save, 9)["unlock"]);
        }
    }

    /// <summary>
    /// The popup, the float message, the back key's tip, the language switch and the network
    /// timer, through their own calls in this process.
    /// </summary>
    [Collection("Engine")]
    public class MessageTests
    {
        /// <summary>
        /// Runs once before the first MessageTests case. The variable is set before AddCom so the
        /// module's data goes to a directory unique to this run; the "N" format gives 32 hex digits
        /// with no dashes.
        /// </summary>
        static MessageTests()
        {
            string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
            GameMgr.S.AddCom<UIDataModule>();
        }

        static void English()
        {
            // Parses the language table file again. Tests call it to restore the default text
            // after a switch, or before checking translated strings.
            TDLanguageTable.Parse(File.ReadAllBytes(TableMgr.TablePath("language")));
        }

        static void Frames(float seconds)
        {
            // Math.Max guarantees at least one frame, so Frames(0) runs exactly one 1/30 s tick.
            // Math.Round rounds halves to even, so 1.75 s gives 52.5, which becomes 52 frames; 0.1
            // s gives 3 frames.
            for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds * 30)); i++)
            {
                EngineLoop.RunFrame(1f / 30f);
            }
        }

        static T Part<T>(AbstractPanel panel, string name) where T : Component
        {
            // Transform.Find takes a child path under the panel. If the name is absent, Find
            // returns null and the GetComponent call throws.
            return panel.transform.Find(name).GetComponent<T>();
        }

        [Fact]
        public void PopupShowsTheCellAndItsButtonClosesItAndCallsBack()
        {
            int calls = 0;
            // The builder takes the label, the sprite name and a first callback.
            // UpdateItemPostionInfo with no arguments places the image above, the label at the
            // centre and the button below. AppendCallBack adds a second callback, so one click
            // adds 1 + 10 = 11.
            MessageCell.Builder("Well done", "gift", () => calls++).UpdateItemPostionInfo().AppendCallBack(() => calls += 10).PostMsg();
            // One frame is needed before the posted popup panel can be found.
            Frames(0);
            AbstractPanel panel = UIMgr.S.FindPanel(UIID.PopupPanel);
            Text label = Part<Text>(panel, "m_LabelText");
            Image img = Part<Image>(panel, "m_Img");
            Assert.Equal(("Well done", Vector3.zero), (label.text, label.transform.localPosition));
            Assert.Equal(("gift", new Vector3(0, 200, 0)), (img.sprite.name, img.transform.localPosition));
            Assert.True(img.isActiveAndEnabled);
            Button btn = Part<Button>(panel, "m_Btn");
            Assert.Equal(new Vector3(0, -200, 0), btn.transform.localPosition);

            // A click needs both the press and the release. After it the panel is closed and both
            // callbacks have run.
            UnityEngine.EventSystems.EventSystem.PointerDown(btn.gameObject);
            UnityEngine.EventSystems.EventSystem.PointerUp(btn.gameObject);
            Assert.Null(UIMgr.S.FindPanel(UIID.PopupPanel));
            Assert.Equal(11, calls);
        }

        [Fact]
        public void PopupImageNeedsALabelOrForceAndSitsAtItsBerth()
        {
            // With an empty label and no forced image, neither the label nor the image is shown.
            MessageCell.Builder("", "gift").PostMsg();
            Frames(0);
            AbstractPanel panel = UIMgr.S.FindPanel(UIID.PopupPanel);
            Text label = Part<Text>(panel, "m_LabelText");
            Image img = Part<Image>(panel, "m_Img");
            Assert.False(label.gameObject.activeSelf);
            Assert.False(img.gameObject.activeSelf);

            // The second PostMsg reuses the panel that is already open, so the same label and
            // image references are checked without another frame. The Left and Right berths put
            // the image at x = 200 and the label at x = -200.
            MessageCell.Builder("", "gift").SetForceShowImg(true).UpdateItemPostionInfo(BerthType.Left, BerthType.Right).PostMsg();
            Assert.True(img.gameObject.activeSelf);
            Assert.Equal(new Vector3(200, 0, 0), img.transform.localPosition);
            Assert.Equal(new Vector3(-200, 0, 0), label.transform.localPosition);

            // Forcing the image without a sprite name still leaves the image hidden.
            MessageCell.Builder("Hi").SetForceShowImg(true).PostMsg();
            Assert.True(label.gameObject.activeSelf);
            Assert.False(img.gameObject.activeSelf);
            // The panel is closed by hand so the next test starts without it.
            panel.CloseSelfPanel();
        }

        [Fact]
        public void FloatMessageShowsThenFadesAndCloses()
        {
            // The text starts fully opaque. After 52 frames it is partly faded, and 15 frames
            // later the panel has closed.
            FloatMessage.S.ShowMsg("Saved");
            Frames(0);
            Text text = Part<Text>(UIMgr.S.FindPanel(EngineUI.FloatMessagePanel), "m_MessageText");
            Assert.Equal(("Saved", 1f), (text.text, text.color.a));
            Frames(1.75f);
            Assert.InRange(text.color.a, 0.1f, 0.9f);
            Frames(0.5f);
            Assert.Null(UIMgr.S.FindPanel(EngineUI.FloatMessagePanel));
        }

        [Fact]
        public void BackKeyQuitsAndTipsOnlyOnTheChannelPref()
        {
            English();
            // Escape is handled only once InputModule has been added.
            GameMgr.S.AddCom<InputModule>();
            // The "channel_exit_key" pref decides what Escape does. With 0 the game quits at once
            // and shows no tip; with 1 it shows the tip text instead.
            PlayerPrefs.SetInt("channel_exit_key", 0);
            Input.PressKey(KeyCode.Escape);
            Frames(0.1f);
            Assert.True(Application.isQuitting);
            Assert.Null(UIMgr.S.FindPanel(EngineUI.FloatMessagePanel));

            PlayerPrefs.SetInt("channel_exit_key", 1);
            Input.PressKey(KeyCode.Escape);
            Frames(0.1f);
            AbstractPanel tip = UIMgr.S.FindPanel(EngineUI.FloatMessagePanel);
            Assert.Equal("Press again to quit", Part<Text>(tip, "m_MessageText").text);
            tip.CloseSelfPanel();
        }

        [Fact]
        public void SwitchingLanguageReadsItsTableAndReportsFinished()
        {
            // AddCom starts loading the tables. The loop waits at most 100 frames for the load to
            // finish.
            TableModule tables = GameMgr.S.AddCom<TableModule>();
            for (int i = 0; i < 100 && !tables.isTableLoadFinish; i++)
            {
                Frames(0);
            }
            try
            {
                // SwitchLanguage clears isTableLoadFinish at once and sets it again only after
                // frames run, so the new table is read over later frames.
                tables.SwitchLanguage("ja");
                Assert.False(tables.isTableLoadFinish);
                Frames(0.1f);
                Assert.True(tables.isTableLoadFinish);
                Assert.Equal("地図", TDLanguageTable.Get("UI_Gaming_Map"));
            }
            finally
            {
                // The finally block puts the language table back even when an assertion fails, so
                // later tests see the default strings.
                English();
            }
        }

        /// <summary>
        /// The time page answers 404 first, then a body; the callback gets null, then the body
        /// without its first two characters, and only the answer marks the game as in the net.
        /// </summary>
        [Fact]
        public void NetworkTimeHandsTheBodyPastTwoCharactersOrNull()
        {
            // Binding to port 0 lets the system choose a free port. The listener stops at once so
            // that HttpListener can take the same port.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            // The background server answers exactly two requests with the same body: the first
            // with status 404 and the second with 200.
            Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext context = server.GetContext();
                    context.Response.StatusCode = i == 0 ? 404 : 200;
                    context.Response.OutputStream.Write(Encoding.ASCII.GetBytes("0=2024-01-15 10:00:00"));
                    context.Response.Close();
                }
            });
            // The URL variable is set only around the first access to NetworkTimer.S and is
            // cleared right after.
            Environment.SetEnvironmentVariable("GAME_NETTIME_URL", url);
            NetworkTimer timer = NetworkTimer.S;
            Environment.SetEnvironmentVariable("GAME_NETTIME_URL", null);

            // "none" tells apart "no callback yet" from a callback that delivered null. Polling
            // stops after 300 rounds of one frame plus a 10 ms sleep, which is about 3 s.
            string Ask()
            {
                string answer = "none";
                timer.GetNetTime(s => answer = s);
                for (int i = 0; i < 300 && answer == "none"; i++)
                {
                    Frames(0);
                    Thread.Sleep(10);
                }
                return answer;
            }
            // The first request gets 404, so the callback gets null and the game is not marked as
            // online; the second request returns the trimmed body.
            Assert.Null(Ask());
            Assert.False(GameMgr.s_GameInNet);
            Assert.Equal("2024-01-15 10:00:00", Ask());
            Assert.True(GameMgr.s_GameInNet);
        }
    }
}
