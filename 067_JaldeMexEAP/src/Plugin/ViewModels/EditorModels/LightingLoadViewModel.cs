/*
 * Property-grid editor for a lighting load: Pr, CosPhiRated, Ku, the circuit count and Polarity
 * are read from the component config in the constructor and checked in their setters. Each numeric
 * setter keeps its previous value and raises a validation message when input falls outside its
 * range. CosPhiRated and Ku take their bounds from config, while Pr and the circuit count use
 * limits written in code.
 */
using System;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
	class LightingLoadViewModel : EditorBaseViewModel
	{
		/// <summary>
		/// Filled from config in the constructor before the matching property is set, so the
		/// setters check against configured bounds rather than the zero defaults.
		/// </summary>
		readonly double kuMax;
		readonly double cosPhiRatedMax;
		readonly double kuMin = 0;
		readonly double cosPhiRatedMin = 0;

		string _cosPhiRated = string.Empty;
		string _ku = string.Empty;
		string _pr = string.Empty;
		string _loadsNumber = string.Empty;
		string _polarity = "";

		public LightingLoadViewModel(NetComponentConfig config) : base(config, typeof(NetLoad))
		{
			Pr = GetPropertyLocalValue<NetSocket>(x => x.Pr);

			GetMaxMinpropertyvalue<NetSocket>(x => x.CosPhiRated, out cosPhiRatedMax, out cosPhiRatedMin);
			CosPhiRated = GetPropertyLocalValue<NetSocket>(x => x.CosPhiRated);

			GetMaxMinpropertyvalue<NetSocket>(x => x.Ku, out kuMax, out kuMin);
			Ku = GetPropertyLocalValue<NetSocket>(x => x.Ku);

			LoadsNumber = GetPropertyLocalValue<NetSocket>(x => x.LoadsNumber);
			Polarity = GetPropertyLocalValue<NetSocket>(x => x.Polarity);
		}

		[CategoryAttribute("Property")]
		[DisplayName("Pr (kW)")]
		public string Pr
		{
			get { return _pr; }
			set
			{
				if (!ValidatingDouble("Pr", value))
				{
					return;
				}
				else if (Convert.ToDouble(value) > 0 && Convert.ToDouble(value) <= 3150)
				{
					_pr = value;
					OnPropertyChanged("Pr");
				}
				else
				{
					OnValidationMessage(CompositeApplicationResource.resPrmustbegreaterthan0orlessthan3150kW);
				}
			}
		}

		[CategoryAttribute("Property")]
		[DisplayName("P.F.")]
		public string CosPhiRated
		{
			get { return _cosPhiRated; }
			set
			{
				if (!ValidatingDouble("CosPhiRated", value))
				{
					return;
				}
				else if (Convert.ToDouble(value) > cosPhiRatedMin && Convert.ToDouble(value) <= cosPhiRatedMax)
				{
					_cosPhiRated = value;
					OnPropertyChanged("CosPhiRated");
				}
				else
				{
					var mes = string.Format(CompositeApplicationResource.resCosPhiratedmustbegreaterthanorlesserthan, cosPhiRatedMin, cosPhiRatedMax);
					OnValidationMessage(mes);
				}
			}
		}

		[CategoryAttribute("Property")]
		[DisplayName("Ku")]
		public string Ku
		{
			get { return _ku; }
			set
			{
				if (!ValidatingDouble("Ku", value))
				{
					return;
				}
				else if (Convert.ToDouble(value) > kuMin && Convert.ToDouble(value) <= kuMax)
				{
					_ku = value;
					OnPropertyChanged("Ku");
				}
				else
				{
					string vmes = string.Format(CompositeApplicationResource.resKumustbegreaterthanorlesserthan, kuMin,kuMax);
					OnValidationMessage(vmes);

				}
			}
		}

		[CategoryAttribute("Property")]
		[DisplayName("Nbr. of circuits")]
		public string LoadsNumber
		{
			get { return _loadsNumber; }
			set
			{
				int a;
				// Input must parse as a whole number; "2.5" fails here with a message rather than
				// being rounded.
				bool isint = int.TryParse(value, out a);
				if (!isint)
				{
					OnValidationMessage(CompositeApplicationResource.resNbrofcircuitsmustbeawholenumber);
				}
				else if (Convert.ToInt16(value) > 0 && Convert.ToInt16(value) <= 20)
				{
					_loadsNumber = Convert.ToInt16(value).ToString();
					OnPropertyChanged("LoadsNumber");
				}
				else
				{
					OnValidationMessage(CompositeApplicationResource.resNbrofcircuitsmustbegreaterthan0orlessthan20);
				}
			}
		}

		[CategoryAttribute("Property")]
		[DisplayName("Number and type of conductors")]
		[ItemsSource(typeof(LightingLoadPolarityTypeItemSource))]
		public string Polarity
        {
			get { return _polarity; }
			set
            {
				_polarity = value;
				OnPropertyChanged("Polarity");
			}
        }
    }

	/// <summary>
	/// Fills the Polarity drop-down from the config entries of the load's Polarity property.
	/// </summary>
	public class LightingLoadPolarityTypeItemSource : ItemsBaseSource
    {
		public override ItemCollection GetValues()
		{
			return GetItemCollection<NetLoad>(x => x.Polarity);
		}
	}
}
