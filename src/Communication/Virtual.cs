/*
 * Simulates an instrument link: a send works out a reply and keeps it, and the next receive hands
 * that reply back through msgBuf. With SCPI support on, messages go through the Scpi object's
 * receive buffer and command search. Otherwise the longest matching command prefix in
 * VirtualCommands picks the reply, which can be fixed text, a value the user types in, or the
 * result of a macro run. IsRegistration, Command and Response are the state shared between send
 * and receive, so each ReceiveMsg belongs to the SendMsg before it. Binary receives read their
 * bytes from a file the user picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SequenceMaker;

namespace Communication
{
	class Virtual : Comm
	{
		/// <summary>
		/// Marker reply: when a matched entry's reply trims to this text (case-insensitive), the
		/// reply is asked from the user during the send.
		/// </summary>
		private const string ResponseInput = "${INPUT}";
		/// <summary>
		/// Reply prefix: the text after it is a comma-separated list, where the first item names
		/// the macro and the rest are its leading arguments.
		/// </summary>
		private const string ResponseMacroExec = "${MACRO}";
		/// <summary>
		/// Splits on a comma, with the spaces around it, only when an even number of double quotes
		/// follows it, so commas inside quoted fields stay put; for example a, "b,c" splits into a
		/// and "b,c".
		/// </summary>
		private readonly Regex RegexCommaSeparatedDoubleQuote = new Regex(@"\s*,\s*(?=(?:[^""]*""[^""]*"")*[^""]*$)", RegexOptions.Compiled);

		private Scpi Scpi { get; set; } = new Scpi();
		/// <summary>
		/// True once a send has produced a reply for the next ReceiveMsg to deliver.
		/// </summary>
		private bool IsRegistration { get; set; }
		private string Command { get; set; } = "";
		private string Response { get; set; } = "";

		public List<VirtualCommand> VirtualCommands { get; set; } = new List<VirtualCommand>();
		public bool SupportScpi { get; set; } = true;

		public Virtual()
        {

        }

		/// <summary>
		/// Must run before any send: it stores the command table and, with SCPI on, builds the
		/// parser's command set and resets its buffer and status. It always returns true.
		/// </summary>
		public override bool OpenInterface(List<VirtualCommand> virtualCommands, bool scpi)
		{
			bool ret = true;

			VirtualCommands = virtualCommands;
			SupportScpi = scpi;
			IsRegistration = false;
			Command = "";
			Response = "";

			if (SupportScpi)
			{
				Scpi.MakeScpiCommands(virtualCommands);
				Scpi.ClearReceiveBuffer();
				Scpi.ResetStatus();
			}

			return ret;
		}

		public override bool CloseInterface()
		{
			return true;
		}

		public override bool SendMsg(string strMsg)
		{
			return SearchCommand(strMsg, SupportScpi);
		}

		public override bool SendMsg(byte[] sendData)
		{
			// Bytes 0x01 0xAB become "01AB"; binary sends are matched against the table as hex
			// text and never go through SCPI.
			string temp = BitConverter.ToString(sendData).Replace("-", string.Empty);
			return SearchCommand(temp, false);
		}

		/// <summary>
		/// Discards any earlier pending reply first. It returns false only on an abort, a cancelled
		/// input or a failed macro; an unmatched message still returns true, with nothing
		/// registered.
		/// </summary>
		bool SearchCommand(string strMsg, bool supportScpi)
		{
			bool ret = true;
			IsRegistration = false;
			Command = strMsg;
			Response = "";

			if (supportScpi)
			{
				Scpi.StoreReceiveBuffer(strMsg + "\r\n");

				string cmd = "";
				// Each command taken from the buffer is looked up in turn, and non-empty replies
				// are joined with the terminator; replies "1" and "2" give "1", then the
				// terminator, then "2".
				while (Scpi.GetReceiveCommand(ref cmd))
				{
					if (Scpi.SearchCommand(cmd))
					{
						if (Scpi.Response != "")
						{
							if (Response != "")
							{
								Response += terminator;
							}
							Response += Scpi.Response;
							IsRegistration = true;
						}
					}
					else if (Scpi.IsAbort)
					{
						// An abort stops the commands that remain in this message.
						errMsg = "Abort";
						ret = false;
						break;
					}
				}
				Scpi.ClearReceiveBuffer();
			}
			else
			{
				// Chooses the entry whose non-empty Command is a prefix of the message, preferring
				// the longest. The stable sort keeps the earlier entry on ties. For example,
				// entries "MEAS" and "MEAS:VOLT" with message "MEAS:VOLT 5" select "MEAS:VOLT",
				// and -1 means no entry matched.
				int index = VirtualCommands
					.Select((commands, i) => (commands, index: i))
					.Where(x => x.commands.Command.Length > 0 && strMsg.StartsWith(x.commands.Command))
					.OrderByDescending(x => x.commands.Command.Length)
					.Select(x => (int?)x.index)
					.FirstOrDefault() ?? -1;

				if (index >= 0)
				{
					if (VirtualCommands[index].Response.Trim().Equals(ResponseInput, StringComparison.OrdinalIgnoreCase))
					{
						// The input dialog opens only when the message equals the command exactly;
						// with trailing text, Response stays empty but is still registered.
						if (VirtualCommands[index].Command.Length == strMsg.Length)
						{
							using (var form = new Form_Input(strMsg.Trim(), "", 0))
							{
								form.ShowDialog();

								if (form.DialogResult == DialogResult.Cancel)
								{
									errMsg = "Abort";
									ret = false;
								}
								else
								{
									Response = form.Value;
								}
							}
						}
					}
					else if (VirtualCommands[index].Response.Trim().StartsWith(ResponseMacroExec))
					{
						// Takes the text after the marker, so a reply of ${MACRO} M, "a" gives
						// param M, "a".
						string param = VirtualCommands[index].Response.Trim().Substring(ResponseMacroExec.Length, VirtualCommands[index].Response.Trim().Length - ResponseMacroExec.Length).TrimStart();
						string[] macroArgs = new string[] { };

						if (param.Length > 0)
						{
							// CsvHelper を使うとややこしいので、自身で double quote を除去する.
							macroArgs = RegexCommaSeparatedDoubleQuote.Split(param);

							for (int i = 0; i < macroArgs.Length; i++)
							{
								macroArgs[i] = macroArgs[i].Trim('\"');
							}
						}

						// Any text after the matched prefix adds more macro arguments after the
						// table's own; command "SET" with message "SET1,2" adds "1" and "2".
						string cmdArg = strMsg.Substring(VirtualCommands[index].Command.Length, strMsg.Length - VirtualCommands[index].Command.Length);

						string[] cmdArgs = new string[] { };
						if (cmdArg.Length > 0)
						{
							// CsvHelper を使うとややこしいので、自身で double quote を除去する.
							cmdArgs = RegexCommaSeparatedDoubleQuote.Split(cmdArg);

							for (int i = 0; i < cmdArgs.Length; i++)
							{
								cmdArgs[i] = cmdArgs[i].Trim('\"');
							}
						}

						string[] joinArgs = macroArgs.Concat(cmdArgs).ToArray();
						// Run takes the macro name plus 30 optional arguments. Unused slots stay
						// Type.Missing, and anything past 31 items in total is dropped.
						object[] execArgs = Enumerable.Repeat(Type.Missing, 31).ToArray();
						var copyLength = joinArgs.Length > 31 ? 31 : joinArgs.Length;
						Array.Copy(joinArgs, 0, execArgs, 0, copyLength);

						try
						{
							object value = Globals.ThisAddIn.Application.Run(execArgs[0], execArgs[1], execArgs[2], execArgs[3], execArgs[4], execArgs[5], execArgs[6], execArgs[7], execArgs[8], execArgs[9]
																		   , execArgs[10], execArgs[11], execArgs[12], execArgs[13], execArgs[14], execArgs[15], execArgs[16], execArgs[17], execArgs[18], execArgs[19]
																		   , execArgs[20], execArgs[21], execArgs[22], execArgs[23], execArgs[24], execArgs[25], execArgs[26], execArgs[27], execArgs[28], execArgs[29], execArgs[30]);
							// A macro that returns no value answers with empty text.
							Response = Convert.ToString(value);
						}
						catch(Exception)
						{
							// Any exception from Run ends here.
							errMsg = "Error";
							ret = false;
						}
					}
					else
					{
						Response = VirtualCommands[index].Response;
					}

					// Set for every matched entry, even when Response stayed empty.
					IsRegistration = true;
				}
			}
			return ret;
		}

		/// <summary>
		/// Delivers the pending reply once and then clears it, so a second receive without a new
		/// send gives an empty buffer. timeout_ms is not used, and the method always returns true.
		/// </summary>
		public override bool ReceiveMsg(long timeout_ms)
		{
			bool ret = true;
			msgBuf.Clear();
			errMsg = "";

			if (IsRegistration)
			{
				msgBuf.Append(Response);
			}
			IsRegistration = false;
			Command = "";
			Response = "";

			return ret;
		}

		/// <summary>
		/// バイナリデータの受信処理
		/// </summary>
		/// <param name="receiveData">受信したデータ</param>
		/// <param name="receiveLength">受信するデータの長さ</param>
		/// <param name="resultLength">受信したデータの長さ</param>
		/// <param name="timeout">受信待ち時間(msec)</param>
		/// <returns>タイムアウト時にはfalseを返す。</returns>
		public override bool ReceiveMsg(ref byte[] receiveData, int receiveLength, ref int resultLength, Int64 timeout, bool checkAbort = true)
		{
			// Simulates a binary reply by reading up to receiveLength bytes from a user-chosen
			// file. The timeout and checkAbort arguments are not used.
			bool bRet = true;
			msgBuf.Clear();
			errMsg = "";
			abort = false;

			using (var openFileDialog = new OpenFileDialog()
			{
				Filter = SequenceMaker.Properties.Resources.CaptionFilterAllFile,
				Title = SequenceMaker.Properties.Resources.Receive,
				RestoreDirectory = true
			})
			{
				if (openFileDialog.ShowDialog() == DialogResult.Cancel)
				{
					resultLength = 0;
					SetErrorMessage("Abort", "");
					return false;
				}

				try
				{
					using (var fileStream = new System.IO.FileStream(openFileDialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
					{
						using (var binaryReader = new System.IO.BinaryReader(fileStream))
						{
							// A single Read can return fewer bytes than asked for when the file is
							// shorter, and resultLength is the count actually copied.
							resultLength = binaryReader.Read(receiveData, 0, receiveLength);
						}
					}
					bRet = true;
				}
				catch (Exception ex)
				{
					SetErrorMessage("Error", ex.Message);
					bRet = false;
				}

				return bRet;
			}
		}

		/// <summary>
		/// データ受信及び送信のメッセージ
		/// </summary>
		/// <param name="strMsg">送信するコマンド</param>
		/// <param name="timeout_ms">受信待ち時間(msec)</param>
		/// <param name="opt">送信オプション</param>
		/// <returns>タイムアウト時にはfalseを返す。</returns>
		public override bool SendQueryMsg(string strMsg, Int64 timeout_ms, SEND_OPTION opt)
		{
			// With SCPI on, AUTO reads back only when the message contains '?'. Without SCPI, AUTO
			// always reads back.
			bool IsReceive()
			{
				bool ret = false;

				if (SupportScpi)
				{
					ret = (opt == SEND_OPTION.AUTO && strMsg.Contains("?")) || opt == SEND_OPTION.RECEIVE_ONLY || opt == SEND_OPTION.SEND_AND_RECEIVE;
				}
				else
				{
					ret = opt == SEND_OPTION.AUTO || opt == SEND_OPTION.RECEIVE_ONLY || opt == SEND_OPTION.SEND_AND_RECEIVE;
				}
				return ret;
			}

			bool bRet = false;

			// RECEIVE_ONLY skips the send and reads the reply still pending from an earlier send.
			if (opt == SEND_OPTION.AUTO || opt == SEND_OPTION.SEND_ONLY || opt == SEND_OPTION.SEND_AND_RECEIVE)
			{
				bRet = this.SendMsg(strMsg);
			}
			else
			{
				bRet = true;
			}

			if (bRet && IsReceive())
			{
				bRet = this.ReceiveMsg(timeout_ms);
			}
			return bRet;
		}

		/// <summary>
		/// Drops the pending reply so the next receive is empty; the Scpi buffer is left as it is.
		/// </summary>
		public override void DiscardReceiveBuffer()
		{
			IsRegistration = false;
			Command = "";
			Response = "";
		}

	}   // Virtual
}
