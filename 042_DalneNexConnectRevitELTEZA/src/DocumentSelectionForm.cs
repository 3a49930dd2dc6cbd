/*
 * Lets the user pick the current or a linked Revit document as the selection source, and choose
 * whether to show the dialog again. After the OK button sets DialogResult, the caller reads
 * DocumentSelection and ShowDialogAgain.
 */
using System;
using System.Windows.Forms;

namespace DalneNex.Connect.Revit.ELTEZA
{
    public partial class DocumentSelectionForm : Form
    {
        /// <summary>
        /// Stays Current unless a radio button's CheckedChanged fires before the dialog closes.
        /// </summary>
        public DocumentSelection DocumentSelection { get; set; } = DocumentSelection.Current;

        public DocumentSelectionForm(string appName, bool showDialogAgain)
        {
            InitializeComponent();

            AppName = appName;

            infoLabel.Text = "Select the Revit document where the selection will be done." + Environment.NewLine;
            infoLabel.Text += "Current active or linked Revit document can be used for selection.";

            showAgainCheckBox.Checked = showDialogAgain;

            ShowDialogAgain = showAgainCheckBox.Checked;

            // OK stays disabled until one of the document-source radio buttons raises
            // CheckedChanged.
            okButton.Enabled = false;
        }

        public string AppName { get; set; }

        public bool ShowDialogAgain { get; set; }

        /// <summary>
        /// The title is built on Load, so a change to AppName after construction but before showing
        /// still appears.
        /// </summary>
        private void LinkedDocumentForm_Load(object sender, EventArgs e)
        {
            this.Text = AppName + " - Document source selection";
        }

        private void CurrentActiveDocRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            okButton.Enabled = true;
            this.DocumentSelection = DocumentSelection.Current;
        }

        private void LinkedRevitDocRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            okButton.Enabled = true;
            this.DocumentSelection = DocumentSelection.Linked;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modally shown form closes it.
            DialogResult = DialogResult.OK;
        }

        private void ShowAgainCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ShowDialogAgain = showAgainCheckBox.Checked;
        }
    }
}
