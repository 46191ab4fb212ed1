// Tests of File > Recent Files: the list opened files leave, clicking its entries, and keeping it
// in the registry between runs.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace BmuEdit.Tests
{
    public class RecentFilesTests
    {
        /// <summary>
        /// File > Open: types the path into Mono's file dialog and presses its Open button.
        /// </summary>
        internal static List<string> OpenThroughDialog(MainForm form, string path)
        {
            return Ui.WithModals(() => Ui.Click(form, "ToolStripMenuItemOpen_Click"), dialog =>
            {
                if (Ui.MessageText(dialog) != null)
                    return;
                Ui.ChooseFile(dialog, path);
            });
        }

        /// <summary>The File menu's recent entries.</summary>
        static List<ToolStripItem> Entries(MainForm form)
        {
            ToolStripItemCollection items = Ui.Get<ToolStripMenuItem>(form, "toolStripMenuItemFile").DropDownItems;
            int first = items.IndexOf(Ui.Get<ToolStripMenuItem>(form, "ToolStripMenuItemRecentFiles")) + 1;
            return items.Cast<ToolStripItem>().Skip(first).TakeWhile(i => !(i is ToolStripSeparator)).ToList();
        }

        static string[] Paths(MainForm form)
        {
            return Entries(form).Select(i => i.ToolTipText).ToArray();
        }

        [Fact]
        public void OpenedFilesAreListedNewestFirstAndKept()
        {
            Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\Northwind Controls\\BMU Edit\\Recent Files", false);
            string[] paths = new string[3];
            for (int i = 0; i < 3; i++)
            {
                paths[i] = Path.Combine(Path.GetTempPath(), "recent" + i + ".bmu");
                BmuCsv.WriteCsv(paths[i], BmuItemDef.GetItemDef(1).NewDefaultPersistentEnvironment());
            }
            MainForm form = new MainForm(null, false);
            form.Show();
            ToolStripMenuItem placeholder = Ui.Get<ToolStripMenuItem>(form, "ToolStripMenuItemRecentFiles");
            Assert.True(placeholder.Available && !placeholder.Enabled);

            foreach (string path in new[] { paths[0], paths[1], paths[2], paths[0] })
                Assert.Empty(OpenThroughDialog(form, path));
            Assert.Equal(new[] { paths[0], paths[2], paths[1] }, Paths(form));
            Assert.Equal("&1 recent0.bmu", Entries(form)[0].Text);
            Assert.False(placeholder.Available);

            // A file that fails to open changes neither the document nor the list.
            BmuItemSource doc = Ui.Get<BmuItemSource>(form, "File");
            string bad = Path.Combine(Path.GetTempPath(), "recent-bad.bmu");
            File.WriteAllText(bad, "not a BMU file\n");
            Assert.StartsWith("File Open Error: ", OpenThroughDialog(form, bad).Single());
            Assert.Same(doc, Ui.Get<BmuItemSource>(form, "File"));
            Assert.Equal(new[] { paths[0], paths[2], paths[1] }, Paths(form));

            // Unsaved changes are kept when the user declines to close them.
            doc.Dirty = true;
            Assert.StartsWith("Confirm File Close: ", Ui.WithModals(() => Entries(form)[2].PerformClick(), box => Ui.Press(box, DialogResult.No)).Single());
            Assert.Same(doc, Ui.Get<BmuItemSource>(form, "File"));
            doc.Dirty = false;

            // Clicking an entry opens its file and moves it first; one that no longer opens goes.
            Entries(form)[2].PerformClick();
            Assert.Equal("BMU File: recent1.bmu", Ui.Get<ToolStripStatusLabel>(form, "toolStripStatusLabelCsv").Text);
            Assert.Equal(new[] { paths[1], paths[0], paths[2] }, Paths(form));
            File.Delete(paths[2]);
            List<string> messages = Ui.WithModals(() => Entries(form)[2].PerformClick());
            Assert.StartsWith("File Open Error: ", messages.Single());
            Assert.Equal(new[] { paths[1], paths[0] }, Paths(form));
            form.Close();

            MainForm next = new MainForm(null, false);
            Assert.Equal(new[] { paths[1], paths[0] }, Paths(next));
            next.Dispose();
        }
    }
}
