// The dialog that writes a document to a BMU, showing progress and asking the writer's questions.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BmuEdit
{
    /// <summary>
    /// Writes a document to a BMU
    /// </summary>
    public partial class WriteBmuForm : Form
    {
        private BmuItemEnvironment Environment;

        public WriteBmuForm(BmuItemEnvironment environment)
        {
            InitializeComponent();
            Environment = environment;
        }

        /// <summary>
        /// Runs the whole write when the dialog first appears. It picks a connection, wires the
        /// writer's three events to this dialog, and writes. The finally block closes the
        /// connection and enables OK whether the write finished or threw.
        /// </summary>
        private void WriteBmuForm_Shown(object sender, EventArgs e)
        {
            BmuSelectForm SelectForm = new BmuSelectForm();
            if (SelectForm.ShowDialogIfNeeded() != DialogResult.OK)
            {
                // Setting DialogResult on the modal dialog closes it without writing anything.
                DialogResult = DialogResult.Cancel;
                return;
            }
            BmuEnvironmentWriter Writer = new BmuEnvironmentWriter();
            Writer.Environment = Environment;
            Writer.Connection = SelectForm.SelectedConnection;
            // These handlers update this dialog while WriteEnvironmentToBmu runs inside this Shown
            // handler.
            Writer.ProgressMade += ReportProgress;
            Writer.NewOperationName += ShowOperation;
            Writer.InteractionRequired += AskUser;
            try
            {
                Writer.WriteEnvironmentToBmu();
                labelStatus.Text = "Write finished";
            }
            catch (Exception ex)
            {
                labelStatus.Text = "Write failed";
                MessageBox.Show(ex.Message, "BMU Write Error");
            }
            finally
            {
                Writer.Connection.Close();
                // OK stays disabled until the write ends, so the user can close the dialog only
                // after it.
                buttonOK.Enabled = true;
            }
        }

        private void ReportProgress(int SoFar, int Total)
        {
            // Maximum is set before Value so that a Value up to Total is in range. For example, 30
            // of 120 shows a quarter-filled bar.
            progressBar.Maximum = Total;
            progressBar.Value = SoFar;
            // The write keeps the UI thread busy, so DoEvents lets the bar and label repaint in
            // the meantime.
            Application.DoEvents();
        }

        private void ShowOperation(string Message)
        {
            labelStatus.Text = Message;
            Application.DoEvents();
        }

        /// <summary>
        /// Shows the writer's question with one button per choice; returns the index pressed
        /// </summary>
        private int AskUser(string Caption, string Message, string[] Choices, int DefaultChoice)
        {
            // Ask.Tag holds the answer. It starts as DefaultChoice, and a button's click replaces
            // it with that button's index, so DefaultChoice is returned only when no button is
            // clicked.
            Form Ask = new Form();
            Ask.Text = Caption;
            Ask.ControlBox = false;
            Ask.StartPosition = FormStartPosition.CenterScreen;
            Ask.ClientSize = new Size(480, 240);
            Ask.Tag = DefaultChoice;
            TextBox MessageText = new TextBox();
            MessageText.Multiline = true;
            MessageText.ReadOnly = true;
            MessageText.ScrollBars = ScrollBars.Vertical;
            // A multiline TextBox breaks lines only at \r\n, so each lone \n is widened to \r\n.
            MessageText.Text = Message.Replace("\n", "\r\n");
            MessageText.SetBounds(12, 12, 456, 180);
            Ask.Controls.Add(MessageText);
            for (int i = 0; i < Choices.Length; i++)
            {
                Button Choice = new Button();
                Choice.Text = Choices[i];
                Choice.Tag = i;
                // Buttons are 144 wide at a 152 step. Choice 0 starts at x 12 and choice 2 at x
                // 316, ending at 460; a fourth button would start at 468 and run past the 480-wide
                // client area.
                Choice.SetBounds(12 + i * 152, 204, 144, 25);
                // DialogResult OK closes the modal form, and the Click handler stores the index
                // before ShowDialog returns.
                Choice.DialogResult = DialogResult.OK;
                Choice.Click += (s, e) => Ask.Tag = ((Button)s).Tag;
                Ask.Controls.Add(Choice);
            }
            Ask.ShowDialog();
            return (int)Ask.Tag;
        }
    }
}
