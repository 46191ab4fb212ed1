// Read-only table of one curve group's points, chosen by switch position and fuel (Tools > Curve Viewer).
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BmuEdit
{
    /// <summary>
    /// Shows the points of the chosen switch position and fuel: a row per point up to the group's
    /// length, a column per curve.
    /// </summary>
    public partial class CurveViewerForm : Form
    {
        private CurveAdaptor Curves;

        public CurveViewerForm(BmuItemSource file)
        {
            InitializeComponent();
            Curves = new CurveAdaptor(file);
            comboBoxSwitch.Items.AddRange(Curves.SwitchPositionNames);
            comboBoxFuel.Items.AddRange(Curves.FuelNames);
            dataGridViewCurves.Columns.Add("Point", "Point");
            foreach (string Name in Curves.GetCurveNames())
                dataGridViewCurves.Columns.Add(Name, Name);
            comboBoxSwitch.SelectedIndex = 0;
            comboBoxFuel.SelectedIndex = 0;
        }

        /// <summary>
        /// Refills the rows whenever either drop-down changes.
        /// </summary>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int Sw = comboBoxSwitch.SelectedIndex;
            int Fu = comboBoxFuel.SelectedIndex;
            if (Sw < 0 || Fu < 0)
                return;
            dataGridViewCurves.Rows.Clear();
            int Length = Curves.GetGroupLengthItem(Sw, Fu).GetInt16Val(0);
            for (int i = 0; i < Length; i++)
            {
                List<string> Row = new List<string>();
                Row.Add((i + 1).ToString());
                foreach (string Name in Curves.GetCurveNames())
                    Row.Add(Curves.GetCurveItem(Name, Sw, Fu).GetValueDisplayString(i));
                dataGridViewCurves.Rows.Add(Row.ToArray());
            }
        }
    }
}
