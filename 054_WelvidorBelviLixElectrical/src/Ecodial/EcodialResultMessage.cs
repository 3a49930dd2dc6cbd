/*
 * Wraps one result line of an Ecodial network calculation for display: its criticality, result
 * type, the component it concerns and a cleaned message text. Results built from a network
 * component and defect take their element and group ids from the component handle and strip inline
 * markup from the defect message. The other constructors store what they are given. The text
 * properties map the enums to localized strings, and FetchNetworkElement turns the stored element
 * id back into a circuit or panel wrapper using the document kept at construction.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using QuateZo;
using Welvidor;
using Welvidor.RevitAPI.Element;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
  using Element = Autodesk.Revit.DB.Element;

  public class EcodialResultMessage
  {
    private Document      refDoc;
    private EcodialResultType type;
    
    public EcodialResultMessage(Document doc, EcodialNetworkComponent cmp, NetworkDefect defect)
    {
      refDoc      = doc;
      // The defect's numeric criticality and type are cast straight onto the local enums, so their
      // numeric values must line up.
      Criticality = (EcodialResultCriticality)defect.Criticality;
      type        = (EcodialResultType)defect.Type;

      ComponentName = cmp.Name;
      ComponentType = cmp.Type.Name;

      ElementId              elementId  = ElementId.InvalidElementId;
      EcodialParameterGroupId groupId    = EcodialParameterGroupId.Undefined;
      ComponentTypeId        typeId     = ComponentTypeId.Undefined;
      // The handle encodes the Revit element and parameter group, and only those two of the
      // decoded ids are kept.
      EcodialNetworkComponent.GetIdsFromHandle( cmp.Handle, ref elementId, ref groupId, ref typeId );
      ElementId = elementId;
      GroupId   = groupId;
      
      // Unlike the other constructors, this path cleans the message through SetMessage instead of
      // storing it verbatim.
      SetMessage( defect.Message );
    }

    public EcodialResultMessage(Document doc, EcodialResultCriticality criticality, string componentName, ElementId elementId, EcodialParameterGroupId groupId, string message)
    {
      refDoc        = doc;
      Criticality   = criticality;
      type          = EcodialResultType.Unknown;
      ComponentName = componentName;
      ComponentType = string.Empty;
      ElementId     = elementId;
      GroupId       = groupId;
      Message       = message;      
    }

    /// <summary>
    /// These message-only results have no element id and no document, so FetchNetworkElement
    /// returns null for them.
    /// </summary>
    public EcodialResultMessage(EcodialResultCriticality criticality, EcodialResultType rt, string message)
    {
      Criticality   = criticality;
      type          = rt;
      ComponentName = string.Empty;
      ComponentType = string.Empty;
      ElementId     = ElementId.InvalidElementId;
      GroupId       = EcodialParameterGroupId.Undefined;
      Message       = message;
    }

    public EcodialResultMessage(EcodialResultCriticality criticality, string message)
    {
      Criticality   = criticality;
      type          = EcodialResultType.Unknown;
      ComponentName = string.Empty;
      ComponentType = string.Empty;
      ElementId     = ElementId.InvalidElementId;
      GroupId       = EcodialParameterGroupId.Undefined;
      Message       = message;
    }

    public EcodialResultCriticality Criticality { get; private set; }
    public string CriticalityStr
    {
      get
      {
        switch (Criticality)
        {
          case EcodialResultCriticality.Error: return ElectricalLocalizations.EcodialResultCriticality_Error;
          case EcodialResultCriticality.Information: return ElectricalLocalizations.EcodialResultCriticality_Information;
          case EcodialResultCriticality.Warning: return ElectricalLocalizations.EcodialResultCriticality_Warning;
        }
        return ElectricalLocalizations.EcodialResultCriticality_Unknown;
      }
    }

    public string Type
    {
      get
      {
        switch( type )
        {
          case EcodialResultType.Cascading: return ElectricalLocalizations.EcodialResultType_Cascading;
          case EcodialResultType.Discrimination: return ElectricalLocalizations.EcodialResultType_Discrimination;
          case EcodialResultType.Sizing: return ElectricalLocalizations.EcodialResultType_Sizing;
        }
        // Unknown and any other type give an empty string rather than a localized label.
        return string.Empty;
      }
    }

    public string Message { get; private set; }

    public string ComponentName { get; private set; }
    public string ComponentType { get; private set; }
    public ElementId ElementId { get; private set; }
    public EcodialParameterGroupId GroupId { get; private set; }

    public bool IsElementBased
    {
      get
      {
        // The document-based constructor accepts any ElementId, including null, and null is
        // treated here as invalid.
        ElementId id = ElementId ?? ElementId.InvalidElementId;
        return id != ElementId.InvalidElementId;
      }
    }

    public IEcodialNetworkElement FetchNetworkElement()
    {
      IEcodialNetworkElement element = null;
      if (ElementId != ElementId.InvalidElementId)
      {
        Element revitElement = refDoc?.GetElement(ElementId);
        if (revitElement != null)
        {
          // The category value decides the wrapper: elements of this one category become circuits,
          // and every other element found becomes a panel.
          bool isEcs = (long)ElemId.GetCategoryValue(revitElement.Category.Id) == -2008037L;
          if (isEcs)
          {
            var electricalSystem = revitElement as ElectricalSystem;
            element = new EcodialCircuit(electricalSystem);
          }
          else
          {
            element = new EcodialPanel(revitElement);
          }
        }
      }

      return element;
    }

    public void SetMessage(string msg)
    {
      // Removes runs like "|12;3;45" (a pipe then three semicolon-separated numbers) and then the
      // square brackets around them. For example, "Cable [C1|12;3;45] too small" becomes "Cable C1
      // too small".
      const string pattern = "\\|[0-9]+\\;[0-9]+\\;[0-9]+";
      var regex = new System.Text.RegularExpressions.Regex(pattern);

      msg = regex.Replace(msg, string.Empty);
      msg = msg.Replace("[", string.Empty);
      msg = msg.Replace("]", string.Empty);
      // Collapses the double spaces left where removed text sat between two spaces.
      msg = msg.Replace("  ", " ");

      Message = msg;
    }
  }
}
