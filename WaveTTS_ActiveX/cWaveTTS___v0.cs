/*
 * Declares the COM interface of the speech control; the runtime forwards each call to the COM
 * object, so no managed code runs here. Its members set up and tear down the control, list voices,
 * formats and outputs, hold voice settings, and speak either aloud or to a wave file. Most methods
 * return an int. Voices and outputs come two ways: as a VBA Collection, or as a count with one
 * name for each index.
 */
namespace WaveTTS_ActiveX
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using VBA;

    /// <summary>
    /// FHidden marks the interface hidden in the type library. Callers reach the component
    /// through a coclass or wrapper, not this name directly.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [Guid("5ADDD935-02D8-47DB-976B-CA2083D56026")]
    [ComImport]
    public interface cWaveTTS___v0
    {
        /// <summary>
        /// As a ComImport interface, its members are laid out in declaration order. Moving,
        /// inserting or removing a member therefore shifts every later vtable slot the COM object
        /// answers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003002B)]
        int Init([In, Optional, MarshalAs(UnmanagedType.BStr)] string sKey);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003002C)]
        int DeInit();

        /// <summary>
        /// GetVoices and GetOutputs return a VBA Collection, which COM Interop marshals as an
        /// interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003002E)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Collection GetVoices();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003002F)]
        int GetFormats();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030030)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Collection GetOutputs();

        /// <summary>
        /// The property and both of its accessors share one DispId, so a late-bound caller reaches
        /// get and put through a single dispatch ID.
        /// </summary>
        [DispId(0x6803002A)]
        int Voice_Rate { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6803002A)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6803002A)] [param: In] set; }

        [DispId(0x68030029)]
        int Voice_Volume { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x68030029)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x68030029)] [param: In] set; }

        /// <summary>
        /// Voice_Flags, Voice_Index, Voice_Format and Voice_Output have setters only, so their
        /// current values cannot be read back through this interface.
        /// </summary>
        [DispId(0x68030028)]
        TTSFlags Voice_Flags { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x68030028)] [param: In] set; }

        [DispId(0x68030027)]
        int Voice_Index { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x68030027)] [param: In] set; }

        [DispId(0x68030026)]
        VoiceFormats Voice_Format { [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(0x68030026)] set; }

        [DispId(0x68030025)]
        int Voice_Output { [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(0x68030025)] set; }

        /// <summary>
        /// IsTTSPause and IsTTSSpeaking have getters only and cannot be set through this interface.
        /// </summary>
        [DispId(0x68030024)]
        bool IsTTSPause { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x68030024)] get; }

        [DispId(0x68030023)]
        bool IsTTSSpeaking { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x68030023)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030031)]
        int Speak([In, MarshalAs(UnmanagedType.BStr)] string sText);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030032)]
        int SpeakStop();

        /// <summary>
        /// A caller that omits bVal passes true; In and Out let the callee write back to the
        /// caller's variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030033)]
        int SpeakPause([In, Out, Optional, DefaultParameterValue(true)] ref bool bVal);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030034)]
        int SpeakToWaveFile([In, MarshalAs(UnmanagedType.BStr)] string sText, [In, MarshalAs(UnmanagedType.BStr)] string sFileName, [In, Out, Optional] ref bool bDoEvents);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030036)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetVoiceXVal([In] int lIndex);

        /// <summary>
        /// GetVoicesX with GetVoiceXVal, and GetOutputsX with GetOutputXVal, give a list as a count
        /// plus one BSTR for each index passed in lIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030037)]
        int GetVoicesX();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030038)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOutputXVal([In] int lIndex);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030039)]
        int GetOutputsX();
    }
}
