/*
 * Checks the new-player tutorial end to end by driving a GameRun through scripted "wait", "tap"
 * and "screen" commands, then asserting on the captured screen dumps, the log and the saved guide
 * flags. Each test starts from a fresh save or from one prepared through WithSave. Screens are
 * read by index, in the order their "screen" commands appear in the script.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        const string GUIDE = "UIRoot/PanelRoot/Bot/MyGuidePanel";
        const string TIPS = "MyGuideTipsPanel/m_Bubble/m_TipsText";

        /// <summary>
        /// Sorting by id makes the result independent of the stored order. With ids starting at 0
        /// and no gaps, index n is step n.
        /// </summary>
        static bool[] Finished(GameRun run)
        {
            return run.ReadSave()["m_MyGuideData"]["AllMyGuideBaseDataList"].AsArray().OrderBy(g => (int)g["id"]).Select(g => (bool)g["isFinish"]).ToArray();
        }

        [Fact]
        public void NewPlayerIsLedFromStepZeroToFive()
        {
            var run = new GameRun();
            // The seven "screen" commands fill screens[0] to screens[6] in order. The waits give
            // timed events, such as the guide customer arriving, the time they need before each
            // capture.
            List<string> screens = run.Play("wait 2", "screen UIRoot", "tap MyGuideTipsPanel/m_ClickBtn", "wait 1", "screen UIRoot",
                "tap Booth1/booth_UnlockBtn", "wait 1", "tap BoothUnlockPanel/m_UnlockBtn", "wait 1", "tap BoothLockedPanel/m_CloseBtn", "wait 4",
                "screen UIRoot", "tap MyGuideTipsPanel/m_ClickBtn", "wait 17", "screen",
                "tap Customer_guide(Clone)/m_ManSkele/m_FinishBtn", "wait 4", "screen UIRoot",
                "tap Booth1/booth_LevelUpBtn", "wait 1", "tap BoothLevelUpPanel/m_CloseBtn", "wait 25", "screen",
                "tap ShipObj(Clone)/m_IngImg/m_ClickBtn", "wait 1", "screen UIRoot");
            // The expected string holds a literal backslash and n, so the dump is expected to keep
            // that escape as text.
            Assert.Equal("Welcome to the food street!\\nLet's open your first stall.", GameRun.Text(screens[0], TIPS));
            // The bubble's text is looked up by its key once, not again by the text.
            Assert.DoesNotContain("language key Welcome", run.Log);
            Assert.Equal("Tap the stall to open it.", GameRun.Text(screens[1], GUIDE + "/m_GuideTipsImg/m_GuideTipsText"));
            Assert.Contains(GUIDE + "/m_CircleShaderControl <guide_mask>", screens[1]);
            Assert.Equal("Your stall is open!\\nCustomers will come soon.", GameRun.Text(screens[2], TIPS));
            Assert.Contains("Customer_guide(Clone)/m_ManSkele/m_FinishBtn [button]", screens[3]);
            Assert.Equal("A customer is waiting. Tap to serve!", GameRun.Text(screens[3], "m_GuideTipsText"));
            Assert.Equal("Tap here to level up the stall.", GameRun.Text(screens[4], "m_GuideTipsText"));
            Assert.Equal("16", GameRun.Text(screens[4], "m_GoldText"));
            Assert.Contains("ShipObj(Clone)/m_IngImg/m_ClickBtn [button]", screens[5]);
            Assert.Equal("A delivery! Tap the courier.", GameRun.Text(screens[5], "m_GuideTipsText"));
            Assert.DoesNotContain("MyGuidePanel", screens[6]);
            // Steps 0 to 5 must be finished, and the seventh entry must still be open.
            Assert.Equal(new[] { true, true, true, true, true, true, false }, Finished(run).Take(7));
        }

        [Fact]
        public void ATutorialStoppedAfterStepTwoResumesWithTheGuideCustomer()
        {
            // A save with steps 0 to 2 finished and booth 1 unlocked stands for a player who quit
            // after step two.
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishGuides(save, 0, 1, 2);
                GameRun.Booth(save, 1)["unlock"] = true;
            });
            List<string> screens = run.Play("wait 2", "screen UIRoot", "wait 17", "screen");
            // The intro bubble and stall steps must not come back on resume.
            Assert.DoesNotContain("MyGuide", screens[0]);
            Assert.Contains("Customer_guide(Clone)/m_ManSkele/m_FinishBtn [button]", screens[1]);
            Assert.Equal("A customer is waiting. Tap to serve!", GameRun.Text(screens[1], "m_GuideTipsText"));
        }

        [Fact]
        public void AnOpenStepPointsAtItsButtonWithoutBlockingAndEndsWithItsAction()
        {
            GameRun run = GameRun.WithSave(save =>
            {
                GameRun.FinishAllGuides(save);
                // Marking every guide finished and then reopening only id 6 leaves that step as
                // the only one pending.
                save["m_MyGuideData"]["AllMyGuideBaseDataList"].AsArray().First(g => (int)g["id"] == 6)["isFinish"] = false;
                GameRun.Booth(save, 1)["unlock"] = true;
                GameRun.SetCoin(save, 1, 99);
            });
            List<string> screens = run.Play("wait 40", "screen UIRoot", "tap GamingPanel/Bottom/m_CookbookBtn", "wait 1", "screen UIRoot", "wait 30", "screen UIRoot");
            Assert.Equal("A new recipe is ready. Open the cookbook!", GameRun.Text(screens[0], "m_GuideTipsText"));
            // With no circle mask on screen, the step points at its button without blocking the
            // rest of the screen.
            Assert.DoesNotContain("m_CircleShaderControl", screens[0]);
            Assert.DoesNotContain("MyGuidePanel", screens[1]);
            Assert.Contains("CookbookPanel", screens[1]);
            Assert.True(Finished(run)[6]);
            // The step must not reappear once its action has marked it finished.
            Assert.DoesNotContain("MyGuidePanel", screens[2]);
        }
    }
}
