using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  using Document = Autodesk.Revit.DB.Document;
  /// <summary>
  /// A cylinder from a base centre along a direction, with a radius and a length (internal units):
  /// a search volume or a body to draw.
  /// </summary>
  public class Cylinder
  {
    public Cylinder(XYZ origin, XYZ direction, double radius, double length)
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

    /// <summary>The solid cylinder.</summary>
    public Solid CreateSolid(Document document)
    {
      Frame frame = CreateFrame(XYZ.BasisX);
      Plane plane = Plane.CreateByOriginAndBasis(Origin, frame.BasisX, frame.BasisY);
      var loop = CurveLoop.Create(new List<Curve>
      {
        Arc.Create(plane, Radius, 0, Math.PI),
        Arc.Create(plane, Radius, Math.PI, 2 * Math.PI)
      });
      return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, Direction, Length);
    }

    /// <summary>The axis-aligned box around the cylinder.</summary>
    public Outline CreateOutline(Document document)
    {
      XYZ end = Origin + Direction * Length;
      var outline = new Outline(Origin, Origin);
      outline.AddPoint(end);
      var grow = new XYZ(Radius, Radius, Radius);
      return new Outline(outline.MinimumPoint - grow, outline.MaximumPoint + grow);
    }

    /// <summary>
    /// The part of the cylinder between two angles about its axis, the angles counted from the
    /// given direction (laid across the axis).
    /// </summary>
    public Solid CreateRevolvedSolid(XYZ angleZero, double startAngle, double endAngle, SolidOptions options)
    {
      Frame frame = CreateFrame(angleZero);
      XYZ rim = Origin + frame.BasisX * Radius;
      XYZ top = Origin + Direction * Length;
      var profile = CurveLoop.Create(new List<Curve>
      {
        Line.CreateBound(Origin, rim),
        Line.CreateBound(rim, rim + Direction * Length),
        Line.CreateBound(rim + Direction * Length, top),
        Line.CreateBound(top, Origin)
      });
      return GeometryCreationUtilities.CreateRevolvedGeometry(frame, new List<CurveLoop> { profile }, startAngle, endAngle, options);
    }

    private Frame CreateFrame(XYZ angleZero)
    {
      XYZ x = angleZero - Direction * angleZero.DotProduct(Direction);
      if (x.GetLength() < 1e-9)
      {
        x = Math.Abs(Direction.Z) < 0.9 ? XYZ.BasisZ.CrossProduct(Direction) : XYZ.BasisX.CrossProduct(Direction);
      }
      x = x.Normalize();
      return new Frame(Origin, x, Direction.CrossProduct(x), Direction);
    }
  }
}
