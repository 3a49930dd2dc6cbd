/*
 * Edits the air handling unit settings held by a GenericAHUDirector. The constructor copies the
 * settings into the text boxes and check boxes, and ReadData checks the input and copies it back.
 * OK closes the dialog with a true result only after a successful read. Export reads the same way,
 * then asks for an .xlsx path and hands it to the director, leaving the window open.
 */
using System.Windows;
using Microsoft.Win32;
using SelvaLin;

namespace BelviLix.Plugins.Features1.UI.Views
{
    public partial class GenericAHUWindow : Window
    {
        private readonly GenericAHUDirector m_director;

        public GenericAHUWindow(GenericAHUDirector director)
        {
            InitializeComponent();
            m_director = director;
            GenericAHUData data = director.GetGenericAHUData();
            textName.Text = data.UnitName;
            textLength.Text = data.Length.ToString();
            textWidth.Text = data.Width.ToString();
            textHeight.Text = data.Height.ToString();
            checkOutdoorAir.IsChecked = data.IfOutdoorAir;
            checkSupplyAir.IsChecked = data.IfSupplyAir;
            checkExtractAir.IsChecked = data.IfExtractAir;
            checkExhaustAir.IsChecked = data.IfExhaustAir;
        }

        /// <summary>
        /// False, with a message, when the name is empty or a size is not a positive whole number.
        /// </summary>
        private bool ReadData()
        {
            GenericAHUData data = m_director.GetGenericAHUData();
            if (string.IsNullOrWhiteSpace(textName.Text))
            {
                MessageBox.Show(NorroVan.NorroVanRes.UI_AHUNameEmpty, Title);
                return false;
            }
            // Parsing stops at the first failure, and the size checks run only when all three
            // values parsed. Surrounding spaces are accepted, so " 12 " reads as 12, while "12.5",
            // "0" or "-3" give the size message. Nothing is written until both checks pass.
            if (!int.TryParse(textLength.Text, out int length) || !int.TryParse(textWidth.Text, out int width) || !int.TryParse(textHeight.Text, out int height)
                || length <= 0 || width <= 0 || height <= 0)
            {
                MessageBox.Show(NorroVan.NorroVanRes.UI_AHUSizeOutRange, Title);
                return false;
            }
            data.UnitName = textName.Text;
            data.Length = length;
            data.Width = width;
            data.Height = height;
            // IsChecked is a nullable bool; comparing with true turns an undecided box into false.
            data.IfOutdoorAir = checkOutdoorAir.IsChecked == true;
            data.IfSupplyAir = checkSupplyAir.IsChecked == true;
            data.IfExtractAir = checkExtractAir.IsChecked == true;
            data.IfExhaustAir = checkExhaustAir.IsChecked == true;
            return true;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (ReadData())
            {
                DialogResult = true;
            }
        }

        private void Export_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" };
            // ReadData runs first, so invalid input shows its message and no save dialog opens,
            // and cancelling the dialog shows nothing. The values just read stay in the data even
            // when the export is cancelled or fails.
            if (ReadData() && dialog.ShowDialog(this) == true && !m_director.ExportExcel(dialog.FileName))
            {
                MessageBox.Show(NorroVan.NorroVanRes.UI_GAHUExcelExportFailed, Title);
            }
        }
    }
}
