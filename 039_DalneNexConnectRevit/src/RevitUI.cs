/*
 * Builds or refreshes a Revit ribbon tab and panel from the button list in the settings, and can
 * show or hide any ribbon tab by name. CreateUI first hides and disables every item already on the
 * panel. For each button group it then reuses a split button or push button found by name, or adds
 * one, copies in text, images and help, and restores its enabled and visible flags. Groups that
 * share a stack key are then added again as stacked copies, each named with an InStack suffix and
 * a 32-character hex id, and stacked copies left from earlier runs are hidden by matching that
 * suffix with a regular expression.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Utils;
using DalneNex.Connect.Revit.Commands;
using DalneNex.Connect.Revit.Extensions;
using DalneNex.Connect.Revit.Settings;
using RenriRix;

namespace DalneNex.Connect.Revit
{
	public class RevitUI
	{
		private string AppName { get; set; }
		private UIControlledApplication Application { get; set; }

		private RevitUISettings Settings { get; set; }

		/// <summary>
		/// Fallback help for a newly created split button when none of its group's buttons has
		/// valid help; it is built once, from the configured endpoint, when the class is first
		/// used.
		/// </summary>
		private static ContextualHelp defaultContextualHelp = new ContextualHelp(ContextualHelpType.Url,
			ConfigManager.Endpoint.GetDefaultHelpUrl());

		public RevitUI(UIControlledApplication application, RevitUISettings settings, string appName)
		{
			ButtonUtils.Use2022TooltipSize();
			AppName = appName;
			Application = application;
			Settings = settings;
		}

		//判断是否是第一次创建UI
		private bool firstCreateUI = true;

		public void CreateUI()
		{
			// Only the first call asks BelviLixChecker; if the cloud tab should not show, nothing
			// is built, but the flag is already cleared, so a later call builds the UI without
			// asking.
			if (firstCreateUI)
			{
				firstCreateUI = false;
				var belviLixChecker = new BelviLixChecker(Application.ControlledApplication.VersionNumber, AppName);
				if (!belviLixChecker.ShowCloudTab())
				{
					return;
				}
			}
			TryFixTooltipLogoSize();
			CreateRibbonTab();
			var panel = CreateRibbonPanel();
			// When no panel could be found or created, an empty list lets the lookups below run,
			// and the per-group block is skipped.
			var ribbonItems = panel?.GetItems().ToList() ?? new List<RibbonItem>();
			var splitButtons = ribbonItems
				.Where(item => item is SplitButton)
				.ToList()
				.ConvertAll(item => (SplitButton)item);

			// Maps each configured button to the panel items that share its ButtonName; Add throws
			// if a key equal to one already added appears twice in Settings.Buttons.
			var buttonInPanelLookup = new Dictionary<RevitButton, HashSet<RibbonItem>>();
			foreach (var button in this.Settings.Buttons)
			{
				buttonInPanelLookup.Add(button,
					new HashSet<RibbonItem>(ribbonItems.Where(item => item.Name == button.ButtonName)));
			}

			// Everything on the panel starts hidden and disabled, so items dropped from the
			// settings and stacked copies from a previous run stay hidden; only items updated
			// below are switched back on.
			foreach (var item in ribbonItems)
			{
				item.Visible = false;
				item.Enabled = false;
			}

			if (panel != null)
			{
				var buttonGroups = this.Settings.GetButtonGroups();
				Dictionary<string, HashSet<StackedItemData>> buttonStacks = new Dictionary<string, HashSet<StackedItemData>>();
				HashSet<StackedItemData> clearFromStacks = new HashSet<StackedItemData>();
				foreach (var buttonGroup in buttonGroups)
				{
					var buttonData = buttonGroup.Value;
					var splitButtonName = ButtonUtils.FeatureKeyToButtonName(buttonGroup.Key);
					SplitButton splitButton = splitButtons.FirstOrDefault(sb => sb.Name == splitButtonName);

					// A group of more than one button goes into a split button, reused by the name
					// derived from the group key or created here; a single-button group uses a
					// split button only if one with that name already exists.
					if (buttonData.Count() > 1)
					{
						if (splitButton == null)
						{
							var data = new SplitButtonData(splitButtonName, this.Settings.TabName);
							var help = buttonData.FirstOrDefault(b => b.Help != null)?.Help;
							if (help != null && help.IsValid())
							{
								data.SetContextualHelp(new ContextualHelp(help.Type, help.Path));
							}
							splitButton = panel.AddItem(data) as SplitButton;

							if (help != null && help.IsValid())
							{
								splitButton.SetContextualHelp(new ContextualHelp(help.Type, help.Path));
							}
							else
							{
								splitButton.SetContextualHelp(defaultContextualHelp);
							}
							splitButton.IsSynchronizedWithCurrentItem = true;
						}
						//Visible：控制按钮在UI中是否可见。如果设置为 false，则该按钮将不会显示在 Ribbon 中
						//Enabled：控制按钮是否可用。如果设置为 false，按钮会变灰，用户无法点击。
						splitButton.Enabled = buttonData.Exists(b => b.IsEnabled);
						splitButton.Visible = buttonData.Exists(b => b.IsVisible);
					}
					//在splitButton中添加各个button
					string featureStackKey = null;
					RibbonItem stackParent = null;
					foreach (var button in buttonData)
					{
						PushButton existingPushButton = buttonInPanelLookup[button]
							.FirstOrDefault(b => b is PushButton) as PushButton;

						PushButton existingPushButtonInSplitButton =
							splitButton?.GetItems().FirstOrDefault((PushButton i) => i?.Name == button.ButtonName);

						// Inside a split button only a child with the same name counts as
						// existing, and a top-level push button of that name is ignored.
						PushButton existingButton = splitButton != null ? existingPushButtonInSplitButton : existingPushButton;

						PushButtonData data = new PushButtonData(button.ButtonName,
							button.ButtonText,
							Settings.AssemblyName,
							button.ClassName)
						{
							LongDescription = button.LongDescription,
							ToolTip = button.ToolTip
						};
						if (data.Image == null)
						{
							data.Image = ImageHandler.ToImageSource(new Bitmap(button.Image));
						}

						if (data.LargeImage == null)
						{
							data.LargeImage = ImageHandler.ToImageSource(new Bitmap(button.LargeImage));
						}

						if (data.ToolTipImage == null)
						{
							// ToolTipImage is the copy that TryFixTooltipLogoSize stored at the
							// start of CreateUI, already narrowed to the ribbon tooltip width if
							// it was wider.
							data.ToolTipImage = ImageHandler.ToImageSource(new Bitmap(button.ToolTipImage));
						}

						//设置Revit按钮的帮助按钮
						if (button.Help != null && button.Help.IsValid())
						{
							data.SetContextualHelp(new ContextualHelp(button.Help.Type, button.Help.Path));
						}

						if (existingButton != null)
						{
							existingButton.UpdateButtonData(data);
						}
						else
						{
							if (splitButton == null)
							{
								existingButton = panel.AddItem(data) as PushButton;
							}
							else
							{
								existingButton = splitButton.AddPushButton(data);
							}
						}

						// Only the last button's stack key and item survive the loop, so each
						// group adds one member to a stack: its split button or its push button.
						featureStackKey = button.FeatureStackKey;
						stackParent = splitButton ?? (RibbonItem)existingButton;

						// Split-button groups are recorded so that ClearStacks can hide the
						// earlier stacked copies of the split button and of its children.
						if (splitButton != null)
						{
							clearFromStacks.Add((StackedItemData)existingButton);
						}

						if (splitButton != null)
						{
							clearFromStacks.Add((StackedItemData)splitButton);
						}

						// The button's own flags override the blanket hide applied above.
						existingButton.Enabled = button.IsEnabled;
						existingButton.Visible = button.IsVisible;
					}
					if (!string.IsNullOrEmpty(featureStackKey) && stackParent != null)
					{
						if (buttonStacks.ContainsKey(featureStackKey))
						{
							buttonStacks[featureStackKey].Add((StackedItemData)stackParent);
						}
						else
						{
							buttonStacks.Add(featureStackKey, new HashSet<StackedItemData>{(StackedItemData)stackParent});
						}
					}
				}

				ApplyStacks(panel, buttonStacks, clearFromStacks);

				// The panel stays enabled or visible when any configured button is, even if its
				// items were all moved into stacks.
				panel.Enabled = Settings.Buttons.Exists(b => b.IsEnabled);
				panel.Visible = Settings.Buttons.Exists(b => b.IsVisible);
			}
		}

		/// <summary>
		/// Reaches the AdWindows list button behind a Revit split button so that
		/// RibbonListButtonOnCurrentChanged can follow which item is current.
		/// </summary>
		private void ListenToCurrentChangedEvent(SplitButton splitButton)
		{
			var listButton = GetAdWindowRibbonItem(splitButton) as Autodesk.Windows.RibbonListButton;

			if (listButton != null)
			{
				listButton.CurrentChanged += RibbonListButtonOnCurrentChanged;
			}
		}

		/// <summary>
		/// Finds the configured button by display text, the first match winning, and points both
		/// the list button and its current item at that button's help path; new Uri throws if the
		/// path is not an absolute URI.
		/// </summary>
		internal void RibbonListButtonOnCurrentChanged(object sender, Autodesk.Windows.RibbonPropertyChangedEventArgs e)
		{
			var item = sender as Autodesk.Windows.RibbonListButton;
			var newRibbonItem = e.NewValue as Autodesk.Windows.RibbonItem;

			if (item != null && newRibbonItem != null)
			{
				var button = Settings.Buttons.Find(b => b.ButtonText == newRibbonItem.Text);

				if (button?.Help != null && button.Help.IsValid())
				{
					item.HelpSource = new Uri(button.Help.Path);
					item.Current.HelpSource = new Uri(button.Help.Path);
				}
			}
		}

		/// <summary>
		/// Calls the non-public instance method getRibbonItem on Revit's RibbonItem by reflection;
		/// returns null if the method is not found or its result is not an AdWindows RibbonItem.
		/// </summary>
		internal static Autodesk.Windows.RibbonItem GetAdWindowRibbonItem(RibbonItem revItem)
		{
			return typeof(RibbonItem)
				.GetMethod("getRibbonItem", BindingFlags.NonPublic | BindingFlags.Instance)?
				.Invoke(revItem, null) as Autodesk.Windows.RibbonItem;
		}

		/// <summary>
		/// For each stack key it builds fresh data for every member, groups the visible ones with
		/// GetStackSequences, adds each group with AddStackedItems and copies the member's flags to
		/// the added items. Once two or more members are visible, the original items are hidden, so
		/// each command shows only inside the stack.
		/// </summary>
		private void ApplyStacks(RibbonPanel panel,
			Dictionary<string, HashSet<StackedItemData>> buttonStacks,
			HashSet<StackedItemData> clearFromStacks)
		{
			if (panel == null || buttonStacks == null)
			{
				return;
			}

			// Earlier stacked copies are hidden first, because every run gives new copies a fresh
			// id and never reuses the old ones.
			ClearStacks(panel, clearFromStacks);

			foreach (var kv in buttonStacks)
			{
				var itemTuples = kv.Value.ToList().ConvertAll(sid =>
				{
					if (sid.ExistingItemType == typeof(PushButton))
					{
						var data = GetNewPushButtonDataForStack((PushButton)sid);
						return new Tuple<RibbonItemData, StackedItemData>(data, sid);
					}

					if (sid.ExistingItemType == typeof(SplitButton))
					{
						// A split button in a stack gets only a name and text here; its children
						// are not copied.
						var splitButtonData = new SplitButtonData($"{sid.Name}InStack{Guid.NewGuid().ToString("N").ToUpper()}", sid.ItemText);
						return new Tuple<RibbonItemData, StackedItemData>(splitButtonData, sid);
					}

					return null;
				});
				// Hidden members are left out before grouping, so a key with three members of
				// which one is hidden gives a single stack of two.
				var stacksToAdd = GetStackSequences(itemTuples
					.Where(t => t.Item2.Visible)
					.ToList()
					.ConvertAll(t => t.Item1));
				foreach (var stacks in stacksToAdd)
				{
					IList<RibbonItem> fsi = null;
					switch (stacks.Count)
					{
						case 2:
							fsi = panel.AddStackedItems(stacks[0], stacks[1]);
							break;
						case 3:
							fsi = panel.AddStackedItems(stacks[0], stacks[1], stacks[2]);
							break;
					}

					if (fsi != null)
					{
						foreach (var item in fsi)
						{
							// Added items are matched back to their member by the generated name,
							// which the id keeps unique.
							var itemStackedData = itemTuples.First(tuple => tuple.Item1.Name == item.Name).Item2;
							item.Enabled = itemStackedData.Enabled;
							item.Visible = itemStackedData.Visible;
						}
					}
				}
				if (itemTuples.Count(t => t.Item2.Visible) >= 2)
				{
					foreach (var item in kv.Value)
					{
						item.Enabled = false;
						item.Visible = false;
					}
				}

			}
		}

		/// <summary>
		/// Hides, rather than removes, every panel item whose name matches a recorded member name
		/// followed by InStack and 32 uppercase hex digits, the form produced by
		/// Guid.ToString("N").ToUpper(); for split buttons the names of their children are matched
		/// too. All patterns, with DoNothing.Regex appended, are joined with | into one regular
		/// expression.
		/// </summary>
		private void ClearStacks(RibbonPanel panel, HashSet<StackedItemData> clearFromStacks)
		{
			if (panel == null || clearFromStacks == null || clearFromStacks.Count == 0)
			{
				return;
			}
			var regexItems = new List<string>();
			// A null entry is dropped before the loop reads its type and name.
			clearFromStacks.Remove(null);
			foreach (var sd in clearFromStacks)
			{
				if (sd.ExistingItemType == typeof(PushButton))
				{
					regexItems.Add($"{sd.Name}InStack[0-9A-F]{{32}}");
				}
				else if (sd.ExistingItemType == typeof(SplitButton))
				{
					regexItems.Add($"{sd.Name}InStack[0-9A-F]{{32}}");

					foreach (var item in ((SplitButton)sd.ExistingItem).GetItems())
					{
						regexItems.Add($"{item.Name}InStack[0-9A-F]{{32}}");
					}
				}
			}

			regexItems.Add(DoNothing.Regex);

			var regex = String.Join("|", regexItems);
			
			if (!string.IsNullOrEmpty(regex))
			{
				foreach (var item in
				         panel.GetItems().Where(item => System.Text.RegularExpressions.Regex.IsMatch(item.Name, regex)))
				{
					item.Enabled = false;
					item.Visible = false;
				}
			}
		}

		/// <summary>
		/// Copies a panel push button into new data under a unique name, so a button named Sync
		/// becomes SyncInStack followed by 32 hex digits, keeping its command class, images,
		/// tooltip and help.
		/// </summary>
		private PushButtonData GetNewPushButtonDataForStack(PushButton button)
		{
			string newStackName = Guid.NewGuid().ToString("N").ToUpper();
			var data = new PushButtonData($"{button.Name}InStack{newStackName}",
				button.ItemText,
				button.AssemblyName,
				button.ClassName)
			{
				LongDescription = button.LongDescription,
				ToolTip = button.ToolTip,
				Image = button.Image,
				LargeImage = button.LargeImage,
				ToolTipImage = button.ToolTipImage
			};
			var contextualHelp = button.GetContextualHelp();

			if (contextualHelp != null)
			{
				data.SetContextualHelp(contextualHelp);
			}

			return data;
		}

		/// <summary>
		/// Cuts the list into groups of three while more than four items remain or exactly three
		/// remain, otherwise into groups of two, since AddStackedItems takes two or three. With 7
		/// items: 3, then 4 left gives 2, then 2. With 5: 3 then 2. A list of one gives no groups;
		/// the caller's list is copied, not changed.
		/// </summary>
		private List<List<RibbonItemData>> GetStackSequences(List<RibbonItemData> stack)
		{
			var data = new List<RibbonItemData>();
			data.AddRange(stack);

			var stacks = new List<List<RibbonItemData>>();
			int count = data.Count;

			while (count > 1)
			{
				int subLength = count > 4 || count == 3 ? 3 : 2;
				var sub = new List<RibbonItemData>();
				sub.AddRange(data.Take(subLength));
				data.RemoveRange(0, subLength);
				stacks.Add(sub);
				count = data.Count;
			}
			return stacks;
		}

		/// <summary>
		/// Revit throws ArgumentException when the tab cannot be created, for example when it
		/// already exists after the first call, and that is ignored.
		/// </summary>
		private void CreateRibbonTab(){
			try
			{
				Application.CreateRibbonTab(Settings.TabName);
			}
			catch (Autodesk.Revit.Exceptions.ArgumentException)
			{
				// no-op
			}
		}
		/// <summary>
		/// Reuses the panel of the configured name on the tab or creates it; returns null if Revit
		/// rejects the arguments, and CreateUI then adds no buttons.
		/// </summary>
		private RibbonPanel CreateRibbonPanel()
		{
			RibbonPanel panel = null;
			try
			{
				panel = Application.GetRibbonPanels(Settings.TabName).FirstOrDefault(p => p.Name.Equals(Settings.PanelName));
				if (panel == null)
				{
					panel = Application.CreateRibbonPanel(Settings.TabName, Settings.PanelName);
				}
			}
			catch (Autodesk.Revit.Exceptions.ArgumentException)
			{
				// no-op
			}
			return panel;
		}

		public static bool TrySetTabVisibility(string tabName, bool isVisible)
		{
			bool valueChanged;
			return TrySetTabVisibility(tabName, isVisible, out valueChanged);
		}

		/// <summary>
		/// Works on the AdWindows ribbon directly, matching tabs by Name. Returns true only when
		/// the tab exists and now has the requested visibility; valueChanged is true only when it
		/// also differed before, and only that case is logged. No ribbon, no such tab or any
		/// exception gives false.
		/// </summary>
		public static bool TrySetTabVisibility(string tabName, bool isVisible, out bool valueChanged)
		{
			bool isSet = false;
			valueChanged = false;
			try
			{
				var ribbonTab = Autodesk.Windows.ComponentManager.Ribbon?.Tabs.FirstOrDefault(rt => rt.Name == tabName);
				
				if (ribbonTab != null)
				{
					bool isVisibleBefore = ribbonTab.IsVisible;

					ribbonTab.IsVisible = isVisible;

					isSet = ribbonTab.IsVisible == isVisible;
					valueChanged = isSet && !(isVisibleBefore == isVisible);

					if (isSet && isVisibleBefore != isVisible)
					{
						ErrorUtils.LogMessage(tabName + " is set " + (isVisible ? "visible" : "hidden."),
							ConnectErrorLevel.Info);
					}
				}
			}
			catch (Exception)
			{
				isSet = false;
			}
			return isSet;
		}

		/// <summary>
		/// Failures are logged as warnings so that CreateUI can continue with the images unchanged.
		/// </summary>
		private bool TryFixTooltipLogoSize()
		{
			try
			{
				FixTooltipLogoSize();
				return true;
			}
			catch (Exception e)
			{
				ErrorUtils.LogMessage("Failed to scale tooltip logo image. " + e,
					ConnectErrorLevel.Warn);
				return false;
			}
		}

		/// <summary>
		/// Each distinct tooltip bitmap is replaced, on every button sharing it, by one new image:
		/// a clone if it already fits RibbonTooltipWidthPx, otherwise a copy scaled down to that
		/// width.
		/// </summary>
		private void FixTooltipLogoSize()
		{
			if (Settings?.Buttons == null)
			{
				return;
			}

			// The cast to Bitmap leaves out images of other types, which stay as they are.
			var buttonImages = Settings.Buttons
				.ConvertAll(b => b.ToolTipImage as Bitmap)
				.Distinct()
				.Where(img => img != null)
				.ToList();

			foreach (var image in buttonImages)
			{
				var buttons = Settings.Buttons.Where(btn => btn.ToolTipImage == image);
				var newImage = (image.Width <= ButtonUtils.RibbonTooltipWidthPx)
					? ((Bitmap)image.Clone())
					: ImageUtils.ScaleToFitWidth((Bitmap)image, ButtonUtils.RibbonTooltipWidthPx);

				foreach (var button in buttons)
				{
					button.ToolTipImage = newImage;
				}
			}
		}
	}
}
