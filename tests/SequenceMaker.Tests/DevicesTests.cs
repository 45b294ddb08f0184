/*
 * Runs sheets of # commands against devices and checks what they write in column C, the pictures
 * pasted on the sheet, and the files, dialogs and sounds they leave. Each test sets the options
 * the commands read before the run and reads the results straight after the start click.
 */
using System;
using System.IO;
using System.Linq;
using ExcelHost;
using Xunit;

namespace SequenceMaker.Tests
{
    /// <summary>
    /// The #commands that reach a DIO board, a camera, an instrument's binary data, a sound file or
    /// another program.
    /// </summary>
    public class DevicesTests
    {
        private static Host Start(bool lan, params string[] cells)
        {
            Machine.SetUp(Environment.CurrentDirectory);
            Host host = lan ? TestHost.Start() : TestHost.StartVirtual(true);
            if (lan)
            {
                host.Do("pick dropDownInterface1 LAN");
                host.Do("type editBoxLanIp1 127.0.0.1");
                host.Do("type editBoxLanPort1 " + TestInstrument.Port);
            }
            // Options are set before the cells are put and the run started, so the run sees DIO000
            // and the USB camera.
            Properties.Settings.Default.OptionNotEndMsg = true;
            Properties.Settings.Default.OptionContecDigitalIoDeviceName = "DIO000";
            Properties.Settings.Default.OptionCameraEnable = true;
            Properties.Settings.Default.OptionCameraSelect = "USB Camera";
            TestHost.Put(host, cells);
            host.Do("click buttonStart");
            return host;
        }

        private static int Pictures(Host host)
        {
            // Counts the pictures on the active sheet through the ExcelStub worksheet.
            return ((ExcelStub.Worksheet)host.Application.ActiveSheet).Sheet.Pictures.Count;
        }

        [Fact]
        public void DigitalOutputsComeBackOnTheInputs()
        {
            Host host = Start(false, "B1=#START", "B2=#OUTBYTE(0,165)", "B3=#INBYTE?(0)", "B4=#OUTBIT(9,1)", "B5=#INBIT?(9)", "B6=#POLLINBIT?(9,1)", "B7=#POLLINBYTE?(0,7,165)",
                "B8=#POLLINBIT?(99,1)", "B9=#POLLINBYTE?(99,1)", "B10=#INBYTE?(0)", "B11=#INBIT?(65545)");
            // 165 written to port 0 and bit 9 set to 1 read back on the inputs, and the polls with
            // 1 and 165 as targets are expected to return them.
            Assert.Equal("165", TestHost.Cell(host, "C3"));
            Assert.Equal("1", TestHost.Cell(host, "C5"));
            Assert.Equal("1", TestHost.Cell(host, "C6"));
            // C8 to C10 come back as one newline-joined string with \r removed; C11's 65545 is
            // 65536 plus 9, so its Error shows the number is not folded onto bit 9.
            Assert.Equal("165", TestHost.Cell(host, "C7"));
            // A failed poll read writes Error and the next command still runs.
            Assert.Equal("Error\nError\n165", TestHost.Cell(host, "C8:C10").Replace("\r", ""));
            // A bit number past the 16-bit range is no bit.
            Assert.Equal("Error", TestHost.Cell(host, "C11"));
            Assert.Equal(new[] { "DIO000" }, new ExportFunctions().GetContecDigitalIoDeviceName());
        }

        [Fact]
        public void AMissingDioDeviceWritesError()
        {
            Machine.SetUp(Environment.CurrentDirectory);
            Host host = TestHost.StartVirtual(true);
            Properties.Settings.Default.OptionNotEndMsg = true;
            // DIO999, unlike the DIO000 the other tests use, is expected to be missing, so
            // #INBYTE? writes Error.
            Properties.Settings.Default.OptionContecDigitalIoDeviceName = "DIO999";
            TestHost.Put(host, "B1=#START", "B2=#INBYTE?(0)");
            host.Do("click buttonStart");
            Assert.Equal("Error", TestHost.Cell(host, "C2"));
        }

        [Fact]
        public void TheCameraPutsAPictureOnTheSheetOrInAFile()
        {
            Host host = Start(false, "B1=#START", "B2=#CAMERA?", "B3=#CAMERAFILE?");
            // #CAMERA? pastes one picture, and #CAMERAFILE? writes the path of a saved file in C3.
            Assert.Equal(1, Pictures(host));
            string file = TestHost.Cell(host, "C3");
            Assert.True(File.Exists(file), file);
            Assert.Equal(new[] { "USB Camera" }, new ExportFunctions().GetCameraDeviceName());
        }

        [Fact]
        public void AnInstrumentsBinaryBlockBecomesAPictureValuesOrAFile()
        {
            Host host = Start(true, "B1=#START", "B2=#IMG(DATA?)", "B3=#BIN(DATA?)", "B4=#FILE(DATA?)", "B5=#SENDBIN(4C 45 56 45 4C 20 37 0A)", "B6=#POLL?(LEVEL?,3,7)", "B7=HCOP:DATA?");
            // #BIN spreads the block as two-digit hex, one byte to a cell from C, read back
            // tab-joined; #FILE writes the path of a file holding the block.
            byte[] picture = Instrument.Instrument.Picture();
            // #IMG and the plain capture command HCOP:DATA? each paste a picture.
            Assert.Equal(2, Pictures(host));
            Assert.Equal("42\t4D\t" + picture[2].ToString("X2"), TestHost.Cell(host, "C3:E3"));
            Assert.Equal(picture, File.ReadAllBytes(TestHost.Cell(host, "C4")));
            // C6 reads 7 after the #SENDBIN of B5 has sent its bytes.
            Assert.Equal("7", TestHost.Cell(host, "C6"));
        }

        [Fact]
        public void SoundProgramsAndImageMessagesUseTheFilesBesideTheBook()
        {
            Host host = TestHost.StartVirtual(true);
            Properties.Settings.Default.OptionNotEndMsg = true;
            string folder = host.Application.ActiveWorkbook.Path;
            // Empty sound data and the instrument's picture are written beside the active book,
            // where the commands are expected to find their relative names.
            File.WriteAllBytes(Path.Combine(folder, "beep.wav"), new byte[4]);
            File.WriteAllBytes(Path.Combine(folder, "pic.bmp"), Instrument.Instrument.Picture());
            // One OK is pressed ahead of the run, which is expected to show exactly one dialog:
            // the #MSG text after the add-in's name.
            host.Do("press OK");
            TestHost.Put(host, "B1=#START", "B2=#SOUND(beep.wav)", "B3=#EXEC?(echo, \"hi\")", "B4=#MSG(\"look\", \"pic.bmp\")", "B5=#EVAL?(5)");
            host.Do("click buttonStart");
            // MediaPlayer.Played holds the path the last Play was given, so the relative beep.wav
            // must resolve beside the book.
            Assert.Equal(Path.Combine(folder, "beep.wav"), System.Windows.Media.MediaPlayer.Played);
            Assert.Equal("hi", TestHost.Cell(host, "C3"));
            Assert.Equal("SequenceMaker: look", host.Dialogs.Single());
            // C5 shows the run went on past the message.
            Assert.Equal("5", TestHost.Cell(host, "C5"));
        }
    }
}
