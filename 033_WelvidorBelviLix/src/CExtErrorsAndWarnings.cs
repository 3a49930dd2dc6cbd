/*
 * Base for the piping and ventilation errors-and-warnings commands, which differ only in isPiping.
 */
using System;
using System.Runtime.InteropServices;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix;

public class CExtErrorsAndWarnings : CExtBaseCommand, IDisposable
{
	protected bool isPiping;

	public CExtErrorsAndWarnings()
	{
	}

	/// <summary>
	/// Builds a new ErrorsAndWarningsMngr from the UI application and the flag on every run, and
	/// returns whatever its Do reports.
	/// </summary>
	private protected override bool performCommandTasks() => new Features.Calculation.ErrorsAndWarningsMngr(m_uiApplication, isPiping).Do();

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
