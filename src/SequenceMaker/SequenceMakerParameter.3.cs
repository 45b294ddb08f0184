using System;
using System.Collections.Generic;

namespace SequenceMaker
{
    /// <summary>
    /// Root container for all settings: control, options and a list of per-interface parameters.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class SequenceMakerParameter : ISequenceMakerParameter
    {
        private ControlParameter _ControlParameter;
        private OptionParameter _OptionParameter;
        private List<InterfaceParameter> _InterfaceParameter;

        public ControlParameter ControlParameter
        {
            get
            {
                return _ControlParameter;
            }
            set
            {
                _ControlParameter = value;
            }
        }

        public OptionParameter OptionParameter
        {
            get
            {
                return _OptionParameter;
            }
            set
            {
                _OptionParameter = value;
            }
        }

        public List<InterfaceParameter> InterfaceParameter
        {
            get
            {
                return _InterfaceParameter;
            }
            set
            {
                _InterfaceParameter = value;
            }
        }

        public SequenceMakerParameter()
        {
            this.ControlParameter = new ControlParameter();
            this.OptionParameter = new OptionParameter();
            this.InterfaceParameter = new List<InterfaceParameter>();
        }

        /// <summary>
        /// Builds interfaceCount interfaces, each with virtualInterfaceCommandCount virtual
        /// commands, and adds separateDelimiterCount empty delimiters before they are initialized.
        /// Each interface needs a command count of at least 1, or its constructor throws.
        /// </summary>
        public SequenceMakerParameter(int interfaceCount, int virtualInterfaceCommandCount, int separateDelimiterCount):this()
        {
            for (int i = 0; i < interfaceCount; i++)
            {
                this.InterfaceParameter.Add(new InterfaceParameter(virtualInterfaceCommandCount));
            }

            for (int i = 0; i < separateDelimiterCount; i++)
            {
                this.OptionParameter.SeparateDelimiter.Add("");
            }

            this.OptionParameter.InitializeSeparateDelimiter();
        }

        public InterfaceParameter GetInterfaceParameter(int index)
        {
            // Returns null for an out-of-range index rather than throwing.
            if (index < 0 || index >= this.InterfaceParameter.Count)
            {
                return null;
            }

            return this.InterfaceParameter[index];
        }

        public void AdjustInterfaceParameter(int interfaceCount, int virtualInterfaceCommandCount)
        {
            // Only adds interfaces; a smaller interfaceCount removes none. Example: 2 existing and
            // 4 requested add 2.
            int adjustCount = interfaceCount - this.InterfaceParameter.Count;
            for (int i = 0; i < adjustCount; i++)
            {
                this.InterfaceParameter.Add(new InterfaceParameter(virtualInterfaceCommandCount));
            }
        }

        public void AdjustVirtualCommand(int virtualInterfaceCommandCount)
        {
            // Grows every interface's command list and also resets entry 0 of each one.
            for (int i = 0; i < this.InterfaceParameter.Count; i++)
            {
                this.InterfaceParameter[i].AdjustVirtualCommand(virtualInterfaceCommandCount);
            }
        }

        public void InitializeVirtualCommand()
        {
            for (int i = 0; i < this.InterfaceParameter.Count; i++)
            {
                this.InterfaceParameter[i].InitializeVirtualCommand();
            }
        }
    }
}
