/*
 * The part of ExcelControl that walks the command cells: the main loop, the cell helpers it and the
 * #commands use, #SUB and #CAMERA?. A command sits in a column and runs from the start cell down;
 * the cell to its left may tag the interface (#1 to #12), and results go to the cells on its right
 * or to where #OUTPUT points.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace SequenceMaker
{
    public partial class ExcelControl
    {
        // Highlight of the command being run (yellow, as BGR).
        private const int HighlightColor = 0x00FFFF;
        private const int xlColorIndexNone = -4142;

        /// <summary>
        /// Runs the sequence: each pass walks the cells from the start cell down to an empty cell;
        /// the repeat count gives the passes (0 runs until Stop), a single start runs one.
        /// </summary>
        private void InterfaceControl()
        {
            execcell = startcell;
            outputcell = null;
            outidx = 0;
            cmd_valid = false;
            send_opt = Communication.Comm.SEND_OPTION.SEND_ONLY;
            StringExtensions.TryParse.StringToValue(Properties.Settings.Default.ControlTimeout, out ControlTimeout_ms, 1000);
            StringExtensions.TryParse.StringToValue(Properties.Settings.Default.ControlWait, out ControlWait_ms, 1000);
            StringExtensions.TryParse.StringToValue(Properties.Settings.Default.ControlRepeatNum, out int repeatNum);
            // Waiting_ms reads the bar as text, so it must hold text before the first wait.
            Globals.ThisAddIn.Application.StatusBar = Properties.Resources.AppName;
            // Columns the pass wrote; without Overwrite the next pass writes in the ones after.
            int passWidth = 0;

            while (true)
            {
                if (!continueMeas)
                {
                    if (!isBeforeFinal)
                    {
                        break;
                    }
                    // Stop found a #FINAL block: run it, then end.
                    SetIdx(0);
                    execcell = finalCell;
                    outputcell = null;
                    isBeforeFinal = false;
                    isFinalProcessing = true;
                    continueMeas = true;
                    ClearRange();
                }

                string text;
                ReadCell(out text, execcell, idx);
                if (text is null)
                {
                    Excel.Range back = PopRange();
                    if (back != null)
                    {
                        // End of a subroutine: go on after the #SUB cell.
                        SetIdx(0);
                        execcell = back;
                        continue;
                    }
                    measCount++;
                    if (isSingleStart || isFinalProcessing || (repeatNum != 0 && measCount >= repeatNum))
                    {
                        break;
                    }
                    if (!Properties.Settings.Default.OptionOverWrite)
                    {
                        ofs_keep += passWidth;
                    }
                    passWidth = 0;
                    SetIdx(0);
                    execcell = startcell;
                    // A new pass starts beside its commands, as the run does, until its #OUTPUT cell runs.
                    outputcell = null;
                    continue;
                }

                Highlight();
                if (outputcell != null)
                {
                    writecell = outputcell;
                    writeidx = outidx;
                }
                else
                {
                    writecell = execcell;
                    writeidx = idx;
                    ofs = 1;
                }

                isCapture = false;
                isBinary = false;
                isFile = false;
                isPoll = false;
                receivesize = 0;
                pollCond.Clear();
                if (!text.StartsWith("#"))
                {
                    send_opt = Communication.Comm.SEND_OPTION.SEND_ONLY;
                    // A plain command that the binary classes capture or save is read as #IMG or #FILE reads it.
                    isCapture = ieee4882Binary.MatchCapture(text);
                    isFile = ieee4882Binary.MatchSave(text);
                }
                cmd = text;

                int lastIdx = idx;
                Excel.Range lastCell = execcell;
                if (IsAddinCommand(text, false))
                {
                    // A command whose check already wrote an error and moved on is not run again.
                    if (idx == lastIdx && execcell == lastCell && continueMeas)
                    {
                        IsAddinCommand(text, true);
                    }
                }
                else if (CommandSendCheck())
                {
                    Exchange();
                    if (continueMeas && ControlWait_ms > 0)
                    {
                        Waiting_ms(ControlWait_ms);
                    }
                }
                passWidth = Math.Max(passWidth, outputcell != null ? ofs : ofs - 1);
                System.Windows.Forms.Application.DoEvents();
            }
            SetIdx(0);
        }

        /// <summary>
        /// Sends cmd to the interface tagged left of the command and writes what comes back.
        /// </summary>
        private void Exchange()
        {
            I_PARAM p = new I_PARAM { owner = this, itfNo = GetInterfaceNo(execcell) };
            Communication.Comm comm = intf[p.itfNo];
            if (comm == null || !isopen[p.itfNo])
            {
                SimpleOutput("Error");
                return;
            }
            OutputCommandMonitor(cmd, p.itfNo, Direction.Send);

            if (Properties.Settings.Default.OptionCommTimeLog)
            {
                WriteCell(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"), writecell, writeidx, ofs_keep + ofs, "yyyy/mm/dd hh:mm:ss.000");
                ofs++;
            }

            if (isCapture || isBinary || isFile)
            {
                ExchangeBinary(comm);
            }
            else if (send_opt == Communication.Comm.SEND_OPTION.SEND_BINARY_ONLY)
            {
                comm.SendMsg(StringExtensions.StringExtensions.ToByteArray(cmd));
                SetIdx(idx + 1);
            }
            else if (isPoll)
            {
                // Asks again every #CMDWAIT until the reply is one of the conditions.
                while (true)
                {
                    comm.SendQueryMsg(cmd, ControlTimeout_ms, Communication.Comm.SEND_OPTION.SEND_AND_RECEIVE);
                    if (!WriteCell(comm.MsgBuf, writecell, writeidx, ofs_keep + ofs, GetCellFormat(comm.MsgBuf)))
                    {
                        return;
                    }
                    OutputCommandMonitor(comm.MsgBuf, p.itfNo, Direction.Receive);
                    if (pollCond.Contains(comm.MsgBuf))
                    {
                        break;
                    }
                    Waiting_ms(ControlWait_ms);
                    if (!continueMeas)
                    {
                        WriteCell("Abort", writecell, writeidx, ofs_keep + ofs);
                        break;
                    }
                    System.Windows.Forms.Application.DoEvents();
                }
                SetIdx(idx + 1);
                ofs++;
            }
            else
            {
                Communication.Comm.SEND_OPTION option = send_opt == Communication.Comm.SEND_OPTION.SEND_ONLY ? Communication.Comm.SEND_OPTION.AUTO : send_opt;
                comm.SendQueryMsg(cmd, ControlTimeout_ms, option);
                if (InterfaceControlCheck(ref p))
                {
                    OutputCommandMonitor(comm.MsgBuf, p.itfNo, Direction.Receive);
                    OutputReply(comm.MsgBuf);
                }
                else
                {
                    SetIdx(idx + 1);
                }
            }
        }

        /// <summary>
        /// #IMG, #BIN and #FILE: a block with its own length (IEEE 488.2) or of the given size.
        /// </summary>
        private void ExchangeBinary(Communication.Comm comm)
        {
            binaryData = receivesize > 0 ? (Binary.BinaryBase)simpleBinary : ieee4882Binary;
            if (!binaryData.Receive(comm, cmd, ControlTimeout_ms, receivesize))
            {
                SimpleOutput(comm.MsgBuf != "" ? comm.MsgBuf : "Error");
                return;
            }
            if (isCapture)
            {
                Excel.Range cell = writecell.get_Offset(writeidx, ofs_keep + ofs);
                if (!binaryData.Paste((float)cell.Left, (float)cell.Top))
                {
                    WriteCell("Error", writecell, writeidx, ofs_keep + ofs);
                }
                SetIdx(idx + 1);
                ofs++;
            }
            else if (isFile)
            {
                Excel.Workbook book = Globals.ThisAddIn.Application.ActiveWorkbook;
                Excel.Worksheet sheet = Globals.ThisAddIn.Application.ActiveSheet as Excel.Worksheet;
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Sequence Maker");
                Directory.CreateDirectory(folder);
                string fileName = Path.Combine(folder, Path.GetFileNameWithoutExtension(book.Name) + "_" + sheet.Name + DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss-fff") + ".bin");
                SimpleOutput(binaryData.Save(fileName) ? fileName : "Error");
            }
            else
            {
                foreach (string value in binaryData.ToStringList())
                {
                    WriteCell(value, writecell, writeidx, ofs_keep + ofs, "@");
                    ofs++;
                }
                SetIdx(idx + 1);
            }
        }

        /// <summary>
        /// Writes a reply right of the command, one part a cell when the separate option is on.
        /// </summary>
        private void OutputReply(string reply)
        {
            string[] parts = { reply };
            if (isSeparateComma && Array.Exists(delimiterList, d => !string.IsNullOrEmpty(d)))
            {
                parts = reply.Split(Array.FindAll(delimiterList, d => !string.IsNullOrEmpty(d)), StringSplitOptions.None);
            }
            foreach (string part in parts)
            {
                if (!WriteCell(part, writecell, writeidx, ofs_keep + ofs, GetCellFormat(part)))
                {
                    return;
                }
                ofs++;
            }
            SetIdx(idx + 1);
        }

        /// <summary>
        /// Marks the current command cell, keeping its fill for RestoreColor.
        /// </summary>
        private void Highlight()
        {
            if (!isDrawDisp || cmd_valid)
            {
                return;
            }
            Excel.Range cell = execcell.get_Offset(idx, 0);
            isCellColor = Convert.ToInt32(cell.Interior.ColorIndex) != xlColorIndexNone;
            cellColor = cell.Interior.Color;
            cell.Interior.Color = HighlightColor;
            cmd_valid = true;
        }

        /// <summary>
        /// Gives the command cell at row index its own fill back.
        /// </summary>
        private void RestoreColor(int index)
        {
            if (!cmd_valid)
            {
                return;
            }
            Excel.Range cell = execcell.get_Offset(index, 0);
            if (isCellColor)
            {
                cell.Interior.Color = cellColor;
            }
            else
            {
                cell.Interior.ColorIndex = xlColorIndexNone;
            }
            cmd_valid = false;
        }

        /// <summary>
        /// Text of the cell at the offset, trimmed; null when it is empty or off the sheet.
        /// </summary>
        private void ReadCell(out string value, Excel.Range cell, int rowOffset = 0, int columnOffset = 0)
        {
            value = null;
            try
            {
                object content = cell.get_Offset(rowOffset, columnOffset).Value2;
                if (content != null)
                {
                    value = Convert.ToString(content, CultureInfo.InvariantCulture).Trim();
                    if (value == "")
                    {
                        value = null;
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
        }

        /// <summary>
        /// Writes value at the offset, the number format first. A cell that holds something is
        /// overwritten only after the user agrees, unless the option or #OW says not to ask (or
        /// noOverwriteCheck). Returns false when nothing was written.
        /// </summary>
        private bool WriteCell(string value, Excel.Range cell, int rowOffset, int columnOffset, string format = "", bool noOverwriteCheck = false)
        {
            Excel.Range target;
            try
            {
                target = cell.get_Offset(rowOffset, columnOffset);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return false;
            }

            if (!isOverwrite && !noOverwriteCheck && target.Value2 != null)
            {
                if (MessageBox.Show(Properties.Resources.MsgCheckOverWrite + System.Environment.NewLine + target.Address, Properties.Resources.AppName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                {
                    SetIdx(0);
                    continueMeas = false;
                    return false;
                }
                isOverwrite = true;
            }

            if (format != "" && !isKeepFormat)
            {
                target.NumberFormat = format;
            }
            target.Value2 = value;
            return true;
        }

        /// <summary>
        /// Shows the cell, on its own sheet.
        /// </summary>
        private void ScrollCell(Excel.Range cell)
        {
            if (cell != null)
            {
                Globals.ThisAddIn.Application.Goto(cell, true);
            }
        }

        /// <summary>
        /// #SUB: runs the block at the address, then goes on after the #SUB cell.
        /// </summary>
        private void Subroutine(string cell)
        {
            if (IsValidCell(cell, Properties.Resources.MsgErrNotJumping))
            {
                Excel.Range target = Globals.ThisAddIn.Application.Range[GetfullrangeName(cell)];
                PushRange(execcell.get_Offset(idx + 1, 0));
                SetIdx(0);
                execcell = target;
            }
        }

        /// <summary>
        /// #CAMERA?: a picture from the camera at the output cell, sizePt wide (empty or 0: as taken).
        /// </summary>
        private void Camera(string sizePt)
        {
            if (Properties.Settings.Default.OptionCommTimeLog)
            {
                ofs++;
            }
            Excel.Range cell = writecell.get_Offset(writeidx, ofs_keep + ofs);
            if (!cameracontrol.Paste((float)cell.Left, (float)cell.Top, sizePt))
            {
                WriteCell("Error", writecell, writeidx, ofs_keep + ofs);
            }
            SetIdx(idx + 1);
            ofs++;
        }
    }
}
