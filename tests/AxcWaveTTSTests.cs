namespace WaveTTS.Tests
{
    using AxWaveTTS_ActiveX;
    using Xunit;

    public class AxcWaveTTSTests
    {
        [Fact]
        public void MemberBeforeTheControlIsCreatedThrowsInvalidActiveXState()
        {
            using (var tts = new AxcWaveTTS())
            {
                // The nested type is the host's own, whichever AxHost the wrapper is built on.
                Assert.Throws<AxcWaveTTS.InvalidActiveXStateException>(() => tts.Init());
                Assert.Throws<AxcWaveTTS.InvalidActiveXStateException>(() => tts.Voice_Rate = 1);
            }
        }
    }
}
