// Stand-in for Managed DirectX DirectSound: reports no sound device and plays nothing.
using System;
using System.IO;

namespace Microsoft.DirectX.DirectSound
{
    // No sound device here, so the game falls back to its mute sound control.
    public class DevicesCollection
    {
        public int Count { get { return 0; } }
    }

    public enum CooperativeLevel { Priority }
    public enum WaveFormatTag { Pcm }
    public enum BufferPlayFlags { Default }

    public class Device
    {
        public void SetCooperativeLevel(IntPtr owner, CooperativeLevel level) { }
    }

    public class WaveFormat
    {
        public WaveFormatTag FormatTag;
        public short Channels;
        public int SamplesPerSecond;
        public short BlockAlign;
        public int AverageBytesPerSecond;
        public short BitsPerSample;
    }

    public class BufferDescription
    {
        public bool StaticBuffer, PrimaryBuffer, ControlVolume;

        public BufferDescription(WaveFormat format) { }
    }

    public class SecondaryBuffer
    {
        /// <summary>
        /// Only checks that the file exists; DirectSound would load its wave data, and Play here
        /// plays nothing.
        /// </summary>
        public SecondaryBuffer(string fileName, BufferDescription desc, Device parent)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("Sound file not found.", fileName);
        }

        public int Volume { get; set; }

        public void SetCurrentPosition(int newPosition) { }

        public void Play(int priority, BufferPlayFlags flags) { }
    }
}
