/*
 * Writes a full-sized parameter object to an XML file through the exported functions, reads it
 * back into a fresh object, and compares the two by serializing each with XmlSerializer. Equal
 * objects give the same text, so one string comparison covers every field, including the few set
 * away from their defaults.
 */
using System.IO;
using System.Xml.Serialization;
using Xunit;

namespace SequenceMaker.Tests
{
    public class SettingsFileTests
    {
        private static string Xml(SequenceMakerParameter parameter)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(SequenceMakerParameter)).Serialize(writer, parameter);
            return writer.ToString();
        }

        [Fact]
        public void AFileWrittenReadsBackAsItWasWritten()
        {
            // Called for its effect alone, which is a started add-in with fresh settings.
            TestHost.Start();
            var functions = new ExportFunctions();
            var written = new SequenceMakerParameter(Ribbon.InterfaceCount, Ribbon.VirtualInterfaceCommandCount, Ribbon.SeparateDelimiterCount);
            // The values set in the last slot, the last virtual command and the last delimiter
            // check that the far end of each list survives.
            written.InterfaceParameter[4].LanIp = "127.0.0.1";
            written.InterfaceParameter[11].VirtualCommand[99].Response = "last";
            written.OptionParameter.SeparateDelimiter[5] = "|";
            written.IntervalParameter.Time = 2.5;
            string file = Path.Combine(TestHost.NewFolder(), "setting.xml");
            // Both write and read return 0 on success.
            Assert.Equal(0, functions.WriteSequenceMakerSetting(written, file));

            object read = functions.CreateSequenceMakerParameter();
            Assert.Equal(0, functions.ReadSequenceMakerSetting(ref read, file));
            var parameter = (SequenceMakerParameter)read;
            // The counts read back match the sizes given to the constructor: 12 slots, 100 virtual
            // commands and 6 delimiters.
            Assert.Equal(12, parameter.InterfaceParameter.Count);
            Assert.Equal(100, parameter.InterfaceParameter[0].VirtualCommand.Count);
            Assert.Equal(6, parameter.OptionParameter.SeparateDelimiter.Count);
            Assert.Equal(Xml(written), Xml(parameter));
        }
    }
}
