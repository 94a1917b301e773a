using Xunit;

namespace Connoisseur.Tests
{
    /// <summary>
    /// One test a job (../shared/jobs.md), each on a phone of its own, through the program's pages.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void J1_StartShowsTheTabsAndHidesAHiddenOne()
        {
            using (var phone = new Phone())
            {
                string screen = phone.Run();
                foreach (var tab in new[] { "Whisky", "Beer", "Cigar", "Wine", "Other" })
                    Assert.Contains("." + tab + ".textBlock1  TextBlock  \"" + tab + "\"", screen);
                Assert.Contains("[app bar] config; coaster;", screen);

                phone.Write("AppConfig.xml", "<Settings><ItemSettings><ItemSetting><ItemName>Beer</ItemName><Hidden>true</Hidden></ItemSetting></ItemSettings></Settings>");
                screen = phone.Run();
                Assert.DoesNotContain("\"Beer\"", screen);
                Assert.Contains("\"Wine\"", screen);
            }
        }
    }
}
