using System;
using ExcelHost;
using Xunit;

namespace SequenceMaker.Tests
{
    public class LanSerialTests
    {
        /// <summary>
        /// B1 marks the start, and rows 2 to 6 go to slot 1 in turn as two setters and three
        /// queries, so replies land in column C beside them.
        /// </summary>
        private static readonly string[] Sheet = { "B1=#START", "B2=*IDN?", "B3=VOLT 1.5", "B4=VOLT?", "B5=CURR 0.25", "B6=CURR?" };

        /// <summary>
        /// Checks the identity the simulated instrument reports, an empty cell for the setter, and
        /// each query echoing back the value set on the row before it.
        /// </summary>
        private static void AssertInstrumentReplies(Host host)
        {
            Assert.Equal(Instrument.Instrument.Identity, TestHost.Cell(host, "C2"));
            Assert.Equal("", TestHost.Cell(host, "C3"));
            Assert.Equal("1.5", TestHost.Cell(host, "C4"));
            Assert.Equal("0.25", TestHost.Cell(host, "C6"));
        }

        private static Host StartLan(int port)
        {
            Host host = TestHost.Start();
            // Lets the option answer the end-of-run message, so Start returns without a dialog
            // that would need an answer.
            Properties.Settings.Default.OptionNotEndMsg = true;
            host.Do("pick dropDownInterface1 LAN");
            host.Do("type editBoxLanIp1 127.0.0.1");
            host.Do("type editBoxLanPort1 " + port);
            return host;
        }

        [Fact]
        public void ALanSlotTalksToTheInstrument()
        {
            Host host = StartLan(TestInstrument.Port);
            TestHost.Put(host, Sheet);
            host.Do("click buttonStart");
            AssertInstrumentReplies(host);
        }

        [Fact]
        public void ARefusedConnectionShowsTheConnectErrorWithTheSlot()
        {
            // ClosedPort was bound and released a moment before, so nothing listens there and the
            // connection is refused.
            Host host = StartLan(TestInstrument.ClosedPort);
            TestHost.Put(host, Sheet);
            // Answers the connect-error dialog that the Start below raises.
            host.Do("press OK");
            host.Do("click buttonStart");
            Assert.Single(host.Dialogs);
            // The message names the slot as the interface label plus "#1"; StartsWith leaves room
            // for any text the add-in adds after it.
            Assert.StartsWith("SequenceMaker: " + Properties.Resources.MsgErrConnect + " " + Properties.Resources.InterfaceLabel + " #1", host.Dialogs[0]);
            // No reply cell is written, so the run stopped before anything was sent.
            Assert.Equal("", TestHost.Cell(host, "C2"));
        }

        [Fact]
        public void ASerialSlotTalksToTheInstrumentOverAPty()
        {
            string folder = Environment.CurrentDirectory;
            // The add-in opens "COM3" relative to the current folder, so the folder holding the
            // pty link must stay current for the whole run; the first read of SerialFolder also
            // starts socat and attaches the instrument.
            Environment.CurrentDirectory = TestInstrument.SerialFolder;
            try
            {
                Host host = TestHost.Start();
                Properties.Settings.Default.OptionNotEndMsg = true;
                host.Do("pick dropDownInterface1 RS-232C/USB");
                host.Do("pick dropDownRsComport1 (COM3) Communications Port");
                // With this folder current, the add-in lists exactly one port, the COM3 link.
                Assert.Equal(new[] { "(COM3) Communications Port" }, new ExportFunctions().GetComPortName());
                host.Do("type comboBoxRsSpeed1 115200");
                TestHost.Put(host, Sheet);
                host.Do("click buttonStart");
                AssertInstrumentReplies(host);
            }
            finally
            {
                // The current folder belongs to the whole process, so it is put back even when an
                // assertion fails.
                Environment.CurrentDirectory = folder;
            }
        }

        [Fact]
        public void TheSerialAndLanChecksStopARunWithTheirMessage()
        {
            Host host = StartLan(TestInstrument.Port);
            TestHost.Put(host, Sheet);
            // Each bad value is typed, its check dialog answered, Start clicked, and both IP and
            // port then put back, so each pass has only one fault and yields only its own message.
            foreach (string bad in new[] { "type editBoxLanIp1 300.1.1.1", "type editBoxLanPort1 70000" })
            {
                host.Do(bad);
                host.Do("press OK");
                host.Do("click buttonStart");
                host.Do("type editBoxLanIp1 127.0.0.1");
                host.Do("type editBoxLanPort1 " + TestInstrument.Port);
            }
            // Refreshing the port list outside the pty folder leaves slot 1 with no port, which
            // the serial check reports as the third message.
            host.Do("pick dropDownInterface1 RS-232C/USB");
            host.Do("click buttonRsComportUpdate1");
            host.Do("press OK");
            host.Do("click buttonStart");
            Assert.Equal(new[] { "SequenceMaker: " + Properties.Resources.InterfaceLabel + " #1 " + Properties.Resources.MsgCheckLanIP,
                "SequenceMaker: " + Properties.Resources.InterfaceLabel + " #1 " + Properties.Resources.MsgCheckLanPort,
                "SequenceMaker: " + Properties.Resources.MsgCheckRsPortNone }, host.Dialogs);
            // None of the three runs sent anything to the instrument.
            Assert.Equal("", TestHost.Cell(host, "C2"));
        }
    }
}
