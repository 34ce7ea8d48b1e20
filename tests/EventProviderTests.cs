/*
 * Handlers here are attached to the control's event interface on the object GetOcx returns, not to
 * the wrapper's events. The tests check that words arrive, that removal is per handler, and that
 * disposal silences the remaining handlers.
 */
namespace WaveTTS.Tests
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using WaveTTS_ActiveX;
    using Xunit;

    public class EventProviderTests
    {
        [Fact]
        public void AHandlerAddedThroughTheEventInterfaceGetsTheWords()
        {
            using (var form = new Form())
            {
                var tts = AxcWaveTTSTests.Ready(form, new List<int>());
                var positions = new List<int>();
                ((__cWaveTTS_Event) tts.GetOcx()).Word += (ref int position, ref int length) => positions.Add(position);
                tts.Speak("one two  three");
                Assert.Equal(new[] { 0, 4, 9 }, positions);
            }
        }

        [Fact]
        public void RemovingOneOfTwoHandlersStopsOnlyItsCalls()
        {
            using (var form = new Form())
            {
                var events = (__cWaveTTS_Event) AxcWaveTTSTests.Ready(form, new List<int>()).GetOcx();
                int first = 0, second = 0;
                __cWaveTTS_StartEventHandler one = () => first++;
                events.Start += one;
                events.Start += () => second++;
                ((cWaveTTS___v0) events).Speak("one");
                // Removing one handler leaves the other, so the second speech raises Start only
                // for it: first stays 1 and second reaches 2.
                events.Start -= one;
                ((cWaveTTS___v0) events).Speak("two");
                Assert.Equal(new[] { 1, 2 }, new[] { first, second });
            }
        }

        [Fact]
        public void AfterTheControlIsDisposedAHandlerStillAddedGetsNothing()
        {
            using (var form = new Form())
            {
                var tts = AxcWaveTTSTests.Ready(form, new List<int>());
                var ocx = (cWaveTTS___v0) tts.GetOcx();
                var errors = 0;
                ((__cWaveTTS_Event) ocx).Error += (ref int number, ref string description) => errors++;
                ocx.Voice_Index = -1;
                Assert.Equal(1, errors);
                // Disposing the control releases its event provider, so the handler still attached
                // gets no Error from the second out-of-range index.
                tts.Dispose();
                ocx.Voice_Index = -1;
                Assert.Equal(1, errors);
            }
        }
    }
}
