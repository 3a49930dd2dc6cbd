/*
 * Saves and restores four AutoCAD system variables using reflection. Each public property's name,
 * uppercased, is the system variable it holds, so OSMODE, SNAPMODE, AUTOSNAP and APERTURE are
 * covered. Call ReadSystemVariablesFromAcad before changing those settings, then
 * SetSystemVariablesToAcad to put them back. Any public property added becomes another system
 * variable name.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using System.Reflection;

namespace JaldeMex.EAP.SingleLineDiagram
{
    class SystemVariableHolder
    {

        #region private propeties
        private int _osmode = 0;
        private int _snapmode = 0;
        private int _autosnap = 0;
        private int _aperture = 0;
        #endregion

        /// <summary>
        /// Overwrites every public property with the live value, replacing the zero defaults, so it
        /// must run before SetSystemVariablesToAcad to restore real settings.
        /// </summary>
        public void ReadSystemVariablesFromAcad()
        {
            PropertyInfo[] props = this.GetType().GetProperties();

            foreach (PropertyInfo pi in props)
            {
                object val = Application.GetSystemVariable(pi.Name.ToUpper());
                pi.SetValue(this, val);
            }
        }

        /// <summary>
        /// Writes each property back under its uppercased name. Without a prior read, every
        /// variable would be set to zero.
        /// </summary>
        public void SetSystemVariablesToAcad()
        {
            PropertyInfo[] props = this.GetType().GetProperties();

            foreach (PropertyInfo pi in props)
            {
                object val = pi.GetValue(this);
                Application.SetSystemVariable(pi.Name.ToUpper(), val);
            }

        }

        public int Osmode
        {
            get { return _osmode; }
            set { _osmode = value; }
        }
        public int Snapmode
        {
            get { return _snapmode; }
            set { _snapmode = value; }
        }
        public int Autosnap
        {
            get { return _autosnap; }
            set { _autosnap = value; }
        }
        public int Aperture
        {
            get { return _aperture; }
            set { _aperture = value; }
        }
    }
}
