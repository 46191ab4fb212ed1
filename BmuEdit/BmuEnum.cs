using System.Collections.Generic;

namespace BmuEdit
{
	public class BmuEnum
	{
		public int			Value;
		public string		Name;
		public string		Description;
		public BmuEnumGroup Group;

		public BmuEnum(BmuEnumGroup group, string name, string desc, int val)
		{
			Value		= val;
			Name		= name;
			Description = desc;
			Group		= group;
		}

		//This is the NAME of the enum for use in C# code.  Enums can start with numbers, so we prepend an 'e'.
		public string Identifier
		{
			get { return string.Format("e{0}{1}", Group.GroupName, Name); }
		}

		//If there is a description, that gets displayed on screen.  Otherwise, the name does.
		public string DisplayName
		{
			get
			{
				if(Description == null)
					return Name;
				else
					return Description;
			}
		}
	}

	public class BmuEnumGroup
	{
		public string GroupName;					//Ugly C# identifier
		public List<BmuEnum> Enums = new List<BmuEnum>();

		public BmuEnumGroup(string name)
		{
			GroupName = name;
		}

		public void AppendEnum(string key, string val)
		{
			Enums.Add( new BmuEnum(this, key, val, Enums.Count) );
		}

		public BmuEnum GetEnum(string name)
		{
			foreach(BmuEnum enumName in Enums)
			{
				if(enumName.Name == name)
					return enumName;
			}

			return null;
		}

		public BmuEnum GetEnum(int i)
		{
			return Enums[i];
		}
	}
}
