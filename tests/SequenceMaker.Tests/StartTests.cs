/*
 * Starts the add-in in the Excel host and checks the ribbon as first loaded and across a restart.
 * VisibleInterfaces lists which of the twelve interface groups are shown, three to a page. The
 * second test quits one host and starts another on the same folder, so both use the same settings
 * file.
 */
using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using Xunit;

namespace SequenceMaker.Tests
{
    public class StartTests
    {
        private static int[] VisibleInterfaces(ExcelHost.Host host)
        {
            // Checks groupInterface1 to groupInterface12 and keeps the numbers of the visible
            // ones.
            return Enumerable.Range(1, 12).Where(n => host.Control("groupInterface" + n).Visible).ToArray();
        }

        [Fact]
        public void TheRibbonLoadsOnTheFirstPageAndPagesThroughTheInterfaceGroups()
        {
            ExcelHost.Host host = TestHost.Start();
            Assert.Equal(new[] { 1, 2, 3 }, VisibleInterfaces(host));
            Assert.Equal("Version 1.00", host.Control("labelVersion").Label);

            // Two clicks from the first page land on the third page, 7 to 9.
            host.Do("click buttonNextPage");
            host.Do("click buttonNextPage");
            Assert.Equal(new[] { 7, 8, 9 }, VisibleInterfaces(host));
            host.Do("click buttonNextPage");
            host.Do("click buttonNextPage");
            // Two more clicks stop at the last page, 10 to 12, and don't go past it.
            Assert.Equal(new[] { 10, 11, 12 }, VisibleInterfaces(host));
            host.Do("click buttonPrevPage");
            Assert.Equal(new[] { 7, 8, 9 }, VisibleInterfaces(host));
        }

        [Fact]
        public void SettingsSavedByOneStartShowInTheNext()
        {
            string folder = TestHost.NewFolder();
            ExcelHost.Host first = TestHost.Start(folder);
            first.Do("type editBoxTimeout 7");
            // Quitting saves the settings to user.xml in the folder, which the second Start reads
            // through the same environment variable.
            first.Do("quit");

            ExcelHost.Host second = TestHost.Start(folder);
            Assert.Equal("7", second.Control("editBoxTimeout").Text);
        }
    }
}
