using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  /// <summary>
  /// A cone from a base centre along a direction to its tip, with the base's radius and the
  /// cone's length (internal units): a body to draw.
  /// </summary>
  public class Cone
  {
    public Cone(XYZ origin, XYZ direction, double radius, double length)
    {
      Origin = origin;
      Direction = direction.Normalize();
      Radius = radius;
      Length = length;
    }

    public XYZ Origin { get; }
    public XYZ Direction { get; }
    public double Radius { get; }
    public double Length { get; }

    /// <summary>The solid cone: a triangle through the axis, turned a full round about it.</summary>
    public Solid CreateSolid()
    {
      XYZ x = Math.Abs(Direction.Z) < 0.9 ? XYZ.BasisZ.CrossProduct(Direction).Normalize() : XYZ.BasisX.CrossProduct(Direction).Normalize();
      var frame = new Frame(Origin, x, Direction.CrossProduct(x), Direction);
      XYZ rim = Origin + x * Radius;
      XYZ tip = Origin + Direction * Length;
      var profile = CurveLoop.Create(new List<Curve>
      {
        Line.CreateBound(Origin, rim),
        Line.CreateBound(rim, tip),
        Line.CreateBound(tip, Origin)
      });
      return GeometryCreationUtilities.CreateRevolvedGeometry(frame, new List<CurveLoop> { profile }, 0, 2 * Math.PI);
    }
  }
}
