using System.Collections.Generic;
using System;
using System.Threading;
using Common = BmuEdit.Common;

namespace BmuEdit
{
    public class BmuConnectionException : System.IO.IOException
    {
        public BmuConnectionException(string message) : base(message) { }
    }

    public class BmuConnection : BmuItemSource
    {
        public BmuItemDef ItemDef
        {
            get
            {
                return itemDef;
            }
        }

        public bool Dirty
        {
            get { return false; }
            set { }
        }

        public bool Local
        {
            get { return false; }
        }

        private const int _nBmuVersionAdd = 49999;
        private const byte _yBmuPublicAdd = 1;
        private const byte _yBmuPrivateAdd = 251;
        private const int _nFixed = 1;
        private const int _nVariable = 0;

        private ModbusAscii MBConnection;
        private BmuItemDef itemDef;

        public BmuConnection(ModbusAscii mbconn)
        {
            try
            {
                MBConnection = mbconn;

                //Per BMU User Guide v15.6 section 6.7 page 17
                //There are two settable Modbus addresses. 0x01 for public access, and 0xfb for confidential data.
                //Only the private mode is available to use by BmuEdit.
                MBConnection.DeviceAddress = _yBmuPrivateAdd;

                //One of the reasons we need the BMU version is that there are different register mappings for items,
                //depending on the bmu version
                //This code accesses the first of the Variant Data Registers, which contains the BMU version
                itemDef = BmuItemDef.GetItemDef(ReadBmuVersion());

                //A final cruical piece of information is the security level. This comes after the HW BuildId,
                //which in turn follows the BMU version, so we now can get that easily
                ReadBmuSecurityLevel();
            }
            catch (Exception e)
            {
                //Another sad end to a happy beginning
                MBConnection.Close();
                MBConnection = null;
                throw e;
            }
        }

        public IEnumerable<string> GetItemNames()
        {
            return ItemDef.GetItemNames();
        }

        private int ReadBmuVersion()
        {
            return MBConnection.ReadRegister(_nBmuVersionAdd);
        }

        public Common.eSecLevel SecurityLevel
        {
            get { return ReadBmuSecurityLevel(); }
        }

        public void Close()
        {
            MBConnection.Close();
            MBConnection = null;
        }

        private Common.eSecLevel ReadBmuSecurityLevel()
        {
            return (Common.eSecLevel)GetItem(ItemDef.PasswordLevelName).GetInt16Val(0);
        }

        public void SetUsbWriteLock(bool state)
        {
            MBConnection.PollWriteSingle(ItemDef.GetItem(ItemDef.UsbWriteEnableName).MBAddress, state ? (ushort)1 : (ushort)0);
        }
        public void SetCurveLock(bool state)
        {
            MBConnection.PollWriteSingle(ItemDef.GetItem(ItemDef.CurveLockName).MBAddress, state ? (ushort)1 : (ushort)0);
        }
        public void SelectCurve(Common.eBmuCurveSel eBmuCurveSel)
        {
            bool fCurveASelected = false;
            if (eBmuCurveSel == Common.eBmuCurveSel.eVariable)
            {
                fCurveASelected = true;
            }

            MBConnection.PollWriteSingle(ItemDef.GetItem(ItemDef.CurveSelectName).MBAddress, fCurveASelected ? (ushort)1 : (ushort)0);
        }

        public BmuItem GetItem(string ItemName)
        {
            return new List<BmuItem>(GetItems(new List<string>() { ItemName }, BmuOp.NullProgressCallback))[0];
        }

        /* This function allocates new BmuItems without values, and yields them for the caller. */
        private IEnumerable<BmuItem> AllocateNewItems(IEnumerable<string> names)
        {
            foreach (string itemName in names)
            {
                var item = ItemDef.GetNewItem(itemName);
                yield return item;
            }
        }

        private void GroupSwitchedItems(IEnumerable<BmuItem> items, out List<BmuItem> unswitched, out List<BmuItem> switchedVariable, out List<BmuItem> switchedFixed)
        {
            unswitched = new List<BmuItem>();
            switchedVariable = new List<BmuItem>();
            switchedFixed = new List<BmuItem>();
            foreach (BmuItem item in items)
            {
                if (item.Switched)
                {
                    if (item.SwitchSetting == _nVariable)
                        switchedVariable.Add(item);
                    else
                        switchedFixed.Add(item);
                }
                else
                {
                    unswitched.Add(item);
                }
            }
        }

        private int CountModBusAddresses(IEnumerable<BmuItem> items)
        {
            int total = 0;
            foreach (BmuItem item in items)
            {
                total += item.MBCount;
            }
            return total;
        }

        public IEnumerable<BmuItem> GetItems(IEnumerable<string> ItemNames, ProgressReportCallback callback)
        {
            //Allocation
            var items = new List<BmuItem>(AllocateNewItems(ItemNames));

            //Progress Counting
            int WorkUnitsTotal = CountModBusAddresses(items);
            int WorkUnitsCompleted = 0;

            //Grouping for curves
            List<BmuItem> unswitchedItems, switchedVariableItems, switchedFixedItems;
            GroupSwitchedItems(items, out unswitchedItems, out switchedVariableItems, out switchedFixedItems);

            //Get all the Modbus addresses for all the items we are to read
            var unswitchedMBTotalList = GetAllModBusAddrs(unswitchedItems);
            //Now get the actual values for those multi word items
            Dictionary<int, ushort> results = new Dictionary<int, ushort>();
            foreach (var mbitem in MBConnection.PollReadAny(unswitchedMBTotalList))
            {
                results[mbitem.Key] = mbitem.Value;
                callback(WorkUnitsCompleted++, WorkUnitsTotal);
            }
            //Assign the read values to the individual items
            foreach (BmuItem item in unswitchedItems)
            {
                BmuItemValueFromModBus(item, results);
                yield return item;
            }

            //If there are switched items, get them from the curves
            if (switchedVariableItems.Count > 0 || switchedFixedItems.Count > 0)
            {
                SetCurveLock(true);

                // The lock is released also when a read fails or the caller stops early
                try
                {
                    foreach (var curveItems in new KeyValuePair<int, List<BmuItem>>[] {
                        new KeyValuePair<int, List<BmuItem>>(1, switchedVariableItems),
                        new KeyValuePair<int, List<BmuItem>>(2, switchedFixedItems) })
                    {
                        int SwitchSetting = curveItems.Key;
                        List<BmuItem> itemsToRead = curveItems.Value;
                        var ByStatus = GroupByStatus(itemsToRead);
                        Dictionary<int, ushort> curveResults = new Dictionary<int, ushort>();

                        //Select the appropriate curve
                        SelectCurve(Helper.SwitchSettingToCurveSel(SwitchSetting));

                        foreach (var status in ByStatus)
                        {
                            string StatusRegName = status.Key;
                            List<BmuItem> itemsWithStatus = status.Value;
                            WaitForCurveStatusMatch(StatusRegName, (ushort)SwitchSetting);//Interlock to make sure curves are accessible

                            var totalList = GetAllModBusAddrs(itemsWithStatus);
                            //Now get the actual values for those multi word items
                            foreach (var mbitem in MBConnection.PollReadAny(totalList))
                            {
                                curveResults[mbitem.Key] = mbitem.Value;
                                callback(WorkUnitsCompleted++, WorkUnitsTotal);
                            }
                            WaitForCurveStatusMatch(StatusRegName, (ushort)SwitchSetting);//Interlock to make sure curves are still accessible
                        }
                        foreach (BmuItem item in itemsToRead)
                        {
                            BmuItemValueFromModBus(item, curveResults);
                            yield return item;
                        }
                    }
                }
                finally
                {
                    SetCurveLock(false);
                }
            }
        }

        public List<string> GetAvailableSwitches()
        {
            //Curve A and B
            var rv = new List<string>();
            SetUsbWriteLock(true);
            //This lock would be needed for a scenario where we foolishly load curves from one BMU to another. If we don't, we'll get an empty buffer.
            SetCurveLock(true);
            for (int i = 1; i < 3; i++)
            {
                SelectCurve(Helper.SwitchSettingToCurveSel(i));
                try
                {
                    WaitForCurveStatusMatch("ccFuel_Status", (ushort)i);
                    rv.Add((i - 1).ToString()); //Switch settings: 0 is VARIABLE means CurveA is selected. 1 is CurveB is selected
                }
                catch (Exception)
                {
                    //Don't add any settings
                }
            }
            SetCurveLock(false);
            SetUsbWriteLock(false);
            return rv;
        }

        private List<int> EnumerateAddresses(int start, int length)
        {
            List<int> rv = new List<int>();
            for (int n = 0; n < length; n++)
            {
                rv.Add(start + n);
            }
            return rv;
        }

        private ushort[] ExtractMBValues(Dictionary<int, ushort> vals, int addr, int count)
        {
            List<ushort> res = new List<ushort>();
            for (int n = 0; n < count; n++)
            {
                res.Add(vals[addr + n]);
            }
            return res.ToArray();
        }

        private List<int> GetAllModBusAddrs(List<BmuItem> items)
        {
            List<int> rv = new List<int>();
            foreach (BmuItem bw in items)
            {
                rv.AddRange(EnumerateAddresses(bw.MBAddress, bw.MBCount));
            }

            return rv;
        }

        private void BmuItemValueFromModBus(BmuItem item, Dictionary<int, ushort> mbResults)
        {
            item.SetWordArray(ExtractMBValues(mbResults, item.MBAddress, item.MBCount));
            item.Environment = this;
        }

        public void PutItem(BmuItem item)
        {
            //We need to write all the dependencies
            Dictionary<string, bool> dependencyNames = new Dictionary<string, bool>();
            var rules = new BmuItemEnvironment(item.Environment.ItemDef);

            foreach (string itemName in item.Rule.GetReferencedItems())
            {
                if (itemName != item.Name)
                    dependencyNames[itemName] = true;
            }
            foreach (string itemName in item.ParseDependencyList)
            {
                if (itemName != item.Name)
                    dependencyNames[itemName] = true;
            }
            rules.PutItems(GetItems(dependencyNames.Keys, BmuOp.NullProgressCallback), BmuOp.NullProgressCallback);
            rules.PutItem(item.Copy());

            var errs = new List<string>(RulesEngine.CheckRules(new[] { rules.GetItem(item.Name) }));
            if (errs.Count > 0) //The rules system only checks the item I put in. I don't know if there might be rule checks _involving_ the item.
                throw new BmuConnectionException("Rule failure on item write: " + errs[0]);

            //Rules are OK, write the item
            PutItems(new[] { item }, BmuOp.NullProgressCallback);
        }

        public void PutItems(IEnumerable<BmuItem> items, ProgressReportCallback callback)
        {
            //Calculate the total number of bytes to write
            int WorkUnitsTotal = CountModBusAddresses(items);
            int WorkUnitsCompleted = 0;

            //Check compat first
            foreach (var item in items)
            {
                if (item.Environment != null)
                {
                    int v = item.Environment.ItemDef.Version;
                    if (v != ItemDef.Version)
                        throw new BmuConnectionException(String.Format("Can't write items of version {0} to BMU version {1}", item.Environment.ItemDef.ReleaseName, ItemDef.ReleaseName));
                }
            }

            //Note that the bottom half of the spec doc page 18 is missing an important note
            //The spec defines a driver address of 07d to 01a inclusive as something to be written with curves fixed and locked
            //However, it also exists in the non-curve area.
            //When it's enabled, the BMU ignores any commands to write it's curve items
            //This means we need to write all non-switched items, unlock the compsumption maps, uncheck the lock, then check it again and write the rest of the stuff in the same manner
            SetUsbWriteLock(true);

            // The locks are released also when a write or a status wait fails
            try
            {
                List<BmuItem> unswitchedItems, switchedVariableItems, switchedFixedItems;
                GroupSwitchedItems(items, out unswitchedItems, out switchedVariableItems, out switchedFixedItems);

                //Write the non-curve settings
                //Write non-switched data first
                var polls = MBConnection.PollsForAny(ModBusWritesForBmuItems(unswitchedItems));
                for (int n = 0; n < polls.Count; n++)
                {
                    MBConnection.TryWritePoll(polls[n]);
                    WorkUnitsCompleted += polls[n].Size;
                    callback(WorkUnitsCompleted, WorkUnitsTotal);
                    //Sleep after every few polls to give the BMU a bit more processing time
                    if (n % 4 == 3)
                    {
                        Thread.Sleep(3500);
                    }
                }

                if (switchedVariableItems.Count > 0 || switchedFixedItems.Count > 0)
                {
                    SetCurveLock(true);

                    try
                    {
                        foreach (var curveItems in new KeyValuePair<int, List<BmuItem>>[] {
                            new KeyValuePair<int, List<BmuItem>>(1, switchedVariableItems),
                            new KeyValuePair<int, List<BmuItem>>(2, switchedFixedItems) })
                        {
                            int SwitchSetting = curveItems.Key;
                            List<BmuItem> items2Write = curveItems.Value;
                            var ByStatus = GroupByStatus(items2Write);

                            //Select the curve
                            SelectCurve(Helper.SwitchSettingToCurveSel(SwitchSetting));

                            foreach (var status in ByStatus)
                            {
                                string StatusRegName = status.Key;
                                List<BmuItem> itemsWithStatus = status.Value;
                                WaitForCurveStatusMatch(StatusRegName, (ushort)SwitchSetting);//Interlock to make sure curves are accessible

                                //Write everything with a given status
                                foreach (var poll in MBConnection.PollsForAny(ModBusWritesForBmuItems(itemsWithStatus)))
                                {
                                    MBConnection.TryWritePoll(poll);
                                    WorkUnitsCompleted += poll.Size;
                                    callback(WorkUnitsCompleted, WorkUnitsTotal);
                                }
                            }//next status
                        }//next curve
                    }
                    finally
                    {
                        SetCurveLock(false);
                    }
                }//if switched
            }
            finally
            {
                SetUsbWriteLock(false);
            }
        }

        private Dictionary<string, List<BmuItem>> GroupByStatus(IEnumerable<BmuItem> items)
        {
            Dictionary<string, List<BmuItem>> rv = new Dictionary<string, List<BmuItem>>();
            foreach (BmuItem item in items)
            {
                if (!rv.ContainsKey(item.StatusItemName))
                {
                    rv[item.StatusItemName] = new List<BmuItem>();
                }
                rv[item.StatusItemName].Add(item);
            }
            return rv;
        }

        private void WaitForCurveStatusMatch(string statRegName, ushort expectedVal)
        {
            //Wait for the status to match the expected state (SAVING or LOADING)
            ushort regVal;
            int waittime = 4;
            do
            {
                if (waittime-- == 0)
                {
                    throw new BmuConnectionException("Could Not Access Curve Data. The BMU May not be in STANDBY.");
                }
                regVal = (ushort)GetItem(statRegName).GetInt16Val(0);
            }
            while ((regVal & 0x0003) != expectedVal);
        }

        private Dictionary<int, ushort> ModBusWritesForBmuItems(IEnumerable<BmuItem> items)
        {
            Dictionary<int, ushort> rangeDict = new Dictionary<int, ushort>();
            foreach (BmuItem item in items)
            {
                int startaddr = item.MBAddress;
                ushort[] words = item.GetWordArray();
                for (int w = 0; w < words.Length; w++)
                {
                    rangeDict[startaddr + w] = words[w];
                }
            }
            return rangeDict;
        }
    }

}
