/*
 * Registers a Revit dynamic updater that is triggered when IndependentTag elements are added;
 * registerUpdater adds that trigger right after base registration.
 */
using System;
using Autodesk.Revit.DB;


namespace Welvidor.BelviLix
{
    internal abstract partial class CRevTagTool
    {
        #region Internal classes

        protected partial class CUpdater : CRevUpdater
        {
            #region Overridden CRevUpdater functions

            public override void registerUpdater()
            {
                base.registerUpdater();
                addTriggers();
            }

            public override String GetUpdaterName()
            {
                return "BelviLix for Revit tag tool updater";
            }

            #endregion

            #region Interface methods

            /// <summary>
            /// Also called by CRevTagTool.enableUpdater to restore the trigger after disableUpdater
            /// removed all triggers.
            /// </summary>
            public void addTriggers()
            {
                // Register for tag element added events so that all new objects
                // can be properly tagged.
                using (ElementClassFilter f1 = new ElementClassFilter(typeof(IndependentTag)))
                {
                    addTrigger(f1, CRevUpdater.CRevChangeTypeFlag.added);
                }
            }

            #endregion
        }

        #endregion
    }
}
