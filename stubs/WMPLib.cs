// Stand-in for the media player's interop library: keeps what it is told and plays nothing, so it raises no event.
namespace WMPLib
{
    public delegate void PlayStateChangeHandler(int NewState);
    public delegate void MediaErrorHandler(object pMediaObject);

    public enum WMPPlayState { wmppsStopped }

    public class WindowsMediaPlayer
    {
        public string URL { get; set; }
        public readonly PlayerControls controls = new PlayerControls();
        public readonly PlayerSettings settings = new PlayerSettings();

        public event PlayStateChangeHandler PlayStateChange { add { } remove { } }
        public event MediaErrorHandler MediaError { add { } remove { } }

        public void close() { }
    }

    public class PlayerControls
    {
        public void play() { }

        public void pause() { }
    }

    public class PlayerSettings
    {
        public int volume;
    }
}
