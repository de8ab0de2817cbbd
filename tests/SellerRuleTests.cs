/*
 * Renders one seller row of the booth list directly in the engine, with no game process running.
 * It first points the data folder at a new temporary directory, parses the tables the row reads
 * and builds the player data. It then shows the row for street 2 and taps its upgrade button,
 * checking which booth's seller level changes and which coin balance pays for it.
 */
using System;
using System.IO;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection in sequence, so tests in Engine never set the shared
    /// singletons and the environment variable at the same time.
    /// </summary>
    [Collection("Engine")]
    public class SellerRuleTests
    {
        /// <summary>
        /// A seller row of street 2 reads and raises street 2's booth (global id 8 + local id),
        /// not street 1's booth of the same place.
        /// </summary>
        [Fact]
        public void StreetTwoRowReadsAndRaisesThatStreetsBooth()
        {
            string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
            foreach (TDTableMetaData meta in new[] { TDLanguageTable.metaData, TDBoothTable.metaData, TDEmployeeTable.metaData, TDEmployeeRateTable.metaData,
                TDMyAchievementTable.metaData, TDDailyTaskTable.metaData, TDMyGuideTable.metaData, TDStreetTable.metaData, TDEmailCollectTable.metaData })
            {
                meta.onParse(File.ReadAllBytes(TableMgr.TablePath(meta.tableName)));
            }
            new PlayerInfoMgr();
            GameData data = DataClassHandler<GameData>.data;
            data.m_Seven_BoothData.GetSeven_Cell_Data(10).UnlockBooth();
            data.m_Seven_BoothData.GetSeven_Cell_Data(10).SellerLv = 3;
            GameCtrl.S.StreetDaimond = 2;
            // The 100 coins of kind 2 pay the 30 shown on the button, which leaves 100 − 30 = 70
            // for the last assert.
            data.AddCoin(100, 2);

            var row = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("StallHolderItem"));
            row.GetComponent<StallHolderItem>().OnCellRenderRefresh(2, 2);
            Assert.Equal("Rice Cakes income x1.4", row.transform.Find("m_NameText").GetComponent<Text>().text);
            Assert.Equal("30", row.transform.Find("m_UpgradeBtn/m_Cost").GetComponent<Text>().text);
            row.transform.Find("m_UpgradeBtn").GetComponent<Button>().onClick.Invoke();
            Assert.Equal(4, data.m_Seven_BoothData.GetSeven_Cell_Data(10).SellerLv);
            // Booth 2 has the same place on street 1, and its seller level stays at 1.
            Assert.Equal(1, data.m_Seven_BoothData.GetSeven_Cell_Data(2).SellerLv);
            Assert.Equal("70", data.GetCoin(2));
        }
    }
}
