// Tests of the dialogs that talk to a BMU (read, write, online edit, serial number), run against the
// BMU stand-in stubs/BmuSim reached through the FTDI library stand-in stubs/ftd2xx.
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using BmuEditLibrary;
using Xunit;

namespace BmuEdit.Tests
{
    /// <summary>A BMU stand-in on a free port, named in BMU_ADDR until disposed.</summary>
    sealed class SimulatedBmu : IDisposable
    {
        /// <summary>
        /// The simulator process; Dispose kills it.
        /// </summary>
        readonly Process Sim;

        public SimulatedBmu(int version, string level = "F")
        {
            string Root = Directory.GetCurrentDirectory();
            // Walks up from the working directory to the first folder that holds stubs, where the
            // simulator build lies.
            while (!Directory.Exists(Path.Combine(Root, "stubs")))
                Root = Path.GetDirectoryName(Root);
            string Exe = Path.Combine(Root, "stubs/BmuSim/bin/Debug/net48/BmuSim.exe");
            // Port 0 lets the system choose a free port. The simulator prints a listening line
            // that ends with the chosen port, and the third argument sets its security level.
            Sim = Process.Start(new ProcessStartInfo("mono", Exe + " " + version + " 0 " + level) { UseShellExecute = false, RedirectStandardOutput = true });
            string Line = Sim.StandardOutput.ReadLine();
            Environment.SetEnvironmentVariable("BMU_ADDR", Line.Substring(Line.LastIndexOf(' ') + 1));
        }

        public void Dispose()
        {
            // Waiting for exit ensures the process has ended before the next test starts another.
            Sim.Kill();
            Sim.WaitForExit();
        }
    }

    public class BmuDialogTests
    {
        // A main window on a saved version 1 document with the given item values
        static MainForm WindowOnDocument(params string[] nameValues)
        {
            // Starts from a default version 1 document. Each name/value pair, such as
            // ("pPurgeTime", "45"), sets one item's single value on a copy that PutItem then
            // stores.
            BmuItemEnvironment Env = BmuItemDef.GetItemDef(1).NewDefaultPersistentEnvironment();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                BmuItem Item = Env.GetItem(nameValues[i]).Copy();
                Item.SetStringValues(new[] { nameValues[i + 1] });
                Env.PutItem(Item);
            }
            // Writes to one fixed temp file, overwritten on each call, so the window opens a saved
            // document.
            string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dialogs.bmu");
            BmuCsv.WriteCsv(Path, Env);
            return new MainForm(Path, false);
        }

        // Presses the button of the writer's question with the given text
        static Action<Form> Press(string button)
        {
            // Clicks every button in the form whose text matches. For the writer's question these
            // are the choice buttons AskUser builds, such as "&No".
            return form =>
            {
                foreach (Control Control in form.Controls)
                    if (Control is Button && Control.Text == button)
                        ((Button)Control).PerformClick();
            };
        }

        static BmuItemSource File(MainForm form)
        {
            // The window's document, read by the member name File.
            return Ui.Get<BmuItemSource>(form, "File");
        }

        [Fact]
        public void WrittenDocumentReadsBackEqualAndRefusedRuleWriteChangesNothing()
        {
            using (new SimulatedBmu(1))
            {
                MainForm Written = WindowOnDocument("pPurgeTime", "45");
                // The first write must raise no message. The second document is answered "&No" at
                // the writer's question and is meant to change nothing on the unit.
                Assert.Empty(Ui.WithModals(() => Ui.Click(Written, "ToolStripMenuItemWriteBmu_Click")));
                MainForm Broken = WindowOnDocument("pPurgeTime", "5");
                Assert.Empty(Ui.WithModals(() => Ui.Click(Broken, "ToolStripMenuItemWriteBmu_Click"), Press("&No")));

                MainForm Read = new MainForm(null, false);
                Assert.Empty(Ui.WithModals(() => Ui.Click(Read, "ToolStripMenuItemReadBmu_Click")));
                // An empty comparison means the unit read back equals the first document, so the
                // second write left no trace.
                Assert.Empty(BmuOp.CompareEnvironments((BmuItemEnvironment)File(Written), (BmuItemEnvironment)File(Read)));
            }
        }

        [Fact]
        public void WriteToOtherVersionOrLowSecurityLevelIsRefused()
        {
            // Each case gives the simulator version, the security level and the expected message
            // text. The window holds a version 1 document, so version 2 is refused, and level O is
            // too low to write.
            foreach (var Case in new[] { Tuple.Create(2, "F", "Can't write items of version 1.0 to BMU version 2.0"), Tuple.Create(1, "O", "Insufficient security level on BMU") })
            {
                using (new SimulatedBmu(Case.Item1, Case.Item2))
                {
                    MainForm Form = WindowOnDocument();
                    // A message box text comes back as caption and message, here the "BMU Write
                    // Error" caption that WriteBmuForm shows.
                    Assert.Equal(new[] { "BMU Write Error: " + Case.Item3 }, Ui.WithModals(() => Ui.Click(Form, "ToolStripMenuItemWriteBmu_Click")));
                }
            }
        }

        // The main window editing the unit online, its grid showing the group's rows
        static MainForm OnlineWindow(bool factory, string group)
        {
            MainForm Form = new MainForm(null, factory);
            Form.Show();
            // Opening online editing must raise no message; SelectGroup then fills the grid with
            // the named group's rows.
            Assert.Empty(Ui.WithModals(() => Ui.Click(Form, "ToolStripMenuItemEditBMUOnline_Click")));
            TreeView Tree = Ui.Get<TreeView>(Form, "treeViewGroups");
            Ui.Call(Form, "SelectGroup", Tree, Tree.Nodes, group);
            return Form;
        }

        static DataGridViewCell ValueCell(MainForm form, string item)
        {
            foreach (DataGridViewRow Row in Ui.Get<DataGridView>(form, "ItemsGridView").Rows)
                if (((ItemTag)Row.Tag).ItemName == item)
                    return Row.Cells[MainForm._nValueCol];
            return null;
        }

        [Fact]
        public void OnlineEditWritesValueAndRefusesRuleBreakingOne()
        {
            using (new SimulatedBmu(1))
            {
                MainForm Form = OnlineWindow(false, "General");
                // Setting the value cell raises CellValueChanged, which commits the value to the
                // unit through the grid's document.
                Assert.Empty(Ui.WithModals(() => ValueCell(Form, "pIgnitionTime").Value = "12"));
                var Messages = Ui.WithModals(() => ValueCell(Form, "pIgnitionTime").Value = "20");
                Assert.StartsWith("Invalid Value: Rule failure on item write", Assert.Single(Messages));
                // The refused 20 must leave the unit's item at the 12 written before it.
                Assert.Equal("12", File(Form).GetItem("pIgnitionTime").GetStringValues()[0]);
                Form.Close();
            }
        }

        [Fact]
        public void SerialNumberIsSetOnUnitAndGridAndNonHexIsRefused()
        {
            using (new SimulatedBmu(2))
            {
                MainForm Form = OnlineWindow(true, "SerialNumber");
                BmuItemSource Unit = File(Form);
                SerialNumForm Refused = new SerialNumForm(Unit, Ui.Get<DataGridView>(Form, "ItemsGridView"));
                // G is not a hex digit, so Set must be refused with an "Invalid Serial Number"
                // caption, and the unit must keep its zero serial.
                Ui.Find<TextBox>(Refused, "textBoxSerial").Text = "12G4";
                Assert.Equal("Invalid Serial Number", Ui.WithModals(() => Ui.Click(Refused, "buttonSet_Click"))[0].Split(':')[0]);
                Assert.Equal("00000000", BmuOp.GetSerialNumber(Unit));

                // The handler fills in and sets the serial in the dialog that the menu opens.
                Ui.WithModals(() => Ui.Click(Form, "ToolStripMenuItemSetSerialNumber_Click"), form =>
                {
                    Ui.Find<TextBox>(form, "textBoxSerial").Text = "12345678";
                    Ui.Click(form, "buttonSet_Click");
                });
                Assert.Equal("12345678", BmuOp.GetSerialNumber(Unit));
                // The grid's value cell must show the new serial in the same comma-joined form as
                // the item's values.
                Assert.Equal(string.Join(", ", Unit.GetItem("pSerialNumber").GetStringValues()), ValueCell(Form, "pSerialNumber").Value);
                Form.Close();
            }
        }

        [Fact]
        public void ReadWithNoReachableUnitGivesOneMessage()
        {
            // Port 1 on the loopback is expected to have nothing listening, so the read must fail
            // with one message and leave no document.
            Environment.SetEnvironmentVariable("BMU_ADDR", "127.0.0.1:1");
            MainForm Form = new MainForm(null, false);
            Assert.Single(Ui.WithModals(() => Ui.Click(Form, "ToolStripMenuItemReadBmu_Click")));
            Assert.Null(File(Form));

            // From online editing, the connection closed for the read is no longer the document
            using (new SimulatedBmu(1))
                Form = OnlineWindow(true, "General");
            // The simulator was stopped once the online window opened, so this read fails. The
            // document and the serial number menu item must be dropped with it.
            Assert.Single(Ui.WithModals(() => Ui.Click(Form, "ToolStripMenuItemReadBmu_Click")));
            Assert.Null(File(Form));
            Assert.False(Ui.Get<ToolStripMenuItem>(Form, "ToolStripMenuItemSetSerialNumber").Enabled);
            Form.Close();
        }
    }
}
