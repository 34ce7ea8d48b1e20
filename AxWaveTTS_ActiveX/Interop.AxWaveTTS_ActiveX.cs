/*
 * Wraps a text-to-speech ActiveX control so it can sit on a Windows Forms form and be called from
 * C#. AxcWaveTTS forwards each property and method call to the control's COM interface once AxHost
 * has attached it. AxcWaveTTSEventMulticaster receives the control's COM events and hands them
 * back to AxcWaveTTS, which raises them as .NET events. The three event-argument classes carry
 * each event's values both ways: handlers may change them, and the changed values go back to the
 * control. Any call made before the interface is attached, or after attaching failed, throws
 * InvalidActiveXStateException.
 */
namespace AxWaveTTS_ActiveX
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// DefaultEvent makes the designer wire up Error when the control is double-clicked, and AxHost
    /// uses the class id in the ClsidAttribute to find and create the COM control.
    /// </summary>
    [DefaultEvent(nameof(Error))]
    [DesignTimeVisible(true)]
    [AxHost.ClsidAttribute("{dd601830-73c2-47dd-811d-7bc62f9a4f7f}")]
    public class AxcWaveTTS : AxHost
    {
        
        /// <summary>
        /// COM interface of the hosted control, assigned only in AttachInterfaces; it stays null
        /// until then, or if that cast fails, and every member checks it first.
        /// </summary>
        private WaveTTS_ActiveX.cWaveTTS___v0 ocx;

        /// <summary>
        /// COM event sink created in CreateSink; it must stay referenced while connected so its
        /// callbacks keep reaching this wrapper.
        /// </summary>
        private AxcWaveTTSEventMulticaster eventMulticaster;

        /// <summary>
        /// Connection to the control's event source; DetachSink disconnects it.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        
        /// <summary>
        /// Delegate chains backing the public events; each is null while it has no subscribers,
        /// which the RaiseOn methods check.
        /// </summary>
        private __cWaveTTS_ErrorEventHandler errorHandler;

        private System.EventHandler doneHandler;

        private System.EventHandler startHandler;

        private __cWaveTTS_WordEventHandler wordHandler;

        private __cWaveTTS_FormatsEventHandler formatsHandler;
        
        /// <summary>
        /// Passes the same class id as the ClsidAttribute to AxHost, which creates the control from
        /// it.
        /// </summary>
        public AxcWaveTTS() : 
                base("dd601830-73c2-47dd-811d-7bc62f9a4f7f")
        {
        }
        
        /// <summary>
        /// Hidden from designer serialization, so this value is never written into the form's code;
        /// set it at runtime, after the interface is attached.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1745027114)]
        public virtual int Voice_Rate
        {
            get
            {
                // Same guard as in every member: touching the control before AttachInterfaces has
                // set ocx throws instead of a NullReferenceException.
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Voice_Rate", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Voice_Rate;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Voice_Rate", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Voice_Rate = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1745027113)]
        public virtual int Voice_Volume
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Voice_Volume", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Voice_Volume;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Voice_Volume", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Voice_Volume = value;
            }
        }
        
        /// <summary>
        /// Voice_Flags, Voice_Index, Voice_Format and Voice_Output are set-only and hidden from the
        /// property grid, so their current values cannot be read back through this wrapper.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1745027112)]
        [Browsable(false)]
        public virtual WaveTTS_ActiveX.TTSFlags Voice_Flags
        {
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Voice_Flags", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Voice_Flags = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1745027111)]
        [Browsable(false)]
        public virtual int Voice_Index
        {
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Voice_Index", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Voice_Index = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1745027110)]
        [Browsable(false)]
        public virtual WaveTTS_ActiveX.VoiceFormats Voice_Format
        {
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Voice_Format", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Voice_Format = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1745027109)]
        [Browsable(false)]
        public virtual int Voice_Output
        {
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Voice_Output", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Voice_Output = value;
            }
        }
        
        /// <summary>
        /// IsTTSPause and IsTTSSpeaking are read-only queries of the control's current state.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1745027108)]
        public virtual bool IsTTSPause
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("IsTTSPause", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.IsTTSPause;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1745027107)]
        public virtual bool IsTTSSpeaking
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("IsTTSSpeaking", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.IsTTSSpeaking;
            }
        }
        
        /// <summary>
        /// Event handlers go into a delegate field rather than to the COM control directly; the
        /// multicaster's callbacks reach them through RaiseOnError and the other RaiseOn methods.
        /// </summary>
        public event __cWaveTTS_ErrorEventHandler Error
        {
            // Synchronized locks on this instance for each add and remove, so concurrent
            // subscriptions cannot lose a delegate while the chain is replaced.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                errorHandler = (__cWaveTTS_ErrorEventHandler)System.Delegate.Combine(errorHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                errorHandler = (__cWaveTTS_ErrorEventHandler)System.Delegate.Remove(errorHandler, value);
            }
        }

        public event System.EventHandler Done
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                doneHandler = (System.EventHandler)System.Delegate.Combine(doneHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                doneHandler = (System.EventHandler)System.Delegate.Remove(doneHandler, value);
            }
        }

        public event System.EventHandler Start
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                startHandler = (System.EventHandler)System.Delegate.Combine(startHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                startHandler = (System.EventHandler)System.Delegate.Remove(startHandler, value);
            }
        }
        
        public event __cWaveTTS_WordEventHandler Word
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                wordHandler = (__cWaveTTS_WordEventHandler)System.Delegate.Combine(wordHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                wordHandler = (__cWaveTTS_WordEventHandler)System.Delegate.Remove(wordHandler, value);
            }
        }
        
        public event __cWaveTTS_FormatsEventHandler Formats
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                formatsHandler = (__cWaveTTS_FormatsEventHandler)System.Delegate.Combine(formatsHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                formatsHandler = (__cWaveTTS_FormatsEventHandler)System.Delegate.Remove(formatsHandler, value);
            }
        }
        
        /// <summary>
        /// Overload without a key; it reaches the control's Init through reflection instead of the
        /// direct call the other overload makes.
        /// </summary>
        public virtual int Init()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Init", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The one-element array supplies the sKey argument that this overload does not take
            // from its caller.
            object[] args = new object[1] { "" };
            System.Type type = typeof(WaveTTS_ActiveX.cWaveTTS___v0);
            System.Reflection.MethodInfo method = type.GetMethod("Init");
            // MethodInfo.Invoke wraps any exception thrown by the control in a
            // TargetInvocationException, and the returned object is unboxed to int.
            return (int)method.Invoke(this.ocx, args);
        }

        /// <summary>
        /// Passes the caller's key straight to the control and returns its integer result
        /// unchanged.
        /// </summary>
        public virtual int Init(string sKey)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Init", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.Init(sKey);
        }
        
        public virtual int DeInit()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("DeInit", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.DeInit();
        }
        
        /// <summary>
        /// The voices and outputs lists come back as a VBA.Collection from the control; callers
        /// need the VBA type library reference to use them.
        /// </summary>
        public virtual VBA.Collection GetVoices()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetVoices", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetVoices();
        }
        
        public virtual int GetFormats()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetFormats", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetFormats();
        }
        
        public virtual VBA.Collection GetOutputs()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetOutputs", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetOutputs();
        }
        
        /// <summary>
        /// Returns the control's integer result; progress is reported through the Start, Word, Done
        /// and Error events, not through this return value.
        /// </summary>
        public virtual int Speak(string sText)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Speak", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.Speak(sText);
        }
        
        public virtual int SpeakStop()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SpeakStop", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SpeakStop();
        }
        
        /// <summary>
        /// Overload without an argument: it supplies true for bVal and calls the control through
        /// reflection.
        /// </summary>
        public virtual int SpeakPause()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SpeakPause", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The control takes bVal by reference; when called through reflection, any value it
            // writes back lands in args[0], which is never read, so that output is lost.
            object[] args = new object[1] { true };
            System.Type type = typeof(WaveTTS_ActiveX.cWaveTTS___v0);
            System.Reflection.MethodInfo method = type.GetMethod("SpeakPause");
            return (int)method.Invoke(this.ocx, args);
        }

        /// <summary>
        /// Passes bVal by reference, so the caller sees any value the control writes back into it.
        /// </summary>
        public virtual int SpeakPause(ref bool bVal)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SpeakPause", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SpeakPause(ref bVal);
        }

        /// <summary>
        /// Two-argument overload: bDoEvents is fixed to false and the call goes through reflection,
        /// so any by-ref update of that flag is discarded with the args array.
        /// </summary>
        public virtual int SpeakToWaveFile(string sText, string sFileName)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SpeakToWaveFile", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Argument order must match the control's parameters: text, file name, then the
            // bDoEvents flag.
            object[] args = new object[3] {
            sText,
            sFileName,
            false};
            System.Type type = typeof(WaveTTS_ActiveX.cWaveTTS___v0);
            System.Reflection.MethodInfo method = type.GetMethod("SpeakToWaveFile");
            return (int)method.Invoke(this.ocx, args);
        }

        /// <summary>
        /// Direct call; bDoEvents is by reference, so the caller's variable receives whatever the
        /// control writes back.
        /// </summary>
        public virtual int SpeakToWaveFile(string sText, string sFileName, ref bool bDoEvents)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SpeakToWaveFile", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SpeakToWaveFile(sText, sFileName, ref bDoEvents);
        }
        
        /// <summary>
        /// Takes an integer index and returns the control's string for that entry; GetOutputXVal
        /// below works the same way.
        /// </summary>
        public virtual string GetVoiceXVal(int lIndex)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetVoiceXVal", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetVoiceXVal(lIndex);
        }
        
        public virtual int GetVoicesX()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetVoicesX", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetVoicesX();
        }
        
        public virtual string GetOutputXVal(int lIndex)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetOutputXVal", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetOutputXVal(lIndex);
        }
        
        public virtual int GetOutputsX()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetOutputsX", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetOutputsX();
        }
        
        /// <summary>
        /// AxHost calls this to hook up COM events; any failure is swallowed, so the control still
        /// works but raises no events.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                this.eventMulticaster = new AxcWaveTTSEventMulticaster(this);
                // Registers the multicaster as a sink for the __cWaveTTS event interface on the
                // control; the cookie is what DetachSink later disconnects.
                this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(WaveTTS_ActiveX.__cWaveTTS));
            }
            catch (System.Exception)
            {
            }
        }
        
        /// <summary>
        /// AxHost calls this when tearing down the event connection.
        /// </summary>
        protected override void DetachSink()
        {
            try
            {
                // If CreateSink failed, cookie is null and this throws a NullReferenceException,
                // which the empty catch absorbs.
                this.cookie.Disconnect();
            }
            catch (System.Exception)
            {
            }
        }
        
        /// <summary>
        /// AxHost calls this once the COM control exists; it is what gives ocx its value.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                // If the control does not implement cWaveTTS___v0 the cast throws, the exception
                // is swallowed, and ocx stays null, so later calls throw
                // InvalidActiveXStateException.
                this.ocx = ((WaveTTS_ActiveX.cWaveTTS___v0)(this.GetOcx()));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Called by the multicaster; it does nothing when no handler is subscribed, so the COM
        /// callback returns at once.
        /// </summary>
        internal void RaiseOnError(object sender, __cWaveTTS_ErrorEvent e)
        {
            // The field is read twice without being copied to a local, so a handler removed on
            // another thread between the check and the call can cause a NullReferenceException.
            if ((this.errorHandler != null))
            {
                this.errorHandler(sender, e);
            }
        }

        internal void RaiseOnDone(object sender, System.EventArgs e)
        {
            if ((this.doneHandler != null))
            {
                this.doneHandler(sender, e);
            }
        }

        internal void RaiseOnStart(object sender, System.EventArgs e)
        {
            if ((this.startHandler != null))
            {
                this.startHandler(sender, e);
            }
        }
        
        internal void RaiseOnWord(object sender, __cWaveTTS_WordEvent e)
        {
            if ((this.wordHandler != null))
            {
                this.wordHandler(sender, e);
            }
        }
        
        internal void RaiseOnFormats(object sender, __cWaveTTS_FormatsEvent e)
        {
            if ((this.formatsHandler != null))
            {
                this.formatsHandler(sender, e);
            }
        }
    }

    /// <summary>
    /// Arguments of the Error event; the fields are public and writable because the multicaster
    /// copies them back into the control's by-reference parameters after the handlers run.
    /// </summary>
    public class __cWaveTTS_ErrorEvent
    {
        public int lErrNum;

        public string sErrDescription;
        
        public __cWaveTTS_ErrorEvent(int lErrNum, string sErrDescription)
        {
            this.lErrNum = lErrNum;
            this.sErrDescription = sErrDescription;
        }
    }

    public delegate void __cWaveTTS_ErrorEventHandler(object sender, __cWaveTTS_ErrorEvent e);
    
    /// <summary>
    /// Arguments of the Word event, holding the position and length values the control passes;
    /// handlers can change both, and the new values are returned to the control.
    /// </summary>
    public class __cWaveTTS_WordEvent
    {
        public int position;

        public int length;
        
        public __cWaveTTS_WordEvent(int position, int length)
        {
            this.position = position;
            this.length = length;
        }
    }

    public delegate void __cWaveTTS_WordEventHandler(object sender, __cWaveTTS_WordEvent e);
    
    /// <summary>
    /// Arguments of the Formats event, a name and an integer value from the control, copied back to
    /// it after the handlers run.
    /// </summary>
    public class __cWaveTTS_FormatsEvent
    {
        public string sFormatName;

        public int sFormatValue;
        
        public __cWaveTTS_FormatsEvent(string sFormatName, int sFormatValue)
        {
            this.sFormatName = sFormatName;
            this.sFormatValue = sFormatValue;
        }
    }

    public delegate void __cWaveTTS_FormatsEventHandler(object sender, __cWaveTTS_FormatsEvent e);

    /// <summary>
    /// ClassInterfaceType.None exposes only the __cWaveTTS event interface to COM, so the control's
    /// event calls land on these methods.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxcWaveTTSEventMulticaster : WaveTTS_ActiveX.__cWaveTTS
    {
        
        /// <summary>
        /// The wrapper whose RaiseOn methods deliver each event; it is also passed as sender, so
        /// handlers receive the control rather than this sink.
        /// </summary>
        private AxcWaveTTS parent;

        public AxcWaveTTSEventMulticaster(AxcWaveTTS parent)
        {
            this.parent = parent;
        }
        
        /// <summary>
        /// Copies the by-reference error values into an event object, runs the handlers, then
        /// writes the object's fields back, so a handler's changes reach the control.
        /// </summary>
        public virtual void Error(ref int lErrNum, ref string sErrDescription)
        {
            __cWaveTTS_ErrorEvent e = new __cWaveTTS_ErrorEvent(lErrNum, sErrDescription);
            this.parent.RaiseOnError(this.parent, e);
            // Write-back step: if no handler is subscribed, the values return unchanged.
            lErrNum = e.lErrNum;
            sErrDescription = e.sErrDescription;
        }
        
        public virtual void Done()
        {
            this.parent.RaiseOnDone(this.parent, new System.EventArgs());
        }

        public virtual void Start()
        {
            this.parent.RaiseOnStart(this.parent, new System.EventArgs());
        }
        
        /// <summary>
        /// Same copy-in, raise, copy-out order as Error; if position is 4 and length is 5, a
        /// handler that sets length to 3 sends 3 back to the control.
        /// </summary>
        public virtual void Word(ref int position, ref int length)
        {
            __cWaveTTS_WordEvent e = new __cWaveTTS_WordEvent(position, length);
            this.parent.RaiseOnWord(this.parent, e);
            position = e.position;
            length = e.length;
        }
        
        /// <summary>
        /// Same round trip for the format name and value, so a handler can edit both before the
        /// control continues.
        /// </summary>
        public virtual void Formats(ref string sFormatName, ref int sFormatValue)
        {
            __cWaveTTS_FormatsEvent e = new __cWaveTTS_FormatsEvent(sFormatName, sFormatValue);
            this.parent.RaiseOnFormats(this.parent, e);
            sFormatName = e.sFormatName;
            sFormatValue = e.sFormatValue;
        }
    }
}
