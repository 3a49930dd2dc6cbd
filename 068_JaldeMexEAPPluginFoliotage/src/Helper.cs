/*
 * Exposes a single shared Helper that walks a component tree linked through NextComponent, calling
 * a visitor on each component before its children. One walk passes the same argument everywhere;
 * the other also tracks the Id of the busbar last entered as a level string.
 */
using System;
using System.Collections.Generic;
using JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel;
using JaldeMex.EAP.Plugin.Foliotage.Utils.Enum;

namespace JaldeMex.EAP.Plugin.Foliotage
{
    internal class Helper
    {
        #region Utils function

        public delegate void ComponentVisitorDelegate(Component comp, object arg);
        public delegate void LevelVisitorDelegate(Component comp, object arg, object arg1, string level);
        #endregion

        private Helper()
		{
		}

        /// <summary>
        /// The constructor is private, so callers reach the helper only through this property.
        /// </summary>
        public static Helper Instance
		{
			get
			{
				return Common.ThreadSafeSingleton<Helper>.Instance;
			}
		}
        public void Traverse(Component comp, ComponentVisitorDelegate cvd, object arg)
        {
            cvd(comp, arg);
            foreach (Component component in comp.NextComponent)
            {
                Traverse(component, cvd, arg);
            }
        }

        /// <summary>
        /// With an empty starting level, the first busbar below keeps the caller's list; busbars
        /// entered after a level is set get a new List&lt;Component&gt;, so their entries stay
        /// apart from the outer level.
        /// </summary>
        public void Traverse(Component comp, LevelVisitorDelegate cvd, string level, object arg, object arg1)
        {
            cvd(comp, arg, arg1, level);

            foreach (Component component in comp.NextComponent)
            {
                if (component.Type == ComponentTypeEnum.Busbar)
                {
                    if (level != string.Empty)
                    {
                    // si on est dans un busbar il faut re-créer une nouvelle liste qui ne sera pas partagée avec le niveaux superieur
                    arg = new List<Component>();
                    }

                    level = component.Id;
                }

                Traverse(component, cvd, level, arg, arg1);
            }
        }
    }
}
