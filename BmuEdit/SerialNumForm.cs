// The factory dialog that shows an online BMU's serial number and sets a new one.
using System;
using System.Globalization;
using System.Windows.Forms;
using BmuEditLibrary;

namespace BmuEdit
{
    /// <summary>
    /// Sets the serial number of the BMU being edited online
    /// </summary>
    public partial class SerialNumForm : Form
    {
        private BmuItemSource File;
        private DataGridView Grid;

        public SerialNumForm(BmuItemSource file, DataGridView grid)
        {
            InitializeComponent();
            File = file;
            Grid = grid;
            labelCurrent.Text = "Current serial number: " + BmuOp.GetSerialNumber(File);
            textBoxSerial.Text = BmuOp.SerialNumberForDate(DateTime.Now, File.ItemDef.Version);
        }

        private void buttonSet_Click(object sender, EventArgs e)
        {
            uint Value;
            if (!uint.TryParse(textBoxSerial.Text, NumberStyles.HexNumber, null, out Value))
            {
                MessageBox.Show("The serial number must be a hexadecimal number.", "Invalid Serial Number");
                return;
            }
            BmuOp.SetSerialNumber(File, textBoxSerial.Text);
            // Shows the new value in the grid rows of the serial number items
            foreach (BmuItem Item in BmuOp.GetSerialNumberItems(File, textBoxSerial.Text))
            {
                foreach (DataGridViewRow Row in Grid.Rows)
                {
                    if (((ItemTag)Row.Tag).ItemName == Item.Name)
                        Row.Cells[MainForm._nValueCol].Value = string.Join(", ", Item.GetStringValues());
                }
            }
            DialogResult = DialogResult.OK;
        }
    }
}
