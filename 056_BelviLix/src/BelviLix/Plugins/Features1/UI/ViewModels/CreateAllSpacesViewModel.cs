using System;
using System.Collections.Generic;
using BelviLix.Plugins.Features1.UI.Models;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.Creation;
using UI = BelviLix.Plugins.Features1.UI;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
   public class LevelElevationComparer : System.Collections.IComparer, IComparer<ProjectWizardLevel>
   {
      public virtual int Compare(ProjectWizardLevel a, ProjectWizardLevel b)
      {
         // A null on either side compares as equal to anything.
         if (a == null || b == null)
         {
            return 0;
         }

         // Sorts levels by ascending elevation, so an elevation of 0 comes before 3.5.
         return a.Elevation.CompareTo(b.Elevation);
      }

      public int Compare(object a, object b)
      {
         if (a == null || b == null)
         {
            return 0;
         }

         // Throws InvalidCastException if either argument is not a ProjectWizardLevel.
         ProjectWizardLevel left = (ProjectWizardLevel) a;
         ProjectWizardLevel right = (ProjectWizardLevel) b;
         return this.Compare(left, right);
      }
   }

   /// <summary>
   /// Helper class used for type duplicating and class copying. 
   /// </summary>
   public class CopyEventHandler : IDuplicateTypeNamesHandler
   {
      /// <summary>
      /// A method used for handling family types with duplicate type names.
      /// </summary>
      /// <param name="args">Extra info for duplicate type names.</param>
      /// <returns>The action to take for the duplicate types.</returns>
      public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
      {
         // When copied types clash by name with types already in the target, the existing target
         // types are kept.
         return DuplicateTypeAction.UseDestinationTypes;
      }
   }

   /// <summary>
   /// Helper class handles Revit errors and warnings.
   /// </summary>
   public class CreateSpaceFailuresPreProcessor : IFailuresPreprocessor
   {
      private string _failureMessage = null;
      private bool _hasError = false;

      /// <summary>
      /// Property to get or set the failure message.
      /// </summary>
      public string FailureMessage
      {
         get { return _failureMessage; }
         set { _failureMessage = value; }
      }

      /// <summary>
      /// Property to get or set if Revit's command exited with errors or not.
      /// </summary>
      public bool HasError
      {
         get { return _hasError; }
         set { _hasError = value; }
      }

      public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
      {
         IList<FailureMessageAccessor> failList = failuresAccessor.GetFailureMessages();

         foreach (FailureMessageAccessor failure in failList)
         {
            FailureDefinitionId id = failure.GetFailureDefinitionId();
            if (failure.GetSeverity() == FailureSeverity.Warning)
            {
               // Only the space-separation-line overlap warning is removed; every other warning
               // stays and is still reported.
               if(BuiltInFailures.OverlapFailures.SpaceSeparationLinesOverlap == id)
               {
                  failuresAccessor.DeleteWarning(failure);
               }
            }
            else
            {
               // The first failure that is not a warning ends the loop at once, so any warnings
               // listed after it are left undeleted.
               _hasError = true;
               _failureMessage = failure.GetDescriptionText();
               return FailureProcessingResult.ProceedWithRollBack;
            }
         }

         return FailureProcessingResult.Continue;
      }
   }
}
