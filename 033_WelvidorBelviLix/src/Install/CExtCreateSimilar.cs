/*
 * Create-similar command holding a reference element, empty at construction, and a helper that
 * switches the tag tool updater on or off.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix.Install
{
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.CreateSimilar)]
	public class CExtCreateSimilar : CExtBaseCommand
	{
		/// <summary>
		/// Reached only through the private referenceElement property, which adds no logic.
		/// </summary>
		private CRevElement m_referenceElement;

		private CRevElement referenceElement
		{
			get
			{
				return m_referenceElement;
			}
			set
			{
				m_referenceElement = value;
			}
		}

		public CExtCreateSimilar()
		{
			referenceElement = null;
		}

		private void setTagToolEnabled([MarshalAs(UnmanagedType.U1)] bool state)
		{
			if (state)
			{
				CRevTagTool.enableUpdater();
			}
			else
			{
				CRevTagTool.disableUpdater();
			}
			GC.KeepAlive(this);
		}
	}
}
