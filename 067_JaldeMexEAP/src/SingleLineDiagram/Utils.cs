/*
 * A process-wide helper reached through Instance, which hands out one shared object from
 * ThreadSafeSingleton. Every caller therefore sees the same drawing utilities and the same project
 * and functional property dictionaries. It also offers expression-based property-name lookup,
 * parsing of boolean text aliases, and debug output.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Windows;
using JaldeMex.EAP.FunctionalBlockBuilder;


namespace JaldeMex.EAP.SingleLineDiagram {
   public class Utils {

      DWGUtils _dwg = new DWGUtils();
      Dictionary<string, string> _ProjectProperties = new Dictionary<string, string>();
      Dictionary<string, string> _FunctionalProperties = new Dictionary<string, string>();
      /// <summary>
      /// YES and TRUE share the value 1, and NO and FALSE share 0, so parsing either word in a pair
      /// yields the same number.
      /// </summary>
      private enum BooleanAliases {
         YES = 1, TRUE = 1,
         NO = 0, FALSE = 0
      };



      /// <summary>
      /// Private constructor to force singleton
      /// </summary>
      private Utils() {

      }
      public static Utils Instance {
         get { return ThreadSafeSingleton<Utils>.Instance; }
      }

      /// <summary>
      /// The lambda body must be a plain property access such as x =&gt; x.Polarity, and that
      /// property's name becomes the key. Adding the same name twice throws from Dictionary.Add.
      /// </summary>
      public void AddCheck<TNetComponent>(Expression<Func<TNetComponent, string>> expr, string expectedVal,
         Dictionary<string, string> inputDict) {
         MemberExpression memberExpression = expr.Body as MemberExpression;
         //get the property name
         var propName = memberExpression.Member.Name;
         inputDict.Add(propName, expectedVal);
      }

      #region Properties

      /// <summary>
      /// The setters replace the whole dictionary for every user of the singleton.
      /// </summary>
      public Dictionary<string, string> Project_Properties {
         get => _ProjectProperties;
         set => _ProjectProperties = value;
      }
      public Dictionary<string, string> Functional_Properties {
         get => _FunctionalProperties;
         set => _FunctionalProperties = value;
      }
      public DWGUtils Dwg {
         get => _dwg;
         set => _dwg = value;
      }

      #endregion
      #region Common Methods
      /// <summary>
      /// Convert Boolean strings such as Yes, True, No, False to a bool value.
      /// </summary>
      public bool ParseBoolean(string str) {
         // Matching ignores case because of ToUpper. "yes" parses to YES, value 1, which converts
         // to true. Text that is not an alias makes Enum.Parse throw.
         return Convert.ToBoolean(Enum.Parse(typeof(BooleanAliases), str.ToUpper()));
      }
      public string SurroundWithDoubleQuotes(string text) {

         return SurroundWith(text, "\"");
      }
      public string SurroundWith(string text, string ends) {
         return ends + text + ends;
      }
      /// <summary>
      /// Debug.WriteLine calls are compiled away in release builds, so log and Print produce output
      /// only in debug builds.
      /// </summary>
      public void log(string msg) {
         Debug.WriteLine(msg);
      }
      public void Print(string msg) {
         Debug.WriteLine(msg);
      }

      public void ThrowException(string msg) {
         throw new GenericException(msg);
      }

      /// <summary>
      /// Uses the same name extraction as AddCheck, but returns the name instead of storing it.
      /// </summary>
      public string GetPropName<TNetComponent>(Expression<Func<TNetComponent, string>> expr) {
         MemberExpression memberExpression = expr.Body as MemberExpression;
         //get the property name
         return memberExpression.Member.Name;
      }

      #endregion

   }
}
