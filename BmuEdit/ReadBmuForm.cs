// The dialog that reads a BMU's persistent items into a new document, showing progress.
using System;
using System.Windows.Forms;

namespace BmuEdit
{
    /// <summary>
    /// Reads the persistent items of a BMU
    /// </summary>
    public partial class ReadBmuForm : Form
    {
        /// <summary>
        /// The items read, set when the dialog ends with OK
        /// </summary>
        public BmuItemEnvironment Environment;

        public ReadBmuForm()
        {
            InitializeComponent();
        }

        private void ReadBmuForm_Shown(object sender, EventArgs e)
        {
            BmuSelectForm SelectForm = new BmuSelectForm();
            if (SelectForm.ShowDialogIfNeeded() != DialogResult.OK)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            BmuConnection Connection = SelectForm.SelectedConnection;
            try
            {
                labelStatus.Text = "Reading from BMU";
                Environment = BmuOp.ReadPersistentEnvironmentFromBmu(Connection, ReportProgress, Connection.GetAvailableSwitches());
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "BMU Read Error");
                DialogResult = DialogResult.Cancel;
            }
            finally
            {
                Connection.Close();
            }
        }

        private void ReportProgress(int SoFar, int Total)
        {
            progressBar.Maximum = Total;
            progressBar.Value = SoFar;
            Application.DoEvents();
        }
    }
}
