using System;
using System.Collections.Generic;

namespace BmuEdit
{
	//This class defines a BMU variable - enumerated state, actuator state, etc.
	public abstract class BmuItem : System.ICloneable
	{
		public BmuItemSource Environment;
		public string Name;							//Everybody on HW uses this name
		public string Description;					//This is what gets displayed on screen.  Might say "Jumper enabled" or "variable 'vEnableJumper'"
		public int MBAddress;						//This is the address on the modbus interface
		public int SecurityLevel;                   //What's the minimum security level the box must be in for this item to be writable?
		public bool Persistent;						//Should this item be backed up, and restored, etc
		public bool SafeStart;						//Does this variable need to be defined to get the BMU out of Monitor Mode (aka Safe Mode)
		public bool Switched;						//Does this variable couple the environment to a certain curve - only one curve can be set at once.
		public int SwitchSetting;					//If the variable is switched, this is the value it must be to leave the BMU in a curve-specific state
		public string StatusItemName;				//If this is a status item, what variable does it report on. (Should be able to parse this out from the name)
		public Rule Rule;							//Parseable rule - for storing in red and black boxes
		public List<string> DocNum = new List<string>();		//Manual Paragraph Numbers
		public List<BmuItemGroup> Groups = new List<BmuItemGroup>();
		public string EnumGroupName;			//What enum type defines the possible values of this item
		public int IndexOffset;					//How far is the enum value (if one is defined) from the starting mb address of this variable
		protected BmuItem() {}					//Don't create directly
		public bool NoWrite;					//Calculated Items cannot be written to

		public abstract int ValueCount { get; set; }
		public abstract void ParseMin(string s);
		public abstract void ParseMax(string s);
		public abstract object Clone();
		public abstract void SetWordArray(ushort[] arr);
		public abstract ushort[] GetWordArray();
		public abstract void SetStringValue(int idx, string val);
		public abstract void SetStringValues(string[] vals);
		public abstract string[] GetStringValues();
		public abstract string GetStringValue(int idx);
		public abstract BmuItem GetMin();
		public abstract BmuItem GetMax();
		public abstract void CheckMinMax(int idx);
		public abstract void SetInt16Vals(Int16[] vals);
		public abstract void SetInt16Val(int idx, Int16 val);
		public abstract Int16 GetInt16Val(int i);
		public abstract Int16[] GetInt16Vals();
		public abstract string GetValueDisplayString(int idx);
		public abstract int MBCount { get; }

		public virtual string GetValueDisplayString()
		{
			if(IsArray)
				return "...";
			else
				return GetValueDisplayString(0);
		}

		public virtual string[] GetValueDisplayStrings()
		{
			string[] vals = new string[ValueCount];

			for(int i=0; i<ValueCount; i++)
				vals[i] = GetValueDisplayString(i);

			return vals;
		}

		public virtual string GetDescriptionDisplayStringQuoted()
		{
			if(Description == "")
				return Name;
			else
				return string.Format("\"{0}\"", Description);
		}

		public virtual string GetDescriptionDisplayString()
		{
			if(Description == "")
				return Name;
			else
				return Description;
		}

		public BmuItem Copy()
		{
			return (BmuItem)Clone();
		}

		public bool IsArray
		{
			get { return ValueCount > 1; }
		}

		public virtual void ForceParse()
		{
			return;		//stub if you reimplement
		}

		public virtual IEnumerable<string> ParseDependencyList
		{
			get { return new List<string>(); }
		}

		public virtual string GetDocNumString()
		{
			string[] nums = new string[DocNum.Count];
			for(int i=0; i<nums.Length; i++)
				nums[i] = DocNum[i].ToString();

			return string.Join(", ", nums);
		}
	}
}
