/*
 * Holds one VirtualInterfaceParameter per interface, each with its own list of command and
 * response pairs, and passes sizing and clearing on to every entry. The counts only grow:
 * adjusting adds missing entries but never removes extras.
 */
using System;
using System.Collections.Generic;

namespace SequenceMaker
{
    [Serializable]
    public class VirtualInterfaceConfig
    {
        public List<VirtualInterfaceParameter> VirtualInterfaceParameters { get; set; } = new List<VirtualInterfaceParameter>();

        public VirtualInterfaceConfig()
        {
        }

        /// <summary>
        /// The property initializer has already created the empty list, so this only appends
        /// interfaceCount entries, each built with virtualInterfaceCommandCount commands.
        /// </summary>
        public VirtualInterfaceConfig(int interfaceCount, int virtualInterfaceCommandCount) : this()
        {
            for (int ifcNo = 0; ifcNo < interfaceCount; ifcNo++)
            {
                VirtualInterfaceParameters.Add(new VirtualInterfaceParameter(virtualInterfaceCommandCount));
            }
        }

        /// <summary>
        /// Appends only the shortfall; when the list already has interfaceCount or more entries,
        /// count is zero or negative and nothing changes.
        /// </summary>
        public void AdjustVirtualInterfaceConfig(int interfaceCount, int virtualInterfaceCommandCount)
        {
            int count = interfaceCount - VirtualInterfaceParameters.Count;
            for (int ifcNo = 0; ifcNo < count; ifcNo++)
            {
                VirtualInterfaceParameters.Add(new VirtualInterfaceParameter(virtualInterfaceCommandCount));
            }
        }

        public void AdjustVirtualCommands(int virtualInterfaceCommandCount)
        {
            for (int ifcNo = 0; ifcNo < VirtualInterfaceParameters.Count; ifcNo++)
            {
                VirtualInterfaceParameters[ifcNo].AdjustVirtualCommands(virtualInterfaceCommandCount);
            }
        }

        public void ClearVirtualCommands()
        {
            for (int ifcNo = 0; ifcNo < VirtualInterfaceParameters.Count; ifcNo++)
            {
                VirtualInterfaceParameters[ifcNo].ClearVirtualCommands();
            }
        }

        /// <summary>
        /// interfaceNo is 1-based, so interface 1 maps to index 0. The stored list itself is
        /// returned, so edits made through it change this config.
        /// </summary>
        public List<VirtualCommand> GetVirtualCommands(int interfaceNo)
        {
            return this.VirtualInterfaceParameters[interfaceNo - 1].VirtualCommands;
        }

        /// <summary>
        /// Replaces the list for the 1-based interfaceNo without resizing it to the command count.
        /// </summary>
        public void SetVirtualCommands(int interfaceNo, List<VirtualCommand> virtualCommands)
        {
            this.VirtualInterfaceParameters[interfaceNo - 1].VirtualCommands = virtualCommands;
        }
    }
}
