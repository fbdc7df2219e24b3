// Stands in for Windows' System.Speech: the microphone is the file named by SPEECH_INPUT,
// one heard utterance a line; an utterance that is a phrase of a loaded grammar is recognised.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace System.Speech.Recognition
{
    public class Choices
    {
        internal List<string> phrases = new List<string>();

        public void Add(params string[] phrases)
        {
            this.phrases.AddRange(phrases);
        }
    }

    public class GrammarBuilder
    {
        internal List<string> phrases = new List<string>();

        public void Append(Choices alternateChoices)
        {
            phrases.AddRange(alternateChoices.phrases);
        }
    }

    public class Grammar
    {
        internal List<string> phrases;

        public Grammar(GrammarBuilder builder)
        {
            phrases = builder.phrases;
        }
    }

    public enum RecognizeMode
    {
        Multiple
    }

    public class RecognitionResult
    {
        public string Text { get; internal set; }
    }

    public class SpeechRecognizedEventArgs : EventArgs
    {
        public RecognitionResult Result { get; internal set; }
    }

    public class SpeechRecognitionEngine
    {
        List<Grammar> grammars = new List<Grammar>();
        string input;

        public event EventHandler<SpeechRecognizedEventArgs> SpeechRecognized;

        /// <summary>
        /// The culture is ignored here, while the real engine chooses an installed recognizer for
        /// it.
        /// </summary>
        public SpeechRecognitionEngine(CultureInfo culture)
        {
        }

        public void LoadGrammar(Grammar grammar)
        {
            grammars.Add(grammar);
        }

        public void SetInputToDefaultAudioDevice()
        {
            input = Environment.GetEnvironmentVariable("SPEECH_INPUT");
        }

        public void RecognizeAsync(RecognizeMode mode)
        {
            if (input == null)
            {
                return;
            }
            new Thread(() =>
            {
                foreach (var heard in File.ReadLines(input))
                {
                    // Each line is matched whole, ignoring case and outer spaces, and gives the
                    // phrase as the grammar spells it; the real engine scores audio.
                    var phrase = grammars.SelectMany(g => g.phrases).FirstOrDefault(p => string.Equals(p, heard.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (phrase != null)
                    {
                        SpeechRecognized?.Invoke(this, new SpeechRecognizedEventArgs { Result = new RecognitionResult { Text = phrase } });
                    }
                }
            }) { IsBackground = true }.Start();
        }
    }
}
