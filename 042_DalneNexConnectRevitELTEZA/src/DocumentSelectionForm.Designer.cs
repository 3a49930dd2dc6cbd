namespace DalneNex.Connect.Revit.ELTEZA
{
    partial class DocumentSelectionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentSelectionForm));
            this.infoLabel = new System.Windows.Forms.Label();
            this.docSourcesGroupBox = new System.Windows.Forms.GroupBox();
            this.linkedRevitDocRadioButton = new System.Windows.Forms.RadioButton();
            this.currentActiveDocRadioButton = new System.Windows.Forms.RadioButton();
            this.showAgainCheckBox = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.docSourcesGroupBox.SuspendLayout();
            this.SuspendLayout();
            //
            // infoLabel
            //
            this.infoLabel.AutoSize = true;
            this.infoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel.Location = new System.Drawing.Point(12, 9);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(153, 15);
            this.infoLabel.TabIndex = 0;
            this.infoLabel.Text = "Select dodument info label";
            //
            // docSourcesGroupBox
            //
            this.docSourcesGroupBox.Controls.Add(this.linkedRevitDocRadioButton);
            this.docSourcesGroupBox.Controls.Add(this.currentActiveDocRadioButton);
            this.docSourcesGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.docSourcesGroupBox.Location = new System.Drawing.Point(12, 86);
            this.docSourcesGroupBox.Name = "docSourcesGroupBox";
            this.docSourcesGroupBox.Size = new System.Drawing.Size(268, 92);
            this.docSourcesGroupBox.TabIndex = 1;
            this.docSourcesGroupBox.TabStop = false;
            this.docSourcesGroupBox.Text = "Document sources";
            //
            // linkedRevitDocRadioButton
            //
            this.linkedRevitDocRadioButton.AutoSize = true;
            this.linkedRevitDocRadioButton.Location = new System.Drawing.Point(13, 56);
            this.linkedRevitDocRadioButton.Name = "linkedRevitDocRadioButton";
            this.linkedRevitDocRadioButton.Size = new System.Drawing.Size(150, 19);
            this.linkedRevitDocRadioButton.TabIndex = 1;
            this.linkedRevitDocRadioButton.TabStop = true;
            this.linkedRevitDocRadioButton.Text = "Linked Revit document";
            this.linkedRevitDocRadioButton.UseVisualStyleBackColor = true;
            this.linkedRevitDocRadioButton.CheckedChanged += new System.EventHandler(this.LinkedRevitDocRadioButton_CheckedChanged);
            //
            // currentActiveDocRadioButton
            //
            this.currentActiveDocRadioButton.AutoSize = true;
            this.currentActiveDocRadioButton.Location = new System.Drawing.Point(13, 29);
            this.currentActiveDocRadioButton.Name = "currentActiveDocRadioButton";
            this.currentActiveDocRadioButton.Size = new System.Drawing.Size(186, 19);
            this.currentActiveDocRadioButton.TabIndex = 0;
            this.currentActiveDocRadioButton.TabStop = true;
            this.currentActiveDocRadioButton.Text = "Currect active Revit document";
            this.currentActiveDocRadioButton.UseVisualStyleBackColor = true;
            this.currentActiveDocRadioButton.CheckedChanged += new System.EventHandler(this.CurrentActiveDocRadioButton_CheckedChanged);
            //
            // showAgainCheckBox
            //
            this.showAgainCheckBox.AutoSize = true;
            this.showAgainCheckBox.Location = new System.Drawing.Point(12, 204);
            this.showAgainCheckBox.Name = "showAgainCheckBox";
            this.showAgainCheckBox.Size = new System.Drawing.Size(146, 17);
            this.showAgainCheckBox.TabIndex = 2;
            this.showAgainCheckBox.Text = "Show this selection again";
            this.showAgainCheckBox.UseVisualStyleBackColor = true;
            this.showAgainCheckBox.CheckedChanged += new System.EventHandler(this.ShowAgainCheckBox_CheckedChanged);
            //
            // okButton
            //
            this.okButton.Location = new System.Drawing.Point(499, 199);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(100, 25);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            //
            // DocumentSelectionForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(605, 232);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.showAgainCheckBox);
            this.Controls.Add(this.docSourcesGroupBox);
            this.Controls.Add(this.infoLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DocumentSelectionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DocumentSelectionForm";
            this.Load += new System.EventHandler(this.LinkedDocumentForm_Load);
            this.docSourcesGroupBox.ResumeLayout(false);
            this.docSourcesGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label infoLabel;
        private System.Windows.Forms.GroupBox docSourcesGroupBox;
        private System.Windows.Forms.RadioButton linkedRevitDocRadioButton;
        private System.Windows.Forms.RadioButton currentActiveDocRadioButton;
        private System.Windows.Forms.CheckBox showAgainCheckBox;
        private System.Windows.Forms.Button okButton;
    }
}
