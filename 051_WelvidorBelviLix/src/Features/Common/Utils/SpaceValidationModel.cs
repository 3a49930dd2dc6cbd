/*
 * Compares spaces in the Revit document with imported space and room data, and writes the imported
 * airflow and load values back into the matching spaces. Callers first sort spaces and rooms into
 * valid and invalid lists. AnalyzeSpaces then pairs each valid space with an imported record by
 * GUID, giving one ModelIfcMapping entry per space with its changed columns and any geometry
 * error. Update writes the columns chosen through ChangeColumns into every paired space that has
 * no error and at least one difference. All of these writes happen inside one transaction group.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Welvidor.BelviLix.Features.Common.Utils
{
  public class SpaceValidationModel
  {
    /// <summary>
    /// Either Space or Sri is null when the entry exists on only one side. Error holds an empty
    /// string when the space geometry still matches its stored original.
    /// </summary>
    public struct ModelIfcMapping
    {
      public Space Space;
      public CRevSpaceRoomInformation Sri;
      public SpaceChangeColumns Sc;
      public string Error;

      public ModelIfcMapping(Space s, CRevSpaceRoomInformation ri, SpaceChangeColumns changes, string error)
      {
        Space = s;
        Sri = ri;
        Sc = changes;
        Error = error;
      }
    }

    public SpaceValidationModel(Document doc)
    {
      validSpaces = new List<Space>();
      invalidSpaces = new List<Space>();
      validRooms = new List<Room>();
      invalidRooms = new List<Room>();
      importedSpaces = new List<CRevSpaceRoomInformation>();
      spacesOnlyInModel = new List<Space>();
      allSpaces = new List<ModelIfcMapping>();
      columnsToUpdate = new SpaceChangeColumns();
      dokki = doc;
    }

    /// <summary>
    /// Selects which values Update writes. If nothing is selected, Update does nothing.
    /// </summary>
    public SpaceChangeColumns ChangeColumns { set { columnsToUpdate = value; } }

    public List<Space> ValidSpaces => validSpaces;
    public List<Space> InvalidSpaces => invalidSpaces;

    public List<Room> ValidRooms => validRooms;
    public List<Room> InvalidRooms => invalidRooms;

    /// <summary>
    /// Combines the change flags of every entry with OR, so a column counts as changed if any space
    /// differs in it. The loop stops early once every flag is set.
    /// </summary>
    public SpaceChangeColumns GetChangedColumns()
    {
      SpaceChangeColumns cols = new SpaceChangeColumns();
      foreach (var item in allSpaces)
      {
        cols.ChangedSupply |= item.Sc.ChangedSupply;
        cols.ChangedReturn |= item.Sc.ChangedReturn;
        cols.ChangedHeat |= item.Sc.ChangedHeat;
        cols.ChangedCool |= item.Sc.ChangedCool;
        cols.ChangedExhaust |= item.Sc.ChangedExhaust;
        if (cols.IsFull) break;
      }

      return cols;
    }

    public void AddValidData(Space space, Room room)
    {
      validSpaces.Add(space);
      validRooms.Add(room);
    }

    public void AddInvalidSpace(Space space)
    {
      invalidSpaces.Add(space);
    }

    public void AddInvalidRoom(Room room)
    {
      invalidRooms.Add(room);
    }

    /// <summary>
    /// Returns true only when UpdateSpaces reports success. A partial update is still kept but
    /// returns false.
    /// </summary>
    public bool Update()
    {
      if (!columnsToUpdate.HasSome)
      {
        return false;
      }

      // Each space is updated in its own transaction inside this group. Assimilate merges them
      // into a single undo step. If the group ends without Assimilate, it is rolled back, which
      // discards every per-space change.
      using (TransactionGroup group = new TransactionGroup(dokki, CRevString.localStr(25164, "Update spaces")))
      {
        group.Start();

        if (UpdateSpaces(out int updateCount))
        {
          CRevUIUtils.errMsg(CommonTxtId.TxtInviewSpaceTxtId, string.Format(CRevString.localStr(25130, "Updated {0} spaces"), updateCount));
          group.Assimilate();
          return true;
        }

        if (updateCount <= 0)
        {
          CRevUIUtils.errMsg(25128, "Could't update spaces");
        }
        else
        {
          CRevUIUtils.errMsg(CommonTxtId.TxtInviewSpaceTxtId, string.Format(CRevString.localStr(25126, "Partial space update; {0} spaces"), updateCount));
          group.Assimilate();
        }

        return false;
      }

    }

    /// <summary>
    /// Uses an absolute tolerance of 0.0001. For example, 10.00005 and 10.0 count as equal, while
    /// 10.0002 and 10.0 count as different.
    /// </summary>
    private static bool DoublesDifferent(double a, double b)
    {
      return Math.Abs(a - b) > 0.0001;
    }

    /// <summary>
    /// If several imported records share the GUID, the first one in the list is returned.
    /// </summary>
    private bool FindImportedSpace(string guid, out CRevSpaceRoomInformation ri)
    {
      ri = importedSpaces.Find(x => x.guid == guid);

      return ri != null;
    }

    /// <summary>
    /// Space values are converted from Revit internal units to L/s and W before being compared with
    /// the imported figures.
    /// </summary>
    private SpaceChangeColumns GetChanges(Space s, CRevSpaceRoomInformation sri)
    {
      SpaceChangeColumns changed = new SpaceChangeColumns();

      // useDB chooses which set of imported airflow figures to use. Exhaust airflow is only
      // compared for the DB set.
      if (sri.useDB)
      {
        if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignSupplyAirflow, UnitTypeId.LitersPerSecond), sri.specifiedSupplyAirflowDB))
        {
          changed.ChangedSupply = true;
        }

        if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignReturnAirflow, UnitTypeId.LitersPerSecond), sri.specifiedReturnAirflowDB))
        {
          changed.ChangedReturn = true;
        }

        if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignExhaustAirflow, UnitTypeId.LitersPerSecond), sri.specifiedExhaustAirflowDB))
        {
          changed.ChangedExhaust = true;
        }
      }
      else
      {
        if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignSupplyAirflow, UnitTypeId.LitersPerSecond), sri.specifiedSupplyAirflowESBO))
        {
          changed.ChangedSupply = true;
        }

        if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignReturnAirflow, UnitTypeId.LitersPerSecond), sri.specifiedReturnAirflowESBO))
        {
          changed.ChangedReturn = true;
        }
      }

      if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignHeatingLoad, UnitTypeId.Watts), sri.designHeatLoad))
      {
        changed.ChangedHeat = true;
      }

      if (DoublesDifferent(UnitUtils.ConvertFromInternalUnits(s.DesignCoolingLoad, UnitTypeId.Watts), sri.designCoolingLoad))
      {
        changed.ChangedCool = true;
      }

      return changed;
    }

    /// <summary>
    /// Check that the spatial elements are the same as they where imported.
    /// Must be the same as have been transformed by BelviLix.
    /// </summary>
    private string CheckForError(Space s)
    {
      // Compares the current area, perimeter and volume with the original values stored on the
      // space. It returns the message for the first mismatch, so later mismatches are not
      // reported.
      if (!SpaceData.GetSpaceOriginalData(s, out double area, out double perimeter, out double volume))
      {
        return CRevString.localStr(25132, "Original spatial space data is missing!");
      }

      if (DoublesDifferent(s.Area, area))
      {
        return CRevString.localStr(25134, "Space area has changed!");
      }

      if (DoublesDifferent(s.Perimeter, perimeter))
      {
        return CRevString.localStr(25136, "Space perimeter has changed!");
      }

      if (DoublesDifferent(s.Volume, volume))
      {
        return CRevString.localStr(25138, "Space volume has changed!");
      }

      return string.Empty;
    }

    /// <summary>
    /// Produces three kinds of entries: spaces found only in the model, paired spaces with their
    /// change flags and error text, and imported records left unmatched.
    /// </summary>
    private void AnalyzeSpaces()
    {
      HashSet<CRevSpaceRoomInformation> foundSRIs = new HashSet<CRevSpaceRoomInformation>();

      foreach (var item in validSpaces)
      {
        if (!FindImportedSpace(SpaceData.GetSpaceRoomGuid(item), out CRevSpaceRoomInformation sri))
        {
          spacesOnlyInModel.Add(item);
          allSpaces.Add(new ModelIfcMapping(item, null, new SpaceChangeColumns(), string.Empty));
        }
        else
        {
          foundSRIs.Add(sri);
          allSpaces.Add(new ModelIfcMapping(item, sri, GetChanges(item, sri), CheckForError(item)));
        }
      }

      // The imported records minus the ones that were paired leaves the records that have no space
      // in the model.
      var notFound = new HashSet<CRevSpaceRoomInformation>(importedSpaces);
      notFound.ExceptWith(foundSRIs);
      spacesOnlyInIFC = new List<CRevSpaceRoomInformation>(notFound);
      foreach (var spaceRoomInformation in spacesOnlyInIFC)
      {
        allSpaces.Add(new ModelIfcMapping(null, spaceRoomInformation, new SpaceChangeColumns(), string.Empty));
      }
    }

    /// <summary>
    /// countUpdates counts every space whose transaction was started, whichever columns were
    /// written.
    /// </summary>
    private bool UpdateSpaces(out int countUpdates)
    {
      countUpdates = 0;

      bool result = true;

      string temp = string.Format("Found rooms:\n");

      // apply en-US conversions.
      Thread thr = Thread.CurrentThread;
      // The current culture is saved and switched to en-US for the updates, and the finally block
      // restores it even if an update throws.
      CultureInfo currCulture = thr.CurrentCulture;
      try
      {
        thr.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");

        foreach (var item in allSpaces)
        {
          // Entries that exist on only one side or have a geometry error are skipped, so they are
          // never written.
          if (item.Space == null || item.Sri == null || item.Error.Length > 0)
          {
            continue;
          }

          var changes = item.Sc;

          // A space that matches the imported values is skipped even when columns are selected.
          // Which fields get written depends on columnsToUpdate, not on this space's own flags.
          if (!changes.HasSome)
          {
            continue;
          }

          var sri = item.Sri;
          var s = item.Space;

          using (Transaction t = new Transaction(dokki, "Update a space"))
          {
            t.Start();

            countUpdates++;

            if (columnsToUpdate.ChangedHeat)
            {
              s.DesignHeatingLoad = UnitUtils.ConvertToInternalUnits(sri.designHeatLoad, UnitTypeId.Watts);
            }

            if (columnsToUpdate.ChangedCool)
            {
              s.DesignCoolingLoad = UnitUtils.ConvertToInternalUnits(sri.designCoolingLoad, UnitTypeId.Watts);
            }

            // The same useDB choice as in GetChanges decides which imported figures are written.
            // Exhaust airflow is only written from the DB set.
            if (sri.useDB)
            {
              if (columnsToUpdate.ChangedSupply)
              {
                s.DesignSupplyAirflow = UnitUtils.ConvertToInternalUnits(sri.specifiedSupplyAirflowDB, UnitTypeId.LitersPerSecond);
              }

              if (columnsToUpdate.ChangedReturn)
              {
                s.DesignReturnAirflow = UnitUtils.ConvertToInternalUnits(sri.specifiedReturnAirflowDB, UnitTypeId.LitersPerSecond);
              }

              if (columnsToUpdate.ChangedExhaust)
              {
                s.DesignExhaustAirflow = UnitUtils.ConvertToInternalUnits(sri.specifiedExhaustAirflowDB, UnitTypeId.LitersPerSecond);
              }
            }
            else
            {
              if (columnsToUpdate.ChangedSupply)
              {
                s.DesignSupplyAirflow = UnitUtils.ConvertToInternalUnits(sri.specifiedSupplyAirflowESBO, UnitTypeId.LitersPerSecond);
              }

              if (columnsToUpdate.ChangedReturn)
              {
                s.DesignReturnAirflow = UnitUtils.ConvertToInternalUnits(sri.specifiedReturnAirflowESBO, UnitTypeId.LitersPerSecond);
              }
            }

            t.Commit();
          }

          temp += $"Space: {sri.name}\n";
        }
      }
      finally
      {
        thr.CurrentCulture = currCulture;
      }

      return result;
    }

    #region data fields

    private Document dokki;

    private SpaceChangeColumns columnsToUpdate;

    // spaces found in the document.
    List<Space> validSpaces = null;

    // spaces understood not valid.
    List<Space> invalidSpaces = null;

    // rooms found in the document.
    List<Room> validRooms = null;

    // rooms understood not valid.
    List<Room> invalidRooms = null;

    // rooms found in the ifc.
    List<CRevSpaceRoomInformation> importedSpaces = null;

    // the existing spaces only in the document.
    List<Space> spacesOnlyInModel = null;

    // the imported spaces only in the ifc
    List<CRevSpaceRoomInformation> spacesOnlyInIFC = null;

    // all spaces with the correct Revit element differentiated columns.
    List<ModelIfcMapping> allSpaces;
    #endregion data fields
  }
}
