/*
 * Windows Forms dialog that shows a WPF user control: the designer code docks one ElementHost over
 * the whole client area, and the second constructor puts the given control into it. Dispose
 * releases the designer components container before the base form.
 */
using System.Windows.Forms;
using QProductProperties;
using System.Windows.Controls;
using System.Windows.Media;
using QProductBrowse.Common;

namespace QProductBrowse.SrcProperties
{
    public class PropertiesHost : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Integration.ElementHost m_propertiesHost;

        public PropertiesHost()
        {
            InitializeComponent();
        }

        public PropertiesHost(System.Windows.Controls.UserControl uc)
            : this()
        {
            m_propertiesHost.Child = uc;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.m_propertiesHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // m_propertiesHost
            // 
            this.m_propertiesHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_propertiesHost.Location = new System.Drawing.Point(0, 0);
            this.m_propertiesHost.Name = "m_propertiesHost";
            this.m_propertiesHost.Size = new System.Drawing.Size(527, 556);
            this.m_propertiesHost.TabIndex = 0;
            this.m_propertiesHost.Text = "Product Properties";
            this.m_propertiesHost.Child = null;
            // 
            // PropertiesHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(527, 556);
            this.Controls.Add(this.m_propertiesHost);
            this.Name = "PropertiesHost";
            this.Text = "PropertiesHost";
            this.ResumeLayout(false);

        }
        #endregion
    }

}
