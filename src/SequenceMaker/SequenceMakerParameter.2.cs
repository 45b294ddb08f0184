/*
 * Bundles the control, option and per-interface settings into one object. The default holds fresh
 * default objects and three interface entries, so interface indexes 0 to 2 are valid until the
 * list is replaced.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SequenceMaker {
#region "interface"
    [ComVisible(true)]
    public interface ISequenceMakerParameter {
        ControlParameter ControlParameter { get; set; }
        OptionParameter OptionParameter { get; set; }
        List<InterfaceParameter> InterfaceParameter { get; set; }
        InterfaceParameter GetInterfaceParameter(int index);
    }
#endregion

#region "class"
    [ComVisible(true)]
    public class SequenceMakerParameter : ISequenceMakerParameter {
        public ControlParameter ControlParameter { get; set; }
        public OptionParameter OptionParameter { get; set; }
        public List<InterfaceParameter> InterfaceParameter { get; set; }

        public SequenceMakerParameter() {
            this.ControlParameter = new ControlParameter();
            this.OptionParameter = new OptionParameter();
            this.InterfaceParameter = new List<InterfaceParameter> {
                new InterfaceParameter(),
                new InterfaceParameter(),
                new InterfaceParameter()
            };
        }

        /// <summary>
        /// Stores the given objects and list by reference, without copying or null checks, so a
        /// null here surfaces only when that member is used.
        /// </summary>
        [ComVisible(false)]
        public SequenceMakerParameter(
            ControlParameter controlParameter,
            OptionParameter optionParameter,
            List<InterfaceParameter> interfaceParameter
        ) {
            this.ControlParameter = controlParameter;
            this.OptionParameter = optionParameter;
            this.InterfaceParameter = interfaceParameter;
        }

        /// <summary>
        /// The generic list cannot be reached from COM, so this index method is how COM callers get
        /// one entry.
        /// </summary>
        public InterfaceParameter GetInterfaceParameter(int index) {
            return InterfaceParameter[index];
        }
    }
#endregion
}
