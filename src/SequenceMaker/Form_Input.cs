/*
 * Shows a one-value prompt dialog that returns the typed text through Value with an OK result, or
 * returns Cancel. With a non-zero Timeout in milliseconds, a timer confirms the dialog by itself,
 * taking whatever the box holds as if OK had been pressed. Enter in the text box moves focus to OK
 * instead of confirming, so confirming takes a second Enter or a click.
 */
using System;
using System.Windows.Forms;

namespace SequenceMaker
{
    public partial class Form_Input : Form
    {
        public string Prompt { get; set; } = "";
        public string Value { get; set; } = "";
        public int Timeout { get; set; }

        public Form_Input()
        {
            InitializeComponent();
        }

        public Form_Input(string prompt, string value = "", int timeout = 0) : this()
        {
            Prompt = prompt;
            Value = value;
            Timeout = timeout;
        }

        private void Form_Input_Load(object sender, EventArgs e)
        {
            labelPrompt.Text = Prompt;
            textBoxValue.Text = Value;

            // A Timeout of 0 means the dialog waits for the user indefinitely.
            if (Timeout != 0) {
                Timer timer = new Timer
                {
                    Interval = Timeout
                };

                timer.Tick += new EventHandler(OnTimerElapsed);
                // A dialog closed before the timer fires takes its timer with it.
                FormClosed += (s, ev) => timer.Dispose();
                timer.Start();
            }
        }

        /// <summary>
        /// Relies on the form's KeyPreview so the form sees the key before the focused text box
        /// does.
        /// </summary>
        private void Form_Input_KeyDown(object sender, KeyEventArgs e)
        {
            // テキストボックスでのEnterの抑止
            if ((e.KeyCode == Keys.Return) && (this.ActiveControl.GetType().Equals(typeof(TextBox))) && (this.ActiveControl.Name == "textBoxValue")) {
                buttonOK.Focus();
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Value = textBoxValue.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Value keeps the text it was given, so callers must check DialogResult.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnTimerElapsed(object sender, EventArgs e)
        {
            Timer timer = (Timer)sender;
            // Stopped first so the timer cannot tick again while the dialog is closing.
            timer.Stop();

            Value = textBoxValue.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
