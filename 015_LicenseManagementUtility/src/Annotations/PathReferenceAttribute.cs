using System;

namespace LicenseManagementUtility.Annotations
{
    /// <summary>
    /// Marks a parameter or method as a path to a file or folder; base of the view-path attributes
    /// in Annotations.cs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public class PathReferenceAttribute : Attribute
    {
    }
}
