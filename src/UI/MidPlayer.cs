/*
 * Plays one music file through a Windows Media Player object and loops it. Play hands the player a
 * short-form path and starts it. The PlayStateChange handler restarts playback whenever the player
 * reports Stopped, which repeats the track. Stop and Close both close the player, and Volume
 * passes straight through to the player's settings. Every method returns true.
 */
using System.Text;
using Microsoft.MSRA.MS2.LLK.Win32API;
using WMPLib;

namespace Microsoft.MSRA.MS2.LLK.UI
{
    public class MidPlayer
    {
        private WindowsMediaPlayer m_Player;

        public MidPlayer()
        {
            m_Player = new WindowsMediaPlayer();
            m_Player.PlayStateChange += new PlayStateChangeHandler(Player_PlayStateChange);
            m_Player.MediaError += new MediaErrorHandler(Player_MediaError);
        }

        public bool Play(string FileName)
        {
            StringBuilder shortPath = new StringBuilder(0xff);
            // The path is rewritten into its short form in a 255-character buffer before being
            // handed to the player as its URL.
            Win32Helper.GetShortPathName(FileName, shortPath, shortPath.Capacity);
            m_Player.URL = shortPath.ToString();
            m_Player.controls.play();
            return true;
        }

        public bool Stop()
        {
            m_Player.close();
            return true;
        }

        public bool Pause()
        {
            m_Player.controls.pause();
            return true;
        }

        public bool Resume()
        {
            m_Player.controls.play();
            return true;
        }

        public bool Close()
        {
            m_Player.close();
            return true;
        }

        public int Volume
        {
            get
            {
                return m_Player.settings.volume;
            }
            set
            {
                m_Player.settings.volume = value;
            }
        }

        private void Player_PlayStateChange(int NewState)
        {
            // Restarting on Stopped makes the track repeat without a caller having to call Play
            // again.
            if (NewState == (int)WMPPlayState.wmppsStopped)
            {
                m_Player.controls.play();
            }
        }

        private void Player_MediaError(object pMediaObject)
        {
        }

    }
}
