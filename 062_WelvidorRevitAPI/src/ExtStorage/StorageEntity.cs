using System;
using Reflection = System.Reflection;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.RevitAPI.ExtStorage
{
  /* *********************************************************************************** */
  /// <summary>
  /// A wrapper for ExtensibleStorage.Entity
  /// </summary>
  public class StorageEntity
  {
    #region Construction

    /// <summary>
    /// C'tor
    /// </summary>
    private StorageEntity()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    ///Returns the underlying Revit API entity.
    /// </summary>
    public Entity ApiEntity { get; private set; } = null;

    /// <summary>
    /// Returns true if there are modifications that have not been saved yet
    /// </summary>
    public bool ChangesPending { get; private set; } = false;
    #endregion

    #region Methods

    /// <summary>
    /// Creates a managed storage entity wrapper for an existing raw Entity
    /// </summary>
    /// <param name="entity">The source entity</param>
    /// <returns>The new wrapper on success</returns>
    public static StorageEntity FromEntity(Entity entity)
    {
      // Every other member reads ApiEntity, so a wrapper around no entity is refused up front.
      if (entity == null)
      {
        throw new ArgumentNullException(nameof(entity));
      }

      // The private constructor makes this factory the only way to build a wrapper, so ApiEntity
      // is always set.
      return new StorageEntity
      {
        ApiEntity = entity
      };
    }

    /// <summary>
    /// Saves the entity to the target element.
    /// </summary>
    /// <param name="targetElement">The target to save the entity to</param>
    public void SaveTo(Autodesk.Revit.DB.Element targetElement)
    {
      SaveTo(targetElement, false);
    }

    /// <summary>
    /// Saves the entity to the target element.
    /// </summary>
    /// <param name="targetElement">The target to save the entity to</param>
    /// <param name="forceSave">
    /// If true, save the entity even if no changes are pending, other save the entity if 
    /// changes are pending only
    /// </param>
    public void SaveTo(Autodesk.Revit.DB.Element targetElement, bool forceSave)
    {
      // Without forceSave, an entity whose field values never changed is not written back to the
      // element.
      if (forceSave || ChangesPending)
      {
        targetElement.SetEntity(ApiEntity);
        // The flag is cleared only after SetEntity returns, so if the write throws the changes
        // stay pending.
        ChangesPending = false;
      }
    }

    /// <summary>
    /// Updates the value of a field IF a value change is detected.
    /// </summary>
    /// <typeparam name="T">The value type</typeparam>
    /// <param name="fieldName">Name of field to update</param>
    /// <param name="newValue">Value to apply</param>
    public void SetFieldValue<T>(string fieldName, T newValue)
    {
      // GetField looks the field up by name in the entity's own schema.
      var field = ApiEntity.Schema.GetField(fieldName);
      SetFieldValue(field, newValue);
    }

    /// <summary>
    /// Updates the value of a field IF a value change is detected.
    /// </summary>
    /// <typeparam name="T">The value type</typeparam>
    /// <param name="targetField">The target field</param>
    /// <param name="newValue">Value to apply</param>
    public void SetFieldValue<T>(Field targetField, T newValue)
    {
      // Set is skipped when the stored value already equals the new one, so repeated identical
      // writes leave ChangesPending unchanged.
      if (ValueUpdateNeeded(targetField, newValue))
      {
        ApiEntity.Set(targetField, newValue);
        ChangesPending = true;
      }
    }

    /// <summary>
    /// Detects if a field value change is required
    /// </summary>
    /// <param name="targetField">The target field</param>
    /// <param name="newValue">The new value</param>
    /// <returns>True if the values differ</returns>
    private bool ValueUpdateNeeded(Field targetField, object newValue)
    {
      EntityFieldValueEqualityComparer fieldValuesCmp = new EntityFieldValueEqualityComparer(targetField);
      object existingValue = ApiEntity.GetFieldValue(targetField);

      // The new value goes first, so the simple-value comparison calls Equals on it and a null new
      // value throws.
      bool valuesEqual = fieldValuesCmp.Equals(newValue, existingValue); 

      bool ok = valuesEqual == false;
      return ok;
    }

    #endregion
  }
  /* *********************************************************************************** */
}
