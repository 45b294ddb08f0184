/*
 * Bundles the control, option and per-interface settings into one object: the interface COM sees
 * and a constructor for .NET code. The properties and the default constructor are in
 * SequenceMakerParameter.cs.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SequenceMaker {
#region "interface"
    [ComVisible(true)]
    public interface ISequenceMakerParameter {
        ControlParameter ControlParameter { get; set; }
        OptionParameter OptionParameter { get; set; }
        IntervalParameter IntervalParameter { get; set; }
        List<InterfaceParameter> InterfaceParameter { get; set; }
        InterfaceParameter GetInterfaceParameter(int index);
    }
#endregion

#region "class"
    public partial class SequenceMakerParameter : ISequenceMakerParameter {
        /// <summary>
        /// Stores the given objects and list by reference, without copying or null checks, so a
        /// null here surfaces only when that member is used.
        /// </summary>
        public SequenceMakerParameter(
            ControlParameter controlParameter,
            OptionParameter optionParameter,
            List<InterfaceParameter> interfaceParameter
        ) {
            this.ControlParameter = controlParameter;
            this.OptionParameter = optionParameter;
            this.InterfaceParameter = interfaceParameter;
        }

    }
#endregion
}
