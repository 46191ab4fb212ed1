/*
 * Keeps a local set of BMU items bound to one item definition, with descriptive text fields, and
 * flags itself dirty whenever an item is stored.
 */
namespace BmuEdit
{
	//This class tracks what variables are defined in the transfer environment
	public class BmuItemEnvironment : BmuItemSet, BmuItemSource
	{
		public string Unit = "";
		public string Name = "";
		public string Location = "";
		public string Comment = "";
		public string Date = "";
		private BmuItemDef itemDef;
		private bool dirty;

		public BmuItemDef ItemDef { get { return itemDef; } }
		public bool Dirty { get { return dirty; } set { dirty = value; } }
		public bool Local { get { return true; } }

		public BmuItemEnvironment(BmuItemDef itemdef)
		{
			itemDef = itemdef;
		}

		public override void PutItem(BmuItem item)
		{
			base.PutItem(item);
			// Points the stored item back at this environment; a same-named item replaces the old
			// one.
			item.Environment = this;
			dirty = true;
		}
	}
}
