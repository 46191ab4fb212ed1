// Designer part of PrintSelectorForm: a check box per section and the OK and Cancel buttons.
namespace BmuEdit
{
    partial class PrintSelectorForm
    {
        private void InitializeComponent()
        {
            this.checkBoxMetadata = new System.Windows.Forms.CheckBox();
            this.checkBoxParams = new System.Windows.Forms.CheckBox();
            this.checkBoxCurves = new System.Windows.Forms.CheckBox();
            this.checkBoxServos = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBoxMetadata
            // 
            this.checkBoxMetadata.Location = new System.Drawing.Point(12, 12);
            this.checkBoxMetadata.Name = "checkBoxMetadata";
            this.checkBoxMetadata.Size = new System.Drawing.Size(150, 20);
            this.checkBoxMetadata.Text = "BMU Info";
            // 
            // checkBoxParams
            // 
            this.checkBoxParams.Location = new System.Drawing.Point(12, 36);
            this.checkBoxParams.Name = "checkBoxParams";
            this.checkBoxParams.Size = new System.Drawing.Size(150, 20);
            this.checkBoxParams.Text = "Parameters";
            // 
            // checkBoxCurves
            // 
            this.checkBoxCurves.Location = new System.Drawing.Point(12, 60);
            this.checkBoxCurves.Name = "checkBoxCurves";
            this.checkBoxCurves.Size = new System.Drawing.Size(150, 20);
            this.checkBoxCurves.Text = "Curves";
            // 
            // checkBoxServos
            // 
            this.checkBoxServos.Location = new System.Drawing.Point(12, 84);
            this.checkBoxServos.Name = "checkBoxServos";
            this.checkBoxServos.Size = new System.Drawing.Size(150, 20);
            this.checkBoxServos.Text = "Servos";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(12, 112);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(93, 112);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.Text = "Cancel";
            // 
            // PrintSelectorForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(180, 147);
            this.Controls.Add(this.checkBoxMetadata);
            this.Controls.Add(this.checkBoxParams);
            this.Controls.Add(this.checkBoxCurves);
            this.Controls.Add(this.checkBoxServos);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintSelectorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Print Sections";
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.CheckBox checkBoxMetadata;
        private System.Windows.Forms.CheckBox checkBoxParams;
        private System.Windows.Forms.CheckBox checkBoxCurves;
        private System.Windows.Forms.CheckBox checkBoxServos;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
