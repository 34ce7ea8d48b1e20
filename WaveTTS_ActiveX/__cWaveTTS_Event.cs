namespace WaveTTS_ActiveX
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Events of the __cWaveTTS source. ComEventInterface names the provider that turns each add
    /// and remove into an Advise or Unadvise on the object's connection point.
    /// </summary>
    [ComEventInterface(typeof(__cWaveTTS), typeof(__cWaveTTS_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface __cWaveTTS_Event
    {
        event __cWaveTTS_ErrorEventHandler Error;
        event __cWaveTTS_DoneEventHandler Done;
        event __cWaveTTS_StartEventHandler Start;
        event __cWaveTTS_WordEventHandler Word;
        event __cWaveTTS_FormatsEventHandler Formats;
    }
}
