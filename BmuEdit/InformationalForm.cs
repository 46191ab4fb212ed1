// Modeless window showing a report (rule check, conversion, comparison) as read-only text.
using System;
using System.Windows.Forms;

namespace BmuEdit
{
    /// <summary>
    /// Resizable window with one read-only, scrollable text area.
    /// </summary>
    public partial class InformationalForm : Form
    {
        public InformationalForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Text with lines separated by "\n".
        /// </summary>
        public string Info
        {
            set { textBoxInfo.Lines = value.Split('\n'); }
        }

        /// <summary>
        /// One line per element.
        /// </summary>
        public string[] InfoLines
        {
            set { textBoxInfo.Lines = value; }
        }

        private void InformationalForm_Shown(object sender, EventArgs e)
        {
            // The text box selects all its text when it takes the focus; the report opens unselected.
            textBoxInfo.Select(0, 0);
        }
    }
}
