/*
 * Implements the dispose pattern: a public Dispose call runs DisposeManaged, then suppresses
 * finalization.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;

namespace Welvidor.BelviLix
{
	internal partial class CDisableTagTool : IDisposable
	{
		#region IDisposable

		protected virtual void Dispose(bool disposing)
		{
			// False means finalizer-time cleanup, so managed cleanup is skipped.
			if (disposing)
			{
				DisposeManaged();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
