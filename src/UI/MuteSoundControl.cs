using System;
using System.Windows.Forms;
using Microsoft.Samples.DirectX.UtilityToolkit;

using Microsoft.DirectX.DirectSound;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Microsoft.MSRA.MS2.LLK.UI
{
	/// <summary>
	/// Sound control mute version, take care! This class only defined the interface
	/// to the native code do not care if there is acturally the audio available.
	/// </summary>
	public class MuteSoundControl : ISounderControl
	{
		/// <summary>
		/// See remarks.
		/// </summary>
		/// <param name="owner"></param>
		/// <returns></returns>
		public override bool Init(IntPtr owner)
		{
			// Every member of the mute version does nothing and reports failure, so game code can
			// call the sounder without checking whether audio exists.
			return false;
		}


		/// <summary>
		/// See remarks.
		/// </summary>
		/// <returns></returns>
		public override bool InitDevice()
		{
			return false;
		}


		/// <summary>
		/// See remarks.
		/// </summary>
		/// <param name="nWhichSound"></param>
		/// <returns></returns>
		public override bool Play(int nWhichSound)
		{
			return false;
		}


		/// <summary>
		/// See remarks.
		/// </summary>
		/// <param name="nWhichSound"></param>
		/// <returns></returns>
		public override bool PlayBackground(int nWhichSound)
		{
			return false;
		}


		/// <summary>
		/// See remarks.
		/// </summary>
		/// <returns></returns>
		public override bool StopBackground()
		{
			return false;
		}


		/// <summary>
		/// See remarks.
		/// </summary>
		/// <returns></returns>
		public override bool PauseBackground()
		{
			return false;
		}


		/// <summary>
		/// See remarks.
		/// </summary>
		/// <returns></returns>
		public override bool ResumeBackground()
		{
			return false;
		}


		/// <summary>
		/// See remarks.
		/// </summary>
		public override void Close()
		{
		}
		/// <summary>
		/// Property Music Volume.
		/// </summary>
		public override int MusicVolume
		{
			get
			{
				// Reports zero whatever was set, because setting the volume here has no effect.
				return 0;
			}
			set
			{
			}
		}
		/// <summary>
		/// Property Effect Volume.
		/// </summary>
		public override int EffectsVolume
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}
	}
}
