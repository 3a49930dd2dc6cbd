/*
 * Carries the product to insert, fixed at construction, and a Handled flag that handlers can set.
 */
using RenriRix.Data;
using System;

namespace RenriRix.Events
{
	public class InsertRequestedEventArgs : EventArgs
	{
		public bool Handled { get; set; }

		public ProductData ProductData { get; }
		public InsertRequestedEventArgs(ProductData productData)
		{
			ProductData = productData;
		}

	}
}
