namespace Welvidor.BelviLix
{
    using Autodesk.Revit;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.DB.Plumbing;
    using Welvidor;
    using Welvidor.BelviLix.Command;
    using Welvidor.BelviLix.Interfaces;
    using Welvidor.RevitAPI.Element;
    using Welvidor.RevitCommonUtils;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Owns a native pipe series pointer, which must be released through Dispose.
    /// </summary>
    public class PipeSeriesInjectable : IRevMCInjectable, IDisposable
    {
        private unsafe CQpdPipeSeries* m_series;

        /// <summary>
        /// Releases the native series when one is set; the pointer is cleared afterwards, so
        /// releasing twice does nothing the second time.
        /// </summary>
        private unsafe void releaseSeries()
        {
            CQpdPipeSeries* series = this.m_series;
            void* released;
            if (series != null)
            {
                released = Module1.kro(series, 1u);
                this.m_series = null;
            }
            else
            {
                released = null;
            }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Native memory is released only on explicit Dispose; a finalizer call with false releases
        /// nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.releaseSeries();
            }
        }

        /// <summary>
        /// The series is held by the native core, which is not part of this add-in: no series is
        /// loaded, so nothing is written.
        /// </summary>
        public bool injectTo(Autodesk.Revit.DB.Element target)
        {
            return false;
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
