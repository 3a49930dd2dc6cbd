using System;
using System.Collections.Generic;

namespace ObriLia
{
	//专业
	public enum EnumDiscipline
	{
		Unknown,
		Piping,
		Ventilation,
		Electrical,

		// The names the exchange-file grouping uses for the same disciplines
		DISCIPLINE_PIPING = Piping,
		DISCIPLINE_MECHANICAL = Ventilation,
		DISCIPLINE_ELECTRICAL = Electrical
	}

	//风管截面形状
	public enum RevitMEPShape
	{
		Shape_Circular,
		Shape_Rectangular,
		Shape_Oval
	}

	// One converted exchange element, waiting to be created in Revit.
	public class RevitElement
	{
		public EnumRevitCategory RevitCateGroup;
		// The id of the created Revit element; -1 until it is created.
		public int RevitId = -1;
		public Dictionary<int, RevitElement> ConnectedElements = new Dictionary<int, RevitElement>();
	}

	// A straight run: pipe, duct, cable tray or conduit.
	public class RevitMEPSegment : RevitElement
	{
		public Point3D StartPoint;
		public Point3D EndPoint;
		public Point3D BoudingBoxMin;
		public Double Width;     // the diameter for round runs
		public Double Height;
		public RevitMEPShape DuctShape;
		public String SystemType;
		public String MEPCurveType;
		public String InsulationMaterial;
		public Double InsulationThickness;
	}

	// A fitting, accessory or sprinkler.
	public class RevitFamilyInstance : RevitElement
	{
		public String FamilyName;
		public String IFCSystem;
		public Point3D BoudingBoxMin;
		public Point3D BoudingBoxMax;
		public List<Double> SizeList = new List<Double>();   // connector sizes
	}

	// The converted elements, per category and per id.
	public class RevitDocument
	{
		public Dictionary<EnumRevitCategory, Dictionary<int, RevitMEPSegment>> MEPSegments = new Dictionary<EnumRevitCategory, Dictionary<int, RevitMEPSegment>>();
		public Dictionary<EnumRevitCategory, Dictionary<int, RevitFamilyInstance>> MEPFamilyInstances = new Dictionary<EnumRevitCategory, Dictionary<int, RevitFamilyInstance>>();
	}
}
