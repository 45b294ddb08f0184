/*
 * The run-control settings (a timeout, a wait and a repeat count) as COM sees them, and the full
 * constructor for .NET code; the properties and defaults are in Parameter.cs.
 */
using System.Runtime.InteropServices;

namespace SequenceMaker {
#region "interface"
    [ComVisible(true)]
    public interface IControlParameter {
        double Timeout { get; set; }
        double Wait { get; set; }
        int RepeatNum { get; set; }
    }
#endregion

#region "class"
    public partial class ControlParameter : IControlParameter {
        public ControlParameter(
            double timeout,
            double wait,
            int repeatNum
        ) {
            this.Timeout = timeout;
            this.Wait = wait;
            this.RepeatNum = repeatNum;
        }
    }
#endregion
}
