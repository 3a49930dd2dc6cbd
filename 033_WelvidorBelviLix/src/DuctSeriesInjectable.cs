using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitCommonUtils;
using System;
using System.Runtime.CompilerServices;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Owns a native duct series. It must be disposed to free that series.
    /// </summary>
    public class DuctSeriesInjectable : IRevMCInjectable, IDisposable
    {
        unsafe CQpdDuctSeries* m_series;

        private unsafe void releaseSeries()
        {
            if (m_series != null)
            {
                // Only a non-null series is deleted. The pointer is cleared afterwards, so a second
                // call does not reach the delete again.
                Module1.deleteDuctSeries(m_series, 1u);
                m_series = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseSeries();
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
            Dispose(true);
            // Disposing already frees the series, so the finalizer is not needed afterwards.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
