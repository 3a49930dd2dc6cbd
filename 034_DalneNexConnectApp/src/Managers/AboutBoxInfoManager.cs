/*
 * Fills an about-box record with text read from the attributes of the assembly that contains this
 * code, then hands the record to ConfigManager.AboutInfo. SetAboutBoxInfo keeps every value the
 * caller already set and reads the matching property only for fields that are null, so a caller
 * can override any subset. Each property reads its attribute again on every access. A missing
 * attribute gives an empty string, except for the title, which falls back to the assembly file
 * name.
 */
using RenriRix;
using RenriRix.Data;
using System;
using System.Reflection;

namespace DalneNex.Connect.App.Managers
{
    public static class AboutBoxInfoManager
    {
        public static void SetAboutBoxInfo(AboutAppInfo info = null)
        {
            // Only null counts as unset here, so an empty string passed in by the caller is kept
            // rather than replaced by the attribute value.
            info = info ?? new AboutAppInfo();
            info.AssemblyTitle = info.AssemblyTitle ?? AssemblyTitle;
            info.AssemblyVersion = info.AssemblyVersion ?? AssemblyVersion;
            info.AssemblyDescription = info.AssemblyDescription ?? AssemblyDescription;
            info.AssemblyProduct = info.AssemblyProduct ?? AssemblyProduct;
            info.AssemblyCopyright = info.AssemblyCopyright ?? AssemblyCopyright;
            info.AssemblyCompany = info.AssemblyCompany ?? AssemblyCompany;
            // The record is published only after all six fields have been filled in.
            ConfigManager.AboutInfo = info;
        }

        public static string AssemblyTitle
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // An empty title is treated like a missing attribute. Both cases use the file
                    // name from the assembly's code base, so a path ending in Name.dll gives Name.
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public static string AssemblyVersion
        {
            // Taken from the assembly identity rather than from a file-version attribute, so it
            // matches the version the runtime loaded.
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public static string AssemblyDescription
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public static string AssemblyProduct
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public static string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public static string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
    }
}
