using System;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
	/// <summary>
	/// Document root. It holds the single top item as a "classif" element.
	/// </summary>
	[XmlRoot(ElementName = "Classification")]
	public class ClassificationRoot : SerializeXmlBase
	{

		/// <summary>
		/// Written as Version on every save.
		/// </summary>
		const string XMLFormat = "220";

		/// <summary>
		/// Used by XmlSerializer. Classification stays null until it is loaded or added.
		/// </summary>
		public ClassificationRoot()
		{
		}

		public ClassificationRoot(string app, string version ) : base( app, version )
		{
			Classification = null;
		}

		//Public attrs

		[XmlElement(ElementName = "classif", IsNullable = false)]
		public Classification Classification { get; set; }

		// Returns the actual root classification
		[XmlIgnore()]
		public Classification RootClassification
		{
			get
				{
					return Classification;
				}
		}


		/// <summary>
		/// Converts xml format to object
		/// </summary>
		/// <param name="xmlData"></param>
		/// <returns></returns>
		public static ClassificationRoot GetDataFromXml(string xmlData)
		{

			// A failed load yields an empty root rather than null, and RootClassification is then
			// null.
			ClassificationRoot data = FromXmlString<ClassificationRoot>( xmlData );

			if (data == null)
			{
				data = new ClassificationRoot();
			}

			// Restores Parent, Root and Level, which are not stored in the XML.
			data.UpdateParentAndRoot();

			return data;

		}


		/// <summary>
		/// Creates object structure from xml file. 
		/// </summary>
		/// <param name="xmlFileData"></param>
		/// <returns></returns>
		public static ClassificationRoot GetDataFromXmlFile(string xmlFileData)
		{
			ClassificationRoot data = FromXmlFile<ClassificationRoot>( xmlFileData );

			if (data == null)
			{
				data = new ClassificationRoot();
			}

			data.UpdateParentAndRoot();

			return data;

		}

		/// <summary>
		/// The output order of the children comes from SortPriority. Priorities left at 0 give an
		/// unspecified sibling order.
		/// </summary>
		public string GetXmlString()
		{
			string xmlData = string.Empty;
			// Application and Version are overwritten on every save, whatever they held before.
			Application = "MRV";
			this.Version = XMLFormat;

			// Sort the sequence of classifications in each level before serializing.
			RootClassification?.SortChildren();

			// If saving fails, an empty string is returned.
			var resultFlag = this.SaveToString(out xmlData, System.Text.Encoding.UTF8);

			if (resultFlag)
			{
				return xmlData;
			}
			else 
			{
				return string.Empty;
			}
		}


		// Public methods

		public void UpdateParentAndRoot()
		{
			Classification?.UpdateParentAndRoot(this, null);
		}


		public void AddRootClassification(string code, string shortText, string longText)
		{
			Classification = new Classification(this, null);
			Classification.SetValues(code, shortText, longText);
			Classification.Guid = GetNewGuid();
		}


		/// <summary>
		/// With no root item, every code counts as unique.
		/// </summary>
		public bool IsUniqueCode(string guid, string code)
		{
			return Classification.IsUniqueCode(RootClassification, guid, code);
		}


		public string GetNewGuid()
		{
			bool uniqueGuid = false;
			string newGuid = string.Empty;

			// Loop with new Guids until an unique one is encountered.
			// (Assume that GUID class creates unique numbers and avoid asking system time to reduce delay)
			while (!uniqueGuid)
			{
				newGuid = System.Guid.NewGuid().ToString();
				// The loop retries until no node in the tree has the new Guid. With no root item,
				// the first Guid is returned.
				uniqueGuid = !GuidInUse(this.RootClassification, newGuid);
			}

			return newGuid;
		}


		/// <summary>
		/// Call this right after loading and before any SortChildren. Otherwise all priorities are
		/// 0 and the loaded order can be lost.
		/// </summary>
		public void PostDeSerializationOperations()
		{
			RootClassification?.ApplySorting();
		}


		// Private methods

		// True if an item with the given guid exists in the structure
		// starting from parameter classif.
		private static bool GuidInUse(Classification classif, string guid)
		{
			bool isInUse = false;

			if (classif!=null)
			{
				isInUse = classif.Guid.Equals(guid);
				if (!isInUse)
				{
					isInUse = classif.Classifications.Exists(item => GuidInUse(item, guid));
				}
			}

			return isInUse;
		}
	}
}
