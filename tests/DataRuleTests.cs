/*
 * Checks data classes with no game run: recipe bonuses multiply in their strings (1 × 3 × 2 = 6
 * for the street, 1 × 3 × 3 = 9 for a booth), and the seller level stops at 10.
 */
using SydaTia.Game;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rules the save's data classes hold on their own.
    /// </summary>
    public class DataRuleTests
    {
        [Fact]
        public void RecipeBonusesMultiply()
        {
            var street = new CookBookBaseData { m_TotalCookBookAdd = "1" };
            street.SetTotalCookBook(3);
            street.SetTotalCookBook(2);
            Assert.Equal("6", street.m_TotalCookBookAdd);

            var booth = new Seven_Cell_Data { CookBookAdd = "1" };
            booth.SetCookBookAdd(3);
            booth.SetCookBookAdd(3);
            Assert.Equal("9", booth.CookBookAdd);
        }

        [Fact]
        public void SellerLevelStopsAtTen()
        {
            var booth = new Seven_Cell_Data { SellerLv = 9 };
            Assert.Equal(10, booth.AddSellerLv());
            // A call at the cap still returns 10.
            Assert.Equal(10, booth.AddSellerLv());
        }
    }
}
