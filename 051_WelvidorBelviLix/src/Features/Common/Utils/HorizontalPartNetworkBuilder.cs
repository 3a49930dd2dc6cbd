/*
 * Builds a connected network of MEP elements starting from one element, limited to horizontally
 * connected parts, and also holds the settings for a standard connection model. The caller may
 * change Filter before calling BuildNetwork, because BuildNetwork adds its horizontal rule to that
 * filter.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Features.Common.RoutingTool;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Utils;
using Welvidor.RevitAPI.Common;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Welvidor.BelviLix.Features.Common.Utils
{
  public class HorizontalPartNetworkBuilder
  {
    public HorizontalPartNetworkBuilder(CRevElement startElement)
    {
      StartElement = startElement;
      Filter = new CRevElementFilter();
    }

    public CRevElementFilter Filter { get; set; }

    public CRevElement StartElement { get; private set; }

    public CRevNetworkNew BuildNetwork(List<Domain> domains)
    {
      var builder = new CRevNetWorkBuilderNew();
      builder.filter = Filter;

      // The horizontal connector rule is built with a tolerance of 0.1, and matchExactly is false,
      // so connectors only need to match within that tolerance. The rule is added on top of any
      // rules already in Filter.
      var constraint = new CRevHorizontalConnectorRule(0.1);
      constraint.matchExactly = false;
      builder.filter.addRule(constraint);

      var nw = builder.buildNetwork(StartElement, domains);

      return nw;
    }
  }

  public class StandardConnectionModelData
  {
    /// <summary>
    /// Holds the settings as given. Only Angles can be replaced after construction.
    /// </summary>
    public StandardConnectionModelData(List<AnglePair> angles, PreferredJunctionType junctionType, bool disableTee, bool disableTap, bool isMultiStandardConn)
    {
      Angles = angles;
      JunctionType = junctionType;
      DisableTee = disableTee;
      DisableTap = disableTap;
      IsMultiStandardConnection = isMultiStandardConn;
    }

    public List<AnglePair> Angles { get; set; }
    public PreferredJunctionType JunctionType { get; private set; }
    public bool DisableTee { get; private set; }
    public bool DisableTap { get; private set; }
    public bool IsMultiStandardConnection { get; private set; }
  }
}
