// Stands in for Windows' System.Speech: speaks through espeak-ng.
using System.Diagnostics;

namespace System.Speech.Synthesis
{
    public class SpeechSynthesizer
    {
        /// <summary>
        /// Empty; the real method selects the default audio device.
        /// </summary>
        public void SetOutputToDefaultAudioDevice()
        {
        }

        public void Speak(string textToSpeak)
        {
            var espeak = Process.Start(new ProcessStartInfo("espeak-ng", "--stdin") { UseShellExecute = false, RedirectStandardInput = true });
            espeak.StandardInput.Write(textToSpeak);
            espeak.StandardInput.Close();
            espeak.WaitForExit();
        }
    }
}
