namespace WaveTTS_ActiveX
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    internal sealed partial class __cWaveTTS_EventProvider
    {
        /// <summary>
        /// Dispose runs this too: every sink helper still advised is unadvised and the connection
        /// point released, under the same lock as add and remove. A finalizer must not throw, so a
        /// failure is swallowed.
        /// </summary>
        ~__cWaveTTS_EventProvider()
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint != null)
                {
                    foreach (__cWaveTTS_SinkHelper helper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }
}
