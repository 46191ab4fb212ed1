// Tests of the main window's group tree, item grid, search, value editing and printed parameters.
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BmuEditLibrary;
using Xunit;

namespace BmuEdit.Tests
{
    /// <summary>
    /// Each test opens its own temp-folder file, and a rerun overwrites it.
    /// </summary>
    public class CatalogTests
    {
        /// <summary>
        /// Saves a default version-1 document under the given name in the temp folder and returns
        /// the full path.
        /// </summary>
        static string Write(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            BmuCsv.WriteCsv(path, BmuItemDef.GetItemDef(1).NewDefaultPersistentEnvironment());
            return path;
        }

        /// <summary>Opens the file in a shown main window; showing lets the first group fill the grid.</summary>
        static MainForm Open(string name)
        {
            MainForm form = new MainForm(Write(name), false);
            form.Show();
            return form;
        }

        /// <summary>
        /// Closes a form whose document was edited, answering Yes to every modal box the close
        /// raises so the window actually closes.
        /// </summary>
        static void CloseDiscarding(MainForm form)
        {
            Ui.WithModals(form.Close, box => Ui.Press(box, DialogResult.Yes));
        }

        /// <summary>
        /// These three helpers read form members by name through reflection. Doc returns whichever
        /// document object is current, which changes when another file is opened.
        /// </summary>
        static DataGridView Grid(MainForm form) { return Ui.Get<DataGridView>(form, "ItemsGridView"); }
        static TreeView Tree(MainForm form) { return Ui.Get<TreeView>(form, "treeViewGroups"); }
        static BmuItemSource Doc(MainForm form) { return Ui.Get<BmuItemSource>(form, "File"); }

        static void Select(MainForm form, string group)
        {
            // Nodes.Find(key, true) searches every level by node Name, and [0] throws when no node
            // has that name. Setting SelectedNode makes the form refill the grid with that group's
            // items.
            Tree(form).SelectedNode = Tree(form).Nodes.Find(group, true)[0];
        }

        static string[] DocNums(MainForm form)
        {
            // Takes the document-number cell of every grid row in display order. The cast assumes
            // the cells hold strings.
            return Grid(form).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[MainForm._nNumCol].Value).ToArray();
        }

        static DataGridViewRow Row(MainForm form, string docNum)
        {
            // First throws when no row has the number, so calling this also asserts that the item
            // is shown.
            return Grid(form).Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[MainForm._nNumCol].Value == docNum);
        }

        [Fact]
        public void OpenedDocumentShowsGroupsItemsSearchAndJump()
        {
            MainForm form = Open("catalog.bmu");
            TreeNode root = Tree(form).Nodes[0];
            Assert.Equal("Bmu", root.Name);
            Assert.Equal("BMU parameters", root.Text);
            // The root's children are matched by Name. Curves, at index 3, holds one child per
            // fuel.
            Assert.Equal(new[] { "SerialNumber", "General", "Servos", "Curves" }, root.Nodes.Cast<TreeNode>().Select(n => n.Name));
            Assert.Equal(new[] { "Oil", "Gas", "Fuel 3" }, root.Nodes[3].Nodes.Cast<TreeNode>().Select(n => n.Text));

            string[] nums = DocNums(form);
            // Rows are sorted ordinally by document number. By that order "10.1" would sort before
            // "2.1", since '1' is less than '2'.
            Assert.Equal(nums.OrderBy(n => n, System.StringComparer.Ordinal), nums);
            Assert.Equal("1.1", nums[0]);
            // Only the Value column may be edited.
            Assert.Equal(new[] { "Value" }, Grid(form).Columns.Cast<DataGridViewColumn>().Where(c => !c.ReadOnly).Select(c => c.Name));
            DataGridViewRow servos = Row(form, "3.1");
            // An item with 10 values shows them in one cell joined by ", ". An item with no
            // minimum shows "" in the Min column.
            Assert.Equal(string.Join(", ", Enumerable.Repeat("None", 10)), servos.Cells[MainForm._nValueCol].Value);
            Assert.Equal("", servos.Cells[MainForm._nMinCol].Value);
            Assert.Equal("Servos", servos.Cells[MainForm._nGrpCol].Value);

            // Name, description and document number, ignoring case, within the selected group.
            TextBox search = Ui.Get<TextBox>(form, "textBoxSearch");
            Select(form, "General");
            // Each case pairs a search text with the space-joined numbers expected in General.
            // "TIME" matches two items ignoring case, "2.2" matches by number, and "degrees"
            // matches nothing there, so the join is "".
            foreach (var c in new[] { new { Text = "TIME", Nums = "2.1 2.2" }, new { Text = "needs a FUEL", Nums = "2.3" },
                new { Text = "2.2", Nums = "2.2" }, new { Text = "degrees", Nums = "" } })
            {
                search.Text = c.Text;
                Assert.Equal(c.Nums, string.Join(" ", DocNums(form)));
            }
            // Picking another group clears the search box, so all 8 Servos items show again.
            Select(form, "Servos");
            Assert.Equal("", search.Text);
            Assert.Equal(8, DocNums(form).Length);

            Select(form, "Bmu");
            // The jump handler takes the row from the menu item's Tag and selects that row's group
            // node, even when the whole root is selected.
            Ui.Call(form, "ItemContextMenuItemGroupJump_Click", new ToolStripMenuItem { Tag = Row(form, "2.2") }, System.EventArgs.Empty);
            Assert.Equal("General", Tree(form).SelectedNode.Name);
            form.Close();
        }

        [Fact]
        public void EditingChangesOnlyTheCurrentDocumentAndRefusesBadValues()
        {
            MainForm form = Open("edit-old.bmu");
            BmuItemSource old = Doc(form);
            // Opening a second file must raise no message box and must replace the document
            // object. Later edits are then checked against both objects.
            Assert.Empty(RecentFilesTests.OpenThroughDialog(form, Write("edit-new.bmu")));
            BmuItemSource doc = Doc(form);
            Assert.NotSame(old, doc);
            Select(form, "General");
            DataGridViewCell cell = Row(form, "2.1").Cells[MainForm._nValueCol];

            // Assigning the cell runs the form's validation. "20" passes with no box, lands at
            // value 0 of the new document and marks it dirty, while the first document keeps its
            // default 30 and stays clean.
            Assert.Empty(Ui.WithModals(() => cell.Value = "20"));
            Assert.Equal("20", doc.GetItem("pPurgeTime").GetStringValue(0));
            Assert.True(doc.Dirty);
            Assert.Equal("30", old.GetItem("pPurgeTime").GetStringValue(0));
            Assert.False(old.Dirty);

            // Each bad text, whether non-numeric or two values for a one-value item, raises
            // exactly one "Invalid Value" box. Both the cell and the item keep 20.
            foreach (string bad in new[] { "700", "abc", "20, 21" })
            {
                Assert.StartsWith("Invalid Value: ", Ui.WithModals(() => cell.Value = bad).Single());
                Assert.Equal("20", cell.Value);
                Assert.Equal("20", doc.GetItem("pPurgeTime").GetStringValue(0));
            }
            // a number in place of a servo function name is outside the list
            Select(form, "Servos");
            cell = Row(form, "3.1").Cells[MainForm._nValueCol];
            string functions = (string)cell.Value;
            // Substring(4) drops the leading "None", so only the first function is replaced. For
            // example "None, None, …" becomes "20, None, …" with the other nine unchanged.
            Assert.StartsWith("Invalid Value: ", Ui.WithModals(() => cell.Value = "20" + functions.Substring(4)).Single());
            Assert.Equal(functions, cell.Value);
            Assert.Equal("None", doc.GetItem("pServoFunction").GetStringValue(0));
            // The document is dirty, so closing asks for confirmation before the window goes.
            CloseDiscarding(form);
        }

        [Fact]
        public void PrintingProducesPagesFromTheGroupsPrintData()
        {
            MainForm form = Open("print.bmu");
            // Each entry carries a header path from the root title down. Each row in Columns holds
            // the number, then the description, then the value, e.g. General's first row ends in
            // the purge default "30".
            List<GroupPrintData> data = BmuCatalogs.GetGroupsPrintData(Doc(form));
            Assert.Equal(new[] { "BMU parameters", "Serial number" }, data[0].HeaderPath);
            Assert.Equal(new[] { "1.1", "Serial number: final test month" }, data[0].Columns[0].Take(2));
            Assert.Equal("BMU parameters/Curves/Oil", string.Join("/", data[3].HeaderPath));
            Assert.Equal(new[] { "2.1", "2.2", "2.3" }, data[1].Columns.Select(r => r[0]));
            Assert.Equal("30", data[1].Columns[0][2]);

            PrintDocument document = Ui.Get<PrintDocument>(form, "BMUPrintDocument");
            // The preview controller renders pages in memory instead of sending them to a printer.
            // GetPreviewPageInfo then counts the pages drawn.
            PreviewPrintController preview = new PreviewPrintController();
            document.PrintController = preview;
            document.Print();
            Assert.True(preview.GetPreviewPageInfo().Length > 2);

            // On pages too short for a whole table, each table is drawn from the top of a page.
            int pages = 0;
            // This handler runs after the form's own page handler. It cancels after 200 pages so a
            // layout that never finishes cannot loop.
            document.PrintPage += (s, e) => e.Cancel = ++pages > 200;
            // The bottom margin is paper height minus 250, which leaves a band from 100 to 250
            // hundredths of an inch. On a 1100-high page the bottom margin is 850.
            document.DefaultPageSettings.Margins = new Margins(100, 100, 100, document.DefaultPageSettings.PaperSize.Height - 250);
            document.PrintController = new PreviewPrintController();
            document.Print();
            // At least 3 pages shows the tables were spread across pages. Staying at or below 200
            // shows printing ended by itself.
            Assert.InRange(pages, 3, 200);
            form.Close();
        }
    }
}
