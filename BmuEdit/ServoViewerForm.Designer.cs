// Designer part of ServoViewerForm: the servo table and the Close button.
namespace BmuEdit
{
    partial class ServoViewerForm
    {
        private void InitializeComponent()
        {
            this.dataGridViewServos = new System.Windows.Forms.DataGridView();
            this.buttonClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewServos)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewServos
            // 
            this.dataGridViewServos.AllowUserToAddRows = false;
            this.dataGridViewServos.AllowUserToDeleteRows = false;
            this.dataGridViewServos.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewServos.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewServos.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewServos.Location = new System.Drawing.Point(12, 12);
            this.dataGridViewServos.Name = "dataGridViewServos";
            this.dataGridViewServos.ReadOnly = true;
            this.dataGridViewServos.RowHeadersVisible = false;
            this.dataGridViewServos.Size = new System.Drawing.Size(676, 290);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(613, 312);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.Text = "Close";
            // 
            // ServoViewerForm
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(700, 347);
            this.Controls.Add(this.dataGridViewServos);
            this.Controls.Add(this.buttonClose);
            this.Name = "ServoViewerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewServos)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.DataGridView dataGridViewServos;
        private System.Windows.Forms.Button buttonClose;
    }
}
