// Hosts AxcWaveTTS on a form: once shown, it lists the voices, speaks the first argument printing
// its events, writes it to the wave file named by the second argument when given, then closes.
namespace WaveTTS.Example
{
    using System;
    using System.Windows.Forms;
    using AxWaveTTS_ActiveX;

    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var text = args.Length > 0 ? args[0] : "Hello from the speech control";
            var form = new Form();
            var tts = new AxcWaveTTS();
            form.Controls.Add(tts);
            tts.Error += (sender, e) => Console.WriteLine("Error " + e.lErrNum + ": " + e.sErrDescription);
            tts.Start += (sender, e) => Console.WriteLine("Start");
            tts.Word += (sender, e) => Console.WriteLine("Word " + e.position + " " + e.length + " " + text.Substring(e.position, e.length));
            tts.Done += (sender, e) => Console.WriteLine("Done");
            form.Shown += (sender, e) =>
            {
                Console.WriteLine("Init: " + tts.Init());
                var count = tts.GetVoicesX();
                Console.WriteLine("Voices: " + count);
                for (var i = 0; i < count; i++)
                {
                    Console.WriteLine("  " + tts.GetVoiceXVal(i));
                }
                Console.WriteLine("Speak: " + tts.Speak(text));
                if (args.Length > 1)
                {
                    Console.WriteLine("SpeakToWaveFile " + args[1] + ": " + tts.SpeakToWaveFile(text, args[1]));
                }
                Console.WriteLine("DeInit: " + tts.DeInit());
                form.Close();
            };
            Application.Run(form);
        }
    }
}
