/*
 * Drives the add-in's automation object with macro-style call lines: "-> name" keeps a returned
 * object for later set, call and Object use, and each reply reads "Method = code", with out values
 * after a semicolon.
 */
using System.IO;
using System.Windows.Forms;
using ExcelHost;
using Xunit;

namespace SequenceMaker.Tests
{
    /// <summary>
    /// The automation object as a macro reaches it (Application.COMAddIns("SequenceMaker").Object),
    /// through the host's call lines.
    /// </summary>
    public class AutomationTests
    {
        [Fact]
        public void StartRunsTheSheetAndGetStatusTellsWhetherItRuns()
        {
            Host host = TestHost.StartVirtual(true);
            TestHost.Put(host, "B1=#START", "B2=#WAIT(1)", "B3=#EVAL?(3)");
            string during = null;
            // A Windows Forms timer ticks through the message loop, so the status read 200 ms in
            // happens only if Start pumps messages while #WAIT(1) holds the run; stopping the
            // timer first keeps it to one read.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => { timer.Stop(); during = host.Do("call GetStatus"); };
            timer.Start();
            // GetStatus is expected to give 1 during the run and 2 once Start has returned.
            Assert.Equal("Start = 0", host.Do("call Start"));
            Assert.Equal("GetStatus = 1", during);
            Assert.Equal("GetStatus = 2", host.Do("call GetStatus"));
            Assert.Equal("3", TestHost.Cell(host, "C3"));
            Assert.Equal("GetVersion = 1.00", host.Do("call GetVersion"));
        }

        [Fact]
        public void SettingsSetThroughTheObjectShowOnTheRibbonAndReadBack()
        {
            Host host = TestHost.Start();
            host.Do("call CreateControlParameter -> c");
            host.Do("set c.Timeout 7");
            host.Do("set c.RepeatNum 3");
            Assert.Equal("SetControlSetting = 0", host.Do("call SetControlSetting c"));
            Assert.Equal("7", host.Control("editBoxTimeout").Text);
            // A fresh object filled by GetControlSetting reads back the set values, with the unset
            // Wait at 0.
            host.Do("call CreateControlParameter -> d");
            Assert.Contains("Timeout=7, Wait=0, RepeatNum=3", host.Do("call GetControlSetting d"));

            host.Do("call CreateOptionParameter -> o");
            host.Do("set o.SeparateComma True");
            host.Do("call SetOptionSetting o");
            Assert.True(host.Control("checkBoxSeparateComma").Checked);

            host.Do("call CreateInterfaceParameter -> i");
            host.Do("set i.InterfaceType 2");
            host.Do("set i.LanIp 127.0.0.2");
            // The last argument names the slot, so the type and IP land on slot 2's ribbon
            // controls.
            host.Do("call SetInterfaceSetting i 2");
            Assert.Equal("LAN", host.Control("dropDownInterface2").SelectedItem.Label);
            Assert.Equal("127.0.0.2", host.Control("editBoxLanIp2").Text);

            host.Do("call CreateVirtualCommand -> v");
            host.Do("set v.Command *IDN?");
            host.Do("set v.Response SIM");
            host.Do("call SetVirtualCommand v 3 100");
            Assert.Contains("Command=*IDN?, Response=SIM", host.Do("call GetVirtualCommand v 3 100"));
            // Entries are addressed by slot and a second number, here 3 and 100; slot 13 gets 4,
            // as InterfaceOpen 13 does.
            Assert.Equal("SetVirtualCommand = 4", host.Do("call SetVirtualCommand v 13 1"));
        }

        [Fact]
        public void TheWholeSettingGoesToAFileAndComesBackWithItsInterval()
        {
            Host host = TestHost.StartVirtual(true);
            string file = Path.Combine(TestHost.NewFolder(), "setting.xml");
            host.Do("type editBoxIntervalTime 2.5");
            host.Do("type editBoxLanIp4 127.0.0.4");
            host.Do("call CreateSequenceMakerParameter -> s");
            host.Do("call GetSequenceMakerSetting s");
            Assert.Equal("WriteSequenceMakerSetting = 0", host.Do("call WriteSequenceMakerSetting s \"" + file + "\""));

            // Changing the ribbon after writing lets the checks tell the file's values from the
            // current ones.
            host.Do("type editBoxIntervalTime 9");
            host.Do("type editBoxLanIp4 127.0.0.9");
            host.Do("call CreateSequenceMakerParameter -> r");
            host.Do("call ReadSequenceMakerSetting r \"" + file + "\"");
            host.Do("call SetSequenceMakerSetting r");
            Assert.Equal("2.5", host.Control("editBoxIntervalTime").Text);
            // Slot 4's IP is at index 3 of the stored list.
            Assert.Equal("127.0.0.4", Properties.Settings.Default.InterfaceLanIp[3]);

            // An interval start set by a macro starts the runs.
            TestHost.Put(host, "B1=#START", "B2=#PLUS(E1)");
            // The object kept as r is changed in place and set again, so the interval start comes
            // from a macro's object.
            IntervalParameter interval = ((SequenceMakerParameter)host.Object("r")).IntervalParameter;
            interval.Start = true;
            interval.Time = 0.2;
            host.Do("call SetSequenceMakerSetting r");
            // Pump waits, within its limit of 5000, for E1 to read 2 while the 0.2 s interval
            // starts runs; after unticking, E1 is expected still at 2.
            TestHost.Pump(() => TestHost.Cell(host, "E1") == "2", 5000);
            host.Do("tick checkBoxIntervalStart off");
            Assert.Equal("2", TestHost.Cell(host, "E1"));
        }

        [Fact]
        public void AMacroTalksToAnInstrumentThroughAnInterface()
        {
            Host host = TestHost.Start();
            host.Do("pick dropDownInterface1 LAN");
            host.Do("type editBoxLanIp1 127.0.0.1");
            host.Do("type editBoxLanPort1 " + TestInstrument.Port);
            Assert.Equal("InterfaceOpen = 0", host.Do("call InterfaceOpen 1"));
            // Arguments with spaces are quoted, and the quoted empty string fills the receive
            // argument, whose value comes back after the semicolon.
            Assert.Equal("SendMessage = 0", host.Do("call SendMessage 1 \"LEVEL 4\""));
            // LEVEL? reads back the 4 sent on the line before.
            Assert.Equal("SendReceiveMessage = 0; receiveMessage = 4", host.Do("call SendReceiveMessage 1 LEVEL? \"\""));
            host.Do("call SendMessage 1 *IDN?");
            Assert.Equal("ReceiveMessage = 0; receiveMessage = " + Instrument.Instrument.Identity, host.Do("call ReceiveMessage 1 \"\""));
            host.Do("call CreateBinaryData -> b");
            // The reply lands in b, whose length must match the picture's byte count.
            host.Do("call SendReceiveIeeeBinary 1 DATA? b");
            Assert.Equal(Instrument.Instrument.Picture().Length, ((BinaryData)host.Object("b")).Length);
            Assert.Equal("InterfaceClose = 0", host.Do("call InterfaceClose 1"));
            Assert.Equal("InterfaceOpen = 4", host.Do("call InterfaceOpen 13"));
        }
    }
}
