// Each test drives its own form, and Mono's Windows Forms is not made to be driven from two threads
// at once, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WaveTTS.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using AxWaveTTS_ActiveX;
    using WaveTTS_ActiveX;
    using Xunit;

    /// <summary>
    /// Every test but the first puts an AxcWaveTTS on a shown form, collects the error numbers its
    /// Error event reports, and checks the control's return values and events against them.
    /// </summary>
    public class AxcWaveTTSTests
    {
        [Fact]
        public void MemberBeforeTheControlIsCreatedThrowsInvalidActiveXState()
        {
            using (var tts = new AxcWaveTTS())
            {
                // The nested type is the host's own, whichever AxHost the wrapper is built on.
                Assert.Throws<AxcWaveTTS.InvalidActiveXStateException>(() => tts.Init());
                // A property setter is refused the same way as a method, before any call reaches
                // the control.
                Assert.Throws<AxcWaveTTS.InvalidActiveXStateException>(() => tts.Voice_Rate = 1);
            }
        }

        [Fact]
        public void InitRefusesAKeyAndTheParameterlessInitMakesItReadyUntilDeInit()
        {
            using (var form = new Form())
            {
                var errors = new List<int>();
                var tts = Shown(form, errors);
                var refused = tts.Init("some key");
                // With no successful Init the control is not ready, so this raises a second Error
                // with a different number and returns it; both numbers land in errors in call
                // order.
                var notInitialised = tts.GetVoicesX();
                Assert.NotEqual(0, refused);
                Assert.NotEqual(refused, notInitialised);
                Assert.Equal(new[] { refused, notInitialised }, errors);
                Assert.Equal(0, tts.Init());
                // A count above zero needs espeak-ng to list at least one voice.
                Assert.True(tts.GetVoicesX() > 0);
                Assert.Equal(0, tts.DeInit());
                // After DeInit the control is not ready again, so Speak returns the same number as
                // the earlier not-initialised call and raises a third Error.
                Assert.Equal(notInitialised, tts.Speak("late"));
                Assert.Equal(3, errors.Count);
            }
        }

        [Fact]
        public void VoicesAgreeAndABadVoiceIndexRaisesError()
        {
            using (var form = new Form())
            {
                var errors = new List<int>();
                var tts = Ready(form, errors);
                var count = tts.GetVoicesX();
                var voices = tts.GetVoices();
                Assert.Equal(count, voices.Count());
                Assert.Equal(Enumerable.Range(0, count).Select(tts.GetVoiceXVal), voices.Cast<string>());
                // Collection.Item counts from 1, so Item(count) is the last voice, the same one
                // GetVoiceXVal gives at index count - 1.
                Assert.Equal(tts.GetVoiceXVal(count - 1), voices.Item(count));
                tts.Voice_Index = count - 1;
                Assert.Empty(errors);
                // count is one past the last valid index, so it is out of range and raises exactly
                // one Error.
                tts.Voice_Index = count;
                Assert.Single(errors);
            }
        }

        [Fact]
        public void OutputsListOneAndABadVoiceOutputRaisesError()
        {
            using (var form = new Form())
            {
                var errors = new List<int>();
                var tts = Ready(form, errors);
                Assert.Equal(1, tts.GetOutputsX());
                Assert.Equal(new[] { tts.GetOutputXVal(0) }, tts.GetOutputs().Cast<string>());
                tts.Voice_Output = 0;
                Assert.Empty(errors);
                // Only output 0 exists, so 1 is refused with an Error.
                tts.Voice_Output = 1;
                Assert.Single(errors);
            }
        }

        [Fact]
        public void FormatsAreRaisedAndVoiceFormatShapesTheWaveFile()
        {
            using (var form = new Form())
            {
                var errors = new List<int>();
                var tts = Ready(form, errors);
                var formats = new List<KeyValuePair<string, int>>();
                tts.Formats += (sender, e) => formats.Add(new KeyValuePair<string, int>(e.sFormatName, e.sFormatValue));
                // GetFormats raises Formats once for each VoiceFormats value, in the order
                // Enum.GetValues yields them, and returns how many it raised.
                Assert.Equal(36, tts.GetFormats());
                var expected = ((VoiceFormats[]) Enum.GetValues(typeof(VoiceFormats))).Select(f => new KeyValuePair<string, int>(f.ToString(), (int) f));
                Assert.Equal(expected, formats);
                // The cast value 3 is refused with one Error, and the format set before it stays
                // in place.
                tts.Voice_Format = (VoiceFormats) 3;
                Assert.Single(errors);
                tts.Voice_Format = VoiceFormats.F_11kHz8BitStereo;
                var header = File.ReadAllBytes(Speech(tts, "format")).Take(36).ToArray();
                // Offsets 22, 24 and 34 of the canonical WAVE header hold the channel count,
                // sample rate and bits per sample; F_11kHz8BitStereo must give 2, 11025 and 8.
                Assert.Equal(new[] { 2, 11025, 8 }, new[] { BitConverter.ToInt16(header, 22), BitConverter.ToInt32(header, 24), BitConverter.ToInt16(header, 34) });
                // There is still only one Error, so setting the valid format and writing the file
                // raised none.
                Assert.Single(errors);
            }
        }

        [Fact]
        public void RateAndVolumeReadBackAndReachTheSpeech()
        {
            using (var form = new Form())
            {
                var errors = new List<int>();
                var tts = Ready(form, errors);
                // Before any setting, rate reads 0 and volume reads 100.
                Assert.Equal(new[] { 0, 100 }, new[] { tts.Voice_Rate, tts.Voice_Volume });
                tts.Voice_Rate = -10;
                var slow = new FileInfo(Speech(tts, "one two three")).Length;
                tts.Voice_Rate = 10;
                var fast = new FileInfo(Speech(tts, "one two three")).Length;
                // The control turns rate into espeak-ng's words per minute as 175 + 10 × rate, so
                // -10 gives 75 and 10 gives 275. That should make the fast file less than half the
                // size of the slow one.
                Assert.True(fast < slow / 2);
                tts.Voice_Volume = 0;
                // Bytes past the 44-byte canonical header are samples, and at volume 0 every one
                // of them must be zero.
                Assert.All(File.ReadAllBytes(Speech(tts, "one two three")).Skip(44), b => Assert.Equal(0, b));
                tts.Voice_Rate = 11;
                tts.Voice_Volume = 101;
                // Out-of-range values are refused with one Error each and leave the last accepted
                // values, 10 and 0, in place.
                Assert.Equal(new[] { 10, 0 }, new[] { tts.Voice_Rate, tts.Voice_Volume });
                Assert.Equal(2, errors.Count);
            }
        }

        [Fact]
        public void SpeakRaisesStartAWordAWordAndDone()
        {
            using (var form = new Form())
            {
                var tts = Ready(form, new List<int>());
                var events = new List<string>();
                tts.Start += (sender, e) => events.Add("Start");
                tts.Word += (sender, e) => events.Add("Word " + e.position + " " + e.length + " " + tts.IsTTSSpeaking);
                tts.Done += (sender, e) => events.Add("Done");
                Assert.Equal(0, tts.Speak("one two  three"));
                // Without FlagsAsync the speech runs on this thread, so every event has fired by
                // the time Speak returns. Words split on whitespace, so the double space puts
                // three at position 9, and IsTTSSpeaking is true during each Word.
                Assert.Equal(new[] { "Start", "Word 0 3 True", "Word 4 3 True", "Word 9 5 True", "Done" }, events);
                Assert.False(tts.IsTTSSpeaking);
            }
        }

        [Fact]
        public void AsynchronousSpeechPausesResumesAndStops()
        {
            using (var form = new Form())
            {
                var tts = Ready(form, new List<int>());
                var words = 0;
                // The Word handler captures onFirstWord, so reassigning it later changes what the
                // first word does. SpeakPause with no argument pauses.
                Action onFirstWord = () => tts.SpeakPause();
                var done = new ManualResetEventSlim();
                tts.Word += (sender, e) =>
                {
                    if (Interlocked.Increment(ref words) == 1)
                    {
                        onFirstWord();
                    }
                };
                tts.Done += (sender, e) => done.Set();
                tts.Voice_Flags = TTSFlags.FlagsAsync;
                Assert.Equal(0, tts.Speak("one two three"));
                Assert.True(SpinWait.SpinUntil(() => tts.IsTTSPause, 5000));
                // Once the pause is seen, a short wait shows that no further Word arrives while
                // paused.
                Thread.Sleep(100);
                Assert.Equal(1, words);
                Assert.True(tts.IsTTSSpeaking);
                var pause = false;
                // Passing false resumes, and the remaining two words and then Done follow on the
                // worker thread.
                tts.SpeakPause(ref pause);
                Assert.True(done.Wait(5000));
                Assert.Equal(3, words);

                words = 0;
                done.Reset();
                // The same handler now stops speech on the first word: Done still fires, but no
                // more words are raised.
                onFirstWord = () => tts.SpeakStop();
                Assert.Equal(0, tts.Speak("one two three"));
                Assert.True(done.Wait(5000));
                Assert.Equal(1, words);
                Assert.False(tts.IsTTSSpeaking);
            }
        }

        [Fact]
        public void SpeakToWaveFileWritesSpeechAndRaisesErrorOnAFailure()
        {
            using (var form = new Form())
            {
                var errors = new List<int>();
                var tts = Ready(form, errors);
                var events = 0;
                tts.Start += (sender, e) => events++;
                tts.Done += (sender, e) => events++;
                var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
                var doEvents = true;
                Assert.Equal(0, tts.SpeakToWaveFile("hello", file, ref doEvents));
                Assert.Equal("RIFF", new string(File.ReadAllBytes(file).Take(4).Select(b => (char) b).ToArray()));
                Assert.True(new FileInfo(Speech(tts, "hello")).Length > 1000);
                // Two SpeakToWaveFile calls, each raising Start and Done, give four events.
                Assert.Equal(4, events);
                // The folder does not exist, so sox fails, Error fires once, and the call returns
                // that Error's number.
                var failed = tts.SpeakToWaveFile("hello", "/no/such/folder/x.wav");
                Assert.Equal(new[] { failed }, errors);
                Assert.NotEqual(0, failed);
            }
        }

        [Fact]
        public void AnErrorHandlerRewritesTheNumberTheCallReturns()
        {
            using (var form = new Form())
            {
                var tts = Shown(form, new List<int>());
                // The handler sets lErrNum, which is passed by reference through the control's
                // Fail, so Init returns 4321 instead of its own number.
                tts.Error += (sender, e) => e.lErrNum = 4321;
                Assert.Equal(4321, tts.Init("some key"));
            }
        }

        // An AxcWaveTTS on a shown form, as a program hosts it, so that its control is created.
        private static AxcWaveTTS Shown(Form form, List<int> errors)
        {
            var tts = new AxcWaveTTS();
            form.Controls.Add(tts);
            form.Show();
            tts.Error += (sender, e) => errors.Add(e.lErrNum);
            return tts;
        }

        /// <summary>
        /// Internal so that EventProviderTests can get a ready control from it.
        /// </summary>
        internal static AxcWaveTTS Ready(Form form, List<int> errors)
        {
            var tts = Shown(form, errors);
            Assert.Equal(0, tts.Init());
            return tts;
        }

        // Writes the text through the two-argument SpeakToWaveFile, and returns the file's path.
        private static string Speech(AxcWaveTTS tts, string text)
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            Assert.Equal(0, tts.SpeakToWaveFile(text, file));
            return file;
        }
    }
}
