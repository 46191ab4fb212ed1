// Read-only table of the document's servo settings (Tools > Servo Viewer).
using System.Collections.Generic;
using System.Windows.Forms;

namespace BmuEdit
{
    /// <summary>
    /// Shows ServoData: a column per header, a row per servo.
    /// </summary>
    public partial class ServoViewerForm : Form
    {
        public ServoViewerForm(BmuItemSource file)
        {
            InitializeComponent();
            ServoData Servos = new ServoData();
            Servos.GetServoData(file);
            Text = Servos.Description;
            foreach (string Header in Servos.ServoColumnHeaders)
                dataGridViewServos.Columns.Add(Header, Header);
            foreach (List<string> Row in Servos.Values)
                dataGridViewServos.Rows.Add(Row.ToArray());
        }
    }
}
