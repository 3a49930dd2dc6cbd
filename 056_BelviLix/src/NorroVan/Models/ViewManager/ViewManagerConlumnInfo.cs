using System;

namespace NorroVan.Models.ViewManager
{
    /// <summary>
    /// Describes one view-manager grid column. PropertyName ties it to the UI column, and Id ties
    /// it to the parameter it shows.
    /// </summary>
    public class ViewManagerConlumnInfo
    {
        /// <summary>
        /// Parameter Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Name of property
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// DataGrid column name is defined on UI
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Is this column to be displayed
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Is this column can be edited
        /// </summary>
        public bool IsCanEdit { get; set; }

        /// <summary>
        /// This column exists in which tables or fabrications
        /// </summary>
        public int ViewType { get; set; }

        public int Index { get; set; }
    }
}
