/*
 * Opens the virtual interface directly with a command table to check how it matches messages, and
 * through the host checks entries that run a macro or reply from a file. With SCPI on, short forms
 * match the long form and a ';'-joined line is answered part by part, the answers joined by ';'.
 * With SCPI off, the longest table command that begins the message answers. The binary test
 * answers the file dialog beforehand and keeps the file open for reading during the run.
 */
using System.Collections.Generic;
using System.IO;
using Communication;
using ExcelHost;
using Xunit;

namespace SequenceMaker.Tests
{
    public class VirtualInterfaceTests
    {
        private static Virtual Open(bool scpi, params VirtualCommand[] table)
        {
            Virtual virtualInterface = new Virtual();
            // OpenInterface returns true when the interface opened.
            Assert.True(virtualInterface.OpenInterface(new List<VirtualCommand>(table), scpi));
            return virtualInterface;
        }

        [Fact]
        public void ScpiCompoundQueryIsAnsweredFromTheTableAndTheBuiltInCommands()
        {
            Virtual virtualInterface = Open(true, new VirtualCommand("MEASure:VOLTage?", "1.25"));
            // *OPC? is not in the table; its built-in answer 1 follows the table's 1.25.
            virtualInterface.SendQueryMsg("MEAS:VOLT?;*OPC?", 1000, Comm.SEND_OPTION.AUTO);
            Assert.Equal("1.25;1", virtualInterface.MsgBuf);
        }

        [Fact]
        public void WithoutScpiTheLongestCommandThatPrefixesTheMessageAnswers()
        {
            // The empty command begins every message, yet a longer match always wins over it.
            Virtual virtualInterface = Open(false, new VirtualCommand("MEAS", "short"), new VirtualCommand("MEAS:VOLT", "long"), new VirtualCommand("", "empty"));
            virtualInterface.SendQueryMsg("MEAS:VOLT? 5", 1000, Comm.SEND_OPTION.AUTO);
            Assert.Equal("long", virtualInterface.MsgBuf);
            // MEAS:VOLT does not begin MEASURE, so the shorter MEAS answers.
            virtualInterface.SendQueryMsg("MEASURE", 1000, Comm.SEND_OPTION.AUTO);
            Assert.Equal("short", virtualInterface.MsgBuf);
        }

        [Fact]
        public void AMacroEntryRunsItsMacroAndABinaryReplyIsReadFromTheChosenFile()
        {
            Host host = null;
            foreach (bool scpi in new[] { true, false })
            {
                // PROC? answers with a ${MACRO} entry naming Proc, and DATA? has an empty response
                // and serves #BIN below.
                host = TestHost.StartVirtual(scpi, "PROC?", "${MACRO} Proc", "DATA?", "");
                int calls = 0;
                // A procedure: it returns no value.
                host.Application.Macros["Proc"] = args => { calls++; return null; };
                // Opens slot 1 through the exported function before sending on it.
                host.Do("call InterfaceOpen 1");
                // The rest of the line is answered too.
                Assert.Equal("SendReceiveMessage = 0; receiveMessage = " + (scpi ? ";1" : ""), host.Do("call SendReceiveMessage 1 \"PROC?;*OPC?\" \"\""));
                Assert.Equal(1, calls);
            }
            string file = Path.Combine(TestHost.NewFolder(), "reply.bin");
            File.WriteAllBytes(file, new byte[] { 0x41, 0x42, 0x43 });
            // Gives the answer for the file dialog that #BIN raises.
            host.Do("enter FileName " + file);
            host.Do("press Open");
            // Another program holds the file open for reading.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                TestHost.Put(host, "B1=#START", "B2=#BIN(DATA?,3)");
                host.Do("click buttonStart");
            }
            // The three bytes show in hex, one per cell.
            Assert.Equal("41\t42\t43", TestHost.Cell(host, "C2:E2"));
        }
    }
}
