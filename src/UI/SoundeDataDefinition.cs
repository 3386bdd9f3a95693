using System;

namespace Microsoft.MSRA.MS2.LLK.UI
{
	/// <summary>
	///	These are the indicies of the sound buffer array.
	/// </summary>
    public sealed class SoundeDataDefinition
	{
		/// <summary>
		/// Click Sound
		/// </summary>
		public const int SOUND_CLICK						= 0;

		/// <summary>
		/// Link Sound
		/// </summary>
		public const int SOUND_LINK							= 1;

		/// <summary>
		/// Undo Sound
		/// </summary>
		public const int SOUND_UNDO							= 2;

		/// <summary>
		/// Shuffle Sound
		/// </summary>
		public const int SOUND_SHUFFLE						= 3;

		/// <summary>
		/// Hint Sound
		/// </summary>
		public const int SOUND_HINT							= 4;

		/// <summary>
		/// Finish Sound
		/// </summary>
		public const int SOUND_FINISH						= 5;

		/// <summary>
		/// Fail Sound
		/// </summary>
		public const int SOUND_FAIL							= 6;

		/// <summary>
		/// Start Sound
		/// </summary>
		public const int SOUND_START						= 7;

		/// <summary>
		/// Cool Sound
		/// </summary>
		public const int SOUND_COOL							= 8;

		/// <summary>
		/// Beautiful Sound
		/// </summary>
		public const int SOUND_BEAUTIFUL					= 9;

		/// <summary>
		/// Great Sound
		/// </summary>
		public const int SOUND_GREAT						= 10;

		/// <summary>
		/// Excellent Sound
		/// </summary>
		public const int SOUND_EXCELLENT						= 11;

		/// <summary>
		/// Start Bg Sounds
		/// </summary>
		public const int SOUND_START_BG						= 0;

		/// <summary>
		/// Playing Bg Sounds
		/// </summary>
		public const int SOUND_PLAYING_BG					= 1;

		/// <summary>
		/// Eng Bg Sounds
		/// </summary>
		public const int SOUND_END_BG						= 2;

		/// <summary>
		/// Array size of sounds.
		/// </summary>
		public const int SOUND_ARRAY_SIZE					= 12;

		/// <summary>
		/// Array size of bg sounds.
		/// </summary>
		public const int SOUND_BG_ARRAY_SIZE				= 3;
    }
}
