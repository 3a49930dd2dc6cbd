/*
 * Builds a page of feature buttons and keeps a recently used strip in step with the view model.
 * The constructor puts every visible, enabled branded feature, sorted by name, into the main
 * panel. It restores up to five recently used buttons from a stored JSON setting and then mirrors
 * changes to the view model's recently used collection into that strip on the dispatcher thread.
 * Every button draws itself through a template built as XAML text from its own resources, rebuilt
 * when it loads and on hover. A text box filters the main panel by name.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using BelviLix.Plugins;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.TalleLor.Controls;
using DalneNex.Connect.Common.TalleLor.ViewModels;
using RenriRix;
using RenriRix.Enums;

#endregion

namespace DalneNex.Connect.Common.TalleLor.Views
{
    /// <summary>
    /// Interaction logic for BrandedPageView.xaml
    /// </summary>
    public partial class BrandedPageView : Page
    {
        #region Properties

        public BrandedPageViewModel BrandedPageVM { get; set; }

        #endregion

        #region Constructors

        public BrandedPageView()
        {
            InitializeComponent();

            // The view model gets this page's dispatcher, and its command is what every button
            // created below binds to.
            BrandedPageVM = new BrandedPageViewModel(Dispatcher);
            BrandedPageTitle.Content = Common.Resources.BrandedPageTitle;
            BrandedSearchRecentlyUsedLabel.Content = Common.Resources.BrandedPageRecentlyUsedLabel + @":";
            BrandedPageSearchLabel.Content = Common.Resources.BrandedPageSearchLabel + @":";

            var brandedFeatureInfos = BrandedPageVM.GetBrandedFeatureInfos();
            // Sorted by name here because the view model keeps config order; hidden or disabled
            // features get no button but stay in this list, which later decides whether a stored
            // recent entry still applies.
            brandedFeatureInfos = brandedFeatureInfos.OrderBy(x => x.FeatureName).ToList();
            foreach (var bfi in brandedFeatureInfos)
            {
                if (!bfi.IsVisible || !bfi.IsEnabled) continue;
                BrandedButtonWrapPanel.Children.Add(CreateButton(bfi));
            }

            if (SettingsManager.TryGetSetting(Setting.BrandedSearchSetting, out var recentlyUsedButtonsString))
            {
                if (!string.IsNullOrEmpty(recentlyUsedButtonsString))
                {
                    // The setting holds a JSON array of feature infos, and the buttons below are
                    // built from these stored copies, so their names and icons are the saved ones,
                    // not the current config's.
                    BrandedPageVM.RecentlyUsedButtonsFeatureInfos =
                        JSonSerializeUtils.DeserializeObject<ObservableCollection<ConnectFeatureInfo>>(
                            recentlyUsedButtonsString);
                    if (BrandedPageVM.RecentlyUsedButtonsFeatureInfos.Count > 0)
                    {
                        for (var i = 0; i < BrandedPageVM.RecentlyUsedButtonsFeatureInfos.Count; i++)
                        {
                            // Only the first five stored entries are considered, and skipped ones
                            // are not replaced: with seven stored entries of which the second is
                            // disabled, at most four buttons appear.
                            if (i >= 5) continue;
                            if (!BrandedPageVM.RecentlyUsedButtonsFeatureInfos[i].IsVisible ||
                                !BrandedPageVM.RecentlyUsedButtonsFeatureInfos[i].IsEnabled) continue;
                            // An entry whose key matches no branded feature gets no button but
                            // stays in the collection, so collection and panel indexes can differ.
                            if (brandedFeatureInfos.Count(x =>
                                    x.Key == BrandedPageVM.RecentlyUsedButtonsFeatureInfos[i].Key) <= 0) continue;
                            BrandedRecentlyUsedButtonWrapPanel.Children.Add(
                                CreateButton(BrandedPageVM.RecentlyUsedButtonsFeatureInfos[i]));
                            // The strip is shown and sized to content once a button is added; if
                            // the setting is missing or empty, or every entry is filtered out, its
                            // visibility and row height are left as they are.
                            BrandedSearchRecentlyUsedGrid.Visibility = Visibility.Visible;
                            BrandedPageGrid.RowDefinitions[0].Height = GridLength.Auto;
                        }
                    }
                    else
                    {
                        // Only an empty stored list collapses the strip and zeroes its row.
                        BrandedSearchRecentlyUsedGrid.Visibility = Visibility.Collapsed;
                        BrandedPageGrid.RowDefinitions[0].Height = new GridLength(0);
                    }
                }
            }

            if (BrandedPageVM.RecentlyUsedButtonsFeatureInfos == null)
            {
                // Gives the subscription below a collection to attach to when nothing was
                // restored.
                BrandedPageVM.RecentlyUsedButtonsFeatureInfos = new ObservableCollection<ConnectFeatureInfo>();
            }

            // Dispatcher.Invoke lets the collection be changed from any thread, such as click
            // handlers started through Task.Run; it runs synchronously, and directly when already
            // on the UI thread. Replace and Reset changes leave the panel unchanged.
            BrandedPageVM.RecentlyUsedButtonsFeatureInfos.CollectionChanged +=
                (object sender, NotifyCollectionChangedEventArgs args) =>
                {
                    switch (args.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            // The item is read from the collection inside the invoked action, and
                            // its button always goes to the front of the panel whatever
                            // NewStartingIndex is.
                            Dispatcher.Invoke(new Action(() => AddToRecentlyUsed(BrandedPageVM
                                .RecentlyUsedButtonsFeatureInfos[args.NewStartingIndex])));
                            break;
                        case NotifyCollectionChangedAction.Move:
                            // The child at the old index moves to the front whatever
                            // NewStartingIndex is, so the panel mirrors the collection only for
                            // moves to position zero.
                            Dispatcher.Invoke(new Action(() => MoveInRecentlyUsed(args.OldStartingIndex)));
                            break;
                        case NotifyCollectionChangedAction.Remove:
                            Dispatcher.Invoke(
                                new Action(() => RemoveFromRecentlyUsed(args.OldStartingIndex)));
                            break;
                    }
                };
        }

        private void AddToRecentlyUsed(ConnectFeatureInfo feature)
        {
            BrandedRecentlyUsedButtonWrapPanel.Children.Insert(0, CreateButton(feature));
            // Caps the strip at five by dropping the sixth button and the sixth collection item.
            // The collection's RemoveAt raises Remove, which calls RemoveFromRecentlyUsed(5)
            // synchronously. The panel then has five children, so that index is out of range and
            // nothing more is removed.
            if (BrandedRecentlyUsedButtonWrapPanel.Children.Count > 5)
            {
                BrandedRecentlyUsedButtonWrapPanel.Children.RemoveAt(5);
                BrandedPageVM.RecentlyUsedButtonsFeatureInfos.RemoveAt(5);
            }

            BrandedSearchRecentlyUsedGrid.Visibility = Visibility.Visible;
            BrandedPageGrid.RowDefinitions[0].Height = GridLength.Auto;
        }

        private void MoveInRecentlyUsed(int index)
        {
            // Indexes outside the panel are ignored, which covers collection entries that were
            // never shown.
            if (index < 0 || index >= BrandedRecentlyUsedButtonWrapPanel.Children.Count) return;
            var element = BrandedRecentlyUsedButtonWrapPanel.Children[index];
            BrandedRecentlyUsedButtonWrapPanel.Children.RemoveAt(index);
            BrandedRecentlyUsedButtonWrapPanel.Children.Insert(0, element);
        }

        private void RemoveFromRecentlyUsed(int index)
        {
            if (index < 0 || index >= BrandedRecentlyUsedButtonWrapPanel.Children.Count) return;
            BrandedRecentlyUsedButtonWrapPanel.Children.RemoveAt(index);
        }

        private Button CreateButton(ConnectFeatureInfo feature)
        {
            // The key is also the command parameter, which CommandButtonsExecute uses to look the
            // feature up again.
            var button = new Button
            {
                Content = feature.FeatureName ?? "",
                Name = feature.Key ?? "",
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Command = BrandedPageVM.BrandedSearchCommand,
                CommandParameter = feature.Key ?? "",
                Padding = new Thickness(3)
            };
            // These resources feed ButtonTemplate: BorderColor is the highlight colour, and
            // BorderX/BorderY set the gradient origin, starting at 0.9,0.9 near the lower right
            // corner. The template is applied only in Button_Loaded.
            button.Resources.Add("IconUrl", feature.IconUrl ?? "");
            button.Resources.Add("FeatureName", feature.FeatureName ?? "");
            button.Resources.Add("BorderColor", "Transparent");
            button.Resources.Add("BorderX", "0.9");
            button.Resources.Add("BorderY", "0.9");
            button.Loaded += Button_Loaded;
            button.MouseEnter += OnMouseEnterHandler;
            button.MouseLeave += OnMouseLeaveHandler;

            return button;
        }

        /// <summary>
        /// The template is rebuilt from the button's resources on every call. Changing a resource
        /// only shows once the template is rebuilt. Values go into single-quoted attributes; only
        /// the icon URL, which comes from outside, is escaped.
        /// </summary>
        private static ControlTemplate ButtonTemplate(Button button)
        {
            var iconUrl = (button.Resources["IconUrl"]?.ToString() ?? "").Replace("&", "&amp;")
                .Replace("'", "&apos;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;");
            // XAML reads an attribute that starts with a brace as a markup extension, and the {}
            // prefix makes it a literal string.
            if (iconUrl.StartsWith("{")) iconUrl = "{}" + iconUrl;
            // The border is drawn only on the right and bottom, and its brush fades from
            // BorderColor at the origin to transparent at offset 0.2, giving a glow near that
            // point.
            var template =
                "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
                "TargetType ='Button'>" +
                "<Border Name='border1' Margin='10' BorderThickness='0 0 1 1'>" +
                "<Border.BorderBrush>" +
                $"<RadialGradientBrush RadiusX='5' RadiusY='5' GradientOrigin='{button.Resources["BorderX"]},{button.Resources["BorderY"]}'>" +
                $"<GradientStop Color='{button.Resources["BorderColor"]}' Offset='0'></GradientStop>" +
                "<GradientStop Color='Transparent' Offset='0.2'></GradientStop>" +
                "</RadialGradientBrush>" +
                "</Border.BorderBrush>" +
                "<Grid Height='140' Width='200' Background=\"WhiteSmoke\">" +
                "<Grid.RowDefinitions>" +
                "<RowDefinition Height='*'></RowDefinition>" +
                "</Grid.RowDefinitions>" +
                $"<Image Source='{iconUrl}' Height='100' Width='180'/>" +
                @"<TextBlock Height='160' Width='200' Background='Transparent'/>" +
                "</Grid>" +
                "</Border>" +
                "</ControlTemplate>";

            // The icon URL is escaped above, including ampersands in query strings, so the text
            // parses as XML. The fixed markup contains none.
            return (ControlTemplate)XamlReader.Parse(template);
        }

        #endregion

        #region Events
        
        private void BrandedPageView_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!(sender is BrandedPageView brandedPageView)) return;
            // Pinning both wrap panels to the page's width makes them wrap at the page edge
            // instead of growing to fit one row.
            BrandedButtonWrapPanel.Width = brandedPageView.ActualWidth;
            BrandedRecentlyUsedButtonWrapPanel.Width = brandedPageView.ActualWidth;
        }

        private void Button_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button button)) return;
            // The template is built once the button is in the tree, and ApplyTemplate builds its
            // visual tree right away rather than on the next layout pass.
            button.Template = ButtonTemplate(button);
            button.ApplyTemplate();
        }

        private void OnMouseEnterHandler(object sender, MouseEventArgs e)
        {
            if (!(sender is Button button)) return;
            // Hovering turns the border highlight gray, and OnMouseLeaveHandler sets it back to
            // Transparent.
            button.Resources["BorderColor"] = "Gray";
            button.Template = ButtonTemplate(button);
        }

        private void OnMouseLeaveHandler(object sender, MouseEventArgs e)
        {
            if (!(sender is Button button)) return;
            button.Resources["BorderColor"] = "Transparent";
            button.Template = ButtonTemplate(button);
        }

        private void OnMouseMoveHandler(object sender, MouseEventArgs e)
        {
            if (!(sender is Button button)) return;
            var currentPoint = e.GetPosition(button);
            var currentPointX = currentPoint.X;
            var currentPointY = currentPoint.Y;
            // Pointer position as a fraction of the button's size, for use as the gradient origin.
            var px = currentPointX / button.ActualWidth;
            var py = currentPointY / button.ActualHeight;
            var newPX = px.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // For X, 0.4567 becomes ".4567", then "0.4567", and is then cut to four characters as
            // "0.45".
            newPX = newPX.Remove(0, newPX.IndexOf('.'));
            newPX = newPX.Insert(0, "0");
            if (newPX.Length > 4)
                newPX = newPX.Remove(4);
            var newPY = py.ToString(System.Globalization.CultureInfo.InvariantCulture);
            newPY = newPY.Remove(0, newPX.IndexOf('.'));
            newPY = newPY.Insert(0, "0");
            if (newPY.Length > 4)
                newPY = newPY.Remove(4);
            button.Resources["BorderX"] = newPX;
            button.Resources["BorderY"] = newPY;
            button.UpdateLayout();
        }

        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!(sender is TextBox textBox)) return;
            // Hides every button whose text lacks the search text, then shows the rest. ToLower on
            // both sides makes the match case-insensitive, and an empty box shows all buttons
            // because every string contains the empty string. Typing "inv" keeps "Invoice" and
            // hides "Search". The recently used strip is not filtered.
            BrandedButtonWrapPanel.Children.OfType<Button>()
                .Except(BrandedButtonWrapPanel.Children.OfType<Button>()
                    .Where(x => x.Content.ToString().ToLower().Contains(textBox.Text.ToLower())).ToList()).ToList()
                .ForEach(b => b.Visibility = Visibility.Collapsed);
            BrandedButtonWrapPanel.Children.OfType<Button>()
                .Where(x => x.Content.ToString().ToLower().Contains(textBox.Text.ToLower())).ToList()
                .ForEach(b => b.Visibility = Visibility.Visible);
        }

        #endregion
    }
}
