// Fills the main window's group tree and item grid from an item definition, filters items by group
// and search text, commits value edits back to the document, and gathers the parameter print data.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BmuEdit;

namespace BmuEditLibrary
{
	/// <summary>
	/// Carried in a grid row's Tag: the name of the item the row shows.
	/// </summary>
	public class ItemTag
	{
		public string ItemName;
	}

	/// <summary>
	/// One printed group: the group descriptions from the root down to it, and one row per item
	/// (document number, description, values).
	/// </summary>
	public class GroupPrintData
	{
		public List<string> HeaderPath = new List<string>();
		public List<List<string>> Columns = new List<List<string>>();
	}

	/// <summary>
	/// Group tree, item grid and print data for the main window.
	/// </summary>
	public static class BmuCatalogs
	{
		/// <summary>
		/// Recreates the grid's columns and wires value edits to file (the grid's Tag), replacing
		/// any earlier document's.
		/// </summary>
		public static void SetUpItemGrid(DataGridView grid, BmuItemSource file)
		{
			grid.Columns.Clear();
			string[] Names = { "DocNum", "Description", "Value", "Min", "Max", "Groups" };
			string[] Headers = { "Doc #", "Description", "Value", "Min", "Max", "Groups" };
			int[] Widths = { 60, 220, 120, 60, 60, 160 };
			// In the order of MainForm's column constants, _nNumCol to _nGrpCol.
			for (int Col = 0; Col < Names.Length; Col++)
			{
				DataGridViewTextBoxColumn Column = new DataGridViewTextBoxColumn();
				Column.Name = Names[Col];
				Column.HeaderText = Headers[Col];
				Column.Width = Widths[Col];
				Column.ReadOnly = Col != MainForm._nValueCol;
				grid.Columns.Add(Column);
			}
			grid.Tag = file;
			grid.CellValueChanged -= ItemGrid_CellValueChanged;
			grid.CellValueChanged += ItemGrid_CellValueChanged;
			grid.CellMouseClick -= ItemGrid_CellMouseClick;
			grid.CellMouseClick += ItemGrid_CellMouseClick;
		}

		/// <summary>
		/// Opens a row's context menu on a right click, which Mono's grid does not do by itself.
		/// </summary>
		private static void ItemGrid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right || e.RowIndex < 0)
				return;
			ContextMenuStrip Menu = ((DataGridView)sender).Rows[e.RowIndex].ContextMenuStrip;
			if (Menu != null && !Menu.Visible)
				Menu.Show(Cursor.Position);
		}

		/// <summary>
		/// Commits an edited value cell into the document; a value that does not parse, is out of
		/// range or is refused is reported and the cell shows the item's value again.
		/// </summary>
		private static void ItemGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || e.ColumnIndex != MainForm._nValueCol)
				return;
			DataGridView Grid = (DataGridView)sender;
			BmuItemSource File = (BmuItemSource)Grid.Tag;
			DataGridViewCell Cell = Grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
			BmuItem Item = File.GetItem(((ItemTag)Grid.Rows[e.RowIndex].Tag).ItemName);
			string Text = Convert.ToString(Cell.Value);
			if (Text == ValueText(Item))
				return;
			try
			{
				BmuItem NewItem = Item.Copy();
				string[] Values = Text.Split(',');
				if (Values.Length != NewItem.ValueCount)
					throw new Exception(string.Format("{0} value(s) expected, separated by commas", NewItem.ValueCount));
				for (int i = 0; i < Values.Length; i++)
					Values[i] = Values[i].Trim();
				NewItem.SetStringValues(Values);
				for (int i = 0; i < NewItem.ValueCount; i++)
					NewItem.CheckMinMax(i);
				ValueText(NewItem); // a number outside an enum item's list has no name: refused here
				File.PutItem(NewItem);
				Item = NewItem;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Invalid Value");
			}
			// Shows the item's value without handling that change as an edit.
			Grid.CellValueChanged -= ItemGrid_CellValueChanged;
			Cell.Value = ValueText(Item);
			Grid.CellValueChanged += ItemGrid_CellValueChanged;
		}

		/// <summary>
		/// The item's values as the .bmu file holds them, comma separated.
		/// </summary>
		private static string ValueText(BmuItem item)
		{
			return string.Join(", ", item.GetStringValues());
		}

		/// <summary>
		/// Replaces the tree's nodes by the definition's groups; each node's Name is the group id.
		/// </summary>
		public static void PopulateGroupTree(BmuItemDef itemDef, ref TreeView tree)
		{
			tree.Nodes.Clear();
			AddGroupNodes(itemDef, tree.Nodes, itemDef.GetGroupRoots());
		}

		private static void AddGroupNodes(BmuItemDef itemDef, TreeNodeCollection nodes, List<string> groups)
		{
			foreach (string Group in groups)
			{
				TreeNode Node = nodes.Add(Group, itemDef.GetGroupDescription(Group));
				List<string> Children;
				if (itemDef.GroupCatalog.TryGetValue(Group, out Children))
					AddGroupNodes(itemDef, Node.Nodes, Children);
			}
		}

		/// <summary>
		/// The group and its subgroups in tree order.
		/// </summary>
		private static List<string> GroupAndSubgroups(BmuItemDef itemDef, string group)
		{
			List<string> Groups = new List<string>();
			Groups.Add(group);
			List<string> Children;
			if (itemDef.GroupCatalog.TryGetValue(group, out Children))
				foreach (string Child in Children)
					Groups.AddRange(GroupAndSubgroups(itemDef, Child));
			return Groups;
		}

		/// <summary>
		/// Names of the items in the group and its subgroups, each once, in document number order;
		/// with a search text only those whose name, description or document number contains it,
		/// ignoring case.
		/// </summary>
		public static IEnumerable<string> GenerateItemList(string groupName, string searchText, BmuItemDef itemDef)
		{
			List<string> Names = new List<string>();
			foreach (string Group in GroupAndSubgroups(itemDef, groupName))
			{
				List<string> Items;
				if (!itemDef.ItemCatalog.TryGetValue(Group, out Items))
					continue;
				foreach (string Name in Items)
				{
					BmuItem Item = itemDef.GetItem(Name);
					if (Names.Contains(Name) || (searchText != "" &&
						!Contains(Name, searchText) && !Contains(Item.Description, searchText) && !Contains(Item.GetDocNumString(), searchText)))
						continue;
					Names.Add(Name);
				}
			}
			// Already in document number order: Mono's grid sorts doc numbers that all parse as
			// numbers (2.1, 2.2, ...) by their whole part only, and keeps the order it is given.
			Names.Sort((a, b) => string.Compare(itemDef.GetItem(a).GetDocNumString(), itemDef.GetItem(b).GetDocNumString()));
			return Names;
		}

		private static bool Contains(string text, string part)
		{
			return text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// One grid row for the item. With showValue false the value cell is empty and read-only.
		/// Enum items show no min and max.
		/// </summary>
		public static DataGridViewRow GridRowForBmuItem(BmuItem item, bool showValue)
		{
			string[] Groups = new string[item.Groups.Count];
			for (int i = 0; i < Groups.Length; i++)
				Groups[i] = item.Groups[i].Description;
			bool MinMax = item.EnumGroupName == null;

			string[] Cells = new string[6];
			Cells[MainForm._nNumCol] = item.GetDocNumString();
			Cells[MainForm._nDesCol] = item.GetDescriptionDisplayString();
			Cells[MainForm._nValueCol] = showValue ? ValueText(item) : "";
			Cells[MainForm._nMinCol] = MinMax ? item.GetMin().GetStringValue(0) : "";
			Cells[MainForm._nMaxCol] = MinMax ? item.GetMax().GetStringValue(0) : "";
			Cells[MainForm._nGrpCol] = string.Join(", ", Groups);

			DataGridViewRow Row = new DataGridViewRow();
			foreach (string Text in Cells)
				Row.Cells.Add(new DataGridViewTextBoxCell() { Value = Text });
			Row.Cells[MainForm._nValueCol].ReadOnly = !showValue;
			Row.Tag = new ItemTag() { ItemName = item.Name };
			return Row;
		}

		/// <summary>
		/// Print data for each group that holds items, in tree order, rows in document number order.
		/// </summary>
		public static List<GroupPrintData> GetGroupsPrintData(BmuItemSource file)
		{
			List<GroupPrintData> Data = new List<GroupPrintData>();
			AddGroupsPrintData(file, file.ItemDef.GetGroupRoots(), new List<string>(), Data);
			return Data;
		}

		private static void AddGroupsPrintData(BmuItemSource file, List<string> groups, List<string> path, List<GroupPrintData> data)
		{
			BmuItemDef ItemDef = file.ItemDef;
			foreach (string Group in groups)
			{
				GroupPrintData GroupData = new GroupPrintData();
				GroupData.HeaderPath.AddRange(path);
				GroupData.HeaderPath.Add(ItemDef.GetGroupDescription(Group));
				List<string> Items;
				if (ItemDef.ItemCatalog.TryGetValue(Group, out Items))
				{
					foreach (BmuItem Item in file.GetItems(Items, BmuOp.NullProgressCallback))
						GroupData.Columns.Add(new List<string>(new string[] {
							Item.GetDocNumString(), Item.GetDescriptionDisplayString(), string.Join(", ", Item.GetValueDisplayStrings()) }));
					GroupData.Columns.Sort((a, b) => string.Compare(a[0], b[0]));
					data.Add(GroupData);
				}
				List<string> Children;
				if (ItemDef.GroupCatalog.TryGetValue(Group, out Children))
					AddGroupsPrintData(file, Children, GroupData.HeaderPath, data);
			}
		}
	}
}
