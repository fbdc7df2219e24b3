/*
 * Runs a console voice assistant that prints a banner, listens for a fixed set of spoken phrases
 * in US English, and greets the user aloud. Recognized speech goes to commands.getoutput. Typed
 * lines go through commands.sortIntoTopics and then getoutput. The printed reply is then spoken
 * through the one shared synthesizer.
 */
using System;
using System.Speech.Recognition;
using System.Speech.Synthesis;
using System.Globalization;
namespace VrisLightEdition
{
    class Program
    {
        /// <summary>
        /// Shared by the typing loop and the recognition handler; Speak blocks its caller until the
        /// reply finishes playing.
        /// </summary>
        public static SpeechSynthesizer synthesizer = new SpeechSynthesizer();

        static void Main(string[] args)
        {
            string ascii = @"  _    _      _ _          __  __
 | |  | |    | | |        |  \/  |
 | |__| | ___| | | ___    | \  / |  __ _ __  __
 |  __  |/ _ \ | |/ _ \   | |\/| | / _` |\ \/ /
 | |  | |  __/ | | (_) |  | |  | || (_| | >  < 
 |_|  |_|\___|_|_|\___/   |_|  |_| \__,_|/_/\_\";
            Console.WriteLine(ascii);
            var recognizer = new SpeechRecognitionEngine(new CultureInfo("en-US"));

            var choices = new Choices();
            // The grammar matches only these exact phrases, so other speech raises no
            // SpeechRecognized event.
            choices.Add(new string[] { "search", "google", "weather", "play music", "stop music", "play mission impossible", "stop mission impossible" });

            var gBuilder = new GrammarBuilder();
            gBuilder.Append(choices);

            var grammar = new Grammar(gBuilder);

            recognizer.LoadGrammar(grammar);
            recognizer.SpeechRecognized += recognizer_SpeechRecognized;
            recognizer.SetInputToDefaultAudioDevice();
            synthesizer.SetOutputToDefaultAudioDevice();
            synthesizer.Speak("Hello there Max");
            // Multiple mode keeps recognizing after each result, so the handler can fire
            // repeatedly while the loop below waits on typed input.
            recognizer.RecognizeAsync(RecognizeMode.Multiple);
            while (true)
            {
                var command = Console.ReadLine();
                // Typed text is sorted into a topic first, unlike recognized speech, which goes
                // straight to getoutput.
                var output = commands.getoutput(commands.sortIntoTopics(command));
                Console.WriteLine(output);
                synthesizer.Speak(output);
            }
        }
        private static void recognizer_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
        {
            var result = commands.getoutput(e.Result.Text);
            Console.WriteLine("You> " + e.Result.Text);
            Console.WriteLine(result);
            synthesizer.Speak(result);

        }
    }
}
