// Tests of the local-document dialogs (version choice, reports, BMU Info, print sections, viewers),
// each driven through MainForm's own menu handler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BmuEdit.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards. Every test sets Main,
    /// so Dispose always has a form to dispose.
    /// </summary>
    public class LocalDialogTests : IDisposable
    {
        /// <summary>
        /// Every test writes to this same temp path, and each Open overwrites it.
        /// </summary>
        string Path1 = Path.Combine(Path.GetTempPath(), "local1.bmu");
        MainForm Main;

        /// <summary>
        /// Read afresh on each use, so after New, Convert or reopening it returns the new document
        /// object.
        /// </summary>
        BmuItemSource File { get { return Ui.Get<BmuItemSource>(Main, "File"); } }

        /// <summary>Opens MainForm on a default document of the given version saved at Path1.</summary>
        void Open(int version)
        {
            BmuItemEnvironment env = BmuItemDef.GetItemDef(version).NewDefaultPersistentEnvironment();
            // Setting the name lets the BMU Info test check which name the dialog shows.
            env.Name = "Boiler 1";
            BmuCsv.WriteCsv(Path1, env);
            Main = new MainForm(Path1, false);
        }

        /// <summary>Lines of the report window with the given title, which is then closed.</summary>
        static string[] Report(string title)
        {
            // Single throws when no such report, or more than one, is open. The report is
            // therefore closed here so later steps find only their own.
            Form form = Ui.OpenForms().Single(f => f is InformationalForm && f.Text == title);
            string[] lines = Ui.Find<TextBox>(form, "textBoxInfo").Lines;
            form.Close();
            return lines;
        }

        static void PickVersion(Form form, int index)
        {
            // Selecting an index and setting OK closes the version dialog with that choice.
            Ui.Find<ListBox>(form, "listBoxVersions").SelectedIndex = index;
            form.DialogResult = DialogResult.OK;
        }

        public void Dispose()
        {
            Main.Dispose();
        }

        [Fact]
        public void NewGivesDefaultDocumentOfChosenVersion()
        {
            Main = new MainForm(null, false);
            // This assumes the dialog lists versions in AvailableDefs order, so index 1 in both
            // places is the same definition.
            BmuItemDef def = BmuItemDef.AvailableDefs[1];
            Ui.WithModals(() => Ui.Click(Main, "ToolStripMenuItemNew_Click"), f => PickVersion(f, 1));
            Assert.Equal(def.Version, File.ItemDef.Version);
            Assert.Empty(BmuOp.CompareEnvironments((BmuItemEnvironment)File, def.NewDefaultPersistentEnvironment()));
        }

        [Fact]
        public void BmuInfoEditsAreSaved()
        {
            Open(1);
            string shownName = null;
            // The answer reads the shown name and changes Unit and Comment, the comment holding a
            // CRLF. Saving and rereading Path1 then proves the edits reached the file.
            Ui.WithModals(() => Ui.Click(Main, "ToolStripMenuItemProperties_Click"), f =>
            {
                MetadataForm form = (MetadataForm)f;
                shownName = form.FileName;
                form.FileUnit = "Unit 7";
                form.FileComment = "first\r\nsecond";
                form.DialogResult = DialogResult.OK;
            });
            Ui.Click(Main, "ToolStripMenuItemSave_Click");
            List<string> unknown, missing;
            BmuItemEnvironment saved = BmuCsv.ReadCsv(Path1, out unknown, out missing);
            Assert.Equal("Boiler 1", shownName);
            Assert.Equal("Unit 7", saved.Unit);
            Assert.Equal("first\r\nsecond", saved.Comment);

            // A save that can't be written is reported and leaves the document unsaved
            string folder = Path.Combine(Path.GetTempPath(), "local-gone");
            Directory.CreateDirectory(folder);
            BmuCsv.WriteCsv(Path.Combine(folder, "gone.bmu"), (BmuItemEnvironment)File);
            Main.Dispose();
            Main = new MainForm(Path.Combine(folder, "gone.bmu"), false);
            Directory.Delete(folder, true);
            File.Dirty = true;
            Assert.StartsWith("File Save Error: ", Ui.WithModals(() => Ui.Click(Main, "ToolStripMenuItemSave_Click")).Single());
            Assert.True(File.Dirty);
        }

        [Fact]
        public void ConvertVersionGivesOtherVersionAndReport()
        {
            Open(1);
            // Finds version 2's position in the list, since a list index need not equal the
            // version number.
            int other = BmuItemDef.AvailableDefs.FindIndex(d => d.Version == 2);
            Ui.WithModals(() => Ui.Click(Main, "ToolStripMenuItemConvertVersion_Click"), f => PickVersion(f, other));
            Assert.Equal(2, File.ItemDef.Version);
            Assert.Equal("Conversion Complete!", Report("Conversion Results").Last());
        }

        [Fact]
        public void CompareReportsChangedItemOnDisk()
        {
            Open(1);
            string path2 = Path.Combine(Path.GetTempPath(), "local2.bmu");
            BmuItemEnvironment changed = BmuItemDef.GetItemDef(1).NewDefaultPersistentEnvironment();
            changed.GetItem("pPurgeTime").SetStringValue(0, "45");
            BmuCsv.WriteCsv(path2, changed);
            // ChooseFile answers the file dialog with path2. The report names file B by its file
            // name and shows its 45 indented.
            Ui.WithModals(() => Ui.Click(Main, "ToolStripMenuItemCompareFiles_Click"), f => Ui.ChooseFile(f, path2));
            string[] lines = Report("Comparison Results");
            Assert.Contains("File B (Disk): local2.bmu", lines);
            Assert.Contains("    File B: 45", lines);
        }

        [Fact]
        public void CheckRulesListsBrokenRule()
        {
            Open(1);
            File.GetItem("pPurgeTime").SetStringValue(0, "10");
            Ui.Click(Main, "ToolStripMenuItemCheckRules_Click");
            Assert.Contains("Purge time (s), at least 15", Report("Rule Check - Bad Parameters"));
        }

        [Fact]
        public void ServoViewerShowsDocumentValues()
        {
            Open(1);
            // Index 3 is the fourth servo, whose closed limit becomes 12.
            File.GetItem("pClosedLimitDegrees").SetStringValue(3, "12");
            // The names are listed in the grid's column order starting at column 1, so names[c] is
            // checked against cell c + 1.
            List<string> names = new List<string> { "pServoFunction", "pClosedLimitDegrees", "pOpenLimitDegrees", "pServoDeadband",
                "pServoDegreesPer360mS", "pServo90DegOhms", "pServoPotOhms", "pA2DAtZeroDegrees" };
            DataGridView grid = null;
            // The grid is grabbed while the viewer is open. The viewer is then closed with Cancel,
            // but the grid's rows can still be read.
            Ui.WithModals(() => Ui.Click(Main, "ToolStripMenuItemServoViewer_Click"), f => grid = Ui.Find<DataGridView>(f, "dataGridViewServos"));
            Assert.Equal(10, grid.Rows.Count);
            for (int i = 0; i < 10; i++)
                for (int c = 0; c < names.Count; c++)
                    Assert.Equal(File.GetItem(names[c]).GetValueDisplayString(i), grid.Rows[i].Cells[c + 1].Value);
            Assert.Equal("12", grid.Rows[3].Cells[2].Value);
        }

        [Fact]
        public void CurveViewerShowsChosenGroupPoints()
        {
            Open(1);
            CurveAdaptor curves = new CurveAdaptor(File);
            string curve = curves.GetCurveNames()[1];
            // Setting the group length of switch 1, fuel 2 to 4 gives four rows. This assumes
            // combo indices 1 and 2 pick that same group.
            curves.GetGroupLengthItem(1, 2).SetStringValue(0, "4");
            curves.GetCurveItem(curve, 1, 2).SetStringValue(2, "77");
            DataGridView grid = null;
            Ui.WithModals(() => Ui.Click(Main, "ToolStripMenuItemCurveViewer_Click"), f =>
            {
                Ui.Find<ComboBox>(f, "comboBoxSwitch").SelectedIndex = 1;
                Ui.Find<ComboBox>(f, "comboBoxFuel").SelectedIndex = 2;
                grid = Ui.Find<DataGridView>(f, "dataGridViewCurves");
            });
            Assert.Equal(4, grid.Rows.Count);
            Assert.Equal(curves.GetCurveItem(curve, 1, 2).GetValueDisplayString(2), grid.Rows[2].Cells[curve].Value);
            Assert.Equal("77", grid.Rows[2].Cells[curve].Value);
        }

        [Fact]
        public void PrintPreviewKeepsSectionChoice()
        {
            Open(1);
            bool allTicked = false, previewShown = false;
            // Two modals open in turn: first the section selector, then the preview. The answer
            // tells them apart by type.
            Ui.WithModals(() => Ui.Click(Main, "ToolStripMenuItemPrintPreview_Click"), f =>
            {
                PrintSelectorForm form = f as PrintSelectorForm;
                if (form == null)
                {
                    previewShown = f is PrintPreviewDialog;
                    return;
                }
                // The selector opens with all four sections ticked. Unticking Curves and pressing
                // OK must leave PrintCurves false on the main form.
                allTicked = form.Metadata && form.Params && form.Curves && form.Servos;
                Ui.Find<CheckBox>(form, "checkBoxCurves").Checked = false;
                form.DialogResult = DialogResult.OK;
            });
            Assert.True(allTicked);
            Assert.True(previewShown);
            Assert.False(Ui.Get<bool>(Main, "PrintCurves"));
        }
    }
}
