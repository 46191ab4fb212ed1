using System.Collections.Generic;
using System.Collections;

namespace BmuEdit
{
	public class ItemNotFoundException : KeyNotFoundException
	{
		public ItemNotFoundException(string name, System.Exception InnerException)
			: base(string.Format("Item not found: {0}", name), InnerException)
		{
		}
	}

	public abstract class BmuItemSet
	{
		protected BmuItemSet() {}

		private Dictionary<string, BmuItem> ItemMap = new Dictionary<string, BmuItem>();

		//Set or change the value of a variable by internal name
		public virtual void PutItem(BmuItem item)
		{
			ItemMap[item.Name] = item;
		}

		public virtual void PutItems(IEnumerable<BmuItem> items, ProgressReportCallback callback)
		{
			foreach(BmuItem bound in items)
				PutItem(bound);
		}

		//Get a value by internal name
		public BmuItem GetItem(string name)
		{
			try
			{
				return ItemMap[name];
			}
			catch(KeyNotFoundException e)
			{
				throw new ItemNotFoundException(name, e);
			}
		}

		//Get a list of names
		public IEnumerable<string> GetItemNames()
		{
			List<string> ret = new List<string>();

			foreach(string name in ItemMap.Keys)
				ret.Add(name);

			ret.Sort();
			return ret;
		}

		//Iterates through all variables
		public IEnumerable<BmuItem> GetAllItems()
		{
			foreach(BmuItem item in ItemMap.Values)
				yield return item;
		}

		//Gets a given variable and name
		public IEnumerable<BmuItem> GetItems(IEnumerable<string> names, ProgressReportCallback callback)
		{
			foreach(string name in names)
				yield return GetItem(name);
		}

		//Asks whether there's an item by that name
		public bool HasItem(string name)
		{
			return ItemMap.ContainsKey(name);
		}
	}
}
