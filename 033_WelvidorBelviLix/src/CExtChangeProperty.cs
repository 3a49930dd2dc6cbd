/*
 * Property change command that works out a default discipline for a set of elements. One method
 * uses each element's own defaultDiscipline, and the other maps fixed groups of category ids to a
 * discipline. A static last used discipline, shared by all instances, decides between HVAC and
 * supply for one category group. Disposal follows the dispose pattern and routes through
 * releaseResources.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.WPFAPI;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;

using Welvidor.RevitAPI;
using Welvidor.RevitCommonUtils;


namespace Welvidor.BelviLix
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [ARevDatasetDemand(true)]
    [ARevVirtualDbContentId(VirtualDataContentId.VdcAny, VirtualDataContentId.VdcPlumbing, VirtualDataContentId.VdcMechanical)]
    [ARevVirtualDbCategories(28)]
    [Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    [CommandId(CommandId.CmdIdPropertyManagerLayered)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class CExtChangeProperty : CExtBaseCommand, IDisposable
    {
        /// <summary>
        /// Static, so the value outlives a single command run and is read by
        /// defaultDisciplineByElementsCategoryId.
        /// </summary>
        static mrvDiscipline.disciplineId m_staticLastUsedDiscipline = mrvDiscipline.disciplineId.discNone;
        MEPSystem m_selectedSystem;

        private void releaseResources()
        {
        }

        /// <summary>
        /// Elements are taken in order, and the first whose default discipline is not discNone
        /// decides: for elements giving discNone then discArch, the result is discArch and true. An
        /// empty set, or one where every element gives discNone, returns false with disciplineId
        /// left at discNone.
        /// </summary>
        protected bool defaultDiscipline(ElementSet elements, ref mrvDiscipline.disciplineId disciplineId)
        {
            Element element = null;
            disciplineId = mrvDiscipline.disciplineId.discNone;
            foreach (Element item in elements)
            {
                element = item;
                CRevElement cRevElement = new CRevElement(element);
                disciplineId = cRevElement.defaultDiscipline();
                if (disciplineId != mrvDiscipline.disciplineId.discNone)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Elements are checked in order, and the first whose category id falls in one of three
        /// groups decides the result. Elements whose category is in no group are skipped.
        /// </summary>
        protected bool defaultDisciplineByElementsCategoryId(ElementSet elements, ref mrvDiscipline.disciplineId disciplineId)
        {
            Element element = null;
            disciplineId = mrvDiscipline.disciplineId.discNone;
            foreach (Element item in elements)
            {
                element = item;
                long categoryId = ElementBase.CategoryOf64(element);
                if (categoryId == -2008000 || categoryId == -2008020 || categoryId == -2008010 || categoryId == -2008016 || categoryId == -2008013)
                {
                    disciplineId = mrvDiscipline.disciplineId.discArch;
                    return true;
                }
                if (categoryId == -2008044 || categoryId == -2008050 || categoryId == -2008049 || categoryId == -2001140 || categoryId == -2001160 || categoryId == -2008099)
                {
                    // For this group the result is HVAC only when the last used discipline is
                    // HVAC; any other value, including discNone, gives supply.
                    disciplineId = ((m_staticLastUsedDiscipline != mrvDiscipline.disciplineId.discHVAC) ? mrvDiscipline.disciplineId.discSupply : mrvDiscipline.disciplineId.discHVAC);
                    return true;
                }
                if (categoryId == -2008081 || categoryId == -2008083 || categoryId == -2001040 || categoryId == -2001060 || categoryId == -2008085 || categoryId == -2008087 || categoryId == -2001120 || categoryId == -2008077 || categoryId == -2008079 || categoryId == -2008075 || categoryId == -2008039 || categoryId == -2008130 || categoryId == -2008126 || categoryId == -2008132 || categoryId == -2008128)
                {
                    disciplineId = mrvDiscipline.disciplineId.discField;
                    return true;
                }
            }
            // An empty set, or a set with no element in any group, gives false with disciplineId
            // at discNone.
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
            // Keeps this instance reachable until both calls above have run.
            GC.KeepAlive(this);
        }
    }
}
