/*
 * Exercises the Tools, Help and Interval buttons of the ribbon. StubBin puts stub programs at the
 * front of PATH and points them at a fresh log, so each button that starts an outside program
 * leaves one line that the test reads back. The version check runs against a local update server
 * whose releases are put into a folder, and its dialogs are answered beforehand. TestHost.Pump
 * keeps the message loop running while background work, such as downloads or interval runs,
 * finishes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ExcelHost;
using Xunit;

namespace SequenceMaker.Tests
{
    /// <summary>
    /// The Tools, Help and Interval groups of the ribbon.
    /// </summary>
    public class ToolsTests
    {
        /// <summary>The stand-ins of stubs/bin first on the path; what they are asked to open goes to the returned log.</summary>
        private static string StubBin()
        {
            // Walks up from the folder of the test assembly to stubs/bin in the source tree.
            string bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ToolsTests).Assembly.Location), "../../../../../stubs/bin"));
            // Added only once, so repeated calls don't grow PATH; the ':' separator fits a
            // Unix-style PATH.
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(bin)) Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
            string log = Path.Combine(TestHost.NewFolder(), "opened.log");
            // Each call makes a new log, so one test never reads another's lines.
            Environment.SetEnvironmentVariable("STUB_BIN_LOG", log);
            return log;
        }

        [Fact]
        public void TheCommandMonitorShowsWhatIsSentAndReceived()
        {
            Host host = TestHost.StartVirtual(true, "*IDN?", "SIM");
            host.Do("click buttonCommandMonitor");
            host.Keep(Ribbon.commandMonitorForm);
            TestHost.Put(host, "B1=#START", "B2=*IDN?");
            host.Do("click buttonStart");
            // Each line holds the slot, S for sent or R for received, and the text.
            Assert.Equal(new[] { "#1\tS\t*IDN?", "#1\tR\tSIM" }, Ribbon.commandMonitorForm.Lines);
            Form_CommandMonitor first = Ribbon.commandMonitorForm;
            host.Do("click buttonCommandMonitor");
            // A second click reuses the open monitor rather than making another.
            Assert.Same(first, Ribbon.commandMonitorForm);
            first.Close();
        }

        [Fact]
        public void TheToolAndHelpButtonsStartTheirPrograms()
        {
            string log = StubBin();
            Host host = TestHost.Start();
            // Four buttons start four programs, so the log is awaited until it holds four lines.
            foreach (string button in new[] { "buttonDeviceManager", "buttonNetwork", "buttonManual", "buttonBrilavelWeb" }) host.Do("click " + button);
            TestHost.Pump(() => File.Exists(log) && File.ReadAllLines(log).Length == 4, 5000);
            // The programs run side by side, so their lines come in any order.
            Assert.Equal(new[] { "devmgmt.msc ", "explorer.exe " + Properties.Resources.UrlManual, "explorer.exe " + Properties.Resources.UrlWeb, "ncpa.cpl " }.OrderBy(l => l),
                File.ReadAllLines(log).OrderBy(l => l));
        }

        [Fact]
        public void ResetBringsTheSettingsBackToTheirDefaults()
        {
            Host host = TestHost.Start();
            host.Do("type editBoxTimeout 9");
            host.Do("pick dropDownInterface1 LAN");
            // Stores a virtual command holding *IDN?, so Reset has a non-empty command to clear.
            host.Do("call CreateVirtualCommand -> v");
            host.Do("set v.Command *IDN?");
            host.Do("call SetVirtualCommand v 1 2");
            host.Do("click buttonReset");
            Assert.Equal("", Ribbon.virtualInterfaceConfig.GetVirtualCommands(1)[1].Command);
            Assert.Equal("5", host.Control("editBoxTimeout").Text);
            Assert.Equal(Properties.Resources.NotUse, host.Control("dropDownInterface1").SelectedItem.Label);
            // Reset leaves InterfaceVisaDcl with twelve entries.
            Assert.Equal(12, Properties.Settings.Default.InterfaceVisaDcl.Count);
        }

        [Fact]
        public void TheVersionCheckDownloadsANewerReleaseAndStartsItsSetup()
        {
            string log = StubBin();
            string releases = TestHost.NewFolder();
            // ClosedPort gives a free local port for the server to listen on.
            var server = new UpdateServer.UpdateServer(releases, TestInstrument.ClosedPort);
            server.Start();
            try
            {
                Host host = TestHost.Start();
                // All three update addresses point at the local server.
                Properties.Settings.Default.UpdateUriCheckInternet = server.Prefix;
                Properties.Settings.Default.UpdateUriLatestSetupRoot = server.Prefix + "api/";
                Properties.Settings.Default.UpdateUriLatestSetupRootChinese = server.Prefix + "api/";

                // With 1.0 as the only release, the check reports the current version as the
                // latest.
                UpdateServer.UpdateServer.Release("1.0", releases);
                host.Do("press OK");
                host.Do("click buttonVersion");
                // A newer release is offered, downloaded and its setup started, which the setup
                // stub logs.
                UpdateServer.UpdateServer.Release("1.5", releases);
                host.Do("press OK");
                host.Do("click buttonVersion");
                // The download runs in the background, so messages are pumped until the setup stub
                // writes its log.
                TestHost.Pump(() => File.Exists(log) && File.ReadAllText(log).Length > 0, 20000);
                Assert.Equal(new[] { "SequenceMaker: " + string.Format(Properties.Resources.MsgUpdateLatestVersion, "V1.00"),
                    "SequenceMaker: " + string.Format(Properties.Resources.MsgUpdateLatestVersionAvailable, "V1.05") }, host.Dialogs);
                Assert.StartsWith("setup: started", File.ReadAllText(log));

                // A damaged release archive fails as a download does.
                File.WriteAllBytes(Path.Combine(releases, "SequenceMaker_V1.6.zip"), new byte[] { 1, 2, 3 });
                // Two OKs: one for the offer of the newer release and one for the download
                // failure.
                host.Do("press OK");
                host.Do("press OK");
                host.Do("click buttonVersion");
                TestHost.Pump(() => host.Dialogs.Count == 4, 20000);
                Assert.Equal("SequenceMaker: " + Properties.Resources.MsgUpdateDownloadFailed, host.Dialogs.Last());

                // With the server stopped, the check cannot reach the update address and says so.
                server.Stop();
                host.Do("press OK");
                host.Do("click buttonVersion");
                Assert.Equal("SequenceMaker: " + Properties.Resources.MsgUpdateNotConnectedInternet, host.Dialogs.Last());
            }
            finally
            {
                // Stopped again in case an assertion failed before the first Stop.
                server.Stop();
            }
        }

        [Fact]
        public void TheIntervalStartRunsTheSheetAgainUntilUnticked()
        {
            Host host = TestHost.StartVirtual(true);
            TestHost.Put(host, "B1=#START", "B2=#PLUS(E1)");
            // Runs the sheet every 0.2 seconds while ticked, and each run adds 1 to E1.
            host.Do("type editBoxIntervalTime 0.2");
            host.Do("tick checkBoxIntervalStart on");
            TestHost.Pump(() => TestHost.Cell(host, "E1") == "3", 5000);
            host.Do("tick checkBoxIntervalStart off");
            // Read right after unticking; 600 more milliseconds of pumping, three intervals, must
            // not change it.
            string runs = TestHost.Cell(host, "E1");
            TestHost.Pump(() => false, 600);
            Assert.Equal("3", runs);
            Assert.Equal(runs, TestHost.Cell(host, "E1"));
        }
    }
}
