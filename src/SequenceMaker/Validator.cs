/*
 * Checks the saved interface and control settings before use, stopping at the first problem with a
 * message box and returning false, so each call shows at most one message. IsValidParameter runs
 * the checks in a fixed order. It first confirms that some link is configured, then checks each
 * RS_USB or LAN link's own fields, then looks for clashes between pairs of links, and finally
 * checks the timeout, wait and repeat settings. The numeric checks all share IsNumericMinMaxOK for
 * ranges, while the LAN address uses IPAddress.TryParse. Link type codes are read from
 * Properties.Settings.Default as strings and converted with int.Parse.
 */
using System;
using System.Windows.Forms;
using System.Net;
using StringExtensions;
using Communication;

namespace SequenceMaker
{
    class Validator
    {
        /// <summary>
        /// Returns true only when every check passes; result stays false on every early return.
        /// Per-link settings are indexed from 0 to Ribbon.InterfaceCount - 1.
        /// </summary>
        public static bool IsValidParameter()
        {
            bool result = false;

            // Settings are laid out for 12 links; this loop only proves that at least one link is
            // not INTERFACE_TYPE.NONE.
            for (int ifcNo = 0; ifcNo < Ribbon.InterfaceCount; ifcNo++)
            {
                if (int.Parse(Properties.Settings.Default.Interface[ifcNo]) != (int)INTERFACE_TYPE.NONE)
                {
                    break;
                }
                else
                {
                    // Reached only when every link up to the last is INTERFACE_TYPE.NONE, so nothing is
                    // configured at all.
                    if (ifcNo == Ribbon.InterfaceCount - 1)
                    {
                        MessageBox.Show(Properties.Resources.MsgCheckInterfaceNone, Properties.Resources.AppName);
                        return result;
                    }
                }
            }

            // Only RS_USB and LAN links get field checks here; the GPIB and VISA branches do
            // nothing, and NONE or any other code matches no branch. The first link with a bad
            // field ends the whole validation.
            for (int ifcNo = 0; ifcNo < Ribbon.InterfaceCount; ifcNo++)
            {
                if (int.Parse(Properties.Settings.Default.Interface[ifcNo]) == (int)INTERFACE_TYPE.RS_USB)
                {
                    // This is a single count setting, not a per-link one, so it is tested again on
                    // every RS_USB link but can only fail on the first one met.
                    if (Properties.Settings.Default.InterfaceRsComportCount == 0)
                    {
                        MessageBox.Show(Properties.Resources.MsgCheckRsPortNone, Properties.Resources.AppName);
                        return result;
                    }

                    if (!IsRsPortOK(ifcNo, Properties.Settings.Default.InterfaceRsComport[ifcNo]))
                    {
                        return result;
                    }

                    if (!IsRsSpeedOK(ifcNo, Properties.Settings.Default.InterfaceRsSpeed[ifcNo]))
                    {
                        return result;
                    }

                }
                else if (int.Parse(Properties.Settings.Default.Interface[ifcNo]) == (int)INTERFACE_TYPE.LAN)
                {
                    if (!IsLanIPOK(ifcNo, Properties.Settings.Default.InterfaceLanIp[ifcNo]))
                    {
                        return result;
                    }

                    if (!IsLanPortOK(ifcNo, Properties.Settings.Default.InterfaceLanPort[ifcNo]))
                    {
                        return result;
                    }
                }
                else if (int.Parse(Properties.Settings.Default.Interface[ifcNo]) == (int)INTERFACE_TYPE.GPIB_NI)
                {
                    // IFT_GPIB_NI は通信の開始による検証のため、ここでは未チェック
                }
                else if (int.Parse(Properties.Settings.Default.Interface[ifcNo]) == (int)INTERFACE_TYPE.GPIB_CONTEC)
                {
                    // IFT_GPIB_CONTEC は通信の開始による検証のため、ここでは未チェック
                }
                else if (int.Parse(Properties.Settings.Default.Interface[ifcNo]) == (int)INTERFACE_TYPE.VISA)
                {
                    // IFT_VISA はここでは未チェック
                }
            }

            // Pair clashes are checked only after every link's own fields are in range, and the
            // general control settings come last.
            if (!IsInterfaceSelectOK())
            {
                return result;
            }

            if (!IsTimeoutOK(Properties.Settings.Default.ControlTimeout))
            {
                return result;
            }

            if (!IsContWaitOK(Properties.Settings.Default.ControlWait))
            {
                return result;
            }

            if (!IsContNumOK(Properties.Settings.Default.ControlRepeatNum))
            {
                return result;
            }

            result = true;
            return result;
        }

        /// <summary>
        /// Converts the stored port text with Comport.GetComportNoInt and ValueToString, then
        /// requires a whole number from 1 to 256. The message puts the 1-based link number after
        /// the label, so ifc 0 appears as #1.
        /// </summary>
        private static bool IsRsPortOK(int ifc, string str)
        {
            bool result = false;

            string val = Comport.GetComportNoInt(str).ValueToString();
            if (IsNumericMinMaxOK(val, 1, 256))
            {
                result = true;
            }
            else
            {
                MessageBox.Show(
                    String.Format(Properties.Resources.InterfaceLabel + " #{0}" + System.Environment.NewLine + Properties.Resources.MsgCheckRsPort, ifc + 1), 
                    Properties.Resources.AppName);
            }
            return result;
        }
        
        /// <summary>
        /// The speed text must round to a value from 110 to 12582912 inclusive; 9600 passes, while
        /// 100 fails and shows the speed message for link ifc + 1.
        /// </summary>
        private static bool IsRsSpeedOK(int ifc, string str)
        {
            bool result = false;
            
            if (IsNumericMinMaxOK(str, 110, 12582912))
            {
                result = true;
            }
            else
            {
                MessageBox.Show(
                    String.Format(Properties.Resources.InterfaceLabel + " #{0}" + System.Environment.NewLine + Properties.Resources.MsgCheckRsSpeed, ifc + 1), 
                    Properties.Resources.AppName);
            }
            return result;
        }
        
        private static bool IsLanIPOK(int ifc, string str)
        {
            bool result = false;

            IPAddress addr;
            if (IPAddress.TryParse(str, out addr))
            {
                result = true;
            }
            else
            {
                MessageBox.Show(
                    String.Format(Properties.Resources.InterfaceLabel + " #{0}" + System.Environment.NewLine + Properties.Resources.MsgCheckLanIP, ifc + 1), 
                    Properties.Resources.AppName);
            }
            return result;
        }

        /// <summary>
        /// The port must be 0 to 65535 inclusive, the range of an unsigned 16-bit number.
        /// </summary>
        private static bool IsLanPortOK(int ifc, string str)
        {
            bool result = false;

            if (IsNumericMinMaxOK(str, 0, 65535))
            {
                result = true;
            }
            else
            {
                MessageBox.Show(
                    String.Format(Properties.Resources.InterfaceLabel + " #{0}" + System.Environment.NewLine + Properties.Resources.MsgCheckLanPort, ifc + 1), 
                    Properties.Resources.AppName);
            }
            return result;
        }

        /// <summary>
        /// Compares every unordered pair of links once (i &lt; k) and fails on the first pair of
        /// the same type that points at the same resource. For RS_USB that means equal COM port
        /// text, for either GPIB type an equal board ID and address, and for VISA an equal VISA
        /// address. LAN pairs and pairs of different types are never compared.
        /// </summary>
        private static bool IsInterfaceSelectOK()
        {
            bool result = false;

            int i;
            int k;
            string msg;

            for (i = 0; i < Ribbon.InterfaceCount - 1; i++)
            {
                for (k = i + 1; k < Ribbon.InterfaceCount; k++)
                {
                    if (int.Parse(Properties.Settings.Default.Interface[i]) == (int)INTERFACE_TYPE.RS_USB &&
                        int.Parse(Properties.Settings.Default.Interface[k]) == (int)INTERFACE_TYPE.RS_USB)
                    {
                        if (Properties.Settings.Default.InterfaceRsComport[i] == Properties.Settings.Default.InterfaceRsComport[k])
                        {
                            msg = Properties.Resources.MsgCheckInterfaceRsPort;
                            goto NG;
                        }
                    }
                    else if (int.Parse(Properties.Settings.Default.Interface[i]) == (int)INTERFACE_TYPE.LAN &&
                        int.Parse(Properties.Settings.Default.Interface[k]) == (int)INTERFACE_TYPE.LAN)
                    {
                    }
                    else if (int.Parse(Properties.Settings.Default.Interface[i]) == (int)INTERFACE_TYPE.GPIB_NI &&
                        int.Parse(Properties.Settings.Default.Interface[k]) == (int)INTERFACE_TYPE.GPIB_NI)
                    {
                        // Both the board ID and the address must match, so the same address on
                        // different boards is allowed.
                        if (Properties.Settings.Default.InterfaceGpibNiBoardId[i] == Properties.Settings.Default.InterfaceGpibNiBoardId[k] &&
                            Properties.Settings.Default.InterfaceGpibNiAddress[i] == Properties.Settings.Default.InterfaceGpibNiAddress[k])
                        {
                            msg = Properties.Resources.MsgCheckInterfaceGpibAddress;
                            goto NG;
                        }
                    }
                    else if (int.Parse(Properties.Settings.Default.Interface[i]) == (int)INTERFACE_TYPE.GPIB_CONTEC &&
                        int.Parse(Properties.Settings.Default.Interface[k]) == (int)INTERFACE_TYPE.GPIB_CONTEC)
                    {
                        if (Properties.Settings.Default.InterfaceGpibContecBoardId[i] == Properties.Settings.Default.InterfaceGpibContecBoardId[k] &&
                            Properties.Settings.Default.InterfaceGpibContecAddress[i] == Properties.Settings.Default.InterfaceGpibContecAddress[k])
                        {
                            msg = Properties.Resources.MsgCheckInterfaceGpibAddress;
                            goto NG;
                        }
                    }
                    else if (int.Parse(Properties.Settings.Default.Interface[i]) == (int)INTERFACE_TYPE.VISA &&
                        int.Parse(Properties.Settings.Default.Interface[k]) == (int)INTERFACE_TYPE.VISA)
                    {
                        if (Properties.Settings.Default.InterfaceVisaAddress[i] == Properties.Settings.Default.InterfaceVisaAddress[k])
                        {
                            msg = Properties.Resources.MsgCheckInterfaceVisaAddress;
                            goto NG;
                        }
                    }
                }
            }

            result = true;
            return result;

        // Reached by goto with i and k still holding the clashing pair, shown 1-based: links 0 and
        // 2 are reported as #1 and #3 under the specific message.
        NG:
            MessageBox.Show(
                String.Format(msg + System.Environment.NewLine + Properties.Resources.InterfaceLabel + " #{0}" + System.Environment.NewLine + Properties.Resources.InterfaceLabel + " #{1}", i + 1, k + 1), 
                Properties.Resources.AppName);

            return result;
        }

        /// <summary>
        /// Public, like IsContWaitOK, so the same rule can be applied outside IsValidParameter. The
        /// timeout must be 1 to 9999, so 0 is rejected, unlike the wait and repeat values.
        /// </summary>
        public static bool IsTimeoutOK(string str)
        {
            bool result = false;

            if (IsNumericMinMaxOK(str, 1, 9999))
            {
                result = true;
            }
            else
            {
                MessageBox.Show(Properties.Resources.MsgCheckTimeout, Properties.Resources.AppName);
            }
            return result;
        }

        public static bool IsContWaitOK(string str)
        {
            bool result = false;

            if (IsNumericMinMaxOK(str, 0, 9999))
            {
                result = true;
            }
            else
            {
                MessageBox.Show(Properties.Resources.MsgCheckContWait, Properties.Resources.AppName);
            }
            return result;
        }

        /// <summary>
        /// The repeat count shares the 0 to 9999 range with the wait, so 0 passes here.
        /// </summary>
        private static bool IsContNumOK(string str)
        {
            bool result = false;
            
            if (IsNumericMinMaxOK(str, 0, 9999))
            {
                result = true;
            }
            else
            {
                MessageBox.Show(Properties.Resources.MsgCheckContNum, Properties.Resources.AppName);
            }
            return result;
        }

        /// <summary>
        /// Shared range test: parses with TryParse.StringToValue, rounds with Tools.Round, converts
        /// to long and checks min &lt;= value &lt;= max with both ends included. Text that does not
        /// parse returns false. For example, "65535" passes the LAN port limits of 0 to 65535,
        /// while "65536" does not.
        /// </summary>
        private static bool IsNumericMinMaxOK(string val, long val_min, long val_max)
        {
            bool result = false;

            double v;
            if (TryParse.StringToValue(val, out v, 1))
            {
                v = Tools.Round(v);
                // The cast drops any fraction left after rounding, so the bounds are compared as
                // whole numbers.
                long vv = (long)v;
                if (vv >= val_min && vv <= val_max)
                {
                    result = true;
                }
            }

            return result;
        }
    }
}
