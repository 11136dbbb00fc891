/*
 * Pools XAudio2 source voices by wave format so sound instances can reuse them instead of building
 * a native voice for every play. Each DX11Voice wraps one SourceVoice, tracks whether it is
 * playing and holds a link to the SoundEffectInstance that uses it. GetVoice hands out the first
 * voice in a format's list that is not playing, or creates and appends a new one. Stop and the
 * StreamEnd callback halt the native voice, flush its buffers, clear the instance link in both
 * directions and mark the voice free, which returns it to the pool.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SharpDX.XAudio2;

namespace Microsoft.Xna.Framework.Audio
{
    public class DX11Voice : IDisposable
    {
        /// <summary>
        /// Number of voices RegisterVoiceFormat creates up front; GetVoice can grow a list past
        /// this when every voice is busy.
        /// </summary>
        private const int MAX_VOICES_PER_FORMAT = 10;
        #region Temp Comparer
        private class WaveFormatComparer : IEqualityComparer<SharpDX.Multimedia.WaveFormat>
        {
            public static WaveFormatComparer Instance = new WaveFormatComparer();

            /// <summary>
            /// Two nulls are equal, one null is not, and otherwise the six format fields are
            /// compared rather than the references.
            /// </summary>
            public bool Equals(SharpDX.Multimedia.WaveFormat x, SharpDX.Multimedia.WaveFormat y)
            {
                if (x == null && y == null)
                {
                    return true;
                }
                if (x == null || y == null)
                {
                    return false;
                }
                return (x.Encoding == y.Encoding &&
                    x.BitsPerSample == y.BitsPerSample &&
                    x.Channels == y.Channels &&
                    x.SampleRate == y.SampleRate &&
                    x.BlockAlign == y.BlockAlign &&
                    x.AverageBytesPerSecond == y.AverageBytesPerSecond);
            }

            public int GetHashCode(SharpDX.Multimedia.WaveFormat obj)
            {
                return obj.GetHashCode();
            }
        }
        #endregion
        /// <summary>
        /// One-by-six output matrix passed to SetOutputMatrix: one source channel to the six
        /// speakers, the low-frequency one (fourth) at half level, all others at full level.
        /// </summary>
        private static float[] s_outputChannels = new float[] { 1, 1, 1, 0.5f, 1, 1 };
        /// <summary>
        /// Static pool shared by every caller with no lock of its own; lists are created by
        /// RegisterVoiceFormat or on demand by GetVoice.
        /// </summary>
        private static Dictionary<SharpDX.Multimedia.WaveFormat, List<DX11Voice>> s_voices = new Dictionary<SharpDX.Multimedia.WaveFormat,List<DX11Voice>>(WaveFormatComparer.Instance);


        private SharpDX.XAudio2.SourceVoice m_srcVoice;
        private SharpDX.Multimedia.WaveFormat m_format;
        /// <summary>
        /// Set by Start and cleared by Stop and StreamEnd; GetVoice treats a voice as free exactly
        /// when this is false.
        /// </summary>
        private bool m_bPlaying = false;
        private SoundEffectInstance m_sei = null;
        public SoundEffectInstance SoundEffectInstance
        {
            get { return m_sei; }
            // Taken under the same lock as Stop and StreamEnd, so an assignment cannot interleave
            // with their clearing of the link.
            set
            {
                lock (this)
                    m_sei = value;
            }
        }
        public SharpDX.XAudio2.SourceVoice NativeVoice
        {
            get { return m_srcVoice; }
        }
        /// <summary>
        /// When true, StreamEnd leaves the voice running and attached to its instance.
        /// </summary>
        public bool Looping
        {
            get; set;
        }
        public bool Playing
        {
            get
            {
                return m_bPlaying;
            }
            set 
            {
                // Setting the current value again does nothing, so Start or Stop runs only on an
                // actual change.
                if (value != this.Playing)
                {
                    if (value)
                    {
                        Start();
                    }
                    else
                    {
                        Stop();
                    }
                }
            }
        }
        public float Volume 
        { 
            get
            {
                // Before creation or after Dispose there is no native voice, so reads give 0 and
                // writes are ignored.
                if (m_srcVoice == null)
                {
                    return 0f;
                }
                return m_srcVoice.Volume;
            }
            set
            {
                if (m_srcVoice != null)
                {
                    // The value is clamped to the range 0 to 1, so 1.5 is applied as 1 and -0.2 as
                    // 0.
                    m_srcVoice.SetVolume(MathHelper.Clamp(value, 0, 1), 0);
                }
            }
        }
        public DX11Voice(SharpDX.Multimedia.WaveFormat format)
        {
            m_format = format;
            m_srcVoice = new SourceVoice(AudioEngine.NativeEngine,
                                            m_format,
                                            VoiceFlags.NoSampleRateConversion,
                                            true);
            // Lets the voice release itself when a non-looping stream finishes, without the game
            // thread calling Stop.
            m_srcVoice.StreamEnd += new SourceVoice.VoidAction(StreamEnd);
            try
            {
                // Any failure here is swallowed, so the voice is still built and usable.
                m_srcVoice.SetOutputMatrix(1, 6, s_outputChannels);
            }
            catch
            {
                
            }
        }
        void BufferEnd(IntPtr ip)
        {
            if (m_srcVoice != null && !this.Looping)
            {
                if (m_sei != null)
                {
                    m_sei.m_voice = null;
                    m_sei = null;
                }
                m_bPlaying = false;
            }
        }
        void StreamEnd()
        {
            // Locked with Stop and the instance setter, which the game thread runs meanwhile.
            lock (this)
            if (m_srcVoice != null && !this.Looping)
            {
                m_srcVoice.Stop();
                m_srcVoice.FlushSourceBuffers();
                if (m_sei != null)
                {
                    m_sei.m_voice = null;
                    m_sei = null;
                }
                m_bPlaying = false;
            }
        }
        ~DX11Voice()
        {
            Dispose();
        }
        /// <summary>
        /// Stop runs first to detach any instance, then the native voice is destroyed and nulled,
        /// which turns later Start, Stop and Volume calls into no-ops.
        /// </summary>
        public void Dispose()
        {
            Stop();
            if (m_srcVoice != null)
            {
                m_srcVoice.DestroyVoice();
                m_srcVoice.Dispose();
                m_srcVoice = null;
            }
            m_format = null;
        }
        public SharpDX.Multimedia.WaveFormat Format
        {
            get { return m_format; }
        }
        public void Start()
        {
            if (m_srcVoice != null)
            {
                // Marking the voice as playing is what keeps GetVoice from handing it to a second
                // caller.
                m_srcVoice.Start();
                m_bPlaying = true;
            }
        }
        public void Stop()
        {
            lock (this)
            if (m_srcVoice != null)
            {
                m_srcVoice.Stop();
                m_srcVoice.FlushSourceBuffers();
                if (m_sei != null)
                {
                    // Clearing the instance's back reference together with this one means neither
                    // side keeps using the voice once it is free.
                    m_sei.m_voice = null;
                    m_sei = null;
                }
                m_bPlaying = false;
            }
        }

        public static void RegisterVoiceFormat(SharpDX.Multimedia.WaveFormat format)
        {
            // A repeat call for a format that is already registered does nothing.
            if (!s_voices.ContainsKey(format))
            {
                // Create MAX_VOICES_PER_FORMAT voices with matching formats
                List<DX11Voice> voices = new List<DX11Voice>(MAX_VOICES_PER_FORMAT);
                // The list is stored before it is filled, so it stays in the pool even if a
                // constructor throws partway through.
                s_voices.Add(format, voices);
                for (int i = 0; i < MAX_VOICES_PER_FORMAT; i ++)
                {
                    voices.Add(new DX11Voice(format));
                }
            }
        }
        public static DX11Voice GetVoice(SharpDX.Multimedia.WaveFormat format)
        {
            List<DX11Voice> voices = null;
            // An unknown format gets a new empty list and a null entry is replaced, so the search
            // below always has a list to scan.
            if (!s_voices.TryGetValue(format, out voices))
            {
                voices = new List<DX11Voice>(MAX_VOICES_PER_FORMAT);
                s_voices.Add(format, voices);
            }
            else if (voices == null)
            {
                voices = new List<DX11Voice>(MAX_VOICES_PER_FORMAT);
                s_voices[format] = voices;
            }
            if (voices == null)
            {
                return null;
            }
            DX11Voice returnValue = null;

            // Find a voice that is not playing
            for (int i = 0; i < voices.Count; i++)
            {
                // The first free voice wins; with the ten registered voices all playing, the loop
                // finds nothing and an eleventh is created.
                if (!voices[i].Playing)
                {
                    returnValue = voices[i];
                    break;
                }
            }
            // Create new voice if required. Will be added to the list for further use
            if (returnValue == null)
            {
                try
                {
                    returnValue = new DX11Voice(format);
                    voices.Add(returnValue);
                }
                catch
                {
                    // If the native voice cannot be created, the caller gets null rather than an
                    // exception.
                    return null;
                }
            }

            return returnValue;
        }
    }
}
