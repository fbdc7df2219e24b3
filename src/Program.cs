using System;
using System.Speech.Recognition;
using System.Speech.Synthesis;
using System.Globalization;
namespace VrisLightEdition
{
    class Program
    {
        public static SpeechSynthesizer syntheizer = new SpeechSynthesizer();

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
            choices.Add(new string[] { "search", "google", "weather", "play music", "stop music", "play mission impossible", "stop mission impossible" });

            var gBuilder = new GrammarBuilder();
            gBuilder.Append(choices);

            var grammer = new Grammar(gBuilder);

            recognizer.LoadGrammar(grammer);
            recognizer.SpeechRecognized += recognizer_SpeechRecognized;
            recognizer.SetInputToDefaultAudioDevice();
            syntheizer.SetOutputToDefaultAudioDevice();
            syntheizer.Speak("Hello there Max");
            recognizer.RecognizeAsync(RecognizeMode.Multiple);
            while (true)
            {
                var command = Console.ReadLine();
                var output = commands.getoutput(commands.sortIntoTopics(command));
                Console.WriteLine(output);
                syntheizer.Speak(output);
            }
        }
        private static void recognizer_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
        {
            var result = commands.getoutput(e.Result.Text);
            Console.WriteLine("You> " + e.Result.Text);
            Console.WriteLine(result);
            syntheizer.Speak(result);

        }
    }
}
