/*
 * Keeps one interface's list of command and response pairs, and can reset it, pad it to a size, or
 * save and load it as UTF-8 XML through XmlSerializer. A load replaces the list and then pads it,
 * so it ends up no shorter than the requested count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace SequenceMaker
{
    [Serializable]
    public class VirtualInterfaceParameter
    {
        public List<VirtualCommand> VirtualCommands { get; set; } = new List<VirtualCommand>();

        public VirtualInterfaceParameter()
        {
        }

        /// <summary>
        /// Creates count new VirtualCommand objects and then resets them, so count must be at least
        /// 1 or ClearVirtualCommands fails on index 0.
        /// </summary>
        public VirtualInterfaceParameter(int count) : this()
        {
            for (int i = 0; i < count; i++)
            {
                VirtualCommands.Add(new VirtualCommand());
            }

            this.ClearVirtualCommands();
        }
        public void AdjustVirtualCommands(int count)
        {
            count -= VirtualCommands.Count;
            for (int i = 0; i < count; i++)
            {
                VirtualCommands.Add(new VirtualCommand());
            }
        }

        /// <summary>
        /// Blanks every pair, then puts the default query and its placeholder response in slot 0;
        /// on an empty list that step throws ArgumentOutOfRangeException.
        /// </summary>
        public void ClearVirtualCommands()
        {
            for (int i = 0; i < VirtualCommands.Count; i++)
            {
                VirtualCommands[i].Command = "";
                VirtualCommands[i].Response = "";
            }

            VirtualCommands[0].Command = ":INPUT?";
            VirtualCommands[0].Response = "${INPUT}";
        }

        /// <summary>
        /// Any exception, such as a missing file or bad XML, is swallowed and gives false. The list
        /// is assigned only after Deserialize returns, so a failed read keeps the old list. A file
        /// with more entries than count keeps all of them.
        /// </summary>
        public bool ReadVirtualCommands(string pathname, int count)
        {
            bool result = false;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<VirtualCommand>));
                using (System.IO.StreamReader sr = new System.IO.StreamReader(pathname, new UTF8Encoding(false)))
                {
                    this.VirtualCommands = (List<VirtualCommand>)serializer.Deserialize(sr);
                }

                this.AdjustVirtualCommands(count);

                result = true;
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Overwrites the file, writing UTF-8 without a byte order mark; any failure returns false
        /// instead of throwing.
        /// </summary>
        public bool WriteVirtualCommands(string pathname)
        {
            bool result = false;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<VirtualCommand>));
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(pathname, false, new UTF8Encoding(false)))
                {
                    serializer.Serialize(sw, this.VirtualCommands);
                }

                result = true;
            }
            catch (Exception)
            {
            }

            return result;
        }
    }
}
