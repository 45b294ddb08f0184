/*
 * A modal editor for the command/response table of one virtual interface. The constructor copies
 * each VirtualCommand into a two-column grid. Pressing OK writes the grid text back into the same
 * objects in VirtualCommands before ShowDialog returns OK, and Cancel writes nothing. The ribbon's
 * button handler passes a deep copy and keeps VirtualCommands only when the result is OK, so a
 * cancelled edit never touches the stored table.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SequenceMaker
{
    /// <summary>
    /// Edits the command table of one virtual interface: each row is a command and the response
    /// the virtual interface gives for it. OK keeps the edit in VirtualCommands, Cancel drops it.
    /// </summary>
    public partial class Form_VirtualCommand : Form
    {
        private readonly DataGridView dataGridViewCommand = new DataGridView();
        private readonly Button buttonOk = new Button();
        private readonly Button buttonCancel = new Button();

        public List<VirtualCommand> VirtualCommands { get; private set; }

        public Form_VirtualCommand(int interfaceNo, List<VirtualCommand> virtualCommands)
        {
            // The list is kept, not copied, so Store changes the caller's objects in place.
            VirtualCommands = virtualCommands;

            Text = Properties.Resources.InterfaceLabel + " #" + interfaceNo + " " + Properties.Resources.Virtual;
            ClientSize = new Size(560, 420);
            StartPosition = FormStartPosition.CenterParent;
            dataGridViewCommand.SetBounds(12, 12, 536, 360);
            dataGridViewCommand.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Rows can be neither added nor deleted, so row i always matches VirtualCommands[i],
            // which Store relies on when it walks both by one index.
            dataGridViewCommand.AllowUserToAddRows = false;
            dataGridViewCommand.AllowUserToDeleteRows = false;
            dataGridViewCommand.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCommand.Columns.Add("Command", "Command");
            dataGridViewCommand.Columns.Add("Response", "Response");
            foreach (VirtualCommand vc in virtualCommands)
            {
                dataGridViewCommand.Rows.Add(vc.Command, vc.Response);
            }
            buttonOk.SetBounds(392, 382, 75, 26);
            buttonOk.Text = "OK";
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // This handler runs before the dialog closes with the button's DialogResult, so the
            // list is already updated when ShowDialog returns OK.
            buttonOk.Click += (sender, e) => Store();
            buttonCancel.SetBounds(473, 382, 75, 26);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            Controls.AddRange(new Control[] { dataGridViewCommand, buttonOk, buttonCancel });
        }

        private void Store()
        {
            // EndEdit commits a cell that is still being edited, so text typed without leaving the
            // cell is not lost.
            dataGridViewCommand.EndEdit();
            for (int i = 0; i < VirtualCommands.Count; i++)
            {
                // An emptied cell has a null Value and is stored as an empty string, never as
                // null.
                VirtualCommands[i].Command = (dataGridViewCommand.Rows[i].Cells[0].Value ?? "").ToString();
                VirtualCommands[i].Response = (dataGridViewCommand.Rows[i].Cells[1].Value ?? "").ToString();
            }
        }
    }
}
