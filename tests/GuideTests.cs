/*
 * Guide tests load small guide and step tables from strings, add the UI data and guide modules to
 * GameMgr, and start the guides. They then drive them with guide events, taps on the tips panel
 * and a button click, asserting after each which panels are open. Step rows hold an Id, the
 * guide's id, an optional trigger and commands split by ';', with each command's arguments after a
 * colon. Every action is followed by SceneComponentTests.Run, so the engine processes it before
 * the asserts.
 */
using System;
using System.IO;
using System.Text;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Pointer = UnityEngine.EventSystems.EventSystem;

namespace Tests
{
    /// <summary>
    /// Qarth's guide engine running the game's triggers and commands from guide tables the test
    /// hands it.
    /// </summary>
    [Collection("Engine")]
    public class GuideTests
    {
        const string STEPS = "Id\tGuideID\tTrigger\tCommands\n";

        /// <summary>
        /// Guide completion is kept in PlayerPrefs, here in a folder of this run's own.
        /// </summary>
        static void StartGuides(string guides, string steps)
        {
            // Each call gets a new temp folder, so no guide finished in an earlier test counts as
            // finished here.
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory("guidetest").FullName);
            TDGuideTable.data.Parse(Encoding.UTF8.GetBytes("Id\n" + guides));
            TDGuideStepTable.data.Parse(Encoding.UTF8.GetBytes(STEPS + steps));
            GameMgr.S.AddCom<UIDataModule>();
            GameMgr.S.AddCom<GuideModule>().StartGuide();
            SceneComponentTests.Run(0.1f);
        }

        static AbstractPanel Panel<T>(T uiid) where T : IConvertible
        {
            return TMonoSingleton<UIMgr>.S.FindPanel(uiid);
        }

        static void TapTips()
        {
            GameObject button = Panel(UIID.MyGuideTipsPanel).transform.Find("m_ClickBtn").gameObject;
            // A pointer down then up on the tips button is how these tests tap it.
            Pointer.PointerDown(button);
            Pointer.PointerUp(button);
            SceneComponentTests.Run(0.1f);
        }

        static void SendGuideEvent(params object[] args)
        {
            TSingleton<Qarth.EventSystem>.S.Send(EventID.GuideEventTrigger, args);
            SceneComponentTests.Run(0.1f);
        }

        /// <summary>
        /// Guide 901 waits for the game start, shows tips, then a delayed step whose end starts
        /// guide 902, whose first step ends at a button.
        /// </summary>
        [Fact]
        public void GuideRunsTriggersAndCommandsStepByStep()
        {
            var button = new GameObject("GuideTestButton").AddComponent<Button>();
            StartGuides("901\n902\n", "1\t901\tStartGameTrigger\tGuideTipsCommand:Welcome,0|120|0;PlaceLocateCommand:1|2|0,300\n"
                + "2\t901\t\tDelayControlCommand:1,0.5,902;GuideTipsCommand:Wait;CloseAllCommand:2\n"
                + "3\t902\tMyEventTrigger:902\tNormalTipsCommand:Done;GuideButtonCommand:GuideTestButton\n"
                + "4\t902\t\tGuideTipsCommand:Bye\n");
            // Event 0 leaves guide 901 waiting; event 1 fires its start trigger and shows the
            // first tips.
            SendGuideEvent(0);
            Assert.Null(Panel(UIID.MyGuideTipsPanel));

            SendGuideEvent(1);
            AbstractPanel tips = Panel(UIID.MyGuideTipsPanel);
            Assert.Equal("Welcome", tips.GetComponentInChildren<Text>().text);
            // 0|120|0 in the command becomes the bubble's local position.
            Assert.Equal(new Vector3(0, 120, 0), tips.transform.Find("m_Bubble").localPosition);

            TapTips();
            // Step 2's delay command shows the mask for its 0.5 s, and the mask is gone once that
            // time has run.
            Assert.NotNull(Panel(UIID.GuideMaskPanel));
            Assert.Equal("Wait", Panel(UIID.MyGuideTipsPanel).GetComponentInChildren<Text>().text);
            SceneComponentTests.Run(0.5f);
            Assert.Null(Panel(UIID.GuideMaskPanel));
            Assert.Null(Panel(EngineUI.FloatMessagePanel));

            TapTips();
            Assert.Null(Panel(UIID.MyGuideTipsPanel));
            // The tap ends guide 901, and guide 902's first step shows its NormalTipsCommand text
            // as a float message rather than as tips.
            Assert.Equal("Done", Panel(EngineUI.FloatMessagePanel).GetComponentInChildren<Text>().text);
            // GuideButtonCommand waits for this click, which is invoked directly rather than
            // through the pointer.
            button.onClick.Invoke();
            SceneComponentTests.Run(0.1f);
            Assert.Equal("Bye", Panel(UIID.MyGuideTipsPanel).GetComponentInChildren<Text>().text);
            TapTips();
            Assert.Null(Panel(UIID.MyGuideTipsPanel));
        }

        [Fact]
        public void OnlyUnfinishedGuidesStartAndOnlyWithGuidesOn()
        {
            // With guides off, StartGuide shows nothing; the flag is set back before the assert so
            // later starts run with guides on.
            AppConfig.S.isGuideActive = false;
            StartGuides("903\n", "1\t903\t\tGuideTipsCommand:Once\n");
            AppConfig.S.isGuideActive = true;
            Assert.Null(Panel(UIID.MyGuideTipsPanel));

            GameMgr.S.AddCom<GuideModule>().StartGuide();
            SceneComponentTests.Run(0.1f);
            // This tap finishes guide 903, so the next start shows nothing.
            TapTips();
            Assert.Null(Panel(UIID.MyGuideTipsPanel));
            GameMgr.S.AddCom<GuideModule>().StartGuide();
            SceneComponentTests.Run(0.1f);
            Assert.Null(Panel(UIID.MyGuideTipsPanel));
        }
    }
}
