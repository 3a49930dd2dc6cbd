/*
 * Backs a property-grid editor for a synchronous generator: each property is loaded from the
 * component config in the constructor, checked in its setter, and announced through
 * OnPropertyChanged. The Vr, Sr and SrLocked setters share one derived-current step: they migrate
 * the Sr rating to its UK regional value and set Ir to that value divided by √3 times Vr. Sr
 * choices come from a list read from config, and clearing SrLocked picks a rating from that list
 * using the busbar kVA the model returns. Three item-source classes fill the drop-down lists.
 */
using System;
using System.Collections.Generic;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.ComponentModel;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xceed.Wpf.Toolkit.PropertyGrid;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Ribbon.Edit;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
	/// <summary>
	/// Places the Property category above Solution in the grid; PropertyOrder then orders entries
	/// inside each category.
	/// </summary>
	[CategoryOrder("Property", 0), CategoryOrder("Solution", 1)]
	class GeneratorViewModel : EditorBaseViewModel
	{
		string _vr = string.Empty;
		string _xsubdPercent = string.Empty;
		string _sea = string.Empty;
		string _xpdPercent = string.Empty;
		string _x0Percent = string.Empty;
		string _sr = string.Empty;
		string _ir = string.Empty;
		bool _srLocked = false;
		/// <summary>
		/// Holds the Sr choices in config order; the first and last entries bound the Sr
		/// validation, and all entries are candidates when SrLocked is cleared.
		/// </summary>
		List<string> _srList = new List<string>();

		/// <summary>
		/// The constructor overwrites these from config through out arguments, so the zero
		/// initialisers of the minimums are replaced.
		/// </summary>
		readonly double XsubdPercentMax;
		readonly double XsubdPercentMin = 0;
		readonly double XpdPercentMax;
		readonly double XpdPercentMin = 0;
		readonly double X0PercentMax;
		readonly double X0PercentMin = 0;

		public GeneratorViewModel(NetComponentConfig config) : base(config, typeof(NetSynchronousGenerator))
		{
			Vr = GetPropertyLocalValue<NetSynchronousGenerator>(x => x.Vr);

			// Bounds are read before each property is assigned because the setter compares against
			// them; assigning first would test against zero instead of the configured minimum.
			GetMaxMinpropertyvalue<NetSynchronousGenerator>(x => x.XsubdPercent, out XsubdPercentMax, out XsubdPercentMin);
			XsubdPercent = GetPropertyLocalValue<NetSynchronousGenerator>(x => x.XsubdPercent);

			GetMaxMinpropertyvalue<NetSynchronousGenerator>(x => x.XpdPercent, out XpdPercentMax, out XpdPercentMin);
			XpdPercent = GetPropertyLocalValue<NetSynchronousGenerator>(x => x.XpdPercent);

			GetMaxMinpropertyvalue<NetSynchronousGenerator>(x => x.X0Percent, out X0PercentMax, out X0PercentMin);
			X0Percent = GetPropertyLocalValue<NetSynchronousGenerator>(x => x.X0Percent);

			Sea = GetPropertyLocalValue<NetSynchronousGenerator>(x => x.Sea);
			Ir = GetPropertyLocalValue<NetSynchronousGenerator>(x => x.Ir);

			Sr = GetPropertyLocalValue<NetSynchronousGenerator>(x => x.Sr);
			// Because _srList is filled only after this line, an unlocked value here finds no
			// entries and leaves Sr as loaded.
			SrLocked = Boolean.Parse(GetPropertyLocalValue<NetSynchronousGenerator>(x => x.SrLocked));

			var range = config.GetRangeValues<NetSynchronousGenerator>(x => x.Sr);
			foreach (var item in range.LocalValueList)
			{
				_srList.Add(item);
			}
		}

		[CategoryAttribute("Property")]
		[DisplayName("Ur (V)")]
		[PropertyOrder(1)]
		[ItemsSource(typeof(GeneratorVoltsItemSource))]
		public string Vr
		{
			get { return _vr; }
			set
			{
				// Recalculation runs only when an existing non-empty voltage is replaced, so the
				// first assignment in the constructor keeps the Ir loaded from config.
				bool crossfinal = false;
				if (_vr != value && !string.IsNullOrEmpty(_vr))
				{
					crossfinal = true;
				}
				_vr = value;
				OnPropertyChanged("Vr");
				if (crossfinal)
				{
					// Example: a migrated Sr of 500000 with Vr 400 gives 500000 / (1.732 × 400) ≈
					// 721.7, stored as "722"; an empty migration result leaves Ir unchanged.
					var srvalue = Decorator.Migrate<NetSynchronousGenerator>(x => x.Sr, _sr, RegionalTypeEnumeration.UK);
					if (!String.IsNullOrEmpty(srvalue))
					{
						Ir = Math.Round(Convert.ToDouble(srvalue) / (Math.Sqrt(3) * Convert.ToDouble(Vr))).ToString();
					}
				}
			}
		}

		[CategoryAttribute("Property")]
		[DisplayName("X''d (%)")]
		[PropertyOrder(3)]
		public string XsubdPercent
		{
			get { return _xsubdPercent; }
			set
			{
				// Input that fails ValidatingDouble is dropped here; input that parses but is not
				// strictly above the minimum keeps the old value and raises a message, so with
				// minimum 0 an entry of "0" is refused.
				if (!ValidatingDouble("XsubdPercent", value))
				{
					return;
				}
				else if (Convert.ToDouble(value) > XsubdPercentMin)
				{
					_xsubdPercent = value;
					OnPropertyChanged("XsubdPercent");
				}
				else
				{
					var vmes = string.Format(CompositeApplicationResource.resXdmustbegreaterthan, XsubdPercentMin);
					OnValidationMessage(vmes);
				}
			}
		}

		[CategoryAttribute("Property")]
		[DisplayName("X'd (%)")]
		[PropertyOrder(4)]
		public string XpdPercent
		{
			get { return _xpdPercent; }
			set
			{
				if (!ValidatingDouble("XpdPercent", value))
				{
					return;
				}
				else if (Convert.ToDouble(value) > XpdPercentMin)
				{
					_xpdPercent = value;
					OnPropertyChanged("XpdPercent");
				}
				else
				{
					var vmes = string.Format(CompositeApplicationResource.resX1dmustbegreaterthan, XpdPercentMin);
					OnValidationMessage(vmes);
				}
			}
		}

		[CategoryAttribute("Property")]
		[DisplayName("X(0) (%)")]
		[PropertyOrder(5)]
		public string X0Percent
		{
			get { return _x0Percent; }
			set
			{
				if (!ValidatingDouble("X0Percent", value))
				{
					return;
				}
				else if (Convert.ToDouble(value) > X0PercentMin)
				{
					_x0Percent = value;
					OnPropertyChanged("X0Percent");
				}
				else
				{
					var vmes = string.Format(CompositeApplicationResource.resX0dmustbegreaterthan, X0PercentMin);
					OnValidationMessage(vmes);
				}
			}
		}

		[CategoryAttribute("Property")]
		[DisplayName("Type of system earthing")]
		[PropertyOrder(2)]
		[ItemsSource(typeof(GeneratorEarthingItemSource))]
		public string Sea
		{
			get { return _sea; }
			set
			{
				_sea = value;
				OnPropertyChanged("Sea");
			}
		}
		
		[CategoryAttribute("Solution")]
		[PropertyOrder(6)]
		[ItemsSource(typeof(GeneratorSrItemSource))]
		public string Sr
        {
			get { return _sr; }
			set
			{
				bool crossfinal = false;
				if (_sr != value && !string.IsNullOrEmpty(_sr))
				{
					crossfinal = true;
				}
				_sr = value;
				OnPropertyChanged("Sr");
				if (crossfinal)
				{
					// _srList is indexed directly for its first and last entries, so it must hold
					// at least one entry whenever Sr changes after loading.
					OnPropertyValidation("Sr", value, _sr, _srList[0].ToString(), _srList[_srList.Count - 1].ToString());
					var srvalue = Decorator.Migrate<NetSynchronousGenerator>(x => x.Sr, _sr, RegionalTypeEnumeration.UK);
					if (!String.IsNullOrEmpty(srvalue))
					{
						Ir = Math.Round(Convert.ToDouble(srvalue) / (Math.Sqrt(3) * Convert.ToDouble(Vr))).ToString();
					}
					// A rating chosen by hand sets the lock, so the busbar-based choice in
					// SrLocked does not replace it.
					SrLocked = true;
				}
			}
		}

		[CategoryAttribute("Solution")]
		[DisplayName("SrG Locked")]
		[PropertyOrder(6)]
		public bool SrLocked
        {
			get { return _srLocked; }
			set
			{
				_srLocked = value;
				OnPropertyChanged("SrLocked");
				// Clearing the lock takes the first list entry strictly above the busbar kVA; with
				// entries 100, 250, 400 and a busbar of 250, Sr becomes 400, and if no entry is
				// larger Sr stays as it was.
				if (!_srLocked)
                {
					var busbarKva = RaiseModelInteractionEvent(ModelInteractionCommand.GetBusbarKva);
					if (!string.IsNullOrEmpty(busbarKva))
                    {
						foreach (var item in _srList)
                        {
							if(double.Parse(item.ToString()) > double.Parse(busbarKva))
                            {
								// Writes the field instead of going through Sr, so the lock is not
								// set again and Sr validation is skipped.
								_sr = item.ToString();
								OnPropertyChanged("Sr");
								var srvalue = Decorator.Migrate<NetSynchronousGenerator>(x => x.Sr, _sr, RegionalTypeEnumeration.UK);
								if (!String.IsNullOrEmpty(srvalue))
								{
									Ir = Math.Round(Convert.ToDouble(srvalue) / (Math.Sqrt(3) * Convert.ToDouble(Vr))).ToString();
								}
								break;
							}
                        }
                    }
				}
			}
		}

		/// <summary>
		/// Read-only in the grid; only the Vr, Sr and SrLocked setters update it.
		/// </summary>
		[CategoryAttribute("Solution")]
		[PropertyOrder(7)]
		[ReadOnly(true)]
		public string Ir
        {
			get { return _ir; }
			set
			{
				_ir = value;
				OnPropertyChanged("Ir");
			}
		}

	}

	/// <summary>
	/// Lists the Vr choices from the config entries of the generator's Vr property.
	/// </summary>
	public class GeneratorVoltsItemSource : ItemsBaseSource
	{
		public override ItemCollection GetValues()
		{
			return GetItemCollection<NetSynchronousGenerator>(x => x.Vr);
		}
	}

	public class GeneratorEarthingItemSource : ItemsBaseSource
	{
		public override ItemCollection GetValues()
		{
			return GetItemCollection<NetSynchronousGenerator>(x => x.Sea);
		}
	}

	/// <summary>
	/// Lists the Sr choices shown in the Solution category.
	/// </summary>
	public class GeneratorSrItemSource : ItemsBaseSource
	{
		public override ItemCollection GetValues()
		{
			return GetItemCollection<NetSynchronousGenerator>(x => x.Sr);
		}
	}
}
