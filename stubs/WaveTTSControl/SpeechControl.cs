// Stand-in, off Windows only, for the speech control itself, its speech engine and its sound
// device: espeak-ng speaks, sox converts wave formats, and the one sound output discards the
// sound, as there is no sound device here. Its events go to every sink advised on its one
// connection point, for __cWaveTTS; it also serves __cWaveTTS_Event, which the runtime serves for a
// COM object on .NET but Mono does not.
namespace WaveTTS_ActiveX
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Text.RegularExpressions;
    using System.Threading;
    using VBA;

    [Guid("DD601830-73C2-47DD-811D-7BC62F9A4F7F")]
    public class SpeechControl : cWaveTTS___v0, __cWaveTTS_Event, IConnectionPointContainer, IConnectionPoint, IDisposable
    {
        private const int NotInitialised = 1;

        private const int KeyRefused = 2;

        private const int OutOfRange = 3;

        private const int SpeechFailed = 4;

        private const string Output = "Null output (the sound is discarded)";

        // Sample rates of VoiceFormats, four formats to a rate.
        private static readonly int[] Rates = { 8000, 11025, 12000, 16000, 22050, 24000, 32000, 44100, 48000 };

        private readonly Dictionary<int, __cWaveTTS> sinks = new Dictionary<int, __cWaveTTS>();

        // Guards paused, stopping and speaking, and is waited on while paused.
        private readonly object gate = new object();

        private int lastCookie;

        private bool ready;

        // Name and espeak-ng voice file of each voice.
        private List<string[]> voices = new List<string[]>();

        // -1 leaves espeak-ng's own default voice.
        private int voice = -1;

        private int format;

        private int rate;

        private int volume = 100;

        private TTSFlags flags;

        private bool paused;

        private bool stopping;

        private bool speaking;

        private Thread worker;

        private __cWaveTTS_Event provider;

        event __cWaveTTS_ErrorEventHandler __cWaveTTS_Event.Error
        {
            add => this.Provider().Error += value;
            remove => this.Provider().Error -= value;
        }

        event __cWaveTTS_DoneEventHandler __cWaveTTS_Event.Done
        {
            add => this.Provider().Done += value;
            remove => this.Provider().Done -= value;
        }

        event __cWaveTTS_StartEventHandler __cWaveTTS_Event.Start
        {
            add => this.Provider().Start += value;
            remove => this.Provider().Start -= value;
        }

        event __cWaveTTS_WordEventHandler __cWaveTTS_Event.Word
        {
            add => this.Provider().Word += value;
            remove => this.Provider().Word -= value;
        }

        event __cWaveTTS_FormatsEventHandler __cWaveTTS_Event.Formats
        {
            add => this.Provider().Formats += value;
            remove => this.Provider().Formats -= value;
        }

        public int Voice_Rate
        {
            get => this.NotReady(out var number) ? number : this.rate;
            set
            {
                if (this.Accept(value, -10, 10, "Voice_Rate"))
                {
                    this.rate = value;
                }
            }
        }

        public int Voice_Volume
        {
            get => this.NotReady(out var number) ? number : this.volume;
            set
            {
                if (this.Accept(value, 0, 100, "Voice_Volume"))
                {
                    this.volume = value;
                }
            }
        }

        public TTSFlags Voice_Flags
        {
            set
            {
                if (!this.NotReady(out _))
                {
                    this.flags = value;
                }
            }
        }

        public int Voice_Index
        {
            set
            {
                if (this.Accept(value, 0, this.voices.Count - 1, "Voice_Index"))
                {
                    this.voice = value;
                }
            }
        }

        public VoiceFormats Voice_Format
        {
            set
            {
                if (this.Accept((int) value, (int) VoiceFormats.F_8kHz8BitMono, (int) VoiceFormats.F_48kHz16BitStereo, "Voice_Format"))
                {
                    this.format = (int) value;
                }
            }
        }

        public int Voice_Output
        {
            set => this.Accept(value, 0, 0, "Voice_Output");
        }

        public bool IsTTSPause => !this.NotReady(out _) && this.paused;

        public bool IsTTSSpeaking => !this.NotReady(out _) && this.speaking;

        public int Init(string sKey)
        {
            if (!string.IsNullOrEmpty(sKey))
            {
                return this.Fail(KeyRefused, "key refused");
            }
            var failure = Execute("espeak-ng", "--voices", null, out var listing);
            if (failure != null)
            {
                return this.Fail(SpeechFailed, failure);
            }
            // Columns: Pty Language Age/Gender VoiceName File Other Languages; the first line heads them.
            this.voices = listing.Split('\n').Skip(1).Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(columns => columns.Length >= 5).Select(columns => new[] { columns[3], columns[4] }).ToList();
            this.ready = true;
            return 0;
        }

        public int DeInit()
        {
            this.Halt();
            this.worker?.Join();
            this.ready = false;
            return 0;
        }

        public Collection GetVoices()
        {
            var names = new Collection();
            if (!this.NotReady(out _))
            {
                this.voices.ForEach(v => names.Add(v[0]));
            }
            return names;
        }

        public int GetVoicesX() => this.NotReady(out var number) ? number : this.voices.Count;

        public string GetVoiceXVal(int lIndex) => this.Accept(lIndex, 0, this.voices.Count - 1, "GetVoiceXVal") ? this.voices[lIndex][0] : "";

        public Collection GetOutputs()
        {
            var outputs = new Collection();
            if (!this.NotReady(out _))
            {
                outputs.Add(Output);
            }
            return outputs;
        }

        public int GetOutputsX() => this.NotReady(out var number) ? number : 1;

        public string GetOutputXVal(int lIndex) => this.Accept(lIndex, 0, 0, "GetOutputXVal") ? Output : "";

        public int GetFormats()
        {
            if (this.NotReady(out var number))
            {
                return number;
            }
            var formats = (VoiceFormats[]) Enum.GetValues(typeof(VoiceFormats));
            foreach (var format in formats)
            {
                var name = format.ToString();
                var value = (int) format;
                this.Raise(sink => sink.Formats(ref name, ref value));
            }
            return formats.Length;
        }

        public int Speak(string sText)
        {
            if (this.NotReady(out var number))
            {
                return number;
            }
            if ((this.flags & TTSFlags.PurgeBeforeSpeak) != 0)
            {
                this.Halt();
            }
            // Speech already under way is finished (or stopped) before this one starts.
            this.worker?.Join();
            lock (this.gate)
            {
                this.speaking = true;
                this.stopping = false;
            }
            if ((this.flags & TTSFlags.FlagsAsync) == 0)
            {
                return this.Say(sText);
            }
            this.worker = new Thread(() => this.Say(sText)) { IsBackground = true };
            this.worker.Start();
            return 0;
        }

        public int SpeakStop()
        {
            if (this.NotReady(out var number))
            {
                return number;
            }
            this.Halt();
            return 0;
        }

        public int SpeakPause(ref bool bVal)
        {
            if (this.NotReady(out var number))
            {
                return number;
            }
            lock (this.gate)
            {
                this.paused = bVal;
                Monitor.PulseAll(this.gate);
            }
            return 0;
        }

        public int SpeakToWaveFile(string sText, string sFileName, ref bool bDoEvents)
        {
            if (this.NotReady(out var number))
            {
                return number;
            }
            this.Raise(sink => sink.Start());
            var speech = Path.GetTempFileName();
            var conversion = "";
            if (this.format != 0)
            {
                var index = this.format - (int) VoiceFormats.F_8kHz8BitMono;
                conversion = " -r " + Rates[index / 4] + " -b " + (index % 4 < 2 ? 8 : 16) + " -c " + (index % 2 + 1);
            }
            var failure = Execute("espeak-ng", this.Options() + " --stdin -w \"" + speech + "\"", sText, out _)
                ?? Execute("sox", "-t wav \"" + speech + "\"" + conversion + " -t wav \"" + sFileName + "\"", null, out _);
            File.Delete(speech);
            var result = failure == null ? 0 : this.Fail(SpeechFailed, failure);
            this.Raise(sink => sink.Done());
            return result;
        }

        /// <summary>
        /// Released as the runtime releases a COM object: the event provider goes with it.
        /// </summary>
        public void Dispose()
        {
            this.DeInit();
            (this.provider as IDisposable)?.Dispose();
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(__cWaveTTS).GUID)
            {
                // CONNECT_E_NOCONNECTION
                throw new COMException("No connection point for " + riid, unchecked((int) 0x80040200));
            }
            ppCP = this;
        }

        /// <summary>
        /// Connection points cannot be enumerated in this stub: the call throws
        /// NotSupportedException, whereas a COM container returns an enumerator. A client must
        /// instead ask FindConnectionPoint for the one point.
        /// </summary>
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotSupportedException();

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (this.sinks)
            {
                pdwCookie = ++this.lastCookie;
                this.sinks.Add(pdwCookie, (__cWaveTTS) pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (this.sinks)
            {
                this.sinks.Remove(dwCookie);
            }
        }

        /// <summary>
        /// GetConnectionInterface, GetConnectionPointContainer and EnumConnections all throw in
        /// this stub. A COM connection point instead returns its interface ID, its container and an
        /// enumerator of its connections.
        /// </summary>
        public void GetConnectionInterface(out Guid pIID) => throw new NotSupportedException();

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotSupportedException();

        public void EnumConnections(out IEnumConnections ppEnum) => throw new NotSupportedException();

        // Runs a program to its end; its error text is the failure, or null when it exits with 0.
        private static string Execute(string program, string arguments, string input, out string output)
        {
            var start = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode == 0 ? null : program + ": " + error.Result.Trim();
            }
        }

        // Speaks the text on the calling thread: Start, a Word a word until stopped, Done.
        private int Say(string text)
        {
            var result = 0;
            this.Raise(sink => sink.Start());
            var filename = (this.flags & TTSFlags.IsFilename) != 0;
            var failure = Execute("espeak-ng", this.Options() + " -w /dev/null " + (filename ? "-f \"" + text + "\"" : "--stdin"), filename ? null : text, out _);
            if (failure != null)
            {
                result = this.Fail(SpeechFailed, failure);
            }
            else
            {
                foreach (Match word in Regex.Matches(filename ? File.ReadAllText(text) : text, @"\S+"))
                {
                    lock (this.gate)
                    {
                        while (this.paused && !this.stopping)
                        {
                            Monitor.Wait(this.gate);
                        }
                        if (this.stopping)
                        {
                            break;
                        }
                    }
                    var position = word.Index;
                    var length = word.Length;
                    this.Raise(sink => sink.Word(ref position, ref length));
                }
            }
            lock (this.gate)
            {
                this.speaking = false;
            }
            this.Raise(sink => sink.Done());
            return result;
        }

        // The one provider, named by the event interface's ComEventInterface attribute, with this
        // control as its source.
        private __cWaveTTS_Event Provider()
        {
            if (this.provider == null)
            {
                var attribute = (ComEventInterfaceAttribute) typeof(__cWaveTTS_Event).GetCustomAttributes(typeof(ComEventInterfaceAttribute), false)[0];
                this.provider = (__cWaveTTS_Event) Activator.CreateInstance(attribute.EventProvider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this }, null);
            }
            return this.provider;
        }

        private string Options()
        {
            var options = "-s " + (175 + 10 * this.rate) + " -a " + this.volume;
            if (this.voice >= 0)
            {
                options += " -v " + this.voices[this.voice][1];
            }
            if ((this.flags & TTSFlags.IsXML) != 0)
            {
                options += " -m";
            }
            if ((this.flags & TTSFlags.SpeakPunc) != 0)
            {
                options += " --punct";
            }
            return options;
        }

        private void Halt()
        {
            lock (this.gate)
            {
                this.stopping = true;
                Monitor.PulseAll(this.gate);
            }
        }

        // True, after raising Error, while the control is not initialised.
        private bool NotReady(out int number)
        {
            number = this.ready ? 0 : this.Fail(NotInitialised, "not initialised");
            return !this.ready;
        }

        // True when the control is ready and the value lies in low..high; else raises Error.
        private bool Accept(int value, int low, int high, string name)
        {
            if (this.NotReady(out _))
            {
                return false;
            }
            if (value < low || value > high)
            {
                this.Fail(OutOfRange, name + ": " + value + " is out of range " + low + " to " + high);
                return false;
            }
            return true;
        }

        // Raises Error on every sink and returns the number as the handlers left it.
        private int Fail(int number, string description)
        {
            this.Raise(sink => sink.Error(ref number, ref description));
            return number;
        }

        private void Raise(Action<__cWaveTTS> raise)
        {
            __cWaveTTS[] advised;
            lock (this.sinks)
            {
                advised = this.sinks.Values.ToArray();
            }
            foreach (var sink in advised)
            {
                raise(sink);
            }
        }
    }
}
