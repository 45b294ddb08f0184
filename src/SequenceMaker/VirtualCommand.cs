/*
 * Pairs a command string with the response to give for it, the entries kept in an interface's
 * VirtualCommand list. The properties and defaults are in Parameter.cs; the two-argument constructor
 * is for .NET code.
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
    public partial class VirtualCommand : IVirtualCommand {
        public VirtualCommand(string command, string response) {
            this.Command = command;
            this.Response = response;
        }
    }
#endregion
}
