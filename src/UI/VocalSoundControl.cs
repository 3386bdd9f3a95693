using System;
using System.Windows.Forms;
using Microsoft.Samples.DirectX.UtilityToolkit;
using Microsoft.MSRA.MS2.LLK.UI;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectSound;
using WMPLib;

namespace Microsoft.MSRA.MS2.LLK.UI
{
	/// <summary>
	/// Sound control vocal version, take care! This class will physically load and
	/// operate the external multimedia resources, will raise exceptions if something
	/// with the device.
	/// You should make you are using the audio device. For instance, in C#,
	///	switch(Sounder.GetSounder())
	/// {
	///		case typeof(VocalSoundControl)
	///		Sounder.Play(Sounds.Link);
	///		break
	///	}
	/// </summary>
	public class VocalSoundControl : ISounderControl
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		public VocalSoundControl()
		{
			// The initial volumes are taken from the loaded settings, so LoadSettings must have
			// run before the sounder is first used.
			MusicVolume = WindowManager.GameMode.MusicVolume;
			if (WindowManager.GameMode.EffectsVolume == 0)
			{
				// At 0 percent the volume is set to -9600, the DirectSound floor of -96 dB,
				// because log10 of 0 would give negative infinity.
				m_EffectsVolume = -9600;
			}
			else
			{
				// The percentage becomes hundredths of a decibel; for example 50 percent gives 20
				// times log10(0.5) times 100, about -602.
				m_EffectsVolume = (int)(20 * Math.Log10(WindowManager.GameMode.EffectsVolume / 100.0) * 100);
			}
		}

		/// <summary>
		/// Initializes the audio device.
		/// </summary>
		/// Take care! This function may raise an exception if there is something
		/// wrong with the direct sound device.
		public override bool InitDevice()
		{
			try
			{
				// Only the device is created here; Init still needs a window handle before any
				// buffer can be loaded.
				this.m_dv = new Device();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		

		/// <summary>
		/// Init the sounder.
		/// </summary>
		/// <param name="owner">Window handle.</param>
		/// <returns></returns>
		public override bool Init(IntPtr owner)
		{
			// Priority cooperative level requires a window handle, so this runs from
			// OnCreateDevice.
			this.m_dv.SetCooperativeLevel(owner, CooperativeLevel.Priority);
			WaveFormat waveFormat = new WaveFormat();
			waveFormat.FormatTag = WaveFormatTag.Pcm;
			waveFormat.Channels = 2;
			waveFormat.SamplesPerSecond = 22050;
			// 2 channels of 16 bits give 4 bytes per block, so 22050 samples per second times 4
			// equals 88200 bytes per second.
			waveFormat.BlockAlign = 4;
			waveFormat.AverageBytesPerSecond = waveFormat.SamplesPerSecond * waveFormat.BlockAlign;
			waveFormat.BitsPerSample = 16;
			BufferDescription bufferDescription = new BufferDescription(waveFormat);
			bufferDescription.StaticBuffer = true;
			bufferDescription.PrimaryBuffer = false;
			bufferDescription.ControlVolume = true;
			// Indexes follow SoundeDataDefinition; a missing or unreadable file leaves a null
			// slot, so that sound plays silently while the rest still work.
			this.m_Bufs = new SecondaryBuffer[SoundeDataDefinition.SOUND_ARRAY_SIZE];
			for (int i = 0; i < SoundeDataDefinition.SOUND_ARRAY_SIZE; i++)
			{
				try
				{
					this.m_Bufs[i] = new SecondaryBuffer(
						Utility.FindMediaFile(WAVENAMES[i]), 
						bufferDescription, this.m_dv);
				}
				catch (Exception)
				{
					this.m_Bufs[i] = null;
				}
			}
			return true;
		}


		/// <summary>
		/// The order must match the SOUND_ constants from 0 to 11.
		/// </summary>
		private static readonly string[] WAVENAMES			= 
			{	
			   "click.wav",		"link.wav",
			   "undo.wav",		"shuffle.wav",
			   "hint.wav",		"finish.wav",
			   "fail.wav",		"start.wav",
			   "cool_1.wav",	"beautiful_2.wav",
			   "great_3.wav",	"exellent_4.wav"
			};

		
		/// <summary>
		/// The order must match SOUND_START_BG, SOUND_PLAYING_BG and SOUND_END_BG.
		/// </summary>
		private static readonly string[] MIDINAMES_BG	= 
			{	
			  "GameStart.wav",  "GamePlaying.wav",
			  "GameEnd.wav"
			};


		/// <summary>
		/// Play the particular background.
		/// </summary>
		/// <param name="nWhichSound">The sound to be played.</param>
		/// <returns>The result</returns>
		/// Take care! This function may raise an exception if there is something
		/// wrong with the file system.
		public override bool PlayBackground(int nWhichSound)
		{
			// Any current track is stopped first; if stopping fails, the new track is not started.
			if (!StopBackground())
			{
				return false;
			}
			if (nWhichSound < 0 || nWhichSound >= MIDINAMES_BG.Length)
			{
				return false;
			}
			// An index outside the range leaves the last valid index stored.
			m_nCurrentBG = nWhichSound;

			return m_midPlayer.Play(MIDINAMES_BG[m_nCurrentBG]);

		}

		/// <summary>
		/// Play the particular sound if availabled.
		/// </summary>
		/// <param name="nWhichSound">The sound to be played.</param>
		/// <returns>The result</returns>
		/// Take care! This function may raise an exception if there is something
		/// wrong with the file system.
		public override bool Play(int nWhichSound)
		{
			if (nWhichSound < 0 || nWhichSound >= m_Bufs.Length)
			{
				return false;
			}
			if (this.m_Bufs[nWhichSound] == null)
			{
				return false;
			}
			// The buffer is rewound so that a sound still playing starts again from the beginning.
			this.m_Bufs[nWhichSound].SetCurrentPosition(0);
			this.m_Bufs[nWhichSound].Volume = m_EffectsVolume;
			try
			{
				this.m_Bufs[nWhichSound].Play(0, BufferPlayFlags.Default);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Stop the background.
		/// </summary>
		/// <returns>The result</returns>
		public override bool StopBackground()
		{
			// Nothing has been played while the index is still -1, so there is nothing to stop.
			if (m_nCurrentBG != -1)
			{
				if(!m_midPlayer.Close())
				return false;

				return m_midPlayer.Stop();
			}
			return true;
		}


		/// <summary>
		/// Pause the background.
		/// </summary>
		/// <returns>The result</returns>
		public override bool PauseBackground()
		{
			return m_midPlayer.Pause();
		}

		/// <summary>
		/// Resume the background.
		/// </summary>
		/// <returns>The result</returns>
		public override bool ResumeBackground()
		{
			return m_midPlayer.Resume();
		}
		/// <summary>
		/// Closes all the instances.
		/// </summary>
		public override void Close()
		{
			m_midPlayer.Close();
		}

		#region Volume control.
		/// <summary>
		/// Sets the music player's volume.
		/// </summary>
		/// <value>The music volume.</value>
		public override int MusicVolume
		{
			get
			{
				return m_midPlayer.Volume;
			}
			set
			{
				m_midPlayer.Volume = value;
			}
		}

		/// <summary>
		/// Sets the sound player's volume.
		/// </summary>
		/// <value>The effects volume.</value>
		public override int EffectsVolume
		{
			get
			{
				// Turns hundredths of a decibel back into a percentage; -602 gives about 50, and
				// -9600 gives 0 after truncation.
				return (int)(Math.Pow(10, m_EffectsVolume / 100.0 / 20.0 ) * 100);
			}
			set
			{
				if (value == 0)
				{
					m_EffectsVolume = -9600;
				}
				else
				{
					m_EffectsVolume = (int)(20 * Math.Log10(value/100.0) * 100);
				}
			}
		}

		#endregion Volume control.




		private Microsoft.DirectX.DirectSound.Device m_dv;		// Sound device
		private SecondaryBuffer[] m_Bufs;						// Sound buffers

		private int m_nCurrentBG				= -1;


		private MidPlayer	m_midPlayer		= new MidPlayer();


		/// <summary>
		/// -602 is about -6 dB, which is 50 percent on the percentage scale.
		/// </summary>
		private int m_EffectsVolume = -602;
	}
}
