// Stand-in, off Windows only, for what Windows Forms' AxHost does with COM and Mono lacks: it hosts
// no ActiveX control, but creates the loaded class whose [Guid] is the CLSID and joins sinks to it
// through its IConnectionPointContainer. It has only the members the wrapper uses.
namespace AxWaveTTS_ActiveX
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows.Forms;

    public abstract class AxHost : Control
    {
        private readonly Guid clsid;

        private object ocx;

        protected AxHost(string clsid)
        {
            this.clsid = new Guid(clsid);
        }

        public enum ActiveXInvokeKind
        {
            MethodInvoke,
            PropertyGet,
            PropertySet
        }

        public object GetOcx() => this.ocx;

        protected virtual void AttachInterfaces()
        {
        }

        protected virtual void CreateSink()
        {
        }

        protected virtual void DetachSink()
        {
        }

        /// <summary>
        /// The control is created once, when the host is first shown.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (this.ocx == null)
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(TypesOf)
                    .First(t => t.IsClass && !t.IsImport && t.IsDefined(typeof(GuidAttribute), false) && t.GUID == this.clsid);
                this.ocx = Activator.CreateInstance(type);
                this.AttachInterfaces();
                this.CreateSink();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.ocx != null)
            {
                this.DetachSink();
                (this.ocx as IDisposable)?.Dispose();
                this.ocx = null;
            }
            base.Dispose(disposing);
        }

        // An assembly whose types can't all be loaded holds no control that could be created.
        private static Type[] TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (Exception)
            {
                return Type.EmptyTypes;
            }
        }

        [AttributeUsage(AttributeTargets.Class)]
        public sealed class ClsidAttribute : Attribute
        {
            public ClsidAttribute(string clsid)
            {
            }
        }

        public class InvalidActiveXStateException : Exception
        {
            public InvalidActiveXStateException(string name, ActiveXInvokeKind kind)
                : base(name + " (" + kind + ") needs the control, which has not been created yet.")
            {
            }
        }

        public class ConnectionPointCookie
        {
            private readonly IConnectionPoint connectionPoint;

            private readonly int cookie;

            public ConnectionPointCookie(object source, object sink, Type eventInterface)
            {
                var iid = eventInterface.GUID;
                ((IConnectionPointContainer) source).FindConnectionPoint(ref iid, out this.connectionPoint);
                this.connectionPoint.Advise(sink, out this.cookie);
            }

            public void Disconnect() => this.connectionPoint.Unadvise(this.cookie);
        }
    }
}
