/*
 * Holds the run-control settings (a timeout, a wait and a repeat count) with COM-creatable
 * defaults of 10, 0 and 1, while the full constructor is hidden from COM so only .NET code can use
 * it.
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
    [ComVisible(true)]
    public class ControlParameter : IControlParameter {
        public double Timeout { get; set; }
        public double Wait { get; set; }
        public int RepeatNum { get; set; }

        public ControlParameter() {
            Timeout = 10;
            Wait = 0;
            RepeatNum = 1;
        }

        [ComVisible(false)]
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
