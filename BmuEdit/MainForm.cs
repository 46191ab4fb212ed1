/*
 * Runs the editor's main window around one current document in File, either a local parameter set
 * or a live connection to a unit. Every way of getting a document (new, open, recent list, read,
 * convert, online edit) assigns File and then FileName. The File setter closes an earlier
 * connection and rebuilds the grid, group tree and menus. The FileName setter then refreshes the
 * status bar from File, so that order matters. Group selection and search rebuild the item grid.
 * Printing is a page-by-page state machine whose position is kept in form fields between pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BmuEditLibrary;
using Yote;

namespace BmuEdit
{
    /// <summary>
    /// Main application window
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Item column enumerations
        /// </summary>
        public const int _nNumCol = 0;
        public const int _nDesCol = 1;
        public const int _nValueCol = 2;
        public const int _nMinCol = 3;
        public const int _nMaxCol = 4;
        public const int _nGrpCol = 5;

        /// <summary>
        /// which help file is the app to use
        /// </summary>
        private const string _sHelpFile = "BMUEdit.chm";
        /// <summary>
        /// Registry path that mruMenu reads the recent-file list from at startup and writes it back
        /// to after each open, save-as or recent-file click.
        /// </summary>
        private const string RecentFilesRegKey = "SOFTWARE\\Northwind Controls\\BMU Edit\\Recent Files";

        /// <summary>
        /// Set once in the constructor; when false the serial-number menu item is hidden, and the
        /// Enabled switching done later in OnFileLoad for live connections does not make it
        /// visible.
        /// </summary>
        private bool FactoryMode;

        /// <summary>
        /// Current document, a local file or a live connection (Local false); read and written
        /// through the File property so its side effects run.
        /// </summary>
        private BmuItemSource _file;
        /// <summary>
        /// Path the document was loaded from or last saved to; null for new, converted, read-back
        /// and online documents, which sends Save to Save As.
        /// </summary>
        private string _fileName;
        private MruStripMenuInline mruMenu;
        /// <summary>
        /// filePath may be null for an empty start; factMode sets FactoryMode.
        /// </summary>
        public MainForm(string filePath, bool factMode)
        {
            InitializeComponent();
            FactoryMode = factMode;
            if (!FactoryMode)
            {
                ToolStripMenuItemSetSerialNumber.Visible = false;
            }
            // Appends the executing assembly's version number to the title set by the designer.
            this.Text += " v" + Assembly.GetExecutingAssembly().GetName().Version;

            //initialize output panel
            toolStripStatusLabelStatus.Text = "";

            //initialize help file for use
            string HelpFileName = string.Format("{0}\\{1}", Application.StartupPath, _sHelpFile);
            // The help file is looked up beside the executable, and the form, the group tree and
            // the search box all open the same topic.
            helpProvider1.HelpNamespace = HelpFileName;
            string HelpKeyWord = "overview.html";
            helpProvider1.SetHelpNavigator(this, HelpNavigator.Topic);
            helpProvider1.SetHelpKeyword(this, HelpKeyWord);
            helpProvider1.SetHelpNavigator(treeViewGroups, HelpNavigator.Topic);
            helpProvider1.SetHelpKeyword(treeViewGroups, HelpKeyWord);
            helpProvider1.SetHelpNavigator(textBoxSearch, HelpNavigator.Topic);
            helpProvider1.SetHelpKeyword(textBoxSearch, HelpKeyWord);

            // Puts tree, grid, search and file-dependent menus in their disabled state before any
            // file is opened, so OnFileLoad below only has to turn the right ones on.
            EnablingPropStartup();

            //if filename passed in, open that file
            if (filePath != null)
            {
                // Imperfect files are accepted with warnings here; File is assigned before
                // FileName so the status bar reads the new document.
                File = OpenAndCheckFile(filePath, true);
                FileName = filePath;
            }
            // When no path was given or opening failed, FileName is set to null so its setter
            // still writes the untitled status text.
            if (File == null)
                FileName = null;

            // menu
            mruMenu = new MruStripMenuInline(toolStripMenuItemFile, ToolStripMenuItemRecentFiles, new MruStripMenu.ClickedHandler(this.OnMruFile), RecentFilesRegKey, 16);
            mruMenu.LoadFromRegistry();
        }

        /// <summary>
        /// Every assignment, including null, refreshes the status-bar file label through
        /// OnFileNameChanged.
        /// </summary>
        private string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                OnFileNameChanged(value);
            }
        }

        /// <summary>
        /// Name used in the status bar, the comparison report and print footers: the file name
        /// without folder when a path is known, "(Untitled)" when there is no document or an
        /// unsaved local one, and "Online BMU" for a live connection.
        /// </summary>
        private string DisplayName
        {
            get
            {
                if (FileName != null)
                    return Path.GetFileName(FileName);
                else if (File == null || File.Local)
                    return "(Untitled)";
                else
                    return "Online BMU";
            }
        }

        /// <summary>
        /// Setting it first closes the previous document when that is a live connection, then loads
        /// the new value into the window; assigning null changes nothing on screen because
        /// OnFileLoad ignores null.
        /// </summary>
        private BmuItemSource File
        {
            get { return _file; }
            set
            {
                if (_file != null)
                {
                    if (!_file.Local)
                    {
                        // A NullReferenceException while closing is swallowed so the new document
                        // is still assigned.
                        try
                        {
                            ((BmuConnection)_file).Close();
                        }
                        catch (NullReferenceException) { }
                    }
                }

                _file = value;
                OnFileLoad(value);
            }
        }

        /// <summary>
        /// Grid columns are set up before the group tree because LoadGroupTree selects the first
        /// node, which fills the grid. Local files enable saving, writing, checking, converting,
        /// viewers, printing, compare and properties; a live connection enables only serial-number
        /// setting among these, and several of those actions cast File to BmuItemEnvironment.
        /// </summary>
        private void OnFileLoad(BmuItemSource file)
        {
            if (file != null)
            {
                BmuCatalogs.SetUpItemGrid(ItemsGridView, File);
                LoadGroupTree();
                EnableItemSearch();

                if (file.Local) {
                    ToolStripMenuItemSave.Enabled = true;
                    ToolStripMenuItemSaveAs.Enabled = true;
                    ToolStripMenuItemWriteBmu.Enabled = true;
                    ToolStripMenuItemCheckRules.Enabled = true;
                    ToolStripMenuItemConvertVersion.Enabled = true;
                    ToolStripMenuItemEditBMUOnline.Enabled = true;
                    ToolStripMenuItemSetSerialNumber.Enabled = false;
                    ToolStripMenuItemServoViewer.Enabled = true;
                    ToolStripMenuItemCurveViewer.Enabled = true;
                    ToolStripMenuItemPrintPreview.Enabled = true;
                    ToolStripMenuItemPrint.Enabled = true;
                    ToolStripMenuItemCompareFiles.Enabled = true;
                    ToolStripMenuItemProperties.Enabled = true;
                }
                else {
                    ToolStripMenuItemSave.Enabled = false;
                    ToolStripMenuItemSaveAs.Enabled = false;
                    ToolStripMenuItemWriteBmu.Enabled = false;
                    ToolStripMenuItemCheckRules.Enabled = false;
                    ToolStripMenuItemConvertVersion.Enabled = false;
                    ToolStripMenuItemEditBMUOnline.Enabled = false;
                    ToolStripMenuItemSetSerialNumber.Enabled = true;
                    ToolStripMenuItemServoViewer.Enabled = false;
                    ToolStripMenuItemCurveViewer.Enabled = false;
                    ToolStripMenuItemPrintPreview.Enabled = false;
                    ToolStripMenuItemPrint.Enabled = false;
                    ToolStripMenuItemCompareFiles.Enabled = false;
                    ToolStripMenuItemProperties.Enabled = false;
                }
                // Shows the release name of the document's item definition.
                toolStripStatusLabelVersion.Text = string.Format("BMU Version: {0}", file.ItemDef.ReleaseName);
                // Cleared last so that a freshly loaded document carries no unsaved-changes mark
                // and ConfirmFileClose does not prompt for it.
                File.Dirty = false;
            }
        }

        /// <summary>
        /// Reads File, so callers assign File before FileName for the label to match the new
        /// document.
        /// </summary>
        private void OnFileNameChanged(string name)
        {
            if (File == null || File.Local)
                toolStripStatusLabelCsv.Text = "BMU File: " + DisplayName;
            else
                toolStripStatusLabelCsv.Text = "Editing BMU Online";
        }

        /// <summary>
        /// Returns true without asking unless a local document has unsaved changes; online
        /// documents never prompt. Called before every action that replaces File and when the form
        /// closes.
        /// </summary>
        private bool ConfirmFileClose()
        {
            if (File != null && File.Dirty && File.Local)
            {
                DialogResult Result;
                Result = MessageBox.Show(
                    "This will close the currently open file, which has unsaved changes.  Continue?",
                    "Confirm File Close",
                    MessageBoxButtons.YesNo);
                return Result == DialogResult.Yes;
            }
            return true;
        }
        // ---------------- File menu CSV files -------------------
        #region "File Processing"
        private void ToolStripMenuItemNew_Click(object sender, EventArgs e)
        {
            SelVersionForm selVersionForm = new SelVersionForm();
            // The version dialog is shown only after ConfirmFileClose agrees, because && stops at
            // the first false.
            if (ConfirmFileClose() && selVersionForm.ShowDialog() == DialogResult.OK)
            {
                // Builds a default-valued document for the chosen version; FileName is cleared so
                // a later Save asks for a path.
                File = BmuItemDef.GetItemDef(selVersionForm.SelectedVersion).NewDefaultPersistentEnvironment();
                FileName = null;
            }
        }

        private void ToolStripMenuItemCompareFiles_Click(object sender, EventArgs e)
        {
            // The disk file is opened with acceptImperfectFile false, so a file with unknown or
            // missing items is refused instead of being compared against defaults.
            OpenedFile OtherFile = QueryFileSelection(false);
            if (OtherFile != null)
            {
                BmuItemEnvironment OtherEnvironment = OtherFile.File;

                // Only a local open document is compared; the cast to BmuItemEnvironment below
                // relies on this check.
                if (File.Local && OtherEnvironment != null)
                {
                    try
                    {
                        List<string> DisplayStrings;
                        // Returns the names of items whose values differ between A (open) and B
                        // (disk); an empty list means every value matches.
                        List<string> DifferingItems = BmuOp.CompareEnvironments((BmuItemEnvironment)File, OtherEnvironment);
                        if (DifferingItems.Count > 0)
                        {
                            DisplayStrings = new List<string>();
                            DisplayStrings.Add("BMU File Comparison");
                            DisplayStrings.Add("");
                            DisplayStrings.Add(string.Format("File A (Open): {0}", DisplayName));
                            DisplayStrings.Add(string.Format("File B (Disk): {0}", Path.GetFileName(OtherFile.FilePath)));
                            DisplayStrings.Add("");

                            foreach (string ItemName in DifferingItems)
                            {
                                BmuItem FirstItem = File.GetItem(ItemName);
                                BmuItem SecondItem = OtherEnvironment.GetItem(ItemName);
                                // Each differing item gets a heading with its first document
                                // number in parentheses when it has one, then its values in A and
                                // in B, then a blank line.
                                if (SecondItem.DocNum.Count > 0)
                                    DisplayStrings.Add("(" + SecondItem.DocNum[0] + ")  " + SecondItem.GetDescriptionDisplayString());
                                else DisplayStrings.Add(SecondItem.GetDescriptionDisplayString());
                                DisplayStrings.Add("    File A: " + string.Join(", ", FirstItem.GetValueDisplayStrings()));
                                DisplayStrings.Add("    File B: " + string.Join(", ", SecondItem.GetValueDisplayStrings()));
                                DisplayStrings.Add("");
                            }

                            // Show is modeless, so the main window stays usable while the report
                            // is open.
                            new InformationalForm()
                            {
                                Text = "Comparison Results",
                                InfoLines = DisplayStrings.ToArray()
                            }.Show();
                        }
                        else
                        {
                            MessageBox.Show("The files you compared are identical", "Files are Identical");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while comparing or building the report is shown and ends the
                        // handler.
                        MessageBox.Show(ex.Message, "Compare Error");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Open a file and verify that it is a valid CSV file
        /// </summary>
        /// <param name="filePath">Path of the file to be opened</param>
        /// <param name="acceptImperfectFile">If true, warn about missing and extraneous lines and accept the file. If false, fail the open.</param>
        /// <returns></returns>
        private BmuItemEnvironment OpenAndCheckFile(string filePath, bool acceptImperfectFile)
        {
            BmuItemEnvironment Env = null;
            try
            {
                List<string> ErrorLines, MissingItems;
                // ReadCsv fills ErrorLines with records that match no known item and MissingItems
                // with items absent from the file. With one bad line and two missing items,
                // acceptImperfectFile true gives two warning boxes and a usable document, while
                // false gives one error box and null.
                Env = BmuCsv.ReadCsv(filePath, out ErrorLines, out MissingItems);

                if (ErrorLines.Count > 0 || MissingItems.Count > 0)
                {
                    if (!acceptImperfectFile)
                    {
                        MessageBox.Show(string.Format(
                            "{0} has errors.  Please open and re-save it to correct them, then try again.",
                            Path.GetFileName(filePath)), "File has errors", MessageBoxButtons.OK);
                        return null;
                    }
                }
                if (ErrorLines.Count > 0)
                {
                    MessageBox.Show(string.Format(
                        "{0} contained the following unknown item records, which have been removed:\n{1}",
                        Path.GetFileName(filePath), string.Join("\n", ErrorLines.ToArray())), "Unknown item records", MessageBoxButtons.OK);
                }
                if (MissingItems.Count > 0)
                {
                    List<string> MissingDesc = new List<string>();
                    foreach (string MissingItem in MissingItems)
                    {
                        // Missing names are looked up in the item definition to show readable
                        // descriptions.
                        MissingDesc.Add(Env.ItemDef.GetItem(MissingItem).GetDescriptionDisplayString());
                    }
                    MessageBox.Show(string.Format(
                        "{0} did not contain the following items, which have been initialized to their default values:\n{1}",
                        Path.GetFileName(filePath), string.Join("\n", MissingDesc.ToArray())), "Missing item records", MessageBoxButtons.OK);
                }
            }
            catch (Exception ex)
            {
                // Read failures are reported here and Env stays null, so callers get null rather
                // than an exception.
                MessageBox.Show(string.Format("Couldn't open {0}: {1}", Path.GetFileName(filePath), ex.Message),
                    "File Open Error", MessageBoxButtons.OK);
            }

            return Env;
        }

        /// <summary>
        /// Pairs an opened document with the path the user picked; File can be null when the open
        /// failed even though FilePath is set.
        /// </summary>
        private class OpenedFile
        {
            public BmuItemEnvironment File;
            public string FilePath;
        }

        private OpenedFile QueryFileSelection(bool acceptImperfectFile)
        {
            // Returns null only when the dialog is cancelled; otherwise File holds whatever
            // OpenAndCheckFile produced.
            OpenedFile OpenedFile = null;
            openFileDialog1.Multiselect = false;
            openFileDialog1.Title = "Open BMU file";
            openFileDialog1.Filter = "BMU files (*.bmu)|*.bmu|All files (*.*)|*.*";
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            openFileDialog1.RestoreDirectory = true;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                OpenedFile = new OpenedFile();
                OpenedFile.File = OpenAndCheckFile(openFileDialog1.FileName, acceptImperfectFile);
                OpenedFile.FilePath = openFileDialog1.FileName;
            }
            return OpenedFile;
        }

        private void ToolStripMenuItemOpen_Click(object sender, EventArgs e)
        {
            if (ConfirmFileClose())
            {
                // Imperfect files are accepted after warnings; the path joins the recent list,
                // which is saved to the registry straight away.
                OpenedFile OpenedFile = QueryFileSelection(true);
                // A file that fails to open leaves the current document and the recent list as
                // they were.
                if (OpenedFile != null && OpenedFile.File != null)
                {
                    File = OpenedFile.File;
                    FileName = OpenedFile.FilePath;
                    mruMenu.AddFile(FileName);
                    mruMenu.SaveToRegistry(); // save, cheap
                }
            }
        }

        private void ToolStripMenuItemSave_Click(object sender, EventArgs e)
        {
            if (File != null)
            {
                // With no path yet, this hands off to Save As, which sets FileName and calls back
                // here to write.
                if (FileName == null)
                    ToolStripMenuItemSaveAs_Click(sender, e);
                else
                {
                    try
                    {
                        BmuCsv.WriteCsv(FileName, (BmuItemEnvironment)File);
                        // Cleared after the write so closing no longer prompts for this document.
                        File.Dirty = false;
                    }
                    catch (Exception ex)
                    {
                        // A failed write is shown and leaves the document marked unsaved.
                        MessageBox.Show(string.Format("Couldn't save {0}: {1}", Path.GetFileName(FileName), ex.Message),
                            "File Save Error", MessageBoxButtons.OK);
                    }
                }
            }
            else
            {
                // Reached only when the item is clicked with no document; the item then disables
                // itself.
                toolStripStatusLabelStatus.Text = "Nothing to save";
                ToolStripMenuItemSave.Enabled = false;
            }
        }

        private void ToolStripMenuItemSaveAs_Click(object sender, EventArgs e)
        {
            if (File != null)
            {
                // Starts the dialog at the current path, or empty when FileName is null.
                saveFileDialog1.FileName = FileName;
                saveFileDialog1.Title = "Save BMU file";
                saveFileDialog1.Filter = "BMU files (*.bmu)|*.bmu|All files (*.*)|*.*";
                saveFileDialog1.RestoreDirectory = true;
                saveFileDialog1.OverwritePrompt = true;
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    // FileName is set before calling Save so Save takes its write branch instead
                    // of coming back here; a cancelled dialog writes nothing.
                    FileName = saveFileDialog1.FileName;
                    ToolStripMenuItemSave.Enabled = true;
                    ToolStripMenuItemSave_Click(sender, e);
                    mruMenu.AddFile(FileName);
                    mruMenu.SaveToRegistry(); // save, cheap
                }
            }
            else
            {
                toolStripStatusLabelStatus.Text = "Nothing to save";
                ToolStripMenuItemSaveAs.Enabled = false;
            }
        }

        private void ToolStripMenuItemExit_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        // ---------------- BMU file menu -------------------------

        private void ToolStripMenuItemWriteBmu_Click(object sender, EventArgs e)
        {
            if (File != null)
            {
                // The write dialog receives the local document; the item is enabled only for local
                // files, which keeps the cast valid.
                WriteBmuForm wbForm = new WriteBmuForm((BmuItemEnvironment)File);
                wbForm.ShowDialog();
            }
            else
            {
                toolStripStatusLabelStatus.Text = "Nothing to write";
                ToolStripMenuItemWriteBmu.Enabled = false;
            }
        }
        private void ToolStripMenuItemReadBmu_Click(object sender, EventArgs e)
        {
            if (ConfirmFileClose())
            {
                // Closes any live connection before reading; the empty catch lets this step pass
                // for a local or missing document, where the cast or the close fails.
                try { ((BmuConnection)File).Close(); }
                catch { }
                ReadBmuForm rbForm = new ReadBmuForm();
                if (rbForm.ShowDialog() == DialogResult.OK)
                {
                    // The read result becomes the current document with no path, so a later Save
                    // asks for one; the status text is cleared.
                    File = rbForm.Environment;
                    FileName = null;
                    toolStripStatusLabelStatus.Text = "";
                }
                else if (File != null && !File.Local)
                {
                    // The live connection closed above can't stay the current document: the
                    // window goes back to its state with no document.
                    File = null;
                    FileName = null;
                    EnablingPropStartup();
                    ToolStripMenuItemEditBMUOnline.Enabled = true;
                    ToolStripMenuItemSetSerialNumber.Enabled = false;
                }
            }
        }

        // ------- Treeview logic -------
        private void treeViewGroups_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Clearing a non-empty search raises textBoxSearch_TextChanged, which rebuilds the
            // grid for the new group before the call below rebuilds it again.
            textBoxSearch.Text = "";
            RebuildItemList();
        }

        private void textBoxSearch_TextChanged(object sender, EventArgs e)
        {
            // Every change to the text, including clearing it, rebuilds the grid for the selected
            // group filtered by the search text.
            RebuildItemList();
        }

        private void EnableTreeView()
        {
            treeViewGroups.Enabled = true;
        }

        private void DisableTreeView()
        {
            treeViewGroups.Enabled = false;
        }

        private void EnableItemSearch()
        {
            textBoxSearch.Enabled = true;
            labelItemSearch.ForeColor = System.Drawing.SystemColors.ControlText;
        }

        private void DisableItemSearch()
        {
            textBoxSearch.Enabled = false;
            labelItemSearch.ForeColor = System.Drawing.SystemColors.GrayText;
        }

        private void LoadGroupTree()
        {
            // BeginUpdate and EndUpdate hold redraws while the tree is filled and expanded.
            treeViewGroups.BeginUpdate();
            //populate tree of groups with proper icons
            BmuCatalogs.PopulateGroupTree(File.ItemDef, ref treeViewGroups);
            treeViewGroups.ExpandAll();
            treeViewGroups.Enabled = true;
            treeViewGroups.EndUpdate();

            // Selecting the first root raises AfterSelect, which fills the grid; this expects the
            // catalog to have produced at least one node.
            treeViewGroups.SelectedNode = treeViewGroups.Nodes[0];
        }

        private void RebuildItemList()
        {
            ItemsGridView.Enabled = true;
            // Each row's own context menu goes with the row.
            foreach (DataGridViewRow Row in ItemsGridView.Rows)
                Row.ContextMenuStrip.Dispose();
            ItemsGridView.Rows.Clear();
            // The selected node's Name is the group key passed with the search text to
            // GenerateItemList.
            IEnumerable<string> ItemNamesInGroup = BmuCatalogs.GenerateItemList(treeViewGroups.SelectedNode.Name, textBoxSearch.Text, File.ItemDef);
            IEnumerable<BmuItem> BmuItems;
            // Values come from the document for local files and for leaf groups. For an online
            // document on a group with subgroups they come from the item definition. The same flag
            // goes to GridRowForBmuItem.
            bool ShowValues = File.Local || treeViewGroups.SelectedNode.Nodes.Count == 0;

            if (ShowValues)
                BmuItems = File.GetItems(ItemNamesInGroup, BmuOp.NullProgressCallback);
            else BmuItems = File.ItemDef.GetItems(ItemNamesInGroup, BmuOp.NullProgressCallback);

            foreach (BmuItem BmuItem in BmuItems)
            {
                DataGridViewRow ListedItem = BmuCatalogs.GridRowForBmuItem(BmuItem, ShowValues);

                //add context menu to item
                ContextMenuStrip NewItemContextMenu = new System.Windows.Forms.ContextMenuStrip();
                // Each row gets its own context menu whose item carries the row in Tag, so the
                // shared click handler knows which row was right-clicked.
                ToolStripItem GroupJumpMenuItem = new System.Windows.Forms.ToolStripMenuItem("Jump to &Group");
                GroupJumpMenuItem.Tag = ListedItem;
                GroupJumpMenuItem.Click += new System.EventHandler(this.ItemContextMenuItemGroupJump_Click);
                NewItemContextMenu.Items.Add(GroupJumpMenuItem);
                ToolStripItem HelpLaunchMenuItem = new System.Windows.Forms.ToolStripMenuItem("&Help");
                HelpLaunchMenuItem.Tag = ListedItem;
                HelpLaunchMenuItem.Click += new System.EventHandler(this.ItemContextMenuItemHelpLaunch_Click);
                NewItemContextMenu.Items.Add(HelpLaunchMenuItem);
                ListedItem.ContextMenuStrip = NewItemContextMenu;

                ItemsGridView.Rows.Add(ListedItem);
            }
            // Rows are ordered by the DocNum column once all are added.
            ItemsGridView.Sort(ItemsGridView.Columns["DocNum"], System.ComponentModel.ListSortDirection.Ascending);
        }

        private void SetListViewHelpKeyWord(string sKeyWord)
        {
            string HelpKeyWord = "p" + sKeyWord + ".html";
        }

        // ------- Precautionary confirm before closing -------
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing goes ahead unless the user declines the unsaved-changes prompt.
            e.Cancel = false;
            if (!ConfirmFileClose())
                e.Cancel = true;
        }

        // ------- proprietary functions -------
        private void EnablingPropStartup()
        {
            DisableTreeView();
            ItemsGridView.Enabled = false;
            DisableItemSearch();
            ToolStripMenuItemCommissioning.Enabled = false;

            ToolStripMenuItemSave.Enabled = false;
            ToolStripMenuItemSaveAs.Enabled = false;
            ToolStripMenuItemWriteBmu.Enabled = false;
            ToolStripMenuItemCheckRules.Enabled = false;
        }

        private void buttonClearSearch_Click(object sender, EventArgs e)
        {
            textBoxSearch.Text = "";
        }

        private void ToolStripMenuItemCheckRules_Click(object sender, EventArgs e)
        {
            // Runs every item of the local document through RulesEngine.CheckRules; each returned
            // string is one broken rule, listed one per line in a modeless window.
            List<string> BrokenRules = new List<string>(RulesEngine.CheckRules(((BmuItemEnvironment)File).GetAllItems()));
            if (BrokenRules.Count > 0)
            {
                new InformationalForm()
                {
                    Text = "Rule Check - Bad Parameters",
                    Info = String.Join("\n", BrokenRules.ToArray())
                }.Show();
            }
            else
                MessageBox.Show("All parameter rules pass", "Rules Pass");
        }

        private void ToolStripMenuItemConvertVersion_Click(object sender, EventArgs e)
        {
            if (ConfirmFileClose())
            {
                List<string> ConversionWarnings;
                SelVersionForm selVersionForm = new SelVersionForm();
                if (selVersionForm.ShowDialog() == DialogResult.OK) {
                    // Replaces the current document with a converted copy for the chosen version;
                    // FileName is cleared so Save asks for a new path.
                    File = BmuOp.ConvertVersion((BmuItemEnvironment)File, selVersionForm.SelectedVersion, out ConversionWarnings);
                    FileName = null;
                    InformationalForm info = new InformationalForm();
                    info.Text = "Conversion Results";
                    // The completion line is appended after any warnings so it always shows last.
                    ConversionWarnings.Add("Conversion Complete!");
                    info.InfoLines = ConversionWarnings.ToArray();
                    info.Show();
                }
            }
        }

        // ------- front panel menu functions --------
        private void ToolStripMenuItemSetSerialNumber_Click(object sender, EventArgs e)
        {
            new SerialNumForm(File, ItemsGridView).ShowDialog();
        }

        private void ToolStripMenuItemEditBMUOnline_Click(object sender, EventArgs e)
        {
            if (ConfirmFileClose())
            {
                BmuSelectForm selectForm = new BmuSelectForm();
                if (selectForm.ShowDialogIfNeeded() == DialogResult.OK)
                {
                    // The chosen connection becomes the current document; with Local false,
                    // OnFileLoad switches menus to their online state and the null FileName shows
                    // the online status text.
                    File = selectForm.SelectedConnection;
                    FileName = null;
                }
            }
        }

        #region "Context Menu Handlers"
        /// <summary>
        /// User wants to jump to group that selected item belongs to
        /// </summary>
        private void ItemContextMenuItemGroupJump_Click(object sender, EventArgs e)
        {
            // The menu item's Tag holds the grid row, and the row's Tag holds the ItemTag naming
            // the item.
            var ListedItem = ((DataGridViewRow)((ToolStripMenuItem)sender).Tag);
            ItemTag Tag = (ItemTag)ListedItem.Tag;
            BmuItem Item = File.GetItem(Tag.ItemName);
            // Selects the item's first group, which through AfterSelect clears the search and
            // rebuilds the grid.
            SelectGroup(treeViewGroups, treeViewGroups.Nodes, Item.Groups[0].Name);
        }

        /// <summary>
        /// User wants to display the help link of the item selected
        /// </summary>
        private void ItemContextMenuItemHelpLaunch_Click(object sender, EventArgs e)
        {
            // Opens the help file for the document's release from the BMUEditHelp folder beside
            // the executable, at the keyword-index entry "<first document number> -
            // <description>".
            string ProgramPath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);                                         
            string HelpFileDir = String.Format("{0}\\{1}",
                ProgramPath, "BMUEditHelp");
            string HelpFileName = String.Format("BMUHelp{0}.chm", File.ItemDef.ReleaseName);
            string HelpFilePath = String.Format("{0}\\{1}", HelpFileDir, HelpFileName);

            string DocNum, ItemDesc, CompItemName;
            var ListedItem = ((DataGridViewRow)((ToolStripMenuItem)sender).Tag);
            ItemTag Tag = (ItemTag)ListedItem.Tag;
            BmuItem Item = File.GetItem(Tag.ItemName);
            DocNum = Item.DocNum[0];
            ItemDesc = Item.Description;
            CompItemName = DocNum + " - " + ItemDesc;

            Help.ShowHelp(this, HelpFilePath, HelpNavigator.KeywordIndex, CompItemName);
        }

        /// <summary>
        /// Selects group if found
        /// </summary>
        /// <param name="treeView">tree control</param>
        /// <param name="nodes">nodes in</param>
        /// <param name="name">name of group to find</param>
        private void SelectGroup(TreeView treeView, TreeNodeCollection nodes, string name)
        {
            // Searches depth first by node Name; the break ends only the current level, so parent
            // levels keep walking their later siblings after a match.
            foreach(TreeNode node in nodes)
            {
                if (node.Name == name)
                {
                    treeView.SelectedNode = node;
                    break;
                }
                else
                    SelectGroup(treeView, node.Nodes, name);
            }
        }
        #endregion

        // --- Curve Viewer ---
        private void ToolStripMenuItemCurveViewer_Click(object sender, EventArgs e)
        {
            new CurveViewerForm(File).ShowDialog();
        }

        #region "Printing"
        // --- Printing ---
        private Font PrintFont = new Font(FontFamily.GenericSansSerif,10);
        private Font PrintHeaderFont = new Font(FontFamily.GenericSansSerif,10,FontStyle.Bold);
        private Font PrintFontSmall = new Font(FontFamily.GenericSansSerif,8);
        private Font PrintHeaderFontSmall = new Font(FontFamily.GenericSansSerif, 8,FontStyle.Bold);
        private Font PrintDocHeaderProductFont = new Font(FontFamily.GenericSansSerif, 24, FontStyle.Bold);
        private Font PrintDocHeaderFont = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold);
        private Font PrintDocHeaderCompanyFont = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold);
        private Font PrintDocHeaderURLFont = new Font(FontFamily.GenericSansSerif, 8);
        /// <summary>
        /// State carried between PrintPage calls: PrintPageNumber 0 means the next page starts a
        /// new run, PrintGroupNumber and PrintCurveNumber index the next group or curve to draw,
        /// PrintSection is the section in progress and PrintCursor the vertical position on the
        /// page.
        /// </summary>
        private int PrintPageNumber;
        private int PrintGroupNumber;
        private int PrintCurveNumber;
        private PrintSectionEnum PrintSection;
        private ServoData PrintServoData = new ServoData();
        private float PrintCursor;
        /// <summary>
        /// Widths measured once per run and shared by every group, curve or servo table, so columns
        /// line up across pages.
        /// </summary>
        private List<float> PrintGroupColumnWidths;
        private List<float> PrintCurveColumnWidths;
        private List<float> PrintServoColumnWidths;
        private List<GroupPrintData> GroupsPrintData;
        private List<CurvePrintData> PrintCurvesData;
        /// <summary>
        /// Section choices from PrintSelectorForm, kept between runs so the dialog opens with the
        /// last choice.
        /// </summary>
        private bool PrintMetadata = true;
        private bool PrintParameters = true;
        private bool PrintCurves = true;
        private bool PrintServos = true;
        private CurveAdaptor PrintCurveAdaptor;
        /// <summary>
        /// One printed table per switch position and fuel: Name is its title, and each row holds a
        /// label cell followed by one cell per curve.
        /// </summary>
        private class CurvePrintData
        {
            public string Name;
            public List<List<string>> Values = new List<List<string>>();
        }

        /// <summary>
        /// eStart is only an input to GetNextPrintSection, and eNone marks the end of the run.
        /// </summary>
        private enum PrintSectionEnum
        {
            eStart,
            eParameters,
            eCurves,
            eServos,
            eNone,
        }

        private void ToolStripMenuItemPrintPreview_Click(object sender, EventArgs e)
        {
            PrintSelectorForm psForm = new PrintSelectorForm(PrintMetadata, PrintParameters, PrintCurves, PrintServos);
            if (psForm.ShowDialog() == DialogResult.OK)
            {
                PrintMetadata = psForm.Metadata;
                PrintParameters = psForm.Params;
                PrintCurves = psForm.Curves;
                PrintServos = psForm.Servos;
                BmuCatalogs.GetGroupsPrintData(File);

                //adjust pop-up window size
                int height, width, screenMarginHeight;
                #region "size calc"
                // The preview is sized from the working area minus a twenty-fifth, capped at 800,
                // with width three quarters of height. A 1040-high area gives 1040 - 41 = 999,
                // capped to 800 high by 600 wide. A 700-high area gives 672 by 504.
                System.Drawing.Rectangle rect = System.Windows.Forms.SystemInformation.WorkingArea;
                height = rect.Height;
                width = System.Windows.Forms.SystemInformation.WorkingArea.Width;
                screenMarginHeight = height - height / 25;
                #endregion
                BMUPrintPreviewDialog.Document = BMUPrintDocument;
                BMUPrintPreviewDialog.Height = screenMarginHeight > 800 ? 800 : screenMarginHeight;
                BMUPrintPreviewDialog.Width = BMUPrintPreviewDialog.Height * 3 / 4;
                // Showing the preview renders the document, raising BMUPrintDocument_PrintPage for
                // each page.
                BMUPrintPreviewDialog.ShowDialog();
            }
        }

        private List<float> ColumnWidths(IEnumerable<string> row, System.Drawing.Graphics g, Font font)
        {
            // Returns the drawn width of each cell of one row in the given font, in cell order.
            List<float> cellWidths = new List<float>();
            foreach (string col in row)
            {
                cellWidths.Add(g.MeasureString(col, font).Width);
            }
            return cellWidths;
        }

        private List<float> MinColumnWidths(List<List<float>> widths)
        {
            // Returns for each column the largest width in any row, growing the list when a row
            // has more cells; rows [10, 40] and [25, 30, 5] give [25, 40, 5].
            List<float> ColumnWidths = new List<float>();
            foreach (List<float> w in widths)
            {
                for (int i = 0; i < w.Count; i++)
                {
                    if (ColumnWidths.Count <= i)
                        ColumnWidths.Add(w[i]);
                    else if (ColumnWidths[i] < w[i])
                        ColumnWidths[i] = w[i];
                }
            }
            return ColumnWidths;
        }

        private List<CurvePrintData> GetCurvesPrintData(CurveAdaptor ca)
        {
            List<CurvePrintData> allCurvesData = new List<CurvePrintData>();
            // Switch positions form the outer loop, so tables come out grouped by switch position.
            // Rows run: one per curve point, a blank row if there are points, one per curve
            // special property, a blank row, then one per group special property.
            for (int sw = 0; sw < ca.SwitchPositionNames.Length; sw++)
            {
                for (int fu = 0; fu < ca.FuelNames.Length; fu++)
                {
                    CurvePrintData thisCurveData = new CurvePrintData();
                    thisCurveData.Name = ca.FuelNames[fu] + " - " + ca.SwitchPositionNames[sw];
                    // The point count is the first value of the group-length item.
                    int curveLength = ca.GetGroupLengthItem(sw, fu).GetInt16Val(0);
                    // Index of the first curve special row. For 3 points, 2 curve specials and 1
                    // group special: points at rows 0-2, blank at 3, curve specials at 4-5
                    // (curvePointsEnd 4), blank at 6 and group special at 7. With no points it is
                    // 0 and the leading blank row is skipped.
                    int curvePointsEnd = curveLength > 0 ? curveLength + 1 : 0;
                    for (int i = 0; i < curveLength; i++)
                    {
                        List<string> curveRow = new List<string>();
                        curveRow.Add("Point " + (i + 1));
                        thisCurveData.Values.Add(curveRow);
                    }
                    if (curveLength > 0)
                    {
                        thisCurveData.Values.Add(new List<string>());
                    }
                    for (int i = 0; i < ca.CurveSpecialNames.Length; i++)
                    {
                        List<string> curveRow = new List<string>();
                        curveRow.Add(ca.CurveSpecialNames[i]);
                        thisCurveData.Values.Add(curveRow);
                    }
                    thisCurveData.Values.Add(new List<string>());
                    for (int i = 0; i < ca.GroupSpecialNames.Length; i++)
                    {
                        List<string> curveRow = new List<string>();
                        curveRow.Add(ca.GroupSpecialNames[i]);
                        thisCurveData.Values.Add(curveRow);
                    }
                    // Each curve adds one cell to every point row and every curve special row, an
                    // empty one where it lacks the property, keeping those rows aligned under the
                    // curve-name header.
                    foreach (string curve in ca.GetCurveNames())
                    {
                        BmuItem curvePoint = ca.GetCurveItem(curve, sw, fu);
                        for (int cp = 0; cp < curveLength; cp++)
                        {
                            thisCurveData.Values[cp].Add(curvePoint.GetValueDisplayString(cp));
                        }
                        for (int sn = 0; sn < ca.CurveSpecialNames.Length; sn++)
                        {
                            if (ca.CurveHasProperty(curve, ca.CurveSpecialNames[sn], sw, fu))
                            {
                                thisCurveData.Values[curvePointsEnd + sn].Add(
                                        ca.GetSpecialCurveProperty(curve, ca.CurveSpecialTagFragments[sn], sw, fu).GetValueDisplayString(0));
                            }
                            else
                            {
                                thisCurveData.Values[curvePointsEnd + sn].Add("");
                            }
                        }
                    }
                    for (int sn = 0; sn < ca.GroupSpecialNames.Length; sn++)
                    {
                        // Each group special row gets one value cell; the + 1 steps over the blank
                        // row after the curve specials.
                        thisCurveData.Values[curvePointsEnd + ca.CurveSpecialNames.Length + sn + 1].Add(
                                ca.GetSpecialGroupProperty(ca.GroupSpecialTagFragments[sn], sw, fu).GetValueDisplayString(0));
                    }
                    allCurvesData.Add(thisCurveData);
                }
            }
            return allCurvesData;
        }

        private void PrintText(System.Drawing.Graphics g, int left, string text, Font font)
        {
            // Draws at PrintCursor and moves the cursor down one line of the font.
            g.DrawString(text, font, Brushes.Black, left, PrintCursor);
            PrintCursor += font.Height;
        }
        private void PrintTextCentered(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, string text, Font font)
        {
            SizeF strSize = g.MeasureString(text, font);
            // Left edge is bounds.Left + (bounds width - text width) / 2; for bounds 100 to 700
            // and text 200 wide the text starts at 300.
            PrintText(g, (int)(bounds.Left + (bounds.Right - bounds.Left - strSize.Width) / 2), text, font);
        }
        private void PrintBlock(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, string text, Font font)
        {
            // Measures the text wrapped to the bounds' width, draws it from PrintCursor down, and
            // advances the cursor by that wrapped height.
            SizeF strSize = g.MeasureString(text, font, bounds.Right - bounds.Left);
            Rectangle rect = bounds;
            rect.Location = new Point(rect.Location.X, (int)PrintCursor);
            rect.Height = bounds.Height - (int)PrintCursor;
            g.DrawString(text, font, Brushes.Black, rect);
            PrintCursor += strSize.Height;
        }

        private void BMUPrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Called once per page. Page 0 gathers all data, measures shared column widths, picks
            // the first section and prints title and metadata. Every page then gets a footer and
            // as much of the current section as fits. HasMorePages starts true and turns false
            // only when no section remains.
            System.Drawing.Graphics g = e.Graphics;
            // Horizontal space left between columns.
            float gap = 10;
            e.HasMorePages = true;

            if (PrintPageNumber == 0)
            {
                // Data is gathered afresh at the start of each run, so a preview and a later print
                // each show the document as it is at that moment.
                GroupsPrintData = BmuCatalogs.GetGroupsPrintData(File);
                PrintGroupNumber = 0;
                PrintCurveNumber = 0;
                PrintCurveAdaptor = new CurveAdaptor(File);
                PrintServoData.GetServoData(File);
                PrintCurvesData = GetCurvesPrintData(PrintCurveAdaptor);
                PrintSection = GetNextPrintSection(PrintSectionEnum.eStart);
                PrintCursor = e.MarginBounds.Top;

                //determine group column widths (common for all groups)
                List<List<float>> columnLengths = new List<List<float>>();
                // One width list per row of every group; the shared widths are the widest across
                // all of them.
                foreach (GroupPrintData group in GroupsPrintData)
                {
                    foreach (List<string> row in group.Columns)
                    {
                        columnLengths.Add(ColumnWidths(row, g, PrintFont));
                    }
                }
                PrintGroupColumnWidths = MinColumnWidths(columnLengths);

                //determine curve column widths (common for all curves)
                columnLengths.Clear();
                // The header's first cell is empty so it sits over the row labels; headers use the
                // small bold font and rows the small font, so both are measured.
                List<string> headerRow = new List<string>(new string[] { "" }); 
                headerRow.AddRange(PrintCurveAdaptor.GetCurveNames());
                columnLengths.Add(ColumnWidths(headerRow, g, PrintHeaderFontSmall));
                foreach (CurvePrintData curve in PrintCurvesData)
                {
                    foreach (List<string> row in curve.Values)
                    {
                        columnLengths.Add(ColumnWidths(row, g, PrintFontSmall));
                    }
                }
                PrintCurveColumnWidths = MinColumnWidths(columnLengths);

                //determine servo column widths (common for all servos)
                columnLengths.Clear();
                // Servo column widths come from the header row alone.
                columnLengths.Add(ColumnWidths(PrintServoData.ServoColumnHeaders, g, PrintFontSmall));
                PrintServoColumnWidths = MinColumnWidths(columnLengths);

                //print metadata block
                columnLengths.Clear();
                // Title and metadata appear only on the first page; a live connection gets only
                // the serial-number row.
                if (PrintMetadata)
                {
                    List<List<string>> metadataRows = new List<List<string>>();
                    metadataRows.Add(new List<string>(new string[] {"S/N: ", BmuOp.GetSerialNumber(File) }));
                    if (File.Local)
                    {
                        BmuItemEnvironment envFile = (BmuItemEnvironment)File;
                        metadataRows.Add(new List<string>(new string[] { "Unit:", envFile.Unit }));
                        metadataRows.Add(new List<string>(new string[] { "Name:", envFile.Name }));
                        metadataRows.Add(new List<string>(new string[] { "Location:", envFile.Location }));
                        metadataRows.Add(new List<string>(new string[] { "File:", FileName == null ? "(Untitled)" : FileName }));
                        // The date row is skipped when the saved date is empty.
                        if (envFile.Date != "")
                        {
                            metadataRows.Add(new List<string>(new string[] { "Date Saved:", envFile.Date }));
                        }
                        metadataRows.Add(new List<string>(new string[] { "Comment:", envFile.Comment }));
                    }

                    foreach (List<string> row in metadataRows)
                    {
                        columnLengths.Add(ColumnWidths(row, g, PrintFont));
                    }
                    List<float> metadataColumnWidths = MinColumnWidths(columnLengths);

                    //print document header
                    PrintTextCentered(g, e.MarginBounds, "BurnerMate Universal", PrintDocHeaderProductFont);
                    PrintTextCentered(g, e.MarginBounds, "Northwind Controls, Springfield", PrintDocHeaderCompanyFont);
                    PrintTextCentered(g, e.MarginBounds, "northwindcontrols.example", PrintDocHeaderURLFont);
                    PrintTextCentered(g, e.MarginBounds, "", PrintDocHeaderURLFont);
                    PrintTextCentered(g, e.MarginBounds, "Configuration Data", PrintDocHeaderFont);
                    PrintTextCentered(g, e.MarginBounds, "", PrintHeaderFont);

                    float lineHeight = PrintFont.GetHeight(g);
                    foreach (List<string> row in metadataRows)
                    {
                        float left = e.MarginBounds.Left;
                        float maxHeight = lineHeight;
                        for (int i = 0; i < row.Count; i++)
                        {
                            float width = e.MarginBounds.Right - left;
                            SizeF strSize = g.MeasureString(row[i], PrintFont, (int)width);
                            // A row grows past one line only when a cell wraps to two lines or
                            // more; otherwise it advances by one line height.
                            if (strSize.Height >= lineHeight * 2 && strSize.Height > maxHeight)
                            {
                                maxHeight = strSize.Height;
                            }
                            g.DrawString(row[i], PrintFont, Brushes.Black, new RectangleF(left,
                                PrintCursor, width, e.MarginBounds.Bottom - PrintCursor));
                            // The next cell starts after the widest entry of this column plus gap.
                            left = left + metadataColumnWidths[i] + gap;
                        }
                        PrintCursor += maxHeight;
                    }
                    PrintCursor += lineHeight;
                }
            }

            //print page header
            string pageHeader = "";
            SizeF strPageHeaderSize = g.MeasureString(DisplayName, PrintFont);
            g.DrawString(pageHeader, PrintFont, Brushes.Black,
                (e.PageBounds.Right - strPageHeaderSize.Width)/2, 
                (e.MarginBounds.Top - strPageHeaderSize.Height)/2);

            //print page footer
            string pageFooter = DisplayName + ": Page " + (PrintPageNumber + 1);
            // For the third page (PrintPageNumber 2) of plant.bmu the footer reads "plant.bmu:
            // Page 3", centered in the bottom margin.
            SizeF strPageFooterSize = g.MeasureString(pageFooter, PrintFont);
            g.DrawString(pageFooter, PrintFont, Brushes.Black, (e.PageBounds.Right - strPageFooterSize.Width) / 2,
                e.MarginBounds.Bottom + (e.PageBounds.Bottom - e.MarginBounds.Bottom - strPageFooterSize.Height) / 2);

            switch (PrintSection)
            {
                case PrintSectionEnum.eParameters:
                    // Draws whole groups while the next one fits: half a line plus one line per
                    // row in the body font, plus one and a half header lines. With 16-unit lines a
                    // 4-row group needs 16 * 4.5 + 1.5 * 16 = 96 units below PrintCursor;
                    // otherwise it waits for the next page. A group taller than a page is drawn
                    // from the top of a page.
                    while (PrintGroupNumber < GroupsPrintData.Count && (e.MarginBounds.Bottom > 
                        PrintCursor + 
                        PrintFont.GetHeight(g) * (0.5 + GroupsPrintData[PrintGroupNumber].Columns.Count) +
                        1.5 * PrintHeaderFont.GetHeight(g) || PrintCursor == e.MarginBounds.Top))
                    {
                        string headerPath = String.Join(" > ", GroupsPrintData[PrintGroupNumber].HeaderPath.ToArray());
                        SizeF strHeaderSize = g.MeasureString(headerPath, PrintHeaderFont);
                        g.DrawString(headerPath, PrintHeaderFont, Brushes.Black,
                            e.MarginBounds.Left, PrintCursor);
                        PrintCursor += strHeaderSize.Height;
                        PrintCursor += strHeaderSize.Height / 4;
                        g.DrawLine(Pens.Black, e.MarginBounds.Left, PrintCursor, e.MarginBounds.Right, PrintCursor);
                        PrintCursor += strHeaderSize.Height / 4;
                        foreach (List<string> row in GroupsPrintData[PrintGroupNumber].Columns)
                        {
                            // Group rows are indented to one and a half times the left margin.
                            float left = e.MarginBounds.Left * 1.5f;
                            for (int i = 0; i < row.Count; i++)
                            {
                                g.DrawString(row[i], PrintFont, Brushes.Black, left, PrintCursor);
                                left = left + PrintGroupColumnWidths[i] + gap;
                            }
                            PrintCursor += PrintFont.GetHeight(g);
                        }
                        PrintGroupNumber += 1;
                        PrintCursor += PrintFont.GetHeight(g)/2;
                    }
                    // The section advances only after the last group; otherwise the next page
                    // resumes at PrintGroupNumber.
                    if (PrintGroupNumber >= GroupsPrintData.Count)
                    {
                        PrintSection = GetNextPrintSection(PrintSection);
                    }
                    break;
                case PrintSectionEnum.eCurves:
                    CurvePrintData curveData;
                    // Fit test: title line, one and a half small header lines for captions and
                    // divider, plus one small line per table row; only whole tables are drawn on a
                    // page, and one taller than a page from the top of a page.
                    while (PrintCurveNumber < PrintCurvesData.Count && (e.MarginBounds.Bottom > PrintCursor +
                        PrintHeaderFont.GetHeight(g) +                           //Curve Name (Title)
                        PrintHeaderFontSmall.GetHeight(g)*1.5 +                  //Points Captions and Divider Line
                        PrintCurvesData[PrintCurveNumber].Values.Count * 
                        PrintFontSmall.GetHeight(g) ||                           //Table        
                        PrintCursor == e.MarginBounds.Top))
                    {
                        curveData = PrintCurvesData[PrintCurveNumber];
                        SizeF strHeaderSize = g.MeasureString(curveData.Name, PrintHeaderFont);
                        g.DrawString(curveData.Name, PrintHeaderFont, Brushes.Black,
                            e.MarginBounds.Left, PrintCursor);
                        PrintCursor += strHeaderSize.Height * 1.25f;
                        g.DrawLine(Pens.Black, e.MarginBounds.Left, PrintCursor, e.MarginBounds.Right, PrintCursor);
                        PrintCursor += strHeaderSize.Height * 0.25f;
                        List<string> curveHeaderRow = new List<string>(new string[] { "" });
                        curveHeaderRow.AddRange(PrintCurveAdaptor.GetCurveNames());
                        float headerLeft = e.MarginBounds.Left;
                        for (int i = 0; i < curveHeaderRow.Count; i++)
                        {
                            float width = g.MeasureString(curveHeaderRow[i], PrintHeaderFontSmall).Width;
                            // Captions are right-aligned in their column: offset = column width -
                            // caption width.
                            float offset = PrintCurveColumnWidths[i] - width;
                            g.DrawString(curveHeaderRow[i], PrintHeaderFontSmall, Brushes.Black,
                                headerLeft + offset, PrintCursor);
                            headerLeft += PrintCurveColumnWidths[i] + gap;
                        }
                        PrintCursor += PrintHeaderFontSmall.GetHeight(g);
                        foreach (List<string> row in curveData.Values)
                        {
                            float left = e.MarginBounds.Left;
                            for (int i = 0; i < row.Count; i++)
                            {
                                float width = g.MeasureString(row[i], PrintFontSmall).Width;
                                // The label cell stays left-aligned; value cells are right-aligned
                                // to the column width.
                                float offset = i == 0 ? 0 : PrintCurveColumnWidths[i] - width;
                                g.DrawString(row[i], PrintFontSmall, Brushes.Black, left + offset, PrintCursor);
                                left = left + PrintCurveColumnWidths[i] + gap;
                            }
                            PrintCursor += PrintFontSmall.GetHeight(g);
                        }
                        PrintCursor += PrintFontSmall.GetHeight(g) * 2;
                        PrintCurveNumber += 1;
                    }
                    if (PrintCurveNumber >= PrintCurvesData.Count)
                    {
                        PrintSection = GetNextPrintSection(PrintSection);
                    }
                    break;
                case PrintSectionEnum.eServos:
                    // The servo table is drawn whole on the current page, and the section moves on
                    // immediately after.
                    SizeF strServosHeaderSize = g.MeasureString(PrintServoData.Description, PrintHeaderFont);
                    g.DrawString(PrintServoData.Description, PrintHeaderFont, Brushes.Black,
                        e.MarginBounds.Left, PrintCursor);
                    PrintCursor += strServosHeaderSize.Height * 1.25f;
                    g.DrawLine(Pens.Black, e.MarginBounds.Left, PrintCursor, e.MarginBounds.Right, PrintCursor);
                    PrintCursor += strServosHeaderSize.Height * 0.25f;
                    float servosHeaderLeft = e.MarginBounds.Left;
                    for (int i = 0; i < PrintServoData.ServoColumnHeaders.Count; i++)
                    {
                        float width = g.MeasureString(PrintServoData.ServoColumnHeaders[i], PrintHeaderFontSmall).Width;
                        float offset = PrintServoColumnWidths[i] - width;
                        g.DrawString(PrintServoData.ServoColumnHeaders[i], PrintHeaderFontSmall, Brushes.Black,
                            servosHeaderLeft + offset, PrintCursor);
                        servosHeaderLeft += PrintServoColumnWidths[i] + gap;
                    }
                    PrintCursor += PrintHeaderFontSmall.GetHeight(g);
                    foreach (List<string> row in PrintServoData.Values)
                    {
                        float left = e.MarginBounds.Left;
                        for (int i = 0; i < row.Count; i++)
                        {
                            float width = g.MeasureString(row[i], PrintFontSmall).Width;
                            float offset = i == 0 ? 0 : PrintServoColumnWidths[i] - width;
                            g.DrawString(row[i], PrintFontSmall, Brushes.Black, left + offset, PrintCursor);
                            left = left + PrintServoColumnWidths[i] + gap;
                        }
                        PrintCursor += PrintFontSmall.GetHeight(g);
                    }
                    PrintSection = GetNextPrintSection(PrintSection);
                    break;
            }
            // When no section remains, the run ends with this page.
            if (PrintSection == PrintSectionEnum.eNone)
            {
                e.HasMorePages = false;
            }

            // Between pages the counter advances and the cursor returns to the top margin; at the
            // end the counter resets to 0 so the next preview or print starts a new run.
            if (e.HasMorePages)
            {
                PrintPageNumber += 1;
                PrintCursor = e.MarginBounds.Top;
            }
            else
            {
                PrintPageNumber = 0;
            }
        }

        private PrintSectionEnum GetNextPrintSection(PrintSectionEnum CurrentSection)
        {
            // Returns the first chosen section after CurrentSection in the order parameters,
            // curves, servos, else eNone. With only curves chosen, eStart gives eCurves and
            // eCurves gives eNone; with nothing chosen, eStart gives eNone and the run is a single
            // page.
            PrintSectionEnum NextSection = PrintSectionEnum.eNone;
            switch (CurrentSection)
            {
                case PrintSectionEnum.eStart:
                    if (PrintParameters)
                    {
                        NextSection = PrintSectionEnum.eParameters;
                    }
                    else if (PrintCurves)
                    {
                        NextSection = PrintSectionEnum.eCurves;
                    }
                    else if (PrintServos)
                    {
                        NextSection = PrintSectionEnum.eServos;
                    }
                    break;
                case PrintSectionEnum.eParameters:
                    if (PrintCurves)
                    {
                        NextSection = PrintSectionEnum.eCurves;
                    }
                    else if (PrintServos)
                    {
                        NextSection = PrintSectionEnum.eServos;
                    }
                    break;
                case PrintSectionEnum.eCurves:
                    if (PrintServos)
                    {
                        NextSection = PrintSectionEnum.eServos;
                    }
                    break;
                case PrintSectionEnum.eServos:
                default:
                    break;
            }
            return NextSection;
        }

        private void ToolStripMenuItemPrint_Click(object sender, EventArgs e)
        {
            PrintSelectorForm psForm = new PrintSelectorForm(PrintMetadata, PrintParameters, PrintCurves, PrintServos);
            if (psForm.ShowDialog() == DialogResult.OK)
            {
                PrintMetadata = psForm.Metadata;
                PrintParameters = psForm.Params;
                PrintCurves = psForm.Curves;
                PrintServos = psForm.Servos;
                // The print dialog edits the document's printer settings; on OK, Print raises
                // PrintPage for each page.
                BMUPrintDialog.Document = BMUPrintDocument;
                DialogResult result = BMUPrintDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    BMUPrintDocument.Print();
                }
            }
        }
        #endregion

        // --- Properties menu ---
        private void ToolStripMenuItemProperties_Click(object sender, EventArgs e)
        {
            // Only local documents carry unit, name, location and comment; edited values are
            // written back only on OK.
            if (File.Local) //just in case
            {
                BmuItemEnvironment envFile = (BmuItemEnvironment)File;
                MetadataForm metadataForm = new MetadataForm();
                metadataForm.FileUnit = envFile.Unit;
                metadataForm.FileName = envFile.Name;
                metadataForm.FileLocation = envFile.Location;
                metadataForm.FileComment = envFile.Comment;
                if (metadataForm.ShowDialog() == DialogResult.OK)
                {
                    envFile.Unit = metadataForm.FileUnit;
                    envFile.Name = metadataForm.FileName;
                    envFile.Location = metadataForm.FileLocation;
                    envFile.Comment = metadataForm.FileComment;
                }
            }
        }

        private void menuStrip1_MenuDeactivate(object sender, EventArgs e)
        {
            // Commits any grid cell still being edited when the menu bar deactivates.
            ItemsGridView.EndEdit();
        }

        private void ToolStripMenuItemServoViewer_Click(object sender, EventArgs e)
        {
            new ServoViewerForm(File).ShowDialog();
        }

        private void OnMruFile(int number, string filename)
        {
            // number is the entry's position in the recent list. A file that fails to open is
            // dropped from the list; one that opens moves to the top and becomes the current
            // document. A local document with unsaved changes is replaced only if the user agrees.
            if (!ConfirmFileClose())
                return;
            OpenedFile OpenedFile = new OpenedFile();
            OpenedFile.File = OpenAndCheckFile(filename, true);

            if (OpenedFile.File == null)
            {
                // remove from list
                mruMenu.RemoveFile(number);
            }
            else
            {
                // bump to top
                mruMenu.SetFirstFile(number);

                File = OpenedFile.File;
                FileName = filename;
            }
            // The list is saved to the registry on both paths.
            mruMenu.SaveToRegistry(); // save, cheap
        }
    }
}
