/*
 * Generates WPF DataTemplate markup as text for data-grid and grid-view cells. The templates cover
 * combo boxes bound into a views collection, images shown or swapped by boolean properties, add
 * and delete buttons wired to commands on the enclosing DataGrid's DataContext, header text, and
 * colored one- or two-value cells. Each method fills binding paths, indices or colors into a XAML
 * string with string.Format. Some return that string for the caller to use, while others pass it
 * to CreateDataTemplate, which parses it into a DataTemplate object; the class holds no state, so
 * the methods can be called in any order.
 */
using System;
using System.Windows;
using System.Xml;
using System.Windows.Markup;
using System.Windows.Media;
using System.IO;
using System.Globalization;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Static helpers only; each call builds its markup anew and nothing is cached, so a template
    /// needed twice is built and parsed twice.
    /// </summary>
    public class CRevDataGridDataTemplates
    {

        /// <summary>
        /// Returns markup for a read-only combo box whose items bind to views[index] on the row's
        /// data context; for example index 3 gives Binding views[3]. The doubled braces in the
        /// format string come out as single braces, IsSynchronizedWithCurrentItem ties the
        /// selection to the collection view's current item, and recycling mode reuses item
        /// containers as the list scrolls.
        /// </summary>
        public static string CreateComboBox(int index)
        {
            string xamlString = string.Format(@"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                                                      xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
                                    <ComboBox ItemsSource=""{{Binding views[{0}], UpdateSourceTrigger=PropertyChanged, Mode=TwoWay}}""
                                              ItemTemplate=""{{DynamicResource viewTemplate}}""
                                              IsSynchronizedWithCurrentItem=""True""                    
                                              IsReadOnly =""True""
                                              Height=""20"">
                                        <ComboBox.ItemsPanel>
                                            <ItemsPanelTemplate>
                                                <VirtualizingStackPanel VirtualizationMode = ""Recycling""/>
                                            </ItemsPanelTemplate >
                                        </ComboBox.ItemsPanel >
                                    </ComboBox>
                              </DataTemplate>", index, index);
            return xamlString;
        }

        /// <summary>
        /// Returns markup for an image whose Source is the literal imageSource and whose Visibility
        /// follows the boolean at path visibilitySource. That boolean goes through the
        /// BooleanToVisibility converter declared in the template's resources with NonVisibleValue
        /// Collapsed; for example visibilitySource isDeleted yields Binding Path=isDeleted on the
        /// Visibility. The myConv namespace maps to the WelvidorWPFAPI assembly, which must be
        /// loadable wherever the markup is parsed.
        /// </summary>
        public static string CreateCustomImageTemplate(string visibilitySource, string imageSource)
        {
            string xamlString = string.Format(
                @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                                                      xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                                                      xmlns:myConv=""clr-namespace:Welvidor.WPFAPI.Converters;assembly=WelvidorWPFAPI"">
                                          <DataTemplate.Resources>
                                              <myConv:BooleanToVisibility NonVisibleValue=""Collapsed"" x:Key=""boolToVisibilityConverter""/>
                                          </DataTemplate.Resources>
                                              <Image Visibility=""{{Binding Path={0}, Converter = {{StaticResource boolToVisibilityConverter}}}}"" 
                                                     Source=""{1}""
                                                     Stretch = ""None""/>                  
                                        </DataTemplate>",
                visibilitySource, imageSource);
            return xamlString;
        }

        /// <summary>
        /// Returns markup for an image whose Source is chosen by two data triggers: imageSource1
        /// when conditionSource1 is true and imageSource2 when conditionSource2 is true. When both
        /// are true the later trigger in Style.Triggers takes precedence, so imageSource2 shows;
        /// when neither is true no Source is set and the image stays empty.
        /// </summary>
        public static string CreateSelectableImageTemplate(string conditionSource1, string imageSource1, string conditionSource2, string imageSource2)
        {         
            string xamlString = string.Format(
                @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                                                      xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                                                      xmlns:myConv=""clr-namespace:Welvidor.WPFAPI.Converters;assembly=WelvidorWPFAPI"">
                                          <DataTemplate.Resources>
                                              <myConv:BooleanToVisibility NonVisibleValue=""Collapsed"" x:Key=""boolToVisibilityConverter""/>
                                          </DataTemplate.Resources>                                        
   						                                <Image>
                                          <Image.Style>
                                              <Style TargetType = ""{{x:Type Image}}"">
                                                  <Style.Triggers>
                                                    <DataTrigger Binding = ""{{Binding Path={0}}}"" Value = ""true"">
                                                      <Setter Property = ""Source"" Value = ""{1}""/>
                                                    </DataTrigger>
                                                    <DataTrigger Binding = ""{{Binding Path={2}}}"" Value = ""true"">
                                                      <Setter Property = ""Source"" Value = ""{3}""/>
                                                    </DataTrigger>
                                                  </Style.Triggers>
                                              </Style>
                                          </Image.Style>
                                        </Image>
                                    </DataTemplate>", conditionSource1, imageSource1, conditionSource2, imageSource2);

            return xamlString;
        }

        /// <summary>
        /// Wraps a TextBlock bound to the header object itself and parses it right away.
        /// string.Format is called with no arguments only to turn the doubled braces into single
        /// ones; passing the literal straight to CreateDataTemplate would leave {{Binding}} in the
        /// markup.
        /// </summary>
        public static DataTemplate CreateDataGridColumnHeaderTemplate()
        {
            string xamlString = string.Format(@"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                                                      xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
                                        <TextBlock Text=""{{Binding}}""/>
                                  </DataTemplate>");
            return CreateDataTemplate(xamlString);
        }

        /// <summary>
        /// Returns markup for a button whose Command is found by walking up to the nearest DataGrid
        /// and binding its DataContext.newRowCmd, with the row's item as CommandParameter. The
        /// RelativeSource lookup is needed because a cell's own DataContext is the row item, not
        /// the grid's. The icon is loaded from a pack URI into the TalroRel assembly's Images
        /// folder.
        /// </summary>
        public static string CreateAddButton()
        {
            string xamlString = string.Format(
                @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                                                      xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
                                        <Button Command=""{{Binding DataContext.newRowCmd, RelativeSource={{RelativeSource FindAncestor, AncestorType={{x:Type DataGrid}}}}}}""
                                                CommandParameter=""{{Binding}}"" Height=""20"">                                         
                                        <Image Source=""pack://application:,,,/TalroRel;component/Images/create_new_16.png""
                                               Stretch=""None"" /> 
                                        </Button> 
                                        </DataTemplate>");
            return xamlString;
        }

        /// <summary>
        /// Uses the same command wiring as CreateAddButton but binds to removeItemButtonClickedCmd.
        /// The icon follows the row's isDeleted property: undo_20 when it is true and delete_16
        /// when it is false. If isDeleted matches neither value, no Source is set and the button
        /// shows no image.
        /// </summary>
        public static string CreateDeleteButton()
        {
            string xamlString = string.Format(
                @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                                                      xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
                                        <Button Command=""{{Binding DataContext.removeItemButtonClickedCmd, RelativeSource={{RelativeSource FindAncestor, AncestorType={{x:Type DataGrid}}}}}}""
                                                CommandParameter=""{{Binding}}"" Height=""20"">                                             
  						                              <Image>
                                            <Image.Style>
                                                <Style TargetType = ""{{x:Type Image}}"">
                                                    <Style.Triggers>
                                                      <DataTrigger Binding = ""{{Binding Path=isDeleted}}"" Value = ""false"">
                                                        <Setter Property = ""Source"" Value = ""pack://application:,,,/TalroRel;component/Images/delete_16.png""/>
                                                      </DataTrigger>
                                                      <DataTrigger Binding = ""{{Binding Path=isDeleted}}"" Value = ""true"">
                                                        <Setter Property = ""Source"" Value = ""pack://application:,,,/TalroRel;component/Images/undo_20.png""/>
                                                      </DataTrigger>
                                                    </Style.Triggers>
                                                </Style>
                                            </Image.Style>
                                          </Image>
                                        </Button> 
                                        </DataTemplate>");
            return xamlString;
        }

        /// <summary>
        /// Builds and parses a two-column grid with Columns[index].Text1 in an auto-width column,
        /// with a 5-unit right margin, and Columns[index].Text2 right-aligned in the remaining
        /// width. index fills both placeholders, so index 2 yields Columns[2].Text1 and
        /// Columns[2].Text2 from the same column entry.
        /// </summary>
        internal static DataTemplate CreateGridViewColumnSimple(int index)
        {
            string xamlString = string.Format(
            @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                                                      xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
                                          <Grid>
                                            <Grid.ColumnDefinitions>
                                              <ColumnDefinition Width=""Auto""/>
                                              <ColumnDefinition />
                                            </Grid.ColumnDefinitions>
                                            <TextBlock Grid.Column=""0""
                                                       Text=""{{Binding Columns[{0}].Text1}}""
                                                       VerticalAlignment=""Center""
                                                       Margin=""0,0,5,0""
                                                       HorizontalAlignment=""Stretch"" />
                                            <TextBlock Grid.Column=""1""
                                                       Text=""{{Binding Columns[{1}].Text2}}""
                                                       VerticalAlignment=""Center""
                                                       HorizontalAlignment=""Stretch""
                                                       TextAlignment=""Right""/>
                                          </Grid>
                                        </DataTemplate>",
            index, index);
            return CreateDataTemplate(xamlString);
        }


        /// <summary>
        /// Builds and parses an image cell whose Visibility and Source both bind to the row's
        /// synch_param_image property. Visibility goes through nullToVisibilityConverter2 and
        /// Source through imageConverter2, both declared in the grid's own resources.
        /// </summary>
        internal static DataTemplate CreateImageTemplate(string source1)
        {
            string xamlString = string.Format(
                @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                                                      xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                                                      xmlns:myConv=""clr-namespace:Welvidor.WPFAPI.Converters;assembly=WelvidorWPFAPI"">
                                          <Grid>
                                          <Grid.Resources>
                                              <myConv:ImageToImageSource x:Key=""imageConverter2"" /> 
                                              <myConv:NullToVisibility x:Key=""nullToVisibilityConverter2""/>
                                          </Grid.Resources>
                                            <Grid.ColumnDefinitions>
                                              <ColumnDefinition Width=""Auto""/>
                                            </Grid.ColumnDefinitions>
                                              <Image Visibility=""{{ Binding Path=synch_param_image, Converter = {{StaticResource nullToVisibilityConverter2}}}}"" 
                                                     Source=""{{Binding Path=synch_param_image, Converter={{StaticResource imageConverter2}}}}""
                                                     Stretch = ""None""  /> 
                 
                                          </Grid>
                                        </DataTemplate>",
                source1);
            return CreateDataTemplate(xamlString);
        }

        /// <summary>
        /// Builds and parses a cell showing one or two centered values on colored backgrounds. The
        /// markup is assembled in pieces: a header that opens the UniformGrid with its resources,
        /// the first TextBlock, then one of two endings that both close the UniformGrid and the
        /// DataTemplate. The header is therefore not well-formed on its own, and any change to its
        /// nesting must be mirrored in both endings.
        /// </summary>
        internal static DataTemplate CreateGridCellTemplate(string source1, Color bgrndColor1, string source2, Color bgrndColor2, string col2foreGroundColor = "Red")
        {
            // A null source2 is treated as empty, which selects the single-column layout and the
            // trigger ending below.
            if (source2 == null)
                source2 = string.Empty;
            // The braces here are format placeholders for the four scRGB float components, filled
            // once for each background color.
            string solidColorBrushStr = @"<SolidColorBrush>
                                          <SolidColorBrush.Color>
                                            <Color ScA=""{0}""
                                                   ScR=""{1}""
                                                   ScG=""{2}""
                                                   ScB=""{3}"" />
                                            </SolidColorBrush.Color>
                                          </SolidColorBrush>";

            // Invariant culture keeps the decimal separator a period; under a culture that prints
            // commas, the numbers would not read as intended when the XAML is parsed. For example
            // Colors.White gives ScA, ScR, ScG and ScB of 1 each.
            string backgrndBrush1 = string.Format(solidColorBrushStr,
                Convert.ToSingle(bgrndColor1.ScA).ToString(CultureInfo.InvariantCulture),
                Convert.ToSingle(bgrndColor1.ScR).ToString(CultureInfo.InvariantCulture),
                Convert.ToSingle(bgrndColor1.ScG).ToString(CultureInfo.InvariantCulture),
                Convert.ToSingle(bgrndColor1.ScB).ToString(CultureInfo.InvariantCulture));

            string backgrndBrush2 = string.Format(solidColorBrushStr,
                Convert.ToSingle(bgrndColor2.ScA).ToString(CultureInfo.InvariantCulture),
                Convert.ToSingle(bgrndColor2.ScR).ToString(CultureInfo.InvariantCulture),
                Convert.ToSingle(bgrndColor2.ScG).ToString(CultureInfo.InvariantCulture),
                Convert.ToSingle(bgrndColor2.ScB).ToString(CultureInfo.InvariantCulture));

            // One column when there is no second value, two otherwise; a null or empty source2
            // gives Columns=1 and only the first TextBlock.
            int numColumns = string.IsNullOrEmpty(source2) ? 1 : 2;
            // Placeholder 4 sets the default Foreground of Column2LabelStyle, Red unless the
            // caller passes another color name. The style's trigger switches it to Black whenever
            // the StrValuesEqualityToInt converter returns 0 for the values bound at source1 and
            // source2. The margin of -4,-2 extends the grid beyond its layout slot, so the
            // background covers more of the cell.
            string xamlString = string.Format(@"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                                                      xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                                                      xmlns:myConv=""clr-namespace:Welvidor.WPFAPI.Converters;assembly=WelvidorWPFAPI"">
                                          <UniformGrid x:Name=""uniformGrid""
                                                       Rows=""1""
                                                       Columns=""{0}""
                                                       Margin=""-4,-2"">                                             
                                            <UniformGrid.Background>
                                              {1}
                                            </UniformGrid.Background>
                                            <UniformGrid.Resources>
                                              <myConv:StrValuesEqualityToInt x:Key=""StrValuesEqualityToIntConverter"" />
                                              <Style x:Key=""Column2LabelStyle""
                                                     TargetType=""TextBlock"">
                                                <Setter Property=""Foreground""
                                                        Value=""{4}"" />
                                                <Style.Triggers>
                                                  <DataTrigger Value=""0"">
                                                    <DataTrigger.Binding>
                                                      <MultiBinding Converter=""{{StaticResource StrValuesEqualityToIntConverter}}"">
                                                        <Binding Path=""{2}""></Binding>
                                                        <Binding Path=""{3}""></Binding>
                                                      </MultiBinding>
                                                    </DataTrigger.Binding>
                                                    <Setter Property=""Foreground""
                                                            Value=""Black"" />
                                                  </DataTrigger>
                                                </Style.Triggers>
                                              </Style>
                                            </UniformGrid.Resources>",
                                            numColumns,  //0
                                            backgrndBrush1,  //1
                                            source1,    //2
                                            source2,    //3
                                            col2foreGroundColor);  //4

            // The first value is always emitted and bound to source1; it takes no style, so it
            // uses the inherited foreground.
            xamlString += string.Format(
                @"<TextBlock Text=""{{Binding {0}}}""
                                             TextAlignment=""Center""
                                             Padding=""3,0,3,2"" />", source1);

            // Two-column ending: the second TextBlock binds source2, takes Column2LabelStyle and
            // paints its own background with the second color, then the UniformGrid and
            // DataTemplate are closed.
            if (!string.IsNullOrEmpty(source2))
            {
                xamlString += string.Format(
                      @"
                                      <TextBlock Text=""{{Binding {0}}}""
                                                 TextAlignment=""Center""
                                                 Style=""{{StaticResource Column2LabelStyle}}""
                                                 Padding=""3,0,3,2"" >
                                          <TextBlock.Background>
                                            {1}
                                          </TextBlock.Background>
                                        </TextBlock>
                                      </UniformGrid>
                                      </DataTemplate>", source2, backgrndBrush2);
            }
            else
            {
                // Single-column ending: after closing the UniformGrid it adds a template trigger
                // that swaps the grid's background to the second color when the row's
                // synch_param_isSchematicObject is True. TargetName works only because the header
                // names the grid uniformGrid, so the two names must match.
                xamlString += string.Format(
                      @"    </UniformGrid>
                                      <DataTemplate.Triggers>
                                        <DataTrigger Binding=""{{Binding synch_param_isSchematicObject}}"" Value=""True"">
                                            <Setter TargetName=""uniformGrid""
                                                  Property=""Background"">
                                                  <Setter.Value> {0} </Setter.Value>
                                            </Setter>
                                          </DataTrigger>
                                      </DataTemplate.Triggers>
                                    </DataTemplate>", backgrndBrush2);
            }

            return CreateDataTemplate(xamlString);
        }

        /// <summary>
        /// Parses markup into a DataTemplate through an XmlReader over the string. Malformed markup
        /// throws during loading, and markup whose root is not a DataTemplate yields null from the
        /// as cast. Assemblies named in clr-namespace mappings, such as WelvidorWPFAPI, must be
        /// loadable at this point.
        /// </summary>
        private static DataTemplate CreateDataTemplate(string xamlStr)
        {
            StringReader stringReader = new StringReader(xamlStr);
            XmlReader xmlReader = XmlReader.Create(stringReader);
            return XamlReader.Load(xmlReader) as DataTemplate;
        }

    }//CRevDataGridDataTemplates
}
