/*
 * Runs sequences from the sheet on slot 1 set to the virtual interface, whose command/response
 * table StartVirtual fills, and reads the results back as tab-joined cell text. Run puts the cells
 * and clicks Start; each command's reply lands in the column to its right, whether the command
 * sits in column B or in a column that #SUB reaches. Dialogs a run will raise are answered
 * beforehand with "press" or "enter", in the order they appear, and host.Dialogs holds every text
 * shown. Two tests click Stop from a WinForms timer, whose tick can only be handled while Start
 * keeps processing messages during a long step.
 */
using System.Windows.Forms;
using ExcelHost;
using Xunit;

namespace SequenceMaker.Tests
{
    /// <summary>
    /// Sequences on a virtual slot, run from the ribbon as a user does: cells in, Start, cells out.
    /// </summary>
    public class SequenceTests
    {
        /// <summary>
        /// Returns the same host, so a test can build the interface and run the sheet in one
        /// expression.
        /// </summary>
        private static Host Run(Host host, params string[] cells)
        {
            TestHost.Put(host, cells);
            host.Do("click buttonStart");
            return host;
        }

        [Fact]
        public void InstrumentCommandsAndTheSendFormsWriteTheRepliesBesideThem()
        {
            // Pairs are command then response: *IDN? answers SIM,1, MEAS? answers 1.5 and VOLT has
            // an empty reply.
            Host host = TestHost.StartVirtual(true, "*IDN?", "SIM,1", "MEAS?", "1.5", "VOLT", "");
            // A2 and A8 choose the slot for their rows, so row 8 goes to slot 3 while the others
            // use slot 1.
            Run(host, "B1=#START", "A2=#1", "B2=*IDN?", "B3=VOLT 1.5", "B4=#WRITE(MEAS?)", "B5=#QUERY(*IDN?)",
                "B6=#SEND(MEAS?)", "B7=#WRITE(VOLT 2)", "A8=#3", "B8=MEAS?");
            // Reading A2:C2 shows the slot tag, the command and the reply side by side.
            Assert.Equal("#1\t*IDN?\tSIM,1", TestHost.Cell(host, "A2:C2"));
            Assert.Equal("", TestHost.Cell(host, "C3"));
            // A query sent with #WRITE still leaves its reply beside the command.
            Assert.Equal("1.5", TestHost.Cell(host, "C4"));
            Assert.Equal("SIM,1", TestHost.Cell(host, "C5"));
            Assert.Equal("1.5", TestHost.Cell(host, "C6"));
            // A setter sent with #WRITE has no reply, so its cell stays empty.
            Assert.Equal("", TestHost.Cell(host, "C7"));
            // Slot 3 is not in use: the command cannot be sent.
            Assert.Equal("Error", TestHost.Cell(host, "C8"));
        }

        [Fact]
        public void JumpSubroutineAndEndSteerTheWalk()
        {
            Host host = TestHost.StartVirtual(true);
            // An address Excel refuses stops the run with the add-in's message; the next Start runs.
            host.Do("press OK");
            Run(host, "B1=#START", "B2=#JUMP(QQ0)");
            Assert.Equal(new[] { "SequenceMaker: " + Properties.Resources.MsgErrNotJumping + " QQ0" }, host.Dialogs);
            // Walk: #SUB runs D1 and D2 and then returns to B3, #JUMP skips B4, and #END stops
            // before B7; replies from column D land in column E.
            Run(host, "B1=#START", "B2=#SUB(D1)", "B3=#JUMP(B5)", "B4=#EVAL?(4)", "B5=#EVAL?(5)",
                "B6=#END", "B7=#EVAL?(7)", "D1=#EVAL?(1)", "D2=#EVAL?(2)");
            Assert.Equal("1", TestHost.Cell(host, "E1"));
            Assert.Equal("2", TestHost.Cell(host, "E2"));
            Assert.Equal("", TestHost.Cell(host, "C4"));
            Assert.Equal("5", TestHost.Cell(host, "C5"));
            Assert.Equal("", TestHost.Cell(host, "C7"));
            // The highlight of each command cell is taken off again, whichever way the walk left it.
            foreach (string cell in new[] { "B1", "B2", "B3", "B5", "B6", "D1", "D2" })
            {
                // B4 and B7 are never reached and so are not checked; each visited cell must be
                // back to ColorIndex -4142, which is Excel's xlColorIndexNone.
                Assert.Equal(-4142, ((Microsoft.Office.Interop.Excel.Range)host.Application.Range["Sheet1!" + cell]).Interior.ColorIndex);
            }
        }

        [Fact]
        public void OutputPlusClearAndCountFollowTheRepeats()
        {
            Host host = TestHost.StartVirtual(true, "MEAS?", "1.5");
            // Three passes of the whole sheet.
            host.Do("type editBoxRepeatNum 3");
            host.Do("tick checkBoxOverWrite on");
            TestHost.Put(host, "H1=old", "H2=old");
            ((ExcelStub.Range)host.Application.Range["Sheet1!H2:I2"]).Cells.Merge();
            Run(host, "B1=#START", "B2=#CLEAR(H1)", "B3=#CLEAR(I2)", "B4=#PLUS(E1)", "B5=#COUNT?", "B6=#OUTPUT(F1)", "B7=MEAS?", "B8=#OUTPUT(OFF)");
            Assert.Equal("", TestHost.Cell(host, "H2"));
            // #PLUS adds one to E1 on each pass: 3 passes give 3.
            Assert.Equal("3", TestHost.Cell(host, "E1"));
            // Overwrite: each pass writes over the one before, beside the commands until #OUTPUT, then
            // from its cell; the count runs from 0.
            Assert.Equal("2", TestHost.Cell(host, "C5"));
            // After #OUTPUT(F1) the single reply goes to F1, G1 gets nothing, and H1 was emptied
            // by #CLEAR(H1).
            Assert.Equal("1.5\t\t", TestHost.Cell(host, "F1:H1"));

            // Without it, each pass writes in the columns after the one before; the time log
            // puts the time of each pass beside #START.
            host.Do("tick checkBoxOverWrite off");
            Properties.Settings.Default.OptionTimeLog = true;
            // Only B2 to B5 are changed over the sheet of the first run; B5 is emptied and B1
            // keeps #START.
            Run(host, "B2=#COUNT?", "B3=#OUTPUT(C9)", "B4=MEAS?", "B5=");
            // Three passes with the count starting at 0 fill C2, D2 and E2 with 0, 1 and 2, and F2
            // stays empty.
            Assert.Equal("0\t1\t2\t", TestHost.Cell(host, "C2:F2"));
            // The #OUTPUT reply in row 9 shifts one column per pass, just as the count in row 2
            // does.
            Assert.Equal("1.5\t1.5\t1.5\t", TestHost.Cell(host, "C9:F9"));
            // One stamp per pass in C1:E1, each as year/month/day
            // hours:minutes:seconds.milliseconds.
            Assert.All(TestHost.Cell(host, "C1:E1").Split('\t'), time => Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d\.\d{3}$", time));
        }

        [Fact]
        public void ValueCommandsWriteTheirValues()
        {
            Host host = TestHost.StartVirtual(true);
            // The macro reads the fill of B10 while B10 is the command being run, and #MACRO?
            // writes what it returns into C10.
            host.Application.Macros["FillOfB10"] = args => ((Microsoft.Office.Interop.Excel.Range)host.Application.Range["Sheet1!B10"]).Interior.Color;
            // #PUT? writes into the cell it names rather than beside itself, and the text after a
            // macro name is passed on as its arguments.
            Run(host, "B1=#START", "B2=#VER?", "B3=#EVAL?(1+2)", "B4=#EVAL?(1/0)", "B5=#PUT?(F5,2*3)",
                "B6=#MACRO?(Concat,a,b)", "B7=#MACRO?(Twice,4)", "B8=#DATE?", "B9=#TIME?", "B10=#MACRO?(FillOfB10)");
            // The command being run is marked (yellow).
            Assert.Equal("65535", TestHost.Cell(host, "C10"));
            // #VER? writes the same version the ribbon label shows.
            Assert.Equal("1.00", TestHost.Cell(host, "C2"));
            Assert.Equal("3", TestHost.Cell(host, "C3"));
            // Division by zero gives the same Error text as a command that cannot be sent.
            Assert.Equal("Error", TestHost.Cell(host, "C4"));
            Assert.Equal("6", TestHost.Cell(host, "F5"));
            // Arguments reach the macros: Concat with a and b gives ab, and Twice with 4 gives 8.
            Assert.Equal("ab", TestHost.Cell(host, "C6"));
            Assert.Equal("8", TestHost.Cell(host, "C7"));
            Assert.Matches(@"^\d{4}/\d\d/\d\d$", TestHost.Cell(host, "C8"));
            Assert.Matches(@"^\d\d:\d\d:\d\d$", TestHost.Cell(host, "C9"));
        }

        [Fact]
        public void SplitDelimitersAndFormatsShapeTheReply()
        {
            // MEAS? answers one string holding both a comma and a semicolon, so each delimiter
            // setting splits it differently.
            Host host = Run(TestHost.StartVirtual(true, "MEAS?", "1.5,2.5;3", "EXP?", "1.5E+3"), "B1=#START", "B2=MEAS?", "B3=#SPLIT(ON)", "B4=MEAS?",
                "B5=#SPLITDELIMITER(;)", "B6=MEAS?", "B7=#SPLITDELIMITER()", "B8=MEAS?", "B9=#FORMAT(0.0E+00)", "B10=EXP?");
            // Before #SPLIT(ON) the reply stays whole in one cell.
            Assert.Equal("1.5,2.5;3", TestHost.Cell(host, "C2"));
            // With splitting on and the default delimiters, both the comma and the semicolon
            // split, which gives three cells.
            Assert.Equal("1.5\t2.5\t3", TestHost.Cell(host, "C4:E4"));
            // #SPLITDELIMITER(;) narrows splitting to the semicolon alone, so 1.5,2.5 stays
            // together.
            Assert.Equal("1.5,2.5\t3", TestHost.Cell(host, "C6:D6"));
            // An empty delimiter list leaves the reply whole, and D8 stays empty.
            Assert.Equal("1.5,2.5;3\t", TestHost.Cell(host, "C8:D8"));
            // #FORMAT applies its number format to a numeric reply: 1.5E+3 becomes 1.5E+03.
            Assert.Equal("1.5E+03", TestHost.Cell(host, "C10"));
        }

        [Fact]
        public void DialogCommandsAskTheUser()
        {
            Host host = TestHost.StartVirtual(true);
            // Answers in dialog order: 42 and OK for the input box, OK for the first message and
            // for the #LINE failure, and Cancel for the last message.
            host.Do("enter textBoxValue 42");
            host.Do("press OK");
            host.Do("press OK");
            host.Do("press OK");
            host.Do("press Cancel");
            // #LINE(hi) fails with the line-service message, and the run carries on past it to the
            // next #MSG.
            Run(host, "B1=#START", "B2=#INPUT?(Value?)", "B3=#MSG(\"hello\")", "B4=#LINE(hi)", "B5=#MSG(\"stop here\")", "B6=#EVAL?(6)");
            Assert.Equal("42", TestHost.Cell(host, "C2"));
            Assert.Equal(new[] { "SequenceMaker: Value?", "SequenceMaker: hello", "SequenceMaker: " + Properties.Resources.MsgErrLineServiceEnded, "SequenceMaker: stop here" }, host.Dialogs);
            // Cancel on a #MSG stops the run, so B6 never writes into C6.
            Assert.Equal("", TestHost.Cell(host, "C6"));
        }

        [Fact]
        public void StopDuringARunGoesToTheFinalBlock()
        {
            Host host = TestHost.StartVirtual(true);
            // #WAIT(5) holds the run long enough for the timer to click Stop, and the #FINAL block
            // in column D still runs after the stop.
            TestHost.Put(host, "B1=#START", "B2=#WAIT(5)", "B3=#EVAL?(3)", "D1=#FINAL", "D2=#EVAL?(7)");
            // A WinForms timer ticks on this thread, so it fires during the wait only because
            // Start keeps processing messages.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) => { timer.Stop(); host.Do("click buttonStop"); };
            timer.Start();
            host.Do("click buttonStart");
            // C3 is empty: the run never got past the wait.
            Assert.Equal("", TestHost.Cell(host, "C3"));
            Assert.Equal("7", TestHost.Cell(host, "E2"));
        }

        [Fact]
        public void SingleStartRunsOnePassFromTheActiveCell()
        {
            Host host = TestHost.StartVirtual(true);
            // Two repeats are set, yet Single Start still makes one pass.
            host.Do("type editBoxRepeatNum 2");
            TestHost.Put(host, "B1=#START", "B2=#PLUS(E1)", "B3=#PLUS(E2)");
            // Starting from B3 skips B2, so E1 stays empty and E2 gets 1.
            host.Do("select Sheet1!B3");
            host.Do("click buttonSingleStart");
            Assert.Equal("", TestHost.Cell(host, "E1"));
            Assert.Equal("1", TestHost.Cell(host, "E2"));
        }

        [Fact]
        public void TheChecksAtStartStopARunThatCannotGo()
        {
            // A plain start has no slot in use, which is the first check to fail.
            Host host = TestHost.Start();
            TestHost.Put(host, "B1=#START", "B2=#PLUS(E1)");
            // One OK for each failing check, in the order of the three clicks below.
            host.Do("press OK");
            host.Do("click buttonStart");
            host.Do("pick dropDownInterface1 Virtual");
            // A timeout of 0 fails the timeout check on the second click.
            host.Do("type editBoxTimeout 0");
            host.Do("press OK");
            host.Do("click buttonStart");
            host.Do("type editBoxTimeout 5");
            // B1 is emptied and the active cell moved to A10 before Single Start, which the add-in
            // reports with the empty-cell message.
            host.Do("put Sheet1!B1");
            host.Do("select Sheet1!A10");
            host.Do("press OK");
            host.Do("click buttonSingleStart");
            Assert.Equal(new[] { "SequenceMaker: " + Properties.Resources.MsgCheckInterfaceNone, "SequenceMaker: " + Properties.Resources.MsgCheckTimeout,
                "SequenceMaker: " + Properties.Resources.MsgEmptyCell }, host.Dialogs);
            // None of the three runs reached #PLUS.
            Assert.Equal("", TestHost.Cell(host, "E1"));
        }

        [Fact]
        public void ControlCommandsSteerTheInterfacesTheScreenAndTheTimings()
        {
            Host host = TestHost.StartVirtual(true, "*IDN?", "SIM");
            // Set inside the Look macro, which runs after #CALC(OFF) and #DISP(OFF2) and before
            // the ON commands, so they record the state partway through the run.
            bool? calculationManual = null, screenUpdating = null;
            host.Application.Macros["Look"] = args =>
            {
                calculationManual = host.Application.Calculation == Microsoft.Office.Interop.Excel.XlCalculation.xlCalculationManual;
                screenUpdating = host.Application.ScreenUpdating;
                return "";
            };
            // Answers the timeout-check dialog that #TIMEOUT(0) raises.
            host.Do("press OK");
            Run(host, "B1=#START", "B2=#CLOSE", "B3=*IDN?", "B4=#OPEN", "B5=*IDN?", "B6=#CALC(OFF)", "B7=#DISP(OFF2)", "B8=#MACRO(Look)",
                "B9=#DISP(ON)", "B10=#CALC(ON)", "B11=#CMDWAIT(0.1)", "B12=#TIMEOUT(0)", "B13=*IDN?");
            // After #CLOSE the slot is shut, so *IDN? cannot be sent until #OPEN.
            Assert.Equal("Error", TestHost.Cell(host, "C3"));
            Assert.Equal("SIM", TestHost.Cell(host, "C5"));
            Assert.True(calculationManual);
            Assert.False(screenUpdating);
            // #DISP(ON) and #CALC(ON) brought both settings back.
            Assert.True(host.Application.ScreenUpdating);
            Assert.Equal(Microsoft.Office.Interop.Excel.XlCalculation.xlCalculationAutomatic, host.Application.Calculation);
            Assert.Equal(new[] { "SequenceMaker: " + Properties.Resources.MsgCheckTimeout }, host.Dialogs);
            // The rejected #TIMEOUT stops the run before B13.
            Assert.Equal("", TestHost.Cell(host, "C13"));
        }

        [Fact]
        public void StopEndsAProgramStillRunning()
        {
            Host host = TestHost.StartVirtual(true);
            // #EXEC? starts /bin/sleep for 20 seconds, so the run only ends early if Stop ends
            // that program.
            TestHost.Put(host, "B1=#START", "B2=#EXEC?(\"/bin/sleep\", \"20\")", "B3=#EVAL?(3)");
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) => { timer.Stop(); host.Do("click buttonStop"); };
            timer.Start();
            var watch = System.Diagnostics.Stopwatch.StartNew();
            host.Do("click buttonStart");
            // Well under 20 seconds shows the program was ended rather than waited for; the
            // elapsed time is the failure message.
            Assert.True(watch.ElapsedMilliseconds < 10000, watch.ElapsedMilliseconds.ToString());
            // The run stopped before B3.
            Assert.Equal("", TestHost.Cell(host, "C3"));
        }
    }
}
