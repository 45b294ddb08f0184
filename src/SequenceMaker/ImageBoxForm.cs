/*
 * A modal message box with an optional picture under the text. The caller sets Message and
 * ImageFile and then shows the form. Arrange runs once, from the Load event, and stacks the label,
 * the picture and the button row, sizing the form to fit them. Changing either property after the
 * form is shown does not lay it out again. OK and Cancel return their DialogResult to the caller.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SequenceMaker
{
    /// <summary>
    /// The #MSG box: a message with an optional picture. OK goes on with the run, Cancel stops it.
    /// </summary>
    public partial class ImageBoxForm : Form
    {
        private readonly Label labelMessage = new Label();
        private readonly PictureBox pictureBox = new PictureBox();
        private readonly Button buttonOk = new Button();
        private readonly Button buttonCancel = new Button();

        public ImageBoxForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            labelMessage.AutoSize = true;
            // A maximum width of 600 with height 0 makes the auto-sized label wrap at 600 pixels
            // while growing as tall as its text needs.
            labelMessage.MaximumSize = new Size(600, 0);
            pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            buttonOk.Text = "OK";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            Controls.AddRange(new Control[] { labelMessage, pictureBox, buttonOk, buttonCancel });
            Load += (sender, e) => Arrange();
        }

        public string Message
        {
            get { return labelMessage.Text; }
            set { labelMessage.Text = value; }
        }

        /// <summary>
        /// Picture shown under the message; empty for none.
        /// </summary>
        public string ImageFile { get; set; }

        private void Arrange()
        {
            labelMessage.Location = new Point(12, 12);
            // Each item starts 12 pixels below the one above it: label, then the picture if any,
            // then the buttons.
            int top = labelMessage.Bottom + 12;
            // The form is at least 260 wide so both buttons fit, and otherwise as wide as the
            // label plus a 12-pixel margin on each side.
            int width = System.Math.Max(260, labelMessage.Width + 24);
            if (!string.IsNullOrEmpty(ImageFile))
            {
                pictureBox.Image = Image.FromFile(ImageFile);
                Size size = pictureBox.Image.Size;
                if (size.Width > 600)
                {
                    // Wide pictures shrink to 600 pixels and keep their aspect ratio. For example,
                    // 1200x800 becomes 600x400, and multiplying before dividing keeps integer
                    // rounding to the last step.
                    size = new Size(600, size.Height * 600 / size.Width);
                }
                pictureBox.SetBounds(12, top, size.Width, size.Height);
                top = pictureBox.Bottom + 12;
                width = System.Math.Max(width, size.Width + 24);
            }
            else
            {
                pictureBox.Visible = false;
            }
            // Cancel is right-aligned 12 pixels from the edge, and OK sits 6 pixels to its left.
            // With width 260, Cancel starts at 173 and OK at 92.
            buttonCancel.SetBounds(width - 87, top, 75, 26);
            buttonOk.SetBounds(width - 168, top, 75, 26);
            // The extra 38 is the 26-pixel button height plus a 12-pixel bottom margin.
            ClientSize = new Size(width, top + 38);
        }
    }
}
