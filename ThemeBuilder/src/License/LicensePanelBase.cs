using System.ComponentModel;
using System.Windows.Forms;

namespace Wisej.License
{
    /// <summary>
    /// UserControl base class.
    /// </summary>
    internal class LicensePanelBase : UserControl
    {
    #region Fields

        private CustomTextCollection _customTexts = new CustomTextCollection();

    #endregion

    #region Members

        /// <summary>
        /// Updates the control after a retranslate operation.
        /// </summary>
        protected virtual void UpdatePanel()
        { }

    #endregion

    #region Properties

        protected LicenseForm LicenseForm 
        { 
            // A direct cast. It is null before the panel has a parent form and throws
            // InvalidCastException on any other form type.
            get { return (LicenseForm)this.ParentForm; }
        }

        /// <summary>
        /// Content serialisation makes the designer write the items into InitializeComponent rather
        /// than replacing the collection.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CustomTextCollection CustomTexts
        {
            get { return _customTexts; }
        }

        #endregion

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LicensePanelBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "LicensePanelBase";
            this.ResumeLayout(false);

        }
    }
}
