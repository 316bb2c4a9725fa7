using System.Linq;
using System.Windows.Forms;
using QuateRio.Mobile.Core;
using Xunit;

namespace QuateRio.Mobile.Tests
{
    /// <summary>The start: the main window on Home, with the product's tables built (the query fails on a missing table).</summary>
    public class StartTests
    {
        [Fact]
        public void StartsOnHomeWithTheProductLoaded()
        {
            TestProgram.Ui(() => TestProgram.Navigation.ResetScreenStack());
            Assert.IsType<MobileHomeScrn>(TestProgram.Ui(() => TestProgram.View));
            Assert.True(TestProgram.Services.GetService<IProductsService>().IsProductLoaded("Signs"));
            Assert.NotNull(TestProgram.Sql("SELECT COUNT(*) FROM _Signs"));
        }
    }
}
