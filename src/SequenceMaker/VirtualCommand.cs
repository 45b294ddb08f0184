/*
 * Pairs a command string with the response to give for it, the entries kept in an interface's
 * VirtualCommand list. Both default to empty strings, and the two-argument constructor is hidden
 * from COM.
 */
using System.Runtime.InteropServices;

namespace SequenceMaker {
#region "interface"
    [ComVisible(true)]
    public interface IVirtualCommand {
        string Command { get; set; }
        string Response { get; set; }

    }
#endregion

#region "class"
    [ComVisible(true)]
    public class VirtualCommand : IVirtualCommand {
        public string Command { get; set; }
        public string Response { get; set; }

        public VirtualCommand() {
            Command = "";
            Response = "";
        }

        [ComVisible(false)]
        public VirtualCommand(string command, string response) {
            this.Command = command;
            this.Response = response;
        }
    }
#endregion
}
