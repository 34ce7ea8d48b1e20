/*
 * Declares the managed COM interop view of a text-to-speech ActiveX control. Callers create it
 * through cWaveTTS, call methods on the dual interface _cWaveTTS, and receive callbacks through
 * the __cWaveTTS dispinterface. __cWaveTTS_SinkHelper implements that dispinterface and forwards
 * each incoming callback to a delegate stored in one of its public fields. The enums give named
 * values for speech flags and audio formats. No method here has a managed body; the runtime routes
 * every call to the registered COM object.
 */
namespace WaveTTS_ActiveX
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using VBA;

    /// <summary>
    /// Dual interface, so callers can bind through the vtable as well as through IDispatch. In a
    /// ComImport interface the declaration order fixes the vtable slots, so reordering, inserting
    /// or removing members here breaks early-bound calls even if every DispId stays the same.
    /// </summary>
    [ComImport, Guid("993BE092-5B42-43C6-8A64-064B5298DF5E"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface _cWaveTTS
    {
        /// <summary>
        /// The key is optional and marshalled as a BSTR. The int result is passed back unchanged
        /// from the component.
        /// </summary>
        [DispId(0x6003002b), MethodImpl(MethodImplOptions.InternalCall)]
        int Init([Optional, In, MarshalAs(UnmanagedType.BStr)] string sKey);
        [DispId(0x6003002c), MethodImpl(MethodImplOptions.InternalCall)]
        int DeInit();
        /// <summary>
        /// Returns a VBA Collection, passed across as an interface pointer rather than copied into
        /// a managed list.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003002e)]
        Collection GetVoices();
        [DispId(0x6003002f), MethodImpl(MethodImplOptions.InternalCall)]
        int GetFormats();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030030)]
        Collection GetOutputs();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030031)]
        int Speak([In, MarshalAs(UnmanagedType.BStr)] string sText);
        [DispId(0x60030032), MethodImpl(MethodImplOptions.InternalCall)]
        int SpeakStop();
        /// <summary>
        /// The flag goes both ways, so the component may write a value back into the caller's
        /// variable. If it is omitted, true is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030033)]
        int SpeakPause([Optional, In, Out, DefaultParameterValue(true)] ref bool bVal);
        /// <summary>
        /// bDoEvents is optional and by reference, like the flag in SpeakPause, but declares no
        /// default value of its own.
        /// </summary>
        [DispId(0x60030034), MethodImpl(MethodImplOptions.InternalCall)]
        int SpeakToWaveFile([In, MarshalAs(UnmanagedType.BStr)] string sText, [In, MarshalAs(UnmanagedType.BStr)] string sFileName, [Optional, In, Out] ref bool bDoEvents);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030036)]
        string GetVoiceXVal([In] int lIndex);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030037)]
        int GetVoicesX();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030038)]
        string GetOutputXVal([In] int lIndex);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030039)]
        int GetOutputsX();
    }

    /// <summary>
    /// Each member is a single bit (1, 2, 4, 8, 0x20, 0x40), so values can be OR-ed together
    /// without overlap; for example FlagsAsync | PurgeBeforeSpeak is 3.
    /// </summary>
    [Guid("69B93EFF-41FB-4A59-B692-151E5FEFAE45")]
    public enum TTSFlags
    {
        FlagsAsync=1,
        PurgeBeforeSpeak=2,
        IsFilename=4,
        IsXML=8,
        PersistXML=0x20,
        SpeakPunc=0x40
    }

    /// <summary>
    /// Values run without gaps from 4 to 0x27, four per sample rate, in the order 8-bit mono, 8-bit
    /// stereo, 16-bit mono, 16-bit stereo. A value is 4 + 4 × rate position + 2 for 16-bit + 1 for
    /// stereo. For example, 22 kHz is the fifth rate (position 4), so 22 kHz 16-bit mono is 4 + 16
    /// + 2 = 22, which is 0x16.
    /// </summary>
    [Guid("ED706F1E-9C9B-4C04-A853-DC69F50B12EC")]
    public enum VoiceFormats
    {
        F_8kHz8BitMono=4,
        F_8kHz8BitStereo=5,
        F_8kHz16BitMono=6,
        F_8kHz16BitStereo=7,
        F_11kHz8BitMono=8,
        F_11kHz8BitStereo=9,
        F_11kHz16BitMono=10,
        F_11kHz16BitStereo=11,
        F_12kHz8BitMono=12,
        F_12kHz8BitStereo=13,
        F_12kHz16BitMono=14,
        F_12kHz16BitStereo=15,
        F_16kHz8BitMono=0x10,
        F_16kHz8BitStereo=0x11,
        F_16kHz16BitMono=0x12,
        F_16kHz16BitStereo=0x13,
        F_22kHz8BitMono=20,
        F_22kHz8BitStereo=0x15,
        F_22kHz16BitMono=0x16,
        F_22kHz16BitStereo=0x17,
        F_24kHz8BitMono=0x18,
        F_24kHz8BitStereo=0x19,
        F_24kHz16BitMono=0x1a,
        F_24kHz16BitStereo=0x1b,
        F_32kHz8BitMono=0x1c,
        F_32kHz8BitStereo=0x1d,
        F_32kHz16BitMono=30,
        F_32kHz16BitStereo=0x1f,
        F_44kHz8BitMono=0x20,
        F_44kHz8BitStereo=0x21,
        F_44kHz16BitMono=0x22,
        F_44kHz16BitStereo=0x23,
        F_48kHz8BitMono=0x24,
        F_48kHz8BitStereo=0x25,
        F_48kHz16BitMono=0x26,
        F_48kHz16BitStereo=0x27
    }

    /// <summary>
    /// Shares its GUID with _cWaveTTS, the default interface the component is queried for, and
    /// CoClass lets "new cWaveTTS()" create cWaveTTSClass; changing either GUID breaks activation.
    /// </summary>
    [ComImport, Guid("993BE092-5B42-43C6-8A64-064B5298DF5E"), CoClass(typeof(cWaveTTSClass))]
    public interface cWaveTTS : _cWaveTTS
    {
    }

    /// <summary>
    /// Pure dispinterface used only as the event source; the component raises
    /// events by DispId 1 to 5, so those numbers must not change.
    /// </summary>
    [ComImport, Guid("E1E5A809-A918-464B-A722-5784F93750EC"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface __cWaveTTS
    {
        /// <summary>
        /// Both arguments are by reference, so a handler's changes to the number or text reach the
        /// component when the call returns.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Error([In, Out] ref int lErrNum, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string sErrDescription);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)]
        void Done();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)]
        void Start();
        /// <summary>
        /// Position and Length arrive as two ints by reference. No other meaning is given to them
        /// in this code.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Word([In, Out] ref int Position, [In, Out] ref int Length);
        [DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Formats([In, Out, MarshalAs(UnmanagedType.BStr)] ref string sFormatName, [In, Out] ref int sFormatValue);
    }

    /// <summary>
    /// The CLSID used to create the object. ComSourceInterfaces takes a list of interface names
    /// separated by nulls and ending in a double null. FControl marks the type as an ActiveX
    /// control.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FControl), ComSourceInterfaces("WaveTTS_ActiveX.__cWaveTTS\0\0"), Guid("DD601830-73C2-47DD-811D-7BC62F9A4F7F")]
    public class cWaveTTSClass : _cWaveTTS, cWaveTTS, __cWaveTTS_Event
    {
        /// <summary>
        /// The extern members have no managed body. Each call goes to the COM object through the
        /// interface that declares it, so each DispId must stay identical to the one in _cWaveTTS.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003002b)]
        public virtual extern int Init([In, Optional, MarshalAs(UnmanagedType.BStr)] string sKey);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003002c)]
        public virtual extern int DeInit();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003002f)]
        public virtual extern int GetFormats();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x60030030), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern Collection GetOutputs();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x6003002e), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern Collection GetVoices();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030036)]
        public virtual extern string GetVoiceXVal([In] int lIndex);
        [DispId(0x60030037), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetVoicesX();
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x60030038), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern string GetOutputXVal([In] int lIndex);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030039)]
        public virtual extern int GetOutputsX();
        [DispId(0x60030031), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int Speak([In, MarshalAs(UnmanagedType.BStr)] string sText);
        [DispId(0x60030032), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SpeakStop();
        [DispId(0x60030033), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SpeakPause([In, Out, Optional, DefaultParameterValue(true)] ref bool bVal);
        [DispId(0x60030034), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SpeakToWaveFile([In, MarshalAs(UnmanagedType.BStr)] string sText, [In, MarshalAs(UnmanagedType.BStr)] string sFileName, [Optional, Out, In] ref bool bDoEvents);
        /// <summary>
        /// Adding or removing a handler connects it to the component's __cWaveTTS callbacks. Each
        /// delegate type must match the signature of the dispinterface method it stands for.
        /// </summary>
        public virtual extern event __cWaveTTS_ErrorEventHandler Error;
        public virtual extern event __cWaveTTS_DoneEventHandler Done;
        public virtual extern event __cWaveTTS_StartEventHandler Start;
        public virtual extern event __cWaveTTS_WordEventHandler Word;
        public virtual extern event __cWaveTTS_FormatsEventHandler Formats;
    }

    /// <summary>
    /// The handler delegates are kept out of COM type export, so they exist only on the managed
    /// side.
    /// </summary>
    [ComVisible(false)]
    public delegate void __cWaveTTS_DoneEventHandler();

    /// <summary>
    /// The by-reference parameters let a handler overwrite lErrNum or sErrDescription. The sink
    /// passes them on by ref, so the new values flow back out.
    /// </summary>
    [ComVisible(false)]
    public delegate void __cWaveTTS_ErrorEventHandler([In, Out] ref int lErrNum, [MarshalAs(UnmanagedType.BStr), In, Out] ref string sErrDescription);

    [ComVisible(false)]
    public delegate void __cWaveTTS_FormatsEventHandler([In, Out, MarshalAs(UnmanagedType.BStr)] ref string sFormatName, [In, Out] ref int sFormatValue);

    [ComVisible(false)]
    public delegate void __cWaveTTS_StartEventHandler();

    [ComVisible(false)]
    public delegate void __cWaveTTS_WordEventHandler([In, Out] ref int Position, [In, Out] ref int Length);

    /// <summary>
    /// Receives the component's callbacks by implementing __cWaveTTS and sends each one to the
    /// matching delegate field. It is hidden in the type library and exposes no class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class __cWaveTTS_SinkHelper : __cWaveTTS
    {
        /// <summary>
        /// Starts at 0. This class itself never reads or changes it.
        /// </summary>
        public int m_dwCookie;
        public __cWaveTTS_DoneEventHandler m_DoneDelegate;
        public __cWaveTTS_ErrorEventHandler m_ErrorDelegate;
        public __cWaveTTS_FormatsEventHandler m_FormatsDelegate;
        public __cWaveTTS_StartEventHandler m_StartDelegate;
        public __cWaveTTS_WordEventHandler m_WordDelegate;

        /// <summary>
        /// Internal, so only this assembly can create sinks. All delegate fields start unset, so
        /// each callback is ignored until a handler is assigned.
        /// </summary>
        internal __cWaveTTS_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_ErrorDelegate = null;
            this.m_DoneDelegate = null;
            this.m_StartDelegate = null;
            this.m_WordDelegate = null;
            this.m_FormatsDelegate = null;
        }

        public void Error([In, Out] ref int lErrNum, [In, Out] ref string sErrDescription)
        {
            // With no handler assigned, the callback returns without doing anything, so the
            // component never gets an exception for an event nobody subscribed to.
            if (this.m_ErrorDelegate != null)
            {
                this.m_ErrorDelegate.Invoke(ref lErrNum, ref sErrDescription);
            }
        }

        public void Done()
        {
            if (this.m_DoneDelegate != null)
            {
                this.m_DoneDelegate.Invoke();
            }
        }

        public void Start()
        {
            if (this.m_StartDelegate != null)
            {
                this.m_StartDelegate.Invoke();
            }
        }

        /// <summary>
        /// Forwarding by ref keeps the in/out contract of the dispinterface. A handler that changes
        /// Position or Length changes the caller's variables too.
        /// </summary>
        public void Word([In, Out] ref int Position, [In, Out] ref int Length)
        {
            if (this.m_WordDelegate != null)
            {
                this.m_WordDelegate.Invoke(ref Position, ref Length);
            }
        }

        /// <summary>
        /// Forwards the format name and value by ref, just as the Error callback does, so a handler
        /// can rewrite either one before control returns to the component.
        /// </summary>
        public void Formats([In, Out, MarshalAs(UnmanagedType.BStr)] ref string sFormatName, [In, Out] ref int sFormatValue)
        {
            if (this.m_FormatsDelegate != null)
            {
                this.m_FormatsDelegate.Invoke(ref sFormatName, ref sFormatValue);
            }
        }
    }
}
