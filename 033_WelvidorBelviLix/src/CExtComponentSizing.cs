/*
 * Shared base for the piping and ventilation sizing commands. CExtComponentSizingPiping and
 * CExtComponentSizingVen set its m_isPiping flag in their constructors, and its disposal hook is
 * empty.
 */
using System;
using System.Runtime.InteropServices;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix;

public class CExtComponentSizing : CExtBaseCommand, IDisposable
{
	protected bool m_isPiping;

	public CExtComponentSizing()
	{
	}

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
