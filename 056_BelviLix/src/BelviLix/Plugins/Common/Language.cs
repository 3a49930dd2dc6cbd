/*
 * Defines the language codes, with Unknown as zero and seven named languages numbered one through
 * seven.
 */
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Controls;

namespace BelviLix.Plugins.Common
{
    public enum Language
    { 
        Unknown =0,
        /// <summary>
        /// English
        /// </summary>
        LNGENGLISH = 1,
        LNGCHINESE = 2,
        LNGGERMAN = 3,
        LNGFRENCH = 4,
        LNGRUSSIAN = 5,
        LNGSPANISH = 6,
        LNGITALIAN = 7,
    }
}
