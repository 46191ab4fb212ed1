// Recent-files list for a File menu: keeps the paths newest first, shows them as numbered menu
// entries and saves them under a registry key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Yote
{
    /// <summary>
    /// Up to a given number of file paths, newest first, saved as values File1...FileN under a key
    /// of HKEY_CURRENT_USER.
    /// </summary>
    public class MruStripMenu
    {
        /// <summary>
        /// Called when an entry is clicked; number is its position in the list, 0 for the newest.
        /// </summary>
        public delegate void ClickedHandler(int number, string filename);

        protected List<string> Files = new List<string>();
        protected ClickedHandler Clicked;
        private string RegistryKeyName;
        private int MaxEntries;

        public MruStripMenu(ClickedHandler clickedHandler, string registryKeyName, int maxEntries)
        {
            Clicked = clickedHandler;
            RegistryKeyName = registryKeyName;
            MaxEntries = maxEntries;
        }

        /// <summary>
        /// Puts the path first; a path already listed moves there.
        /// </summary>
        public void AddFile(string filename)
        {
            Files.Remove(filename);
            Files.Insert(0, filename);
            if (Files.Count > MaxEntries)
                Files.RemoveAt(MaxEntries);
            Rebuild();
        }

        public void RemoveFile(int number)
        {
            Files.RemoveAt(number);
            Rebuild();
        }

        public void SetFirstFile(int number)
        {
            AddFile(Files[number]);
        }

        public void LoadFromRegistry()
        {
            Files.Clear();
            using (RegistryKey Key = Registry.CurrentUser.OpenSubKey(RegistryKeyName))
            {
                for (int i = 1; Key != null && i <= MaxEntries; i++)
                {
                    string File = Key.GetValue("File" + i) as string;
                    if (File == null)
                        break;
                    Files.Add(File);
                }
            }
            Rebuild();
        }

        /// <summary>
        /// Replaces the saved list by the current one.
        /// </summary>
        public void SaveToRegistry()
        {
            Registry.CurrentUser.DeleteSubKey(RegistryKeyName, false);
            using (RegistryKey Key = Registry.CurrentUser.CreateSubKey(RegistryKeyName))
            {
                for (int i = 0; i < Files.Count; i++)
                    Key.SetValue("File" + (i + 1), Files[i]);
            }
        }

        /// <summary>
        /// Shows the list in the menu.
        /// </summary>
        protected virtual void Rebuild()
        {
        }
    }

    /// <summary>
    /// Shows the entries directly in the owning menu, in place of the placeholder item, which
    /// stays, disabled, while the list is empty.
    /// </summary>
    public class MruStripMenuInline : MruStripMenu
    {
        private ToolStripMenuItem OwningMenu;
        private ToolStripMenuItem Placeholder;
        private List<ToolStripMenuItem> Entries = new List<ToolStripMenuItem>();

        public MruStripMenuInline(ToolStripMenuItem owningMenu, ToolStripMenuItem recentFileMenuItem, ClickedHandler clickedHandler, string registryKeyName, int maxEntries)
            : base(clickedHandler, registryKeyName, maxEntries)
        {
            OwningMenu = owningMenu;
            Placeholder = recentFileMenuItem;
        }

        protected override void Rebuild()
        {
            foreach (ToolStripMenuItem Entry in Entries)
                OwningMenu.DropDownItems.Remove(Entry);
            Entries.Clear();
            int Index = OwningMenu.DropDownItems.IndexOf(Placeholder);
            for (int i = 0; i < Files.Count; i++)
            {
                int Number = i;
                ToolStripMenuItem Entry = new ToolStripMenuItem(string.Format("&{0} {1}", i + 1, Path.GetFileName(Files[i])));
                Entry.ToolTipText = Files[i];
                Entry.Click += (sender, e) => Clicked(Number, Files[Number]);
                OwningMenu.DropDownItems.Insert(Index + 1 + i, Entry);
                Entries.Add(Entry);
            }
            Placeholder.Visible = Files.Count == 0;
        }
    }
}
