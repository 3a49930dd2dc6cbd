/*
 * Base for change-system commands, mapping a system type id to a classification id.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	public abstract class CExtChangeSystem : CExtBaseCommand
	{
		protected int getClassificationOfSystemTypeQpd(int systemTypeId)
		{
			int classificationId = NativeModule.mapSectypeIdToClassificationId(systemTypeId);
			// Id 50 mapped to 0 becomes 1; any other id keeps the native result, 0 included.
			if (classificationId == 0 && systemTypeId == 50)
			{
				classificationId = 1;
			}
			GC.KeepAlive(this);
			return classificationId;
		}
	}
}
