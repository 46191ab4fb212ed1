/*
 * Loads, for each version, a definition of controller items from XML files in an ItemDefs folder
 * beside the executable. File A supplies enumerations, items and curves. The optional file B
 * supplies groups, per-item edit info, key value names, a release name and conversion functions. A
 * is read before B because edit info looks up items already stored from A. Once both are read,
 * group and item catalogs are built from the group map and each item's groups. The static
 * AvailableDefs list is filled on first use of the type, and GetItemDef picks an entry from it by
 * version.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.IO;
using System.Windows.Forms;
using BmuEdit;

namespace BmuEdit
{
	public class BmuItemDef : BmuItemSet
	{
		/// <summary>
		/// Definition files are named this prefix, then the version digits, then "A" or "B".
		/// </summary>
		private const string _sItemDefPrefix = "bmudef";
		private const string _sItemDefFolder = "ItemDefs";

		private XPathDocument m_xmlDocA = null;
		private XPathDocument m_xmlDocB = null;
		private XPathNavigator m_navA = null;
		private XPathNavigator m_navB = null;
		private Common m_common = null;
		/// <summary>
		/// Group id to group, filled from Group elements in file B and read when EditInfo and the
		/// catalogs resolve group names.
		/// </summary>
		Dictionary<string, BmuItemGroup> m_groupMap = new Dictionary<string, BmuItemGroup>();
		/// <summary>
		/// Ids of groups whose parent attribute is empty or missing, in file order.
		/// </summary>
		List<string> groupRoots = new List<string>();
		List<string> curves = new List<string>();
		private Dictionary<string, List<string>> m_groupCatalog = null;
		private Dictionary<string, List<string>> m_itemCatalog = null;
		private string m_sFileA = "";
		private string m_sFileB = "";

		/// <summary>
		/// Keyed by the version attribute of each Conversion element; a later element with the same
		/// version replaces the earlier list.
		/// </summary>
		public Dictionary<int, List<string>> ConversionFuncs = new Dictionary<int, List<string>>();
		private Dictionary<string, BmuEnumGroup> EnumGroupMap = new Dictionary<string, BmuEnumGroup>();
		private Dictionary<string, BmuEnum> EnumIdentifierMap = new Dictionary<string, BmuEnum>();
		// Keys in Values section
		string BmuPasswordLevelName;
		string BmuCurveLockName;
		string BmuCurveSelectName;
		string BmuUsbWriteEnableName;

		int DefVersion;
		string VersionString;

		/// <summary>
		/// Built by a static initializer, so every definition file is parsed on first use of the
		/// class, and any parse error surfaces then.
		/// </summary>
		public static List<BmuItemDef> AvailableDefs = LoadBmuDefs();

		private static List<BmuItemDef> LoadBmuDefs()
		{
			List<BmuItemDef> defs = new List<BmuItemDef>();

			List<string> verStrings = GetAvailableBmuVersions();

			foreach (string s in verStrings)
			{
				// A name with non-digits between prefix and suffix makes int.Parse throw here.
				BmuItemDef def = new BmuItemDef(int.Parse(s));
				defs.Add(def);
			}

			return defs;
		}

		/// <summary>
		/// Compares against Version, which is the number parsed from the file name, not any value
		/// inside the file.
		/// </summary>
		public static BmuItemDef GetItemDef(int ver)
		{
			foreach (BmuItemDef def in AvailableDefs)
				if (def.Version == ver)
					return def;

			string sException = String.Format("This Version of BMU Edit does not support BMU version {0}. " +
							"You must upgrade BMU Edit to Read / Write to this controller.", ver);

			throw new Exception(sException);
		}

		private static List<string> GetAvailableBmuVersions()
		{
			List<string> versionNumbers = new List<string>();

			string appDir = Path.GetDirectoryName(Application.ExecutablePath);
			String defsFolder = String.Format("{0}\\{1}", appDir, _sItemDefFolder);
			foreach (string path in Directory.GetFiles(defsFolder))
			{
				string name = Path.GetFileName(path);
				
				// Only A files are enumerated, so a B file with no matching A file is never
				// loaded.
				if (name.StartsWith(_sItemDefPrefix) && name.EndsWith("A"))
				{
					// For "bmudef12A" the length is 9 and the prefix length 6, so Substring(6, 9 -
					// 1 - 6) yields "12".
					string verString = name.Substring(_sItemDefPrefix.Length, (name.Length - 1) - _sItemDefPrefix.Length);
					versionNumbers.Add(verString);
				}
			}

			return versionNumbers;
		}


		// private constructor
		private BmuItemDef(int Version)
		{
			m_common = new Common();
			string appDir = Path.GetDirectoryName(Application.ExecutablePath);
			String itemDefPrefix = _sItemDefFolder + "\\" + _sItemDefPrefix;

			// For version 12 this gives appDir\ItemDefs\bmudef12; LoadItemDefFile then appends "A"
			// or "B".
			String sItemDefFile = appDir + String.Format("\\{0}{1}", itemDefPrefix, Version);
			DefVersion = Version;
			LoadItemDefFile(sItemDefFile);
			// Catalogs come last because they read m_groupMap and item groups, which exist only
			// after both files are parsed.
			m_groupCatalog = MakeGroupCatalog();
			m_itemCatalog = MakeItemCatalog();
		}

		/// <summary>
		/// Hands out the result of Copy on the stored item, not the stored item itself, and turns a
		/// KeyNotFoundException into an ItemNotFoundException carrying the name.
		/// </summary>
		public BmuItem GetNewItem(string name)
		{
			try
			{
				return GetItem(name).Copy();
			}
			catch (KeyNotFoundException ex)
			{
				throw new ItemNotFoundException(name, ex);
			}
		}

		/// <summary>
		/// Adds a fresh copy of each item marked persistent; items with persistent="false" are left
		/// out.
		/// </summary>
		public BmuItemEnvironment NewDefaultPersistentEnvironment()
		{
			BmuItemEnvironment bmu = new BmuItemEnvironment(this);

			foreach (string name in this.GetItemNames())
			{
				BmuItem item = GetNewItem(name);
				if (item.Persistent)
					bmu.PutItem(item);
			}
			return bmu;
		}

		private void LoadItemDefFile(string ItemDefFileName)
		{
			m_sFileA = ItemDefFileName + "A";
			m_xmlDocA = new XPathDocument(m_sFileA);
			m_navA = m_xmlDocA.CreateNavigator();
			// Moves from the document root onto the root element; IterateA then steps into that
			// element's children.
			m_navA.MoveToFirstChild();
			IterateA();

			m_sFileB = ItemDefFileName + "B";
			if (File.Exists(m_sFileB) == true)
			{
				m_xmlDocB = new XPathDocument(m_sFileB);
				m_navB = m_xmlDocB.CreateNavigator();
				m_navB.MoveToFirstChild();
				IterateB();
			}
		}

		private void IterateA()
		{
			m_navA.MoveToFirstChild();

			do
			{
				if (m_navA.NodeType == XPathNodeType.Element)
					switch (m_navA.LocalName)
					{
						case "Enumeration":
							// Each handler gets a clone so it can move into the element's children
							// without disturbing this loop's position among siblings.
							ProcessEnumeration(m_navA.Clone());
							break;
						case "BmuItem":
							ProcessBmuItem(m_navA.Clone());
							break;
						case "Curves":
							ProcessCurves(m_navA.Clone());
							break;
					}
			}
			while (m_navA.MoveToNext());
		}

		private void ProcessEnumeration(XPathNavigator EnumNav)
		{
			string sName = EnumNav.GetAttribute("id", "");
			BmuEnumGroup eg = new BmuEnumGroup(sName);

			XPathNodeIterator xn = EnumNav.Select("./Enum");
			while (xn.MoveNext())
			{
				string nextEnumName = xn.Current.GetAttribute("id", "");
				string sDesc;
				try
				{
					// SelectSingleNode returns null for an Enum with no text, and the resulting
					// exception is caught so the description becomes empty.
					sDesc = xn.Current.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
				}
				catch
				{
					sDesc = "";
				}

				eg.AppendEnum(nextEnumName, sDesc);
			}

			AddEnumGroup(eg);
		}

		private void ProcessBmuItem(XPathNavigator ItemNav)
		{
			string sName = ItemNav.GetAttribute("id", "");
			// Items are persistent unless the attribute reads "false" in any letter case; a
			// missing attribute gives an empty string and keeps the default.
			bool bPersistent = true;
			string sPersist = ItemNav.GetAttribute("persistent", "");
			if (sPersist.ToLower() == "false")
				bPersistent = false;

			string sStatusItem = "";
			sStatusItem = ItemNav.GetAttribute("status", "");
			string sDescrip = "";

			// These are the values used when an element is absent: offset -1, count 1, default
			// "0", literal decimal places "0".
			int iOffset = -1;
			int iSwitchSetting = 0;
			int iSecurityLevel = 0;
			int iCount = 1;
			string sMin = "";
			string sMax = "";
			string sDefault = "0";
			Common.eDecPtType eDecsType = Common.eDecPtType.eLiteral;
			string sRuleText = null;
			string sEnumType = null;

			string sDecs = "0";
			bool bSafeStart = false;

			string sValType = "";
			bool bSwitched = false;
			ItemNav.MoveToFirstChild();
			do
			{
				if (ItemNav.NodeType == XPathNodeType.Element)
					switch (ItemNav.LocalName)
					{
						case "Description":
							sDescrip = ItemNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							break;
						case "SecurityLevel":
							string sSecLevel = ItemNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							iSecurityLevel = Convert.ToInt32(sSecLevel);
							break;
						case "BmuRule":
							sRuleText = ItemNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							break;
						case "ValueType":
							sValType = ItemNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							break;
						case "EnumType":
							sEnumType = ItemNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							break;
						case "Address":
							string sOffset = ItemNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							iOffset = Convert.ToInt32(sOffset);
							// Any attribute on Address is taken as the switch attribute, so its
							// value must parse as an integer; the item is then marked switched.
							if (ItemNav.HasAttributes)
							{
								string sSwitch = ItemNav.GetAttribute("switch", "");
								iSwitchSetting = int.Parse(sSwitch);
								bSwitched = true;
							}
							break;
						case "Count":
							string sCount = ItemNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							iCount = Convert.ToInt32(sCount);
							break;
						case "Limits":
							sMin = ItemNav.GetAttribute("min", "");
							sMax = ItemNav.GetAttribute("max", "");
							break;
						case "Default":
							sDefault = ItemNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							break;
						case "DecimalPoint":
							sDecs = ItemNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							// With type="parameter" the decimal point text is kept as a name
							// instead of a literal count, and only the SINT16 case below acts on
							// that.
							if (ItemNav.HasAttributes && ItemNav.GetAttribute("type", "") == "parameter")
								eDecsType = Common.eDecPtType.eItem;
							break;
						case "SecurityFlags":
							if (ItemNav.HasAttributes && ItemNav.GetAttribute("safestart", "") == ("true"))
								bSafeStart = true;
							break;
					}
			}
			while (ItemNav.MoveToNext());

			BmuItem bmuitem = null;

			// ValueType must be one of these seven names; any other leaves bmuitem null, and the
			// property assignments below would then throw.
			switch (sValType)
			{
				// Each type gets its default parsed from the Default text plus the full range of
				// its storage type as initial limits, e.g. 0 to 255 for UINT8.
				case "Bit": bmuitem = new BmuItemBit(byte.Parse(sDefault), iCount, 0, 1);
					break;
				case "UINT8": bmuitem = new BmuItemUINT8(byte.Parse(sDefault), iCount, 0, 255);
					break;
				case "SINT8": bmuitem = new BmuItemSINT8(sbyte.Parse(sDefault), iCount, -128, 127);
					break;
				case "UINT16": bmuitem = new BmuItemUINT16(ushort.Parse(sDefault), iCount, 0, 65535);
					break;
				case "SINT16":
					// Literal decimal places are parsed to sbyte, while a parameter reference is
					// passed as the raw string to a different constructor.
					if (eDecsType == Common.eDecPtType.eLiteral)
						bmuitem = new BmuItemSINT16(Int16.Parse(sDefault), iCount, -32768, 32767, sbyte.Parse(sDecs));
					else
						bmuitem = new BmuItemSINT16(Int16.Parse(sDefault), iCount, -32768, 32767, sDecs);
					break;
				case "UINT32": bmuitem = new BmuItemUINT32(UInt32.Parse(sDefault), iCount, UInt32.MinValue, UInt32.MaxValue);
					break;
				case "SINT32": bmuitem = new BmuItemSINT32(Int32.Parse(sDefault), iCount, Int32.MinValue, Int32.MaxValue);
					break;
			}

			bmuitem.Name = sName;
			bmuitem.MBAddress = iOffset;
			bmuitem.SecurityLevel = iSecurityLevel;
			bmuitem.Persistent = bPersistent;
			bmuitem.Switched = bSwitched;
			bmuitem.SwitchSetting = iSwitchSetting;
			bmuitem.StatusItemName = sStatusItem;
			bmuitem.Description = sDescrip;
			bmuitem.SafeStart = bSafeStart;
			bmuitem.Rule = Rule.Parse(sRuleText);

			// Limits are not parsed for Bit items; for other types any exception is discarded, and
			// if ParseMin throws, ParseMax is never attempted.
			try // no errors for bit type items
			{
				if (sValType != "Bit")
				{
					bmuitem.ParseMin(sMin);
					bmuitem.ParseMax(sMax);
				}
			}
			catch { }

			bmuitem.EnumGroupName = sEnumType;

			// Stores the item in the inherited set, where EditInfo from file B and GetNewItem
			// later find it by name.
			PutItem(bmuitem);
		}

		/// <summary>
		/// Collects the trimmed text of each Curve child in file order into the list exposed by
		/// CurveNames.
		/// </summary>
		private void ProcessCurves(XPathNavigator CurvesNav)
		{
			CurvesNav.MoveToFirstChild();
			do
			{
				if (CurvesNav.NodeType == XPathNodeType.Element)
					switch (CurvesNav.LocalName)
					{
						case "Curve":
							string sCurveName = CurvesNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							curves.Add(sCurveName);
							break;
					}
			}
			while (CurvesNav.MoveToNext());
		}

		private void IterateB()
		{
			// As in IterateA, this steps from the root element into its children, since
			// LoadItemDefFile already moved onto the root element.
			m_navB.MoveToFirstChild();

			do
			{
				if (m_navB.NodeType == XPathNodeType.Element)
					switch (m_navB.LocalName)
					{
						case "Group":
							ProcessGroup(m_navB.Clone());
							break;
						case "EditInfo":
							ProcessEditInfo(m_navB.Clone());
							break;
						case "KeyValues":
							ProcessKeyValues(m_navB.Clone());
							break;
						case "ReleaseName":
							ProcessReleaseName(m_navB.Clone());
							break;
						case "Conversion":
							ProcessConversion(m_navB.Clone());
							break;
					}
			}
			while (m_navB.MoveToNext());
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated group id, so group ids must be unique within file B.
		/// </summary>
		private void ProcessGroup(XPathNavigator GroupNav)
		{
			string sName = GroupNav.GetAttribute("id", "");
			string sParent = "";
			string sDescrip = "";
			sParent = GroupNav.GetAttribute("parent", "");
			try
			{
				// A Group element with no text makes SelectSingleNode return null; the exception
				// is caught and the description is left empty.
				sDescrip = GroupNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
			}
			catch (NullReferenceException)
			{
				sDescrip = "";
			}

			BmuItemGroup group = new BmuItemGroup(sName);
			group.Parent = sParent;
			group.Description = sDescrip;
			m_groupMap.Add(sName, group);

			if (sParent == string.Empty)
				groupRoots.Add(sName);

		}

		/// <summary>
		/// Only these four Value names are recognised; others are skipped, and a repeated name
		/// overwrites the earlier value.
		/// </summary>
		private void ProcessKeyValues(XPathNavigator InfoNav)
		{
			InfoNav.MoveToFirstChild();
			do
			{
				if (InfoNav.NodeType == XPathNodeType.Element && InfoNav.LocalName == "Value")
				{
					string sKey;
					string sValue;
					sKey = InfoNav.GetAttribute("name", "");
					switch (sKey)
					{
						case "BmuPasswordLevelAdd":
							sValue = InfoNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							BmuPasswordLevelName = sValue;
							break;
						case "BmuCurveLockAdd":
							sValue = InfoNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							BmuCurveLockName = sValue;
							break;
						case "BmuCurveSelAdd":
							sValue = InfoNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							BmuCurveSelectName = sValue;
							break;
						case "BmuUsbWriteEnable":
							sValue = InfoNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							BmuUsbWriteEnableName = sValue;
							break;
					}
				}
			} while (InfoNav.MoveToNext());
		}

		private void ProcessConversion(XPathNavigator ConvNav)
		{
			// The version attribute must be an integer, or int.Parse throws and loading stops.
			int ver = int.Parse(ConvNav.GetAttribute("version", ""));
			List<string> args = new List<string>();
			ConvNav.MoveToFirstChild();
			do
			{
				if (ConvNav.NodeType == XPathNodeType.Element && ConvNav.LocalName == "ConversionFunc")
				{
					args.Add(ConvNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace));
				}
			} while (ConvNav.MoveToNext());

			ConversionFuncs[ver] = args;
		}

		private void ProcessEditInfo(XPathNavigator InfoNav)
		{
			// The item attribute names an item defined in file A.
			string item = InfoNav.GetAttribute("item", "");
			try
			{
				BmuItem bmuItem = GetItem(item);
				InfoNav.MoveToFirstChild();
				do
				{
					if (InfoNav.NodeType == XPathNodeType.Element)
					{
						if (InfoNav.LocalName == "ItemGroup")
						{
							string groupName = InfoNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							// The group must come from a Group element already processed; an
							// unknown name throws KeyNotFoundException, which is not caught here.
							bmuItem.Groups.Add(m_groupMap[groupName]);
						}
						else if (InfoNav.LocalName == "DocNumber")
						{
							string docNum = InfoNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							bmuItem.DocNum.Add(docNum);
						}
						else if (InfoNav.LocalName == "IndexOffset")
						{
							string sIndexOff = InfoNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
							bmuItem.IndexOffset = Convert.ToInt32(sIndexOff);
						}
						else if (InfoNav.LocalName == "NoWrite")
						{
							// The element's presence alone sets the flag; its content is ignored.
							bmuItem.NoWrite = true;
						}
					}
				} while (InfoNav.MoveToNext());
			}
			catch (ItemNotFoundException ex)
			{
				Console.WriteLine("{0}\n{1}", ex.Message, ex.InnerException.Message);
			}
		}
		private void ProcessReleaseName(XPathNavigator InfoNav)
		{
			this.VersionString = InfoNav.SelectSingleNode("./text()").Value.Trim(m_common.whiteSpace);
		}

		public int Version
		{
			get { return DefVersion; }
		}

		#region Properties

		#region EnumResource Accessors
		public void AddEnumGroup(BmuEnumGroup group)
		{
			// Indexer assignment, so a group name seen again replaces the earlier group.
			EnumGroupMap[group.GroupName] = group;
			foreach (BmuEnum e in group.Enums)
				EnumIdentifierMap[e.Identifier] = e;
		}

		/// <summary>
		/// Throws KeyNotFoundException for an unknown identifier, as do the other enum lookups
		/// below for unknown group names.
		/// </summary>
		public BmuEnum GetEnumByIdentifier(string id)
		{
			return EnumIdentifierMap[id];
		}

		public BmuEnumGroup GetEnumGroup(string name)
		{
			return EnumGroupMap[name];
		}

		public BmuEnum GetEnum(string GroupName, string Name)
		{
			BmuEnumGroup eg;
			eg = EnumGroupMap[GroupName];
			return eg.GetEnum(Name);
		}
		#endregion EnumResource Accessors

		/// <summary>
		/// Returns the internal list itself, so changes by a caller alter the definition's state.
		/// </summary>
		public List<string> GetGroupRoots()
		{
			return groupRoots;
		}

		public string GetGroupDescription(string sGroup)
		{
			return m_groupMap[sGroup].Description;
		}

		/// <summary>
		/// Maps each parent name to its child group names; root groups appear only as keys. For
		/// groups A (root), B and C (both with parent A), the result is {A: [B, C]}, in m_groupMap
		/// enumeration order.
		/// </summary>
		private Dictionary<string, List<string>> MakeGroupCatalog()
		{
			Dictionary<string, List<string>> Cat = new Dictionary<string, List<string>>();
			foreach (string key in m_groupMap.Keys)
			{
				string parent = m_groupMap[key].Parent;
				if (parent != "")
				{
					if (!Cat.ContainsKey(parent))
						Cat[parent] = new List<string>();
					Cat[parent].Add(key);
				}
			}
			return Cat;
		}
		public Dictionary<string, List<string>> GroupCatalog
		{
			get { return m_groupCatalog; }
		}

		/// <summary>
		/// Maps each group name to the names of items in that group; an item in two groups appears
		/// under both, and an item with no groups appears nowhere.
		/// </summary>
		private Dictionary<string, List<string>> MakeItemCatalog()
		{
			Dictionary<string, List<string>> Cat = null;
			Cat = new Dictionary<string, List<string>>();

			foreach (string name in this.GetItemNames())
			{
				BmuItem item = this.GetItem(name);
				foreach (BmuItemGroup group in item.Groups)
				{
					string GroupName = group.Name;
					if (GroupName != "")
					{
						if (!Cat.ContainsKey(GroupName))
							Cat.Add(GroupName, new List<string>());
						Cat[GroupName].Add(item.Name);
					}
				}
			}
			return Cat;
		}
		public Dictionary<string, List<string>> ItemCatalog
		{
			get { return m_itemCatalog; }
		}

		public string PasswordLevelName
		{
			get { return BmuPasswordLevelName; }
		}

		public string CurveLockName
		{
			get { return BmuCurveLockName; }
		}

		public string CurveSelectName
		{
			get { return BmuCurveSelectName; }
		}

		public string UsbWriteEnableName
		{
			get { return BmuUsbWriteEnableName; }
		}

		public List<string> CurveNames
		{
			get { return curves; }
		}

		public string ReleaseName
		{
			get { return VersionString; }
		}

		#endregion
	}

	/// <summary>
	/// Holds a group's name, description and parent name; an empty parent marks a root group.
	/// </summary>
	public class BmuItemGroup
	{
		private string m_sName = "";
		private string m_sDescription = "";
		private string m_sParent = "";

		public BmuItemGroup(string sName)
		{
			m_sName = sName;
		}

		public string Name
		{
			get { return m_sName; }
		}

		public string Description
		{
			get { return m_sDescription; }
			set { m_sDescription = value; }
		}

		public string Parent
		{
			get { return m_sParent; }
			set { m_sParent = value; }
		}
	}

}
