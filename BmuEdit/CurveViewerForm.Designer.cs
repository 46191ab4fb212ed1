// Designer part of CurveViewerForm: the switch and fuel drop-downs, the point table and the Close button.
namespace BmuEdit
{
    partial class CurveViewerForm
    {
        private void InitializeComponent()
        {
            this.comboBoxSwitch = new System.Windows.Forms.ComboBox();
            this.comboBoxFuel = new System.Windows.Forms.ComboBox();
            this.dataGridViewCurves = new System.Windows.Forms.DataGridView();
            this.buttonClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCurves)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxSwitch
            // 
            this.comboBoxSwitch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSwitch.Location = new System.Drawing.Point(12, 12);
            this.comboBoxSwitch.Name = "comboBoxSwitch";
            this.comboBoxSwitch.Size = new System.Drawing.Size(150, 21);
            this.comboBoxSwitch.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // comboBoxFuel
            // 
            this.comboBoxFuel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFuel.Location = new System.Drawing.Point(168, 12);
            this.comboBoxFuel.Name = "comboBoxFuel";
            this.comboBoxFuel.Size = new System.Drawing.Size(150, 21);
            this.comboBoxFuel.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // dataGridViewCurves
            // 
            this.dataGridViewCurves.AllowUserToAddRows = false;
            this.dataGridViewCurves.AllowUserToDeleteRows = false;
            this.dataGridViewCurves.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewCurves.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewCurves.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewCurves.Location = new System.Drawing.Point(12, 42);
            this.dataGridViewCurves.Name = "dataGridViewCurves";
            this.dataGridViewCurves.ReadOnly = true;
            this.dataGridViewCurves.RowHeadersVisible = false;
            this.dataGridViewCurves.Size = new System.Drawing.Size(476, 320);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(413, 372);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.Text = "Close";
            // 
            // CurveViewerForm
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(500, 407);
            this.Controls.Add(this.comboBoxSwitch);
            this.Controls.Add(this.comboBoxFuel);
            this.Controls.Add(this.dataGridViewCurves);
            this.Controls.Add(this.buttonClose);
            this.Name = "CurveViewerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Curve Viewer";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCurves)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ComboBox comboBoxSwitch;
        private System.Windows.Forms.ComboBox comboBoxFuel;
        private System.Windows.Forms.DataGridView dataGridViewCurves;
        private System.Windows.Forms.Button buttonClose;
    }
}
