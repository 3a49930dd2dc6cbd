/*
 * Defines the XML configuration model that says which IFC objects become which Revit category and
 * where each Revit property is read from. IFCConfiguratonConfig is the root; each XmlCategorySet
 * names a Revit category and lists conditions, properties and connectors, all built from
 * XmlIFCPropertyDef entries that point at an IFC group and property. XMLPredefinedString holds the
 * accepted tokens and case-insensitive lookups. Every string setter that has a matching tag calls
 * one of these lookups, so the enum tag is refreshed whenever XmlSerializer assigns the attribute.
 * Deserialize and Serialize move the whole tree between file and memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ObriLia {
	//Revit类型定义
	public enum EnumRevitCategory {
		/// <summary>
		/// Zero is the default of any unset field of this type, so an XmlCategorySet whose
		/// RevitCategory attribute is missing ends up as Unkonw.
		/// </summary>
		Unkonw = 0,
		Pipe = 1,
		PipeFitting = 2,
		PipeAccessory = 3,
		Sprinkler = 4,
		Duct = 5,
		DuctFitting = 6,
		DuctAccessory = 7,
		DuctTerminal = 8,
		CableTray = 9,
		CableTrayFitting = 10,
		Conduit = 11, // electical conduit 
		ConduitFitting = 12,
		/// <summary>
		/// The two flex categories have no branch in IFCCommonOperation.GetDisciplineByCategory and
		/// come back as Unknown there.
		/// </summary>
		FlexPipeCurves = 13,
		FlexDuctCurves = 14,

		// The names the element creation uses for the same categories
		PipeCurves = Pipe,
		/// <summary>
		/// These aliases reuse existing values, so equality tests treat an alias and its base as
		/// the same category, and a switch cannot list both as separate cases.
		/// </summary>
		PipeCurveType = Pipe,
		PipeFittingAccess = PipeAccessory,
		SprinklerParts = Sprinkler,
		DuctCurves = Duct,
		DuctCurveType = Duct,
		DuctFittings = DuctFitting,
		CableTrayType = CableTray,
		CableTrayFittings = CableTrayFitting,
		ConduitType = Conduit,
		ConduitFittings = ConduitFitting,
		FlexPipeType = FlexPipeCurves,
		FlexDuctType = FlexDuctCurves
	}

	/// <summary>
	/// The fields are public static and not readonly; each lookup below compares against a field's
	/// current value, so assigning a field changes what that lookup accepts.
	/// </summary>
	public class XMLPredefinedString
	{
        // identify ifc object  type
		public static string IFCObjectStr_G		=		"[IFCObject]";
		public static string IFCTypeStr_G			=		"[IFCType]";
		public static string IFCGroupStr_G		    =		"[IFCGroup]";
		public static string IFCLocalPlacementStr_G =		"[IFCLocalPlacement]";

        // property name
		public static string IFCClassStr_P			=		"[Class]";
		public static string IFCGlobalIdStr_P			=		"[GlobalId]";
		public static string IFCNameStr_P				=		"[Name]";
		public static string IFCDescriptionStr_P		=		"[Description]";
		public static string IFCLocationStr_P			=		"[Location]";
		public static string IFCRefDirectionStr_P		=		"[RefDirection]";
		public static string IFCAxisStr_P				=		"[Axis]";

        // revit relation typemap(property name in ifc)
		public static string RevitSystemTypeStr 		=		"[SystemType]";
		public static string RevitSystemNameStr 		=		"[SystemName]";
		public static string RevitMEPSegmentTypeStr 	=		"[MEPSegmentType]";
		public static string RevitDiameterStr 			=		"[Diameter]";
		public static string RevitWidthStr 				=		"[Width]";
		public static string RevitHeightStr 			=		"[Height]";
		public static string RevitInsulationThickStr	=		"[InsulationThick]";
		public static string RevitInsulationMaterialStr =		"[InsulationMaterial]";
		public static string RevitLengthDirectionStr 	=		"[LengthDirection]";
		public static string RevitFamilyStr 			=		"[Family]";
		public static string RevitSymbolStr 			=		"[Symbol]";
		public static string RevitSizeListeStr 			=		"[SizeList]";

        // unit string
		public static string Unit_None					=		"[None]";
		public static string Unit_mm					=		"[mm]";
		public static string Unit_m						=		"[m]";
		public static string Unit_inch					=		"[inch]";

        // operator string
		public static string Operator_Equal				=		"Equal";
		public static string Operator_Greater				=		"Greater";
		public static string Operator_GreaterEqual			=		"GreaterEqual";
		public static string Operator_Less					=		"Less";
		public static string Operator_LessEqual				=		"LessEqual";
		public static string Operator_UnEqual				=		"UnEqual";

        // idtype string
		public static string IDTag								=		"Tag";
		public static string IDLable							=		"Lable";
		public static string IDGlobalID							=		"GlobalID";

        // relation operator string
		public static string Relation_And						=		"AND";
		public static string Relation_Or						=		"OR";

        /// <summary>
        /// Matched case-insensitively by XmlSingleCondition.IsNullValue, so "null" and "Null" also
        /// count as the null marker.
        /// </summary>
        public static string NullValue = "NULL";

		// get IFCGroupTag by string
		public static IFCGroupTag GetIFCGroupTagByStr(String groupStr) 
		{
			// String.Compare with ignoreCase true makes the match case-insensitive, so
			// "[ifcobject]" is accepted, but the brackets must be present; a null string compares
			// as less than every token, so null falls through to Unknow.
			if(String.Compare(groupStr, IFCObjectStr_G, true) == 0)
			{
				return IFCGroupTag.IFCObject;
			}

			if(String.Compare(groupStr, IFCTypeStr_G, true) == 0)
			{
				return IFCGroupTag.IFCType;
			}
			
			if(String.Compare(groupStr, IFCGroupStr_G, true) == 0)
			{
				return IFCGroupTag.IFCGroup;
			}
			
			if(String.Compare(groupStr, IFCLocalPlacementStr_G, true) == 0)
			{
				return IFCGroupTag.IFCLocalPlacement;
			}	

			// Any unmatched string, such as a plain property-set name, yields Unknow; the raw text
			// is still kept by the caller in GroupName.
			return IFCGroupTag.Unknow;
		}

		// get IFCPropertyTag by string
		public static IFCPropertyTag GetIFCPropertyTagByStr(String  propertyStr)
		{
			if(String.Compare(propertyStr, IFCClassStr_P, true) == 0)
			{
				return IFCPropertyTag.Class;
			}

			if(String.Compare(propertyStr, IFCGlobalIdStr_P, true) == 0)
			{
				return IFCPropertyTag.GlobalId;
			}

			if(String.Compare(propertyStr, IFCNameStr_P, true) == 0)
			{
				return IFCPropertyTag.Name;
			}

			if(String.Compare(propertyStr, IFCDescriptionStr_P, true) == 0)
			{
				return IFCPropertyTag.Description;
			}

			if(String.Compare(propertyStr, IFCLocationStr_P, true) == 0)
			{
				return IFCPropertyTag.Location;
			}

			if(String.Compare(propertyStr, IFCRefDirectionStr_P, true) == 0)
			{
				return IFCPropertyTag.RefDirection;
			}

			if(String.Compare(propertyStr, IFCAxisStr_P, true) == 0)
			{
				return IFCPropertyTag.Axis;
			}		

			// Same pattern as the group lookup: bracketed tokens, case-insensitive, and Unknow for
			// anything else.
			return IFCPropertyTag.Unknow;
		}

		// get RevitPropertyTag by string
		public static RevitPropertyTag GetRevitPropertyTagByStr(String str)
		{
			if(String.Compare(str, RevitSystemTypeStr, true) == 0)
			{
				return RevitPropertyTag.SystemType;
			}

			if(String.Compare(str, RevitSystemNameStr, true) == 0)
			{
				return RevitPropertyTag.SystemName;
			}
			
			if(String.Compare(str, RevitMEPSegmentTypeStr, true) == 0)
			{
				return RevitPropertyTag.MEPSegmentType;
			}

			if(String.Compare(str, RevitDiameterStr, true) == 0)
			{
				return RevitPropertyTag.Diameter;
			}

			if(String.Compare(str, RevitWidthStr, true) == 0)
			{
				return RevitPropertyTag.Width;
			}

			if(String.Compare(str, RevitHeightStr, true) == 0)
			{
				return RevitPropertyTag.Height;
			}

			if(String.Compare(str, RevitInsulationThickStr, true) == 0)
			{
				return RevitPropertyTag.InsulationThick;
			}

			if(String.Compare(str, RevitInsulationMaterialStr, true) == 0)
			{
				return RevitPropertyTag.InsulationMaterial;
			}

			if(String.Compare(str, RevitLengthDirectionStr, true) == 0)
			{
				return RevitPropertyTag.LengthDirection;
			}

			if(String.Compare(str, RevitFamilyStr, true) == 0)
			{
				return RevitPropertyTag.Family;
			}

			if(String.Compare(str, RevitSymbolStr, true) == 0)
			{
				return RevitPropertyTag.Symbol;
			}

			if(String.Compare(str, RevitSizeListeStr, true) == 0)
			{
				// The XML token [SizeList] maps to the tag spelled SizeListe.
				return RevitPropertyTag.SizeListe;
			}	

			return RevitPropertyTag.Unknow;
		}

		// get UnitTag by string
		public static UnitTag GetUnitTagByStr(String str)
		{
			if(String.Compare(str, Unit_None, true) == 0)
			{
				return UnitTag.None;
			}

			if(String.Compare(str, Unit_mm, true) == 0)
			{
				return UnitTag.mm;
			}

			if(String.Compare(str, Unit_m, true) == 0)
			{
				return UnitTag.m;
			}

			if(String.Compare(str, Unit_inch, true) == 0)
			{
				return UnitTag.inch;
			}

			return UnitTag.Unknow;
		}

	    public static OperatorTag GetOperatorTagByStr(String str)
		{
			// Operators are plain words without brackets, and only these six are recognised, so a
			// symbol such as "=" yields OperatorTag.Unknow.
			if(String.Compare(str, Operator_Equal, true) == 0)
			{
				return OperatorTag.Equal;
			}

			if(String.Compare(str, Operator_Greater, true) == 0)
			{
				return OperatorTag.Greater;
			}

			if(String.Compare(str, Operator_GreaterEqual, true) == 0)
			{
				return OperatorTag.GreaterEqual;
			}

			if(String.Compare(str, Operator_Less, true) == 0)
			{
				return OperatorTag.Less;
			}

			if(String.Compare(str, Operator_LessEqual, true) == 0)
			{
				return OperatorTag.LessEqual;
			}

			if(String.Compare(str, Operator_UnEqual, true) == 0)
			{
				return OperatorTag.UnEqual;
			}

			return OperatorTag.Unknow;
		}

	    // get IDTypeTag by string
        public static IDTypeTag GetIDTypeTagByStr(String str) 
		{
			// Unlike the bracketed tokens, ID types are bare words; "tag", "Lable" and "globalid"
			// all match case-insensitively.
			if(String.Compare(str, IDTag, true) == 0)
			{
				return IDTypeTag.Tag;
			}

			if(String.Compare(str, IDLable, true) == 0)
			{
				return IDTypeTag.Lable;
			}

			if(String.Compare(str, IDGlobalID, true) == 0)
			{
				return IDTypeTag.GlobalId;
			}

			return IDTypeTag.Unknow;
		}

	    // get RelationOperator by string
        public static RelationOperator GetRelationOperatorTagByStr(String str)
		{
			if(String.Compare(str, Relation_And, true) == 0)
			{
				return RelationOperator.AND;
			}

			if(String.Compare(str, Relation_Or, true) == 0)
			{
				return RelationOperator.OR;
			}

			// XmlCategoryCondition keeps this Unknow result as it is, while XmlProperty replaces
			// it with OR.
			return RelationOperator.Unknow;
		}
	}

    // used for xml serializer
	public class XmlIFCPropertyDef {
		// in this ,it is IFCObject ,IFCGroup and so on
		private String m_groupName ;
		/// <summary>
		/// Cached result of GetIFCGroupTagByStr for m_groupName, kept in step only by the GroupName
		/// setter.
		/// </summary>
		private IFCGroupTag m_groupTag;

		private String m_propertyName;
		private IFCPropertyTag m_propertyTag;

		/// <summary>
		/// The four optional split attributes stay null unless they are present in the XML; the
		/// property comments below show how a value such as DiameterNominal=40mm is described by
		/// them.
		/// </summary>
		private String _flag ; 
		private String _sepa ; 
		private String _flag1 ; 
		private String _sepa1 ; 
		private int _index ; 

		//初始化属性值
		public XmlIFCPropertyDef() 
		{
			// -1 is what Index reads when the attribute is absent, since XmlSerializer only calls
			// setters for the attributes it finds.
			_index = -1 ;
			_sepa = null ; 
			_flag = null ; 
			_sepa1 = null ; 
			_flag1 = null ; 
			m_groupTag = IFCGroupTag.Unknow;
			m_propertyTag = IFCPropertyTag.Unknow;
		}

        // groupname：IFCObject、IFCGroup、IFCType、LocalPlacment 需要统一
		[System.Xml.Serialization.XmlAttribute("GroupName")]
		public String GroupName {
			get {
				return m_groupName;
			}
			
			set{
				m_groupName = value; 
				// Assigning the string re-runs the lookup every time, so deserialized objects get
				// their tag without a separate pass; an unrecognised name keeps its text, but its
				// tag becomes Unknow.
				m_groupTag = XMLPredefinedString.GetIFCGroupTagByStr(value);
			}
		}

		// propertyname ：[Name][Class]
		[System.Xml.Serialization.XmlAttribute("PropertyName")]
		public String PropertyName {
			get{
				return m_propertyName;
			}

			set{
				m_propertyName = value; 
				m_propertyTag = XMLPredefinedString.GetIFCPropertyTagByStr(value);
			}
		}

		// 属性的第一个成员 ， 可选 如 ：DiameterNominal=40mm ，flag = "Nominal"
		[System.Xml.Serialization.XmlAttribute("Flag")]
		public String Flag {
			get{
				return _flag;
			}
			
			set{
				_flag = value; 
			}
		}

		// 属性间的分隔符 ， 可选 如 ：DiameterNominal=40mm ，separator = "="
		[System.Xml.Serialization.XmlAttribute("Separator")]
		public String Separator {
			get{
				return _sepa;
			}
			
			set{
				_sepa = value; 
			}
		}

		// 属性的第二个成员 可选 ， 如 ：DiameterNominal=40mm ，flag1 = "mm"
		[System.Xml.Serialization.XmlAttribute("Flag1")]
		public String Flag1 {
			get{
				return _flag1;
			}
			
			set{
				_flag1 = value; 
			}
		}

		// 属性间的分隔符 ， 可选 如 ：DiameterNominal=40mm ，separator1 = "="
		[System.Xml.Serialization.XmlAttribute("Separator1")]
		public String Separator1 {
			get {
				return _sepa1;
			}
			
			set{
				_sepa1 = value; 
			}
		}


		[System.Xml.Serialization.XmlAttribute("Index")]
		public int Index {
			get{
				return _index;
			}
			
			set{
				_index = value; 
			}
		}

		//是否是“数字”的链接符
		public Boolean IsGeneralNumberSeparator() {
			// Matches the exact text "NUMBER", case-sensitively, unlike the tag lookups; a null,
			// empty or blank Separator returns false.
			if (!string.IsNullOrWhiteSpace(_sepa))
				return _sepa == "NUMBER";

			return false;
		}
		//获取IFC组的类型
		public IFCGroupTag GetIFCGroupTag() {
			return m_groupTag;
		}
		//获取IFC属性的类型
		public IFCPropertyTag GetIFCPropertyTag() {
			return m_propertyTag;
		}
	};

	//获取revit类型定义
	public class XmlProperty {
        // 属性集合，就是定义了一组属性的选择与组合方式 ， 如“Diameter” Definition 中的语义
		private List<XmlIFCPropertyDef> m_propertyDefList;  

		// 名字包括以下： SystemType、 SystemName、 MEPSegmentType、 Diameter、Width 、Height、 InsulationThick、InsulationMaterial、LengthDirection、 Family、Symbol、SizeList 
		private String m_name;  
		private RevitPropertyTag m_propertyTag;

        //单位
		private String m_unit;   
		/// <summary>
		/// Stays Unknow until Unit is set; "[None]" sets UnitTag.None, so an explicit [None] and a
		/// missing attribute give different tags.
		/// </summary>
		private UnitTag m_unitTag;

        // 定义列表中 属性之间的关系， "AND"" or "OR"
		private String m_operator;   
		private RelationOperator m_operatorTag;

        //构造函数
		public XmlProperty() 
		{
			m_propertyDefList = new List<XmlIFCPropertyDef>();
			m_propertyTag = RevitPropertyTag.Unknow;
			m_unitTag = UnitTag.Unknow;
			// OR is the default, so a property without a RelationOperator attribute reports OR.
			m_operatorTag = RelationOperator.OR;
		}


		// 支持[SystemType]、[SystemName]、[MEPSegmentType]、[Diameter] 、[Width]、[Height]、[InsulationThick]、[InsulationMaterial]、[LengthDirection]、[Family]、[Symbol]、[SizeList]
		[System.Xml.Serialization.XmlAttribute("Name")]
		public String Name{
			get{
				return m_name;
			}
			
			set{
				m_name = value; 
				m_propertyTag = XMLPredefinedString.GetRevitPropertyTagByStr(value);
			}
		}

		// 支持 [None]、[mm]、[m]、[inch]
		[System.Xml.Serialization.XmlAttribute("Unit")]
		public String Unit {
			get {
				return m_unit;
			}
			
			set {
				m_unit = value; 
				m_unitTag = XMLPredefinedString.GetUnitTagByStr(value);
			}
		}

		// 支持 “AND” or "OR"
		[System.Xml.Serialization.XmlAttribute("RelationOperator")]
		public String Relation{
			get{
				return m_operator;
			}

			set{
				m_operator = value; 
				RelationOperator relationTag = XMLPredefinedString.GetRelationOperatorTagByStr(value);
				m_operatorTag = relationTag;

				// Any unrecognised value, null included, is turned into OR, so GetRelationTag on
				// an XmlProperty never returns Unknow.
				if(relationTag == RelationOperator.Unknow)
				{
					m_operatorTag = RelationOperator.OR;
				}				
			}
		}

        // 如何确定 revit 对象 属性来自IFC对象哪一个属性的定义和说明
		[System.Xml.Serialization.XmlElement("PropertyDefinition")]
		public List<XmlIFCPropertyDef>  PropertyDefList {
			get{
				return m_propertyDefList;
			}
			
			set{
				m_propertyDefList = value;
			}
		}
	
		public RevitPropertyTag GetRevitPropertyTag() 
		{
			return m_propertyTag;
		}

		public UnitTag GetUnitTag()
		{
			return m_unitTag;
		}

		public RelationOperator GetRelationTag() 
		{
			return m_operatorTag;
		}
	};

	public class XmlSingleCondition {
        // operator 之后的值
		private String m_value;

        // 值是否是数字
		private Boolean m_isDigit;

        // ifc 属性定义
		private XmlIFCPropertyDef m_propertyDef;

        // 操作符号 Equal、UnEqual 等
		private String m_operator;
		/// <summary>
		/// Not set in the constructor, so until Operator is assigned it holds the enum's default
		/// value.
		/// </summary>
		private OperatorTag m_operatorTag;

		// 构造函数
		public XmlSingleCondition () 
		{
			// Created in advance so that PropertyDef is not null when the XML has no
			// PropertyDefinition element; its tags are then Unknow.
			m_propertyDef = new XmlIFCPropertyDef();
			// IsDigit reads false when the attribute is absent.
			m_isDigit = false;
		}

        //单个条件的操作符
		[System.Xml.Serialization.XmlAttribute("Operator")]
		public String Operator {
			get {
				return m_operator;
			}
			
			set {
				m_operator = value; 
				m_operatorTag =	XMLPredefinedString.GetOperatorTagByStr(value);
			}
		}

		// 第二个成员
		[System.Xml.Serialization.XmlAttribute("Value")]
		public String Value {
			get {
			    
				return m_value;
			}
			
			set {
				m_value = value; 
			}
		}

		// 用于设定是否 是数字，如果是数字则作为数字进行比较
		[System.Xml.Serialization.XmlAttribute("IsDigit")]
		public Boolean IsDigit {
			get{
				return m_isDigit;
			}
			
			set{
				m_isDigit = value; 
			}
		}

		// 属性定义
		[System.Xml.Serialization.XmlElement("PropertyDefinition")]
		public XmlIFCPropertyDef PropertyDef {
			get{
				return m_propertyDef;
			}
			
			set{
				m_propertyDef = value;
			}
		}

		// 属性值是否是 NULL
		public Boolean IsNullValue() {
			// Case-insensitive match against XMLPredefinedString.NullValue; a null Value compares
			// unequal and returns false, so only the literal text NULL counts.
			return (String.Compare(m_value, XMLPredefinedString.NullValue, true) == 0);
		}

        //获取单个条件操作符
		public OperatorTag GetOperatorTag() {
			return m_operatorTag;
		}
	};

	// 判断条件集合
	public class XmlCategoryCondition {
        // 判断条件集合
		private List<XmlSingleCondition> m_conditionList;

        // 多个条件之间的操作符，分为 AND和OR
		private String m_operator;
		private RelationOperator m_operatorTag;

        // 构造函数
		public XmlCategoryCondition() 
		{
			// Only the list is created; m_operatorTag keeps the enum's default until Relation is
			// set, and an unrecognised string sets Unknow with no fallback to OR.
			m_conditionList = new List<XmlSingleCondition>();
		}

		// 判断条件集合
		[System.Xml.Serialization.XmlElement("SingleCondition")]
		public List<XmlSingleCondition> ConditionList {
			get{
				return m_conditionList;
			}
			
			set{
				m_conditionList = value;
			}
		}

		// 条件之间的结合关系： AND or OR
		[System.Xml.Serialization.XmlAttribute("RelationOperator")]
		public String Relation {
			get{
				return m_operator;
			}

			set{
				m_operator = value; 
				m_operatorTag = XMLPredefinedString.GetRelationOperatorTagByStr(value);
			}
		}

		public RelationOperator GetRelationTag() 
		{
			return m_operatorTag;
		}
	};

	// 获取连接口的定义
	public class XmlConnector {
        // 一个连接口需要定义几个属性为了区分唯一连接口
		private XmlIFCPropertyDef m_propertyDef;

        // 连接口的种类；Tag、Lable、GlobalID，Tag 是构件的连接口
		private String m_idType;
		private IDTypeTag m_IDTypeTag;

        // 构造函数
		public XmlConnector() 
		{
			m_propertyDef = new XmlIFCPropertyDef();
			// Defaults to Tag when the IDType attribute is absent; an IDType that is present but
			// unrecognised sets Unknow instead.
			m_IDTypeTag = IDTypeTag.Tag;
		}

        // 连接口的种类：Tag、Lable、GlobalID，Tag 是构件的连接口
		[System.Xml.Serialization.XmlAttribute("IDType")]
		public String IDType {
			get{
				return m_idType;
			}
			
			set{
				m_idType = value; 
				m_IDTypeTag = XMLPredefinedString.GetIDTypeTagByStr(value);
			}
		}

		[System.Xml.Serialization.XmlElement("PropertyDefinition")]
		public XmlIFCPropertyDef PropertyDef {
			get{
				return m_propertyDef;
			}
			
			set{
				m_propertyDef = value;
			}
		}

		public IDTypeTag GetIDTypeTag() 
		{
			return m_IDTypeTag;
		}
	};

	// 路径文件定义
	public class XmlCategorySet {
        // 目标对象的判断条件
		private List<XmlCategoryCondition> m_cateConditionList;   

        // 目标对象属性
		private List<XmlProperty> m_propertyList;     
		
        // 目标对象连接口
        private List<XmlConnector> m_connectors;
		
        // revit对象类型      
        private EnumRevitCategory m_revitCategory;    

        // 构造函数
		public XmlCategorySet() 
		{
			// All three lists start empty, so a category set with no CategoryCondition, Property
			// or Connector elements still ends up with usable empty lists.
			m_cateConditionList = new List<XmlCategoryCondition>();
			m_propertyList = new List<XmlProperty>();
			m_connectors = new List<XmlConnector>();
		}

        //  目标对象的判断条件
		[System.Xml.Serialization.XmlElement("CategoryCondition")]
		public List<XmlCategoryCondition> CateConditionList {
			get{
				return m_cateConditionList;
			}
			
			set{
				m_cateConditionList = value;
			}
		}

		// 目标对象属性
		[System.Xml.Serialization.XmlElement("Property")]
		public List<XmlProperty> PropertyList {
			get{
				return m_propertyList;
			}
			
			set{
				m_propertyList = value;
			}
		}
		
		// 目标对象连接口
		[System.Xml.Serialization.XmlElement("Connector")]
		public List<XmlConnector> Connectors {
			get{
				return m_connectors;
			}
			
			set{
				m_connectors = value;
			}
		}

		// revit对象类型 ， revit中的自带类型
		[System.Xml.Serialization.XmlAttribute("RevitCategory")]
		public EnumRevitCategory RevitCategory {
			get {
				return m_revitCategory;
			}
			
			set{
				// The attribute carries an EnumRevitCategory member name, which XmlSerializer
				// converts to the enum value.
				m_revitCategory = value; 
			}
		}
	};

    // 根元素
	[System.Xml.Serialization.XmlRoot("IFCConfiguratonConfig")]
	public class IFCConfiguratonConfig {

        // 路径映射文件
		private List<XmlCategorySet> m_catergoryList;

        // 构造函数
		public IFCConfiguratonConfig() 
		{
			// The file's root element must be named IFCConfiguratonConfig, spelled exactly as in
			// the XmlRoot attribute.
			m_catergoryList = new List<XmlCategorySet>();
		}

		// 路径文件的定义
		[System.Xml.Serialization.XmlElement("CategorySet")]
		public List<XmlCategorySet >  CatergoryList {
			get{
				return m_catergoryList;
			}
			
			set{
				m_catergoryList = value;
			}
		}

        // 自我测试使用
        public void TestInialize() 
		{
			// Replaces whatever list was loaded, then builds two sets by hand: Pipe with one
			// [IFCType][Class] condition and three properties, and PipeFitting with one condition
			// and two properties.
			m_catergoryList = new List<XmlCategorySet>();  //设置默认值

			//管道
			XmlCategorySet XCSPipe = new XmlCategorySet () ;
			XCSPipe.RevitCategory = EnumRevitCategory.Pipe;
			XmlSingleCondition XSC = new XmlSingleCondition();
			// "=" is not one of the operator words, so this condition's tag becomes
			// OperatorTag.Unknow while Operator still reads "=".
			XSC.Operator = "=";
			XSC.Value = "IFCPIPEFlowTYPE";
			XSC.PropertyDef = new XmlIFCPropertyDef () ;
			XSC.PropertyDef.GroupName = "[IFCType]";
			XSC.PropertyDef.PropertyName = "[Class]";
			XmlCategoryCondition XCC = new XmlCategoryCondition () ;
			XCC.Relation = "OR";
			XCC.ConditionList.Add(XSC);
			XCSPipe.CateConditionList.Add(XCC);

			XmlProperty XP_SystemType = new XmlProperty () ;
			XP_SystemType.Name = "[SystemType]";
			XmlIFCPropertyDef XIPD_SystemType = new XmlIFCPropertyDef () ;
			XIPD_SystemType.GroupName = "[IFCGroup]";
			XIPD_SystemType.PropertyName = "[Name]";
			XP_SystemType.PropertyDefList.Add(XIPD_SystemType);
			XCSPipe.PropertyList.Add(XP_SystemType);
			
			XmlProperty XP_SystemName = new XmlProperty () ;
			XP_SystemName.Name = "[SystemName]";
			XmlIFCPropertyDef XIPD_SystemName = new XmlIFCPropertyDef () ;
			XIPD_SystemName.GroupName = "[IFCType]";
			XIPD_SystemName.PropertyName = "[Name]";
			XP_SystemName.PropertyDefList.Add(XIPD_SystemName);
			XCSPipe.PropertyList.Add(XP_SystemName);

			XmlProperty XP_Diameter = new XmlProperty () ;
			XP_Diameter.Name = "[Diameter]";
			XmlIFCPropertyDef XIPD_Diameter = new XmlIFCPropertyDef () ;
			// A group name without brackets maps to IFCGroupTag.Unknow and a plain property name
			// maps to IFCPropertyTag.Unknow; both strings stay readable through GroupName and
			// PropertyName.
			XIPD_Diameter.GroupName = "BelviLix Pset_Pipe";
			XIPD_Diameter.PropertyName = "ConnectionSize_mm";
			XP_Diameter.PropertyDefList.Add(XIPD_Diameter);
			XCSPipe.PropertyList.Add(XP_Diameter);

			// The set is added by reference after it is filled, so later changes to XCSPipe would
			// also show in the list.
			m_catergoryList.Add(XCSPipe);

			// 2 ------------------------------------------------------------
			
			//接头
			XmlCategorySet XCSPipeFitting = new XmlCategorySet () ; 
			XCSPipeFitting.RevitCategory = EnumRevitCategory.PipeFitting;
			XmlCategoryCondition XCC2 = new XmlCategoryCondition () ; 
			XCC2.Relation = "OR";
			XmlSingleCondition XSC21 = new XmlSingleCondition(); 
			XSC21.Operator = "=";
			XSC21.Value = "IFCPIPEFITTINGTYPE";
			XSC21.PropertyDef = new XmlIFCPropertyDef () ;
			XSC21.PropertyDef.GroupName = "[IFCType]";
			XSC21.PropertyDef.PropertyName = "[Class]";
			XCC2.ConditionList.Add(XSC21);
			XCSPipeFitting.CateConditionList.Add(XCC2);

			XmlProperty XP21_SystemType = new XmlProperty () ; 
			XP21_SystemType.Name = "[SystemType]";
			XmlIFCPropertyDef XIPD_SystemType1 = new XmlIFCPropertyDef () ; 
			XIPD_SystemType1.GroupName = "[IFCGroup]";
			XIPD_SystemType1.PropertyName = "[Name]";
			XP21_SystemType.PropertyDefList.Add(XIPD_SystemType1);
			XCSPipeFitting.PropertyList.Add(XP21_SystemType);
			
			XmlProperty XP21_SystemName = new XmlProperty () ;
			// Whatever the variable is called, this property is named [Symbol], so its tag is
			// RevitPropertyTag.Symbol.
			XP21_SystemName.Name = "[Symbol]";
			XmlIFCPropertyDef XIPD_SystemName2 = new XmlIFCPropertyDef () ;
			XIPD_SystemName2.GroupName = "[IFCType]";
			XIPD_SystemName2.PropertyName = "[Name]";
			XP21_SystemName.PropertyDefList.Add(XIPD_SystemName2);
			XCSPipeFitting.PropertyList.Add(XP21_SystemName);

			m_catergoryList.Add(XCSPipeFitting);

		}

	    //反序列化
		public static IFCConfiguratonConfig Deserialize(String xmlPath) 
		{
			FileStream fs = null;
        	try
			{
	        	IFCConfiguratonConfig ifcConfigFile = new IFCConfiguratonConfig();
				XmlSerializer serializer = new XmlSerializer(typeof(IFCConfiguratonConfig));
	        	fs = new FileStream (xmlPath , FileMode.Open, FileAccess.Read);
	        	// While this call runs, each string setter fires and fills the cached tags.
	        	ifcConfigFile = (IFCConfiguratonConfig)serializer.Deserialize(fs);
	        	fs.Close();
	        	return ifcConfigFile;
        	}
			catch (Exception)
			{
				// Any failure, such as a missing file or XML that does not fit the model, closes
				// the stream if it was opened and returns null, so callers must check for null and
				// get no error detail.
				if (null != fs) 
					fs.Close();
			}
			return null;
		}

        //序列化
		public static Boolean Serialize(IFCConfiguratonConfig config, String xmlPath) 
		{
			// A null config returns false without touching the disk; this is the only way the
			// method returns false.
			if(null == config)
			{
				return false;
			} 

			FileStream fs = null;
			try
			{
				// For a bare file name GetDirectoryName gives an empty string, so no folder is
				// created and the file is written relative to the current directory.
				String folderPath = Path.GetDirectoryName(xmlPath);
				if(!String.IsNullOrEmpty(folderPath) && !Directory.Exists(folderPath))
				{
					Directory.CreateDirectory(folderPath);
				}

				XmlSerializer serializer = new XmlSerializer(typeof(IFCConfiguratonConfig));
				// FileMode.Create overwrites an existing file of the same name.
				fs = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
				serializer.Serialize(fs, config);
				fs.Close();

				return true;
			}
			catch (Exception)
			{
				// Rethrows, so I/O and serialization errors reach the caller instead of producing
				// false.
				throw;
			}
		}			
	}

}
