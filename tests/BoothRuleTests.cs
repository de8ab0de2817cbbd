using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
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
            booth.LineCustomerPosDic = new Dictionary<int, Customer>();
            booth.LineCustomerList = new List<Customer>();
            var prefab = Resources.Load<GameObject>("Customer_girl");
            List<Customer> customers = Enumerable.Range(0, 6).Select(i => Object.Instantiate(prefab).GetComponent<Customer>()).ToList();
            for (int i = 0; i < 5; i++)
            {
                Assert.True(booth.AddLineIndex(customers[i]));
                Assert.Equal(i, customers[i].BoothLineIndex);
            }
            Assert.False(booth.AddLineIndex(customers[5]));

            booth.EnterBoothAct(customers[2]);
            booth.ExitBooth(customers[2]);
            Assert.True(booth.AddLineIndex(customers[5]));
            Assert.Equal(2, customers[5].BoothLineIndex);
        }
    }
}
