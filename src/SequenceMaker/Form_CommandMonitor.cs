using System;
using System.Drawing;
using System.Windows.Forms;

namespace SequenceMaker
{
    /// <summary>
    /// The command monitor: one line for each command sent (S), reply received (R) and digital
    /// input (I) or output (O) while the window is open.
    /// </summary>
    public partial class Form_CommandMonitor : Form
    {
        private readonly ListView listViewLog = new ListView();

        public Form_CommandMonitor()
        {
            Text = Properties.Resources.AppName + " - Command monitor";
            ClientSize = new Size(640, 360);
            listViewLog.Dock = DockStyle.Fill;
            listViewLog.View = View.Details;
            listViewLog.FullRowSelect = true;
            listViewLog.Columns.Add("Time", 150);
            listViewLog.Columns.Add("Channel", 80);
            listViewLog.Columns.Add("S/R", 40);
            listViewLog.Columns.Add("Message", 350);
            Controls.Add(listViewLog);
        }

        public void OutputLog(DateTime time, string channel, string direction, string message)
        {
            ListViewItem item = new ListViewItem(new[] { time.ToString("yyyy/MM/dd HH:mm:ss.fff"), channel, direction, message });
            listViewLog.Items.Add(item);
            item.EnsureVisible();
        }

        /// <summary>
        /// The lines logged so far, tab separated.
        /// </summary>
        public string[] Lines
        {
            get
            {
                string[] lines = new string[listViewLog.Items.Count];
                for (int i = 0; i < lines.Length; i++)
                {
                    ListViewItem item = listViewLog.Items[i];
                    lines[i] = item.SubItems[1].Text + "\t" + item.SubItems[2].Text + "\t" + item.SubItems[3].Text;
                }
                return lines;
            }
        }
    }
}
