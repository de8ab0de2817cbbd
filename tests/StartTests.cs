/*
 * Boots a new player's game twice on the same GameRun. The first start must reach the main screen
 * with empty balances and the first guide tip. After the tip is tapped, the second start must come
 * back at the guide panel instead of the tip.
 */
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void NewPlayerBootsToMainScreenAndKeepsProgress()
        {
            var run = new GameRun();
            List<string> screens = run.Play("wait 2", "screen", "tap MyGuideTipsPanel/m_ClickBtn", "wait 1", "screen");
            string main = screens[0];
            Assert.Equal("Old Town Street", GameRun.Text(main, "GamingPanel/Top/m_StreetName"));
            Assert.Equal("0", GameRun.Text(main, "m_GoldText"));
            Assert.Equal("0", GameRun.Text(main, "m_DiamondText"));
            Assert.Equal("0/s", GameRun.Text(main, "m_IncomeText"));
            Assert.Contains("Booths/Booth1/booth_UnlockBtn [button]", main);
            Assert.NotNull(GameRun.Text(main, "MyGuideTipsPanel/m_Bubble/m_TipsText"));
            Assert.Contains("MyGuidePanel", screens[1]);
            Assert.DoesNotContain("MyGuideTipsPanel", screens[1]);

            // The same run keeps its save, so this start shows the progress made by the first.
            string again = run.Play("wait 2", "screen")[0];
            Assert.DoesNotContain("MyGuideTipsPanel", again);
            Assert.Contains("MyGuidePanel", again);
        }
    }
}
