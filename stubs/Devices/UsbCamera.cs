// Stand-in for the DirectShow USB camera class (GitHub.secile.Video.UsbCamera). One device, "USB Camera",
// with two video formats; GetBitmap gives a blank picture of the chosen format's size.
using System;
using System.Drawing;

namespace GitHub.secile.Video
{
    public class UsbCamera
    {
        public class VideoFormat
        {
            public Size Size { get; set; }
            public int Fps { get; set; }
            public override string ToString() { return string.Format("{0}x{1} {2}fps", Size.Width, Size.Height, Fps); }
        }

        private readonly VideoFormat format;
        private bool started;

        public UsbCamera(int cameraIndex, VideoFormat format)
        {
            if (cameraIndex < 0 || cameraIndex >= FindDevices().Length) throw new ArgumentException("No camera at that index.");
            this.format = format;
        }

        public static string[] FindDevices() { return new[] { "USB Camera" }; }

        /// <summary>
        /// Ignores cameraIndex, unlike the real class, which lists the chosen device's own formats.
        /// </summary>
        public static VideoFormat[] GetVideoFormat(int cameraIndex)
        {
            return new[] { new VideoFormat { Size = new Size(640, 480), Fps = 30 }, new VideoFormat { Size = new Size(320, 240), Fps = 30 } };
        }

        public bool IsReady { get { return started; } }
        public void Start() { started = true; }
        public void Release() { started = false; }
        /// <summary>
        /// Empty here, whereas the real class renders its preview into this window.
        /// </summary>
        public void SetPreviewControl(IntPtr handle, Size size) { }
        public void SetPreviewSize(Size size) { }

        public Bitmap GetBitmap()
        {
            var bitmap = new Bitmap(format.Size.Width, format.Size.Height);
            using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(Color.White);
            return bitmap;
        }
    }
}
