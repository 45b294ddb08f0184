/*
 * A fixed-size dialog that shows a message and a percent bar for a download and records a press of
 * Cancel in the Cancel flag. The form stops nothing itself: the caller sets Label and Value as
 * work advances and reads Cancel between steps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SequenceMaker
{
    /// <summary>
    /// Shows how far a download has come, with a Cancel button that the downloader polls.
    /// </summary>
    public partial class Form_Progress : Form
    {
        private readonly System.Windows.Forms.Label labelMessage = new System.Windows.Forms.Label();
        private readonly ProgressBar progressBar = new ProgressBar();
        private readonly Button buttonCancel = new Button();

        public Form_Progress()
        {
            Text = Properties.Resources.AppName;
            ClientSize = new Size(360, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            labelMessage.SetBounds(12, 12, 336, 20);
            progressBar.SetBounds(12, 38, 336, 22);
            buttonCancel.SetBounds(273, 72, 75, 26);
            buttonCancel.Text = "Cancel";
            // The click only raises the flag. Nothing here closes the form, so the code that polls
            // Cancel has to close it.
            buttonCancel.Click += (sender, e) => Cancel = true;
            Controls.AddRange(new Control[] { labelMessage, progressBar, buttonCancel });
        }

        public string Label
        {
            get { return labelMessage.Text; }
            set { labelMessage.Text = value; }
        }

        /// <summary>
        /// Percent done, 0 to 100.
        /// </summary>
        public int Value
        {
            get { return progressBar.Value; }
            // ProgressBar.Value throws outside Minimum to Maximum, so the input is clamped to the
            // bar's default 0 to 100 range. For example, 130 becomes 100 and -5 becomes 0.
            set { progressBar.Value = Math.Max(0, Math.Min(100, value)); }
        }

        /// <summary>
        /// True once the user has pressed Cancel.
        /// </summary>
        public bool Cancel { get; private set; }
    }
}
