// Dialog that edits a local document's unit, name, location and comment (File > BMU Info).
using System.Windows.Forms;

namespace BmuEdit
{
    /// <summary>
    /// Text fields for the document's metadata; the caller reads them back after OK.
    /// </summary>
    public partial class MetadataForm : Form
    {
        public MetadataForm()
        {
            InitializeComponent();
        }

        public string FileUnit
        {
            get { return textBoxUnit.Text; }
            set { textBoxUnit.Text = value; }
        }

        public string FileName
        {
            get { return textBoxName.Text; }
            set { textBoxName.Text = value; }
        }

        public string FileLocation
        {
            get { return textBoxLocation.Text; }
            set { textBoxLocation.Text = value; }
        }

        public string FileComment
        {
            get { return textBoxComment.Text; }
            set { textBoxComment.Text = value; }
        }
    }
}
