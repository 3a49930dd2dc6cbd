/*
 * Builds the model behind a dialog that lists pairs of Revit parameters, showing each pair's
 * current and new value as a checkable row, and collects the checked pairs when OK runs. The
 * constructor sorts the pairs, then CreateParameterList turns them into rows kept in the same
 * order in two parallel lists; OkClicked relies on that index match. A static dictionary keyed by
 * parameter name and storage type remembers each row's checked state between dialog instances. It
 * is read when rows are built and written on OK.
 */
using System;
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;
using Autodesk.Revit.DB;
using System.Windows.Data;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
	public class InheritParameterValuesVM : WindowVM
	{
		/// <summary>
		/// Shared by every instance for the life of the process; null until the first OK writes to
		/// it, and GetParamSelectionValue treats null as no stored choice.
		/// </summary>
		private static Dictionary<Tuple<string, StorageType>, bool> parameterSelection = null;
		/// <summary>
		/// Parallel to parameterPairs: row i shows pair i. Both lists are set only by
		/// CreateParameterList.
		/// </summary>
		private List<SimpleItemVM> parameterPairItems;
		private List<Tuple<Parameter, Parameter>> parameterPairs;

		#region constructor

		public InheritParameterValuesVM(List<Tuple<Parameter, Parameter>> parameterPairs, string currentColumHeader, string newColumHeader, string groupBoxText, bool enableAutomInheritanceChoice)
		{
			// sort pairs
			parameterPairs.Sort(
					delegate (Tuple<Parameter, Parameter> x, Tuple<Parameter, Parameter> y)
					{
						return WPFAPI.Utils.NaturalStringOrderComparer.CompareNatural(x.Item1.Definition.Name, y.Item1.Definition.Name);
					});

			// The sort above runs in place on the caller's list, so the caller sees the new order
			// too; it must happen before this call, which fixes the row order that OkClicked maps
			// back by index.
			Parameters = CreateParameterList(parameterPairs);

			// Filled only by OkClicked; stays empty if the dialog closes without it.
			SelectParameterPairs = new List<Tuple<Parameter, Parameter>>();

			OkButtonClickedCmd = new WPFAPI.Utils.RelayCommand(OkClicked, CanOkClickedExecute);
			CheckAllCmd = new WPFAPI.Utils.RelayCommand(CheckAll);
			CheckNoneCmd = new WPFAPI.Utils.RelayCommand(CheckNone);

			CurrentValueColumnHeader = currentColumHeader;
			NewValueColumnHeader = newColumHeader;
			GroupBoxText = groupBoxText;

			// The enabled flag comes from the caller, but the constructor sets the choice itself
			// to true.
			InheritToEachSymbolEnabled = enableAutomInheritanceChoice;
			InheritToEachSymbol = true;
		}

		#endregion

		public ListCollectionView Parameters
		{
			get { return PropertyValue(() => Parameters); }
			set { SetPropertyValue(() => Parameters, value); }
		}

		public string CurrentValueColumnHeader
		{
			get { return PropertyValue(() => CurrentValueColumnHeader); }
			set { SetPropertyValue(() => CurrentValueColumnHeader, value); }
		}

		public string NewValueColumnHeader
		{
			get { return PropertyValue(() => NewValueColumnHeader); }
			set { SetPropertyValue(() => NewValueColumnHeader, value); }
		}

		public string GroupBoxText
		{
			get { return PropertyValue(() => GroupBoxText); }
			set { SetPropertyValue(() => GroupBoxText, value); }
		}

		public WPFAPI.Utils.RelayCommand OkButtonClickedCmd { get; set; }

		public WPFAPI.Utils.RelayCommand CheckAllCmd { get; set; }

		public WPFAPI.Utils.RelayCommand CheckNoneCmd { get; set; }

		public List<Tuple<Parameter, Parameter>> SelectParameterPairs { get; set; }

		[RestorableProperty]
		public Boolean InheritToEachSymbol
		{
			get { return PropertyValue(() => InheritToEachSymbol); }
			set { SetPropertyValue(() => InheritToEachSymbol, value); }
		}

		public Boolean InheritToEachSymbolEnabled
		{
			get { return PropertyValue(() => InheritToEachSymbolEnabled); }
			set { SetPropertyValue(() => InheritToEachSymbolEnabled, value); }
		}

		#region Events
		protected Boolean CanOkClickedExecute(object obj)
		{
			return true;
		}

		protected void OkClicked(object buttonObj)
		{
			// Rows are matched back to pairs by position, since CreateParameterList adds one row
			// per pair in the same order.
			for (int i = 0; i < parameterPairItems.Count; i++)
			{
				SimpleItemVM tmp = parameterPairItems[i];
				Tuple<Parameter, Parameter> p = parameterPairs[i];

				if (tmp.ValueBool)
				{
					SelectParameterPairs.Add(p);
				}

				// Every row's state is stored, not only checked ones, so a row left unchecked is
				// remembered as false and starts unchecked next time.
				SetParamSelectionValue(p.Item1, tmp.ValueBool);
			}
		}

		/// <summary>
		/// CheckAll and CheckNone only flip ValueBool on each row; nothing is stored in the static
		/// dictionary until OK.
		/// </summary>
		protected void CheckAll(object buttonObj)
		{
			foreach (SimpleItemVM tmp in parameterPairItems)
			{
				tmp.ValueBool = true;
			}
		}

		protected void CheckNone(object buttonObj)
		{
			foreach (SimpleItemVM tmp in parameterPairItems)
			{
				tmp.ValueBool = false;
			}
		}

		/// <summary>
		/// Returns the remembered state for the parameter's name and storage type, or true when
		/// nothing is stored, so a parameter seen for the first time starts checked.
		/// </summary>
		private static bool GetParamSelectionValue(Parameter param)
		{
			bool val = true;
			bool tmpVal = true;
			Tuple<string, StorageType> tmp = Tuple.Create(param.Definition.Name, param.StorageType);
			if (parameterSelection != null && parameterSelection.TryGetValue(tmp, out tmpVal))
			{
				val = tmpVal;
			}

			return val;
		}

		/// <summary>
		/// Adds or overwrites the entry, so two parameters sharing a name and storage type share
		/// one remembered state, and the later row in OkClicked wins.
		/// </summary>
		private static void SetParamSelectionValue(Parameter param, bool val)
		{
			if (parameterSelection == null)
			{
				parameterSelection = new Dictionary<Tuple<string, StorageType>, bool>();
			}

			Tuple<string, StorageType> tmp = Tuple.Create(param.Definition.Name, param.StorageType);
			if (parameterSelection.ContainsKey(tmp))
			{
				parameterSelection[tmp] = val;
			}
			else
			{
				parameterSelection.Add(tmp, val);
			}
		}

		#endregion // Events

		#region Helper Methods

		private ListCollectionView CreateParameterList(List<Tuple<Parameter, Parameter>> parameters)
		{
			parameterPairs = parameters;
			parameterPairItems = new List<SimpleItemVM>();

			foreach (Tuple<Parameter, Parameter> p in parameterPairs)
			{
				string curVal = String.Empty;
				// A value is shown only when the storage type isn't ElementId and AsElementId
				// returns non-null; ElementId parameters always keep an empty string.
				if (p.Item1.StorageType != StorageType.ElementId && p.Item1.AsElementId() != null)
				{
					curVal = CRevUtil.parameterValueToString(p.Item1, UnitConversionMethod.defaultConversion);
				}

				string newVal = String.Empty;
				if (p.Item2.StorageType != StorageType.ElementId && p.Item2.AsElementId() != null)
				{
					newVal = CRevUtil.parameterValueToString(p.Item2, UnitConversionMethod.defaultConversion);
				}

				// param is selected unless it has no current value
				bool selected = true;
				// An empty current value forces the row unchecked without consulting the stored
				// choice; unless the user checks it, OK then stores false for it.
				if (String.IsNullOrEmpty(curVal))
				{
					selected = false;
				}
				else
				{
					selected = GetParamSelectionValue(p.Item1);
				}

				// Text1 holds the parameter name; OkClicked finds the pair again by row position.
				SimpleItemVM item = new SimpleItemVM(p.Item1.Definition.Name, newVal);
				// Text3 carries the current value, while the new value goes in through the
				// constructor's second argument.
				item.Text3 = curVal;
				item.ValueBool = selected;

				parameterPairItems.Add(item);
			}

			// The view wraps the same list object the commands iterate, so CheckAll and CheckNone
			// change the rows shown through it.
			ListCollectionView items = new ListCollectionView(parameterPairItems);

			return items;
		}

		#endregion // Helper Methods
	}
}
