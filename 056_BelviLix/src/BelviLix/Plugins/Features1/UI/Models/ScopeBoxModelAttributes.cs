/*
 * Defines property attributes that tie a property to a Revit built-in parameter or to a parameter
 * name. ViewManagerParameterAttribute adds style names, edit flags, a first-column flag and a
 * default sort position.
 */
using Autodesk.Revit.DB;
using System;
using System.Windows;

namespace BelviLix.Plugins.Features1.UI.Models
{
    [AttributeUsage(AttributeTargets.Property)]
    public class LinkInstancePropertyAttribute : Attribute
    {
        public string Title { get; set; }

        public string ParaName { get; set; }

        public bool IsParaNameSourceKey { get; set; }

        public BuiltInParameter Parameter { get; set; } = BuiltInParameter.INVALID;
    }

    /// <summary>
    /// 属性特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class McParameterAttribute : Attribute
    {
        public BuiltInParameter Parameter { get; set; } = BuiltInParameter.INVALID;
        public McParameterAttribute(BuiltInParameter param)
        {
            this.Parameter = param;
        }

        public string ParaName { get; set; }

        public bool IsParaNameSourceKey { get; set; }
    }

    /// <summary>
    /// 视图管理器特性
    /// </summary>
    public class ViewManagerParameterAttribute : McParameterAttribute
    {
        public ViewManagerParameterAttribute(BuiltInParameter param) : base(param)
        {
            // Each attribute instance gets a fresh random GUID string as its Id, so two otherwise
            // equal attributes still have different Ids.
            this.Id = Guid.NewGuid().ToString();
        }
        public string Id { get; }

        public string StyleName { get; set; }
        public string CellTemplateStyleName { get; set; }
        public string CellEditingTemplateStyleName { get; set; }

        public bool IsReadonly { get; set; } = false;

        /// <summary>
        /// Editing is allowed by default, while IsReadonly defaults to false.
        /// </summary>
        public bool IsCanEdit { get; set; } = true;

        /// <summary>
        /// 是否是第一列
        /// </summary>
        public bool IsCellTemplate { get; set; }
        /// <summary>
        /// 默认排序
        /// </summary>
        public int OrderIndex { get; set; }
    }
}
