/*
 * EngineCollection puts the test classes that build engine objects into one collection xUnit runs
 * serially, and its module initializer makes EngineLoop rethrow errors from message calls.
 * BoothRuleTests then checks a Booth's queue places directly and how the static booth tables
 * behave when read twice.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests that build engine objects in this process run one at a time, and an exception in a
    /// message call fails them.
    /// </summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
        [ModuleInitializer]
        internal static void Init()
        {
            // Capture(e).Throw() rethrows with the original stack trace; the initializer runs when
            // the assembly loads, before any test.
            EngineLoop.onException = e => ExceptionDispatchInfo.Capture(e).Throw();
        }
    }

    [Collection("Engine")]
    public class BoothRuleTests
    {
        [Fact]
        public void QueueHoldsFivePlacesAndReusesTheFreedOne()
        {
            var booth = new GameObject("Booth").AddComponent<Booth>();
            // The booth gets empty queue collections here before anyone is added.
            booth.LineCustomerPosDic = new Dictionary<int, Customer>();
            booth.LineCustomerList = new List<Customer>();
            var prefab = Resources.Load<GameObject>("Customer_girl");
            List<Customer> customers = Enumerable.Range(0, 6).Select(i => Object.Instantiate(prefab).GetComponent<Customer>()).ToList();
            for (int i = 0; i < 5; i++)
            {
                Assert.True(booth.AddLineIndex(customers[i]));
                Assert.Equal(i, customers[i].BoothLineIndex);
            }
            // Places 0 to 4 are taken, so the sixth customer is refused.
            Assert.False(booth.AddLineIndex(customers[5]));

            booth.EnterBoothAct(customers[2]);
            // Entering and then exiting the booth frees place 2, which the sixth customer then
            // gets.
            booth.ExitBooth(customers[2]);
            Assert.True(booth.AddLineIndex(customers[5]));
            Assert.Equal(2, customers[5].BoothLineIndex);
        }

        /// <summary>
        /// A table read again holds only the rows just read; here the second read of the upgrade
        /// rows leaves out booth 1.
        /// </summary>
        [Fact]
        public void ReadingATableAgainReplacesItsGroups()
        {
            byte[] booths = File.ReadAllBytes(TableMgr.TablePath("Booth"));
            TDBoothTable.Parse(booths);
            TDBoothTable.Reload(booths);
            // Group 0 keeps its 8 booths after the second read instead of holding each row twice.
            Assert.Equal(8, TDBoothTable.GetBoothTypeDic()[0].Count);

            string[] upgrades = File.ReadAllLines(TableMgr.TablePath("BoothUpgrade"));
            TDBoothUpgradeTable.Parse(Encoding.UTF8.GetBytes(string.Join("\n", upgrades)));
            TDBoothUpgradeTable.Reload(Encoding.UTF8.GetBytes(string.Join("\n", upgrades.Where(l => l.Split('\t')[1] != "1"))));
            Assert.Equal(1, TDBoothUpgradeTable.GetBoothPeriodLevelID(1, 30));
            Assert.Equal(10, TDBoothUpgradeTable.GetBoothPeriodLevelID(2, 30));
            // Restores all upgrade rows, since the tables are static and later tests in this
            // process read them.
            TDBoothUpgradeTable.Reload(Encoding.UTF8.GetBytes(string.Join("\n", upgrades)));
        }
    }
}
