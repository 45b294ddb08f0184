/*
 * Sets up GPIB and VISA slots as a user would, runs a short sheet through them and checks the
 * replies in column C, including open and close on a shared board, timeouts, and the messages
 * shown when a driver file is missing or old. Driver files are renamed or copied in the current
 * folder and put back in finally blocks, so later tests find them.
 */
using System;
using System.IO;
using ExcelHost;
using Xunit;

namespace SequenceMaker.Tests
{
    /// <summary>
    /// GPIB and VISA slots through the stand-ins of their drivers, which reach the simulated
    /// instrument; the driver files are looked for in the current folder.
    /// </summary>
    public class GpibVisaTests
    {
        private static Host Start(params string[] setup)
        {
            Machine.SetUp(Environment.CurrentDirectory);
            // The instrument's port is put in the process environment before the host starts.
            Environment.SetEnvironmentVariable("INSTRUMENT_PORT", TestInstrument.Port.ToString());
            Host host = TestHost.Start();
            Properties.Settings.Default.OptionNotEndMsg = true;
            foreach (string line in setup) host.Do(line);
            // Setup lines run before the cells go in; the cells set 1.5 and read it back, so C4
            // shows the value reached the instrument.
            TestHost.Put(host, "B1=#START", "B2=*IDN?", "B3=VOLT 1.5", "B4=VOLT?");
            return host;
        }

        private static void AssertReplies(Host host, string column = "C")
        {
            Assert.Equal(Instrument.Instrument.Identity, TestHost.Cell(host, column + "2"));
            Assert.Equal("1.5", TestHost.Cell(host, column + "4"));
        }

        [Fact]
        public void AnNiGpibSlotTalksToTheInstrument()
        {
            Host host = Start("pick dropDownInterface1 GPIB (NI)", "pick dropDownGpibNiBoardId1 0", "pick dropDownGpibNiAddress1 5");
            host.Do("type editBoxTimeout 2");
            TestHost.Put(host, "B5=#GTL", "B6=#READ");
            host.Do("click buttonStart");
            AssertReplies(host);
            Assert.Empty(host.Dialogs);
            // Nothing pending: the read ends at the timeout.
            Assert.Equal("Timeout", TestHost.Cell(host, "C6"));
        }

        [Fact]
        public void AContecGpibSlotUsesTheWdmDriverOrThe98PcDriverWhenItIsThere()
        {
            Host host = Start("pick dropDownInterface1 GPIB (CONTEC)", "pick dropDownGpibContecBoardId1 1", "pick dropDownGpibContecAddress1 6");
            host.Do("click buttonStart");
            AssertReplies(host);
            // Two slots on one board: closing one leaves the board open for the other.
            foreach (string line in new[] { "pick dropDownInterface2 GPIB (CONTEC)", "pick dropDownGpibContecBoardId2 1", "pick dropDownGpibContecAddress2 7",
                "call InterfaceOpen 1", "call InterfaceOpen 2", "call InterfaceClose 1" }) host.Do(line);
            Assert.Equal("SendReceiveMessage = 0; receiveMessage = " + Instrument.Instrument.Identity, host.Do("call SendReceiveMessage 2 *IDN? \"\""));
            host.Do("call InterfaceClose 2");

            // A copy of CGPIB.dll named APIGPIB1.dll makes that driver file present for the second
            // run.
            File.Copy("CGPIB.dll", "APIGPIB1.dll", true);
            try
            {
                // Clearing C2 and C4 makes the second check see only replies from this run.
                TestHost.Put(host, "B2=*IDN?", "C2=", "C4=");
                host.Do("click buttonStart");
                AssertReplies(host);
            }
            finally
            {
                // Removing the copy keeps later tests on the first driver file.
                File.Delete("APIGPIB1.dll");
            }
        }

        [Fact]
        public void VisaSlotsReachTheSocketAndTheGpibResource()
        {
            Host host = Start("click buttonVisaAddressUpdate1", "pick dropDownInterface1 VISA", "pick dropDownInterface2 VISA",
                "type comboBoxVisaAddress1 TCPIP0::127.0.0.1::" + TestInstrument.Port + "::SOCKET", "type comboBoxVisaAddress2 GPIB0::5::INSTR");
            // GetVisaAddress lists the typed addresses in slot order.
            Assert.Equal(new[] { "TCPIP0::127.0.0.1::" + TestInstrument.Port + "::SOCKET", "GPIB0::5::INSTR" }, new ExportFunctions().GetVisaAddress());
            host.Do("type editBoxTimeout 1");
            // With #2 in A5, row 5's VOLT? is expected to read 1.5, the value row 3 set through
            // slot 1, and the #READ ends at the timeout of 1.
            TestHost.Put(host, "A5=#2", "B5=VOLT?", "B6=#READ");
            host.Do("click buttonStart");
            AssertReplies(host);
            Assert.Equal("1.5", TestHost.Cell(host, "C5"));
            Assert.Equal("Timeout", TestHost.Cell(host, "C6"));
        }

        [Fact]
        public void AMissingOrOldDriverShowsItsMessageAndTheRunDoesNotStart()
        {
            Machine.SetUp(Environment.CurrentDirectory);
            // Each case is interface|driver file|flag: an empty flag leaves the file missing, and
            // "old" puts Devices.dll in its place.
            string[] cases = { "GPIB (NI)|ni4882.dll|", "GPIB (NI)|ni4882.dll|old", "GPIB (CONTEC)|CGPIB.dll|" };
            string[] messages = { Properties.Resources.MsgCheckDriverNI, Properties.Resources.MsgUpdateDriverNI, Properties.Resources.MsgCheckDriverContec };
            for (int i = 0; i < cases.Length; i++)
            {
                string[] c = cases[i].Split('|');
                File.Move(c[1], c[1] + ".bak");
                if (c[2] == "old") File.Copy("Devices.dll", c[1]);
                try
                {
                    Host host = Start("pick dropDownInterface1 " + c[0]);
                    // Two OKs are pressed ahead of the start; the first dialog recorded must be
                    // the case's message, and an empty C2 shows the run did not start.
                    host.Do("press OK");
                    host.Do("press OK");
                    host.Do("click buttonStart");
                    Assert.Equal("SequenceMaker: " + messages[i], host.Dialogs[0]);
                    Assert.Equal("", TestHost.Cell(host, "C2"));
                }
                finally
                {
                    // The driver file is put back even when a check fails, so the next case and
                    // later tests find it.
                    File.Delete(c[1]);
                    File.Move(c[1] + ".bak", c[1]);
                }
            }
        }
    }
}
