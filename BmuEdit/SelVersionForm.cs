// Dialog that picks one of the loaded item definition versions (File > New, Convert Version).
using System.Windows.Forms;

namespace BmuEdit
{
    /// <summary>
    /// Lists the loaded item definitions by release name, the first one chosen.
    /// </summary>
    public partial class SelVersionForm : Form
    {
        public SelVersionForm()
        {
            InitializeComponent();
            foreach (BmuItemDef Def in BmuItemDef.AvailableDefs)
                listBoxVersions.Items.Add(Def.ReleaseName);
            listBoxVersions.SelectedIndex = 0;
        }

        /// <summary>
        /// Version number of the chosen definition.
        /// </summary>
        public int SelectedVersion
        {
            get { return BmuItemDef.AvailableDefs[listBoxVersions.SelectedIndex].Version; }
        }
    }
}
