namespace ObriLia
{
	// Tags that XMLPredefinedString parses from the mapping file's strings; Unknow for any other string.

	//IFC组的类型
	public enum IFCGroupTag
	{
		Unknow,
		IFCObject,
		IFCType,
		IFCGroup,
		IFCLocalPlacement
	}

	//IFC属性的类型
	public enum IFCPropertyTag
	{
		Unknow,
		Class,
		GlobalId,
		Name,
		Description,
		Location,
		RefDirection,
		Axis
	}

	//revit属性的类型
	public enum RevitPropertyTag
	{
		Unknow,
		SystemType,
		SystemName,
		MEPSegmentType,
		Diameter,
		Width,
		Height,
		InsulationThick,
		InsulationMaterial,
		LengthDirection,
		Family,
		Symbol,
		SizeListe
	}

	//单位
	public enum UnitTag
	{
		Unknow,
		None,
		mm,
		m,
		inch
	}

	//单个条件的操作符
	public enum OperatorTag
	{
		Unknow,
		Equal,
		Greater,
		GreaterEqual,
		Less,
		LessEqual,
		UnEqual
	}

	//连接口的种类
	public enum IDTypeTag
	{
		Unknow,
		Tag,
		Lable,
		GlobalId
	}

	//条件之间的结合关系
	public enum RelationOperator
	{
		Unknow,
		AND,
		OR
	}
}
