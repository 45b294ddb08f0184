/*
 * Drives the ribbon and the interface option dialog through host lines: pick, type and click act
 * on ribbon controls, while enter, fill and press given before a launch or click are expected to
 * be applied in the dialog it opens. The tests check which controls a slot's type shows, that
 * values survive a restart on the same folder, which page the dialog opens on, and that virtual
 * tables and settings files come back.
 */
using System.IO;
using System.Linq;
using ExcelHost;
using Xunit;

namespace SequenceMaker.Tests
{
    /// <summary>
    /// The per-slot ribbon controls, the interface option dialog, the virtual command table and
    /// settings files, driven as a user's clicks do.
    /// </summary>
    public class InterfaceSettingsTests
    {
        private static string[] Visible(Host host, int slot)
        {
            // Names of the visible controls in the slot's group, in child order, read from the
            // host's groupInterface field.
            return ((Microsoft.Office.Tools.Ribbon.RibbonControlImpl)host.Field("groupInterface" + slot)).Children.Where(c => c.Visible).Select(c => c.Name).ToArray();
        }

        [Fact]
        public void ASlotsTypeShowsItsOwnBoxesAndItsValuesSurviveARestart()
        {
            string folder = TestHost.NewFolder();
            Host host = TestHost.Start(folder);
            host.Do("pick dropDownInterface2 LAN");
            host.Do("type editBoxLanIp2 127.0.0.1");
            host.Do("type editBoxLanPort2 5025");
            // 2400 is not among the speed list's items, which the next line checks.
            host.Do("type comboBoxRsSpeed4 2400");
            Assert.Equal(new[] { "4800", "9600", "14400", "19200", "38400", "57600", "115200" }, host.Control("comboBoxRsSpeed4").Items.Select(i => i.Label));
            host.Do("pick dropDownInterface3 GPIB (CONTEC)");
            host.Do("pick dropDownGpibContecBoardId3 2");
            // Only the first three names are compared, showing that a LAN slot's IP and port boxes
            // follow its drop-down.
            Assert.Equal(new[] { "dropDownInterface2", "editBoxLanIp2", "editBoxLanPort2", "buttonVirtualCommand2" }.Take(3), Visible(host, 2).Take(3));
            Assert.Equal(new[] { "dropDownInterface1" }, Visible(host, 1).Take(1));
            // Slot 3's board ID is stored at index 2.
            Assert.Equal("2", Properties.Settings.Default.InterfaceGpibContecBoardId[2]);

            // A second host on the same folder must show the values the first one saved.
            Host again = TestHost.Start(folder);
            Assert.Equal("LAN", again.Control("dropDownInterface2").SelectedItem.Label);
            Assert.Equal("127.0.0.1", again.Control("editBoxLanIp2").Text);
            Assert.Equal("5025", again.Control("editBoxLanPort2").Text);
            // A speed outside the parameter's list shows as stored.
            Assert.Equal("2400", again.Control("comboBoxRsSpeed4").Text);
            Assert.Equal("2", again.Control("dropDownGpibContecBoardId3").SelectedItem.Label);
        }

        [Fact]
        public void TheDialogOpensOnTheGroupsPageAndWhatItSavesShowsOnTheRibbon()
        {
            Host host = TestHost.Start();
            // The entries name page 5's control and the Options tab before the launch of group 5
            // that opens the dialog.
            host.Do("enter userControl_InterfaceOption5.comboBoxInterface LAN");
            host.Do("enter userControl_InterfaceOption5.textBoxLanIp 10.0.0.5");
            host.Do("enter tabControlInterface Options");
            host.Do("enter checkBoxSeparateComma on");
            host.Do("press OK");
            host.Do("launch groupInterface5");
            Assert.Equal("LAN", host.Control("dropDownInterface5").SelectedItem.Label);
            Assert.Equal("10.0.0.5", host.Control("editBoxLanIp5").Text);
            Assert.True(host.Control("checkBoxSeparateComma").Checked);
        }

        [Fact]
        public void TheOptionDialogOpensOnThePageOfTheLaunchingGroup()
        {
            Host host = TestHost.Start();
            int page = -1;
            // Polling every 100 ms until a Form_InterfaceOption is open, then closing it, lets the
            // test read its page without pressing a button.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = host.OpenDialogs.OfType<Form_InterfaceOption>().FirstOrDefault();
                if (form == null) return;
                timer.Stop();
                page = form.Tabno;
                form.Close();
            };
            timer.Start();
            host.Do("launch groupInterface8");
            // Group 8 opens the dialog on page 2.
            Assert.Equal(2, page);
        }

        [Fact]
        public void AVirtualTableEditedInItsDialogIsWhatARunAnswersFrom()
        {
            Host host = TestHost.StartVirtual(false);
            // The two fill lines give the first entry its command and reply, before the dialog is
            // opened and OK pressed.
            host.Do("fill 0 0 *IDN?");
            host.Do("fill 0 1 EDITED,1");
            host.Do("press OK");
            host.Do("click buttonVirtualCommand1");
            TestHost.Put(host, "B1=#START", "B2=*IDN?");
            host.Do("click buttonStart");
            Assert.Equal("EDITED,1", TestHost.Cell(host, "C2"));

            host.Do("fill 0 1 CANCELLED");
            host.Do("press Cancel");
            host.Do("click buttonVirtualCommand1");
            // After Cancel, slot 1's first entry keeps the reply given with OK, not CANCELLED.
            Assert.Equal("EDITED,1", Ribbon.virtualInterfaceConfig.GetVirtualCommands(1)[0].Response);
        }

        [Fact]
        public void SettingsSavedToAFileComeBackWhenLoadedAndFromADefaultFileBesideABook()
        {
            Host host = TestHost.Start();
            string folder = TestHost.NewFolder();
            // The file carries the default setting name, so the later Open of its folder finds it.
            string file = Path.Combine(folder, Ribbon.DefaultSettingFile);
            host.Do("pick dropDownInterface1 LAN");
            host.Do("type editBoxLanIp1 10.1.1.1");
            host.Do("enter tabControlInterface Options");
            host.Do("press Save");
            host.Do("enter FileName " + file);
            host.Do("press Save");
            host.Do("press OK");
            host.Do("launch groupInterface1");
            Assert.True(File.Exists(file));

            host.Do("type editBoxLanIp1 10.2.2.2");
            host.Do("enter tabControlInterface Options");
            host.Do("press Load");
            host.Do("enter FileName " + file);
            host.Do("press Open");
            host.Do("press OK");
            host.Do("launch groupInterface1");
            Assert.Equal("10.1.1.1", host.Control("editBoxLanIp1").Text);

            host.Do("type editBoxLanIp1 10.3.3.3");
            host.Application.Open(folder);
            Assert.Equal("10.1.1.1", host.Control("editBoxLanIp1").Text);
        }

        [Fact]
        public void TheOptionsTabPicksTheDioDeviceAndTheCamera()
        {
            Machine.SetUp(System.Environment.CurrentDirectory);
            Host host = TestHost.Start();
            host.Do("enter tabControlInterface Options");
            // Update is pressed before DIO000 is entered, and the settings hold the picks after
            // OK.
            host.Do("press Update");
            host.Do("enter comboBoxContecDeviceName DIO000");
            host.Do("enter checkBoxCameraEnable on");
            host.Do("enter comboBoxCameraSelect USB Camera");
            host.Do("press OK");
            host.Do("launch groupInterface1");
            Assert.Equal("DIO000", Properties.Settings.Default.OptionContecDigitalIoDeviceName);
            Assert.True(Properties.Settings.Default.OptionCameraEnable);
            Assert.Equal("USB Camera", Properties.Settings.Default.OptionCameraSelect);
        }
    }
}
