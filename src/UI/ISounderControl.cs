using System;
using System.Windows.Forms;
using Microsoft.Samples.DirectX.UtilityToolkit;
using Microsoft.DirectX.DirectSound;

namespace Microsoft.MSRA.MS2.LLK.UI
{
	/// <summary>
	/// Sound control abstract class.
	/// </summary>
	public abstract class ISounderControl
	{

		/// <summary>
		/// Property Music volumn.
		/// </summary>
		public abstract int MusicVolume
		{
			// Music volume is on a 0 to 100 scale, the same scale as the game settings.
			get;
			set;
		}
		/// <summary>
		/// Property Effcets volumn.
		/// </summary>
		public abstract int EffectsVolume
		{
			// Effects volume is a percentage from 0 to 100; the vocal version converts it to
			// hundredths of a decibel.
			get;
			set;
		}
		/// <summary>
		/// Initializes sound object with given parameters.
		/// </summary>
		/// <param name="owner">Owner window</param>
		/// <returns>The result</returns>
		public abstract bool Init(IntPtr owner);
		/// <summary>
		/// Initializes the audio device.
		/// </summary>
		/// <returns>The result</returns>
		public abstract bool InitDevice();
		/// <summary>
		/// Play the particular sound.
		/// </summary>
		/// <param name="nWhichSound">The sound to be played.</param>
		/// <returns>The result</returns>
		public abstract bool Play(int nWhichSound);
		/// <summary>
		/// Play the particular background.
		/// </summary>
		/// <param name="nWhichSound">The sound to be played.</param>
		/// <returns>The result</returns>
		public abstract bool PlayBackground(int nWhichSound);
		/// <summary>
		/// Stop the background.
		/// </summary>
		/// <returns>The result</returns>
		public abstract bool StopBackground();
		/// <summary>
		/// Pause the background.
		/// </summary>
		/// <returns>The result</returns>
		public abstract bool PauseBackground();
		/// <summary>
		/// Resume the background.
		/// </summary>
		/// <returns>The result</returns>
		public abstract bool ResumeBackground();
		/// <summary>
		/// Closes all the instances.
		/// </summary>
		public abstract void Close();

	}
}
