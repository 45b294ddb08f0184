// Stand-in for WPF's System.Windows.Media.MediaPlayer (PresentationCore), which Mono lacks. There is
// no sound here: Play reports on standard error which file it was given to play.
using System;

namespace System.Windows.Media
{
    public class MediaPlayer
    {
        /// <summary>The file the last Play was given.</summary>
        public static string Played { get; private set; }

        public Uri Source { get; private set; }
        public void Open(Uri source) { Source = source; }
        public void Play()
        {
            Played = Source == null ? "" : Source.LocalPath;
            Console.Error.WriteLine("MediaPlayer: play " + Played);
        }
        public void Stop() { }
        public void Close() { }
    }
}
