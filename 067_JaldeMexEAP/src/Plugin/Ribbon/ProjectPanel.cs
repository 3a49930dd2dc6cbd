/*
 * Holds the ribbon's project commands: a project manager and a project parameter handler, both
 * created with this panel so they can reach the ribbon.
 */
namespace JaldeMex.EAP.Plugin.Ribbon
{
    using JaldeMex.EAP.Plugin.Ribbon.Project;

    internal class ProjectPanel
    {
        internal JaldeMex.EAP.Plugin.Ribbon.SERibbon Ribbon { get; private set; }

        internal ProjectManager ProjectManager { get; private set; }

        internal ProjectParameter ProjectParameters { get; private set; }

        /// <summary>
        /// Ribbon is assigned first so both handlers can reach it through this panel.
        /// </summary>
        public ProjectPanel(Plugin.Ribbon.SERibbon ribbon)
        {
            this.Ribbon = ribbon;
            this.ProjectManager = new ProjectManager(this);
            this.ProjectParameters = new ProjectParameter(this);
        }
    }
}
