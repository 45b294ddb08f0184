using System.Collections.Generic;
using Communication;
using Xunit;

namespace SequenceMaker.Tests
{
    public class VirtualInterfaceTests
    {
        private static Virtual Open(bool scpi, params VirtualCommand[] table)
        {
            Virtual virtualInterface = new Virtual();
            Assert.True(virtualInterface.OpenInterface(new List<VirtualCommand>(table), scpi));
            return virtualInterface;
        }

        [Fact]
        public void ScpiCompoundQueryIsAnsweredFromTheTableAndTheBuiltInCommands()
        {
            Virtual virtualInterface = Open(true, new VirtualCommand("MEASure:VOLTage?", "1.25"));
            virtualInterface.SendQueryMsg("MEAS:VOLT?;*OPC?", 1000, Comm.SEND_OPTION.AUTO);
            Assert.Equal("1.25;1", virtualInterface.MsgBuf);
        }

        [Fact]
        public void WithoutScpiTheLongestCommandThatPrefixesTheMessageAnswers()
        {
            Virtual virtualInterface = Open(false, new VirtualCommand("MEAS", "short"), new VirtualCommand("MEAS:VOLT", "long"), new VirtualCommand("", "empty"));
            virtualInterface.SendQueryMsg("MEAS:VOLT? 5", 1000, Comm.SEND_OPTION.AUTO);
            Assert.Equal("long", virtualInterface.MsgBuf);
            virtualInterface.SendQueryMsg("MEASURE", 1000, Comm.SEND_OPTION.AUTO);
            Assert.Equal("short", virtualInterface.MsgBuf);
        }
    }
}
