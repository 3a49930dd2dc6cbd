using System;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Common
{
  /* *********************************************************************************** */
  /// <summary>
  /// Cross-section size of a part: a diameter for round parts, width and height otherwise.
  /// </summary>
  public class DimensionData
  {
    /// <summary>
    /// C'tor of a zero size.
    /// </summary>
    public DimensionData()
    {
      Shape = ConnectorProfileType.Rectangular;
    }

    /// <summary>
    /// C'tor of a round size.
    /// </summary>
    public DimensionData(double diameter)
    {
      Shape = ConnectorProfileType.Round;
      Diameter = diameter;
    }

    /// <summary>
    /// C'tor of a rectangular size.
    /// </summary>
    public DimensionData(double width, double height)
    {
      Shape = ConnectorProfileType.Rectangular;
      Width = width;
      Height = height;
    }

    /// <summary>
    /// Copy c'tor.
    /// </summary>
    public DimensionData(DimensionData other)
    {
      Shape = other.Shape;
      Width = other.Width;
      Height = other.Height;
      Diameter = other.Diameter;
    }

    /// <summary>Two sizes are equal when their shape and measures are.</summary>
    public override bool Equals(object obj)
    {
      return obj is DimensionData other && other.Shape == Shape && Same(other.Width, Width) && Same(other.Height, Height) && Same(other.Diameter, Diameter);
    }

    public override int GetHashCode() => Shape.GetHashCode();

    private static bool Same(double a, double b) => Math.Abs(a - b) < 1e-9;

    public ConnectorProfileType Shape { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
    public double Diameter { get; set; }

    /// <summary>The sizes in millimetres, the unit the product sizes are given in.</summary>
    public double WidthMM => Width;
    public double HeightMM => Height;
    public double DiameterMM => Diameter;

    public bool IsRectangle => Shape == ConnectorProfileType.Rectangular;

    public bool IsRound()
    {
      return Shape == ConnectorProfileType.Round;
    }

    /// <summary>
    /// Turns the section a quarter: width and height change places.
    /// </summary>
    public void Swap()
    {
      double width = Width;
      Width = Height;
      Height = width;
    }

    public double CalculateOffsetByJustification(VerticalJustification justification)
    {
      return DimensionUtils.CalculateOffsetByJustification(this, justification);
    }

    public double CalculateOffsetByJustification(HorizontalJustification justification)
    {
      return DimensionUtils.CalculateOffsetByJustification(this, justification);
    }

    public bool IsZero => Width == 0 && Height == 0 && Diameter == 0;

    public double Perimeter => Shape == ConnectorProfileType.Round ? Math.PI * Diameter : 2 * (Width + Height);

    public double Area()
    {
      return Shape == ConnectorProfileType.Round ? Math.PI * Diameter * Diameter / 4 : Width * Height;
    }

    /// <summary>
    /// The size given in another unit.
    /// </summary>
    public DimensionData Converted(ForgeTypeId fromUnit, ForgeTypeId toUnit)
    {
      return new DimensionData(this)
      {
        Width = UnitUtils.Convert(Width, fromUnit, toUnit),
        Height = UnitUtils.Convert(Height, fromUnit, toUnit),
        Diameter = UnitUtils.Convert(Diameter, fromUnit, toUnit),
      };
    }

    /// <summary>
    /// The size grown by the value in each direction (e.g. by twice an insulation thickness).
    /// </summary>
    public DimensionData EnlargeCopy(double value)
    {
      var copy = new DimensionData(this);
      if (Shape == ConnectorProfileType.Round)
      {
        copy.Diameter += value;
      }
      else
      {
        copy.Width += value;
        copy.Height += value;
      }
      return copy;
    }
  }
  /* *********************************************************************************** */
}
