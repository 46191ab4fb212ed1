/*
 * Starts the program the way a command line would, with the "/factory" switch and a saved file.
 * Program.Main only returns once its window closes, so a timer polls the open forms every 100 ms.
 * When it finds a visible main window, it stops itself, records the status text and whether the
 * set-serial-number menu is available, then closes that window.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace BmuEdit.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void StartWithFileOpensMainWindowOnIt()
        {
            string path = Path.Combine(Path.GetTempPath(), "start.bmu");
            BmuCsv.WriteCsv(path, BmuItemDef.GetItemDef(1).NewDefaultPersistentEnvironment());
            string status = null;
            bool serialNumberMenu = false;
            // The timer must be started before Main is called, because Main blocks until the
            // window is gone.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Ui.OpenForms())
                {
                    if (form is MainForm && form.Visible)
                    {
                        timer.Stop();
                        status = Ui.Get<ToolStripStatusLabel>(form, "toolStripStatusLabelCsv").Text;
                        serialNumberMenu = Ui.Get<ToolStripMenuItem>(form, "ToolStripMenuItemSetSerialNumber").Available;
                        form.Close();
                    }
                }
            };
            timer.Start();
            Program.Main(new[] { "/factory", path });
            Assert.Equal("BMU File: start.bmu", status);
            Assert.True(serialNumberMenu);
        }
    }
}
