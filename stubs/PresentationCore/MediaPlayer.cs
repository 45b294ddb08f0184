// Stand-in for WPF's System.Windows.Media.MediaPlayer (PresentationCore), which Mono lacks. There is
// no sound here: Play reports on standard error which file it was given to play.
using System;

namespace System.Windows.Media
{
    public class MediaPlayer
    {
        public Uri Source { get; private set; }
        public void Open(Uri source) { Source = source; }
        public void Play() { Console.Error.WriteLine("MediaPlayer: play " + (Source == null ? "" : Source.LocalPath)); }
        public void Stop() { }
        public void Close() { }
    }
}
