using System;
using System.Reflection;
using RenriRix.Data.PartnerApi;
using RenriRix.Enums;

namespace RenriRix.Attributes
{
	/// <summary>
	/// Ties a product data property to the property of the cloud product data (GetProductDataProduct)
	/// that fills it, for the product, the variant or both.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class CloudDataAttribute : Attribute
	{
		public CloudDataAttribute(CloudDataType type, string cloudPropertyName)
		{
			Type = type;
			CloudPropertyName = cloudPropertyName;
		}

		public CloudDataType Type { get; }

		public string CloudPropertyName { get; }

		public bool IsForProduct => Type == CloudDataType.Product || Type == CloudDataType.Both;

		public bool IsForVariant => Type == CloudDataType.Variant || Type == CloudDataType.Both;

		public PropertyInfo CloudProperty => typeof(GetProductDataProduct).GetProperty(CloudPropertyName);
	}
}
