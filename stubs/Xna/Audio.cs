// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Audio: silent. Sound output is a device that is not
// rebuilt here, so nothing is read from the XACT files and every cue plays nothing.
namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate,
    }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
        }

        public void Update()
        {
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        public Cue GetCue(string name)
        {
            return new Cue();
        }

        public void PlayCue(string name)
        {
        }
    }

    public class Cue
    {
        public void Play()
        {
        }

        public void Stop(AudioStopOptions options)
        {
        }

        public void Pause()
        {
        }
    }
}
