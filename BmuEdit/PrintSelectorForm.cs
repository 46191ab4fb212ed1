// Dialog that chooses the sections to print (Print Preview, Print).
using System.Windows.Forms;

namespace BmuEdit
{
    /// <summary>
    /// Four check boxes, one per printed section, set from the caller's last choice.
    /// </summary>
    public partial class PrintSelectorForm : Form
    {
        public PrintSelectorForm(bool metadata, bool parameters, bool curves, bool servos)
        {
            InitializeComponent();
            checkBoxMetadata.Checked = metadata;
            checkBoxParams.Checked = parameters;
            checkBoxCurves.Checked = curves;
            checkBoxServos.Checked = servos;
        }

        public bool Metadata { get { return checkBoxMetadata.Checked; } }
        public bool Params { get { return checkBoxParams.Checked; } }
        public bool Curves { get { return checkBoxCurves.Checked; } }
        public bool Servos { get { return checkBoxServos.Checked; } }
    }
}
