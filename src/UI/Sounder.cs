using System.Windows.Forms;
using Microsoft.MSRA.MS2.LLK.Data;
using Microsoft.Samples.DirectX.UtilityToolkit;

using Microsoft.DirectX;
using Microsoft.DirectX.DirectSound;
using WMPLib;

namespace Microsoft.MSRA.MS2.LLK.UI
{
	/// <summary>
    /// Sound control.
	/// </summary>
    public class Sounder
    {
      /// <summary>
      /// The sounder is created lazily on first use and then shared by the whole game.
      /// </summary>
      private static ISounderControl _sounder   = null;

        public static ISounderControl GetSounder()
        {
			if (_sounder == null)
			{
				SelectSounder();
			}
			return _sounder;
        }
		
		/// <summary>
		/// Determines whether the audio device is available.
		/// </summary>
		private static bool SoundDeviceAvailable
		{
			get
			{
                DevicesCollection dc = new DevicesCollection();
				return dc.Count>0;
			}
		}
		/// <summary>
		/// Select the sounder according to the device state.
		/// </summary>
		private static void SelectSounder()
		{
			// Without an audio device, or if the device fails to create, a mute sounder is used,
			// so callers never get null.
			if (!SoundDeviceAvailable)
			{
				_sounder = new MuteSoundControl();
				return;
			}
			_sounder = new VocalSoundControl();
			if (!_sounder.InitDevice())
			{
				_sounder = new MuteSoundControl();
			}
		}
    }
}
