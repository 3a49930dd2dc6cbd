/*
 * Property-grid editor for an inhibit component that exposes a single Type choice, loaded from the
 * component config in the constructor and picked from a drop-down filled by InhibitTypeItemSource.
 */
using System;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid;
using System.ComponentModel;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
	class InhibitViewModel : EditorBaseViewModel
	{
		string _componentType = string.Empty;

		public InhibitViewModel(NetComponentConfig config) : base(config, typeof(NetCircuitBreaker))
		{
			ComponentChoice = GetPropertyLocalValue<NetInhibit>(x => x.ComponentChoice);
		}

		[CategoryAttribute("Property")]
		[DisplayName("Type")]
		[ItemsSource(typeof(InhibitTypeItemSource))]
		public string ComponentChoice
		{
			get { return _componentType; }
			set
			{
				_componentType = value;
				OnPropertyChanged("ComponentChoice");
			}
		}
	}
	
	/// <summary>
	/// Supplies the allowed ComponentChoice values from config for the Type drop-down.
	/// </summary>
	public class InhibitTypeItemSource : ItemsBaseSource
	{
		public override ItemCollection GetValues()
		{
			return GetItemCollection<NetInhibit>(x => x.ComponentChoice);
		}
	}
}
