/*
 * Reads parameter environments from a connected BMU, converts environments between item-definition
 * versions, and encodes serial numbers. ConvertVersion starts from a default environment of the
 * target version. It runs the conversion steps that the source definition lists for that target,
 * then copies values for items that match by name or by a recorded rename. Last, it builds user
 * messages about items that were created, renamed, resized, missing or failed. All steps share one
 * old-to-new rename map in list order, so a rename recorded by an earlier step is visible to later
 * ones. Serial numbers are four byte items in version 1 and one 32-bit item otherwise, and the
 * serial number methods translate both forms through an eight-digit hex string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BmuEdit
{
    /// <summary>
    /// State conversion between BMU versions
    /// </summary>
    public class BmuOp
    {
        private static ProgressReportCallback ProgressReport;

        /// <summary>
        /// The environment built here is used only to reach the item definition; the environment
        /// actually returned comes from ReadEnvironmentFromBmu.
        /// </summary>
        public static BmuItemEnvironment ReadPersistentEnvironmentFromBmu(BmuConnection conn,
            ProgressReportCallback callback, List<string> AvailableSwitchStates)
        {
            var env = new BmuItemEnvironment(conn.ItemDef);
            var nameList = new List<string>();
            
            // the following loops add the names of the persistent items
            // that should be requested from the BMU. If an item is not in
            // a switch state on the BMU. It is not requested to be read from the BMU.
            foreach (BmuItem item in env.ItemDef.GetAllItems())
            {
                // Unswitched persistent items are always requested. A switched one is requested
                // only when its switch setting's enum name, such as "eSetToFixed", appears in
                // AvailableSwitchStates.
                if (item.Persistent && (!item.Switched || AvailableSwitchStates.Contains(item.SwitchSetting.ToString())))
                {
                    nameList.Add(item.Name);
                }
            }

            return ReadEnvironmentFromBmu(nameList, conn, callback);
        }

        /// <summary>
        /// Checks access before reading anything. If any requested item is switched, the
        /// connection's security level is compared with the curve lock item's, and a failing check
        /// throws instead of doing a partial read. Otherwise all named items are fetched in one
        /// call, reported through the caller's callback, and stored in a fresh environment.
        /// </summary>
        public static BmuItemEnvironment ReadEnvironmentFromBmu(IEnumerable<string> names,
            BmuConnection conn, ProgressReportCallback callback)
        {
            var env = new BmuItemEnvironment(conn.ItemDef);
            BmuItemDef def = env.ItemDef;
            BmuItem curveLockItem = def.GetItem(def.CurveLockName);
            bool switched = false;
            // Only the Switched flags are inspected here, so the no-op callback is passed instead
            // of the caller's.
            foreach (BmuItem item in env.ItemDef.GetItems(names, NullProgressCallback))
            {
                if (item.Switched)
                {
                    switched = true;
                }
            }

            // The comparison uses the ordinal order of eSecLevel, from N as 0 through RO as last.
            if (switched && conn.SecurityLevel < (Common.eSecLevel) curveLockItem.SecurityLevel)
            {
                throw new BmuConnectionException("Insufficient security level on BMU");
            }

            env.PutItems(conn.GetItems(names, callback), NullProgressCallback);
            return env;
        }

        #region Private Methods

        /// <summary>
        /// Shared signature of the conversion steps. renameMap holds the old-to-new renames
        /// gathered from the steps already run, and ConvertVersion merges the returned
        /// ConversionResult.
        /// </summary>
        private delegate ConversionResult ConversionFunction(BmuItemEnvironment oldenv, BmuItemEnvironment newenv,
                                                        Dictionary<string, string> renameMap);

        /// <summary>
        /// Keys are the step names listed in an item definition's ConversionFuncs. A listed name
        /// missing from this dictionary makes the lookup in ConvertVersion throw
        /// KeyNotFoundException.
        /// </summary>
        static Dictionary<string, ConversionFunction> ConversionFunctions = BuildConversionFunctionDictionary();

        private static List<string> ItemNames(List<BmuItem> items)
        {
            var names = new List<string>();
            foreach (BmuItem item in items)
            {
                names.Add(item.Name);
            }
            return names;
        }
        private static Dictionary<string, ConversionFunction> BuildConversionFunctionDictionary()
        {
            var funcmap = new Dictionary<string, ConversionFunction>();
            funcmap["SerialNumberMultiToSingle"] = SerialNumberMultiToSingle;
            funcmap["RemoveParamVersion"] = RemoveParamVersion;
            funcmap["AuxRelayFunctionMultiToArray"] = AuxRelayFunctionMultiToArray;
            funcmap["ShortenCurves"] = ShortenCurves;
            funcmap["SerialNumberSingleToMulti"] = SerialNumberSingleToMulti;
            funcmap["CreateParamVersion"] = CreateParamVersion;
            funcmap["AuxRelayFunctionArrayToMulti"] = AuxRelayFunctionArrayToMulti;
            funcmap["LengthenCurves"] = LengthenCurves;
            funcmap["FGRVSDToAux2Rename"] = FGRVSDToAux2Rename;
            funcmap["Aux2ToFGRVSDRename"] = Aux2ToFGRVSDRename;
            return funcmap;
        }


        #region Conversion functions

        /// <summary>
        /// Value already exists in new environment.  Put the serial number into a single item
        /// </summary>
        private static ConversionResult SerialNumberMultiToSingle(BmuItemEnvironment oldenv, BmuItemEnvironment newenv,
                                                             Dictionary<string, string> renameMap)
        {
            // The old serial number is read in the format of the old environment's version and
            // written into the new environment as one pSerialNumber item. The four version-1 byte
            // item names are marked as accounted for, so they are not reported as missing from the
            // new version.
            var conversionResult = new ConversionResult();
            List<BmuItem> snItems = GetSerialNumberItemsOtherVersions(newenv, GetSerialNumber(oldenv));
            newenv.PutItems(snItems, NullProgressCallback);
            conversionResult.CreatedItems.AddRange(ItemNames(snItems));
            conversionResult.NoErrorItems.AddRange(SerialNumberParamsV1);
            return conversionResult;
        }

        /// <summary>
        /// Value is only in old version.  discard.  This is better than dealing with whether it is set or not
        /// </summary>
        private static ConversionResult RemoveParamVersion(BmuItemEnvironment oldenv, BmuItemEnvironment newenv,
                                                      Dictionary<string, string> renameMap)
        {
             // Marking pParamVersion as accounted for keeps it out of the "exists in old version
             // but not in new" message; its value is not carried anywhere.
             return new ConversionResult { NoErrorItems = { "pParamVersion" } }; // value discarded
        }

        /// <summary>
        /// OptionRelayFunction is the same, but with an extra index.  Copy to new index (1)
        /// </summary>
        private static ConversionResult AuxRelayFunctionMultiToArray(BmuItemEnvironment oldenv, BmuItemEnvironment newenv,
                                                                 Dictionary<string, string> renameMap)
        {
            // Copies the five single items pOptionRelay1Function to pOptionRelay5Function into
            // indexes 0 to 4 of one array item; for example pOptionRelay3Function goes to index 2.
            // Each old name is marked accounted for, whether or not its copy worked.
            var conversionResult = new ConversionResult();

            // create new item to store aux function
            BmuItem newOptionRelayFunction = newenv.ItemDef.GetNewItem("pOptionRelayFunction");
            newenv.PutItem(newOptionRelayFunction);
            conversionResult.CreatedItems.Add(newOptionRelayFunction.Name);
            // Keeps the array item from being listed up to five times in the error messages when
            // several indexes fail; indexes that failed keep the new item's initial values.
            bool errorReported = false;

            // set new item based on existing data
            for (int i = 0; i < 5; i++)
            {
                string v5oldname = String.Format("pOptionRelay{0}Function", (i + 1));
                try
                {
                    newOptionRelayFunction.SetStringValue(i, oldenv.GetItem(v5oldname).GetStringValue(0));
                }
                catch
                {
                    if (!errorReported)
                    {
                        conversionResult.HadErrorItems.Add("pOptionRelayFunction");
                        errorReported = true;
                    }
                }
                conversionResult.NoErrorItems.Add(v5oldname);
            }

            return conversionResult;
        }

        /// <summary>
        /// Current curves are longer than v5.  Truncate ALL curves
        /// </summary>
        private static ConversionResult ShortenCurves(BmuItemEnvironment oldenv, BmuItemEnvironment newenv,
                                                  Dictionary<string, string> renameMap)
        {
            // Runs through every switch position and fuel pair, 2 × 3 = 6 groups. If the old
            // group's length item is larger than the number of points the new Fuel curve holds,
            // the new length item is clamped to that capacity; for example an old length of 30 and
            // a capacity of 20 write 20. Otherwise the group's curves are marked accounted for,
            // which later drops them from the "arrays are shorter" message.
            var conversionResult = new ConversionResult();

            
            CurveAdaptor oldCurves = new CurveAdaptor(oldenv);
            CurveAdaptor newCurves = new CurveAdaptor(newenv);

            for (int swPos = 0; swPos < oldCurves.SwitchPositionNames.Length; swPos++)
            {
                for (int fuel = 0; fuel < oldCurves.FuelNames.Length; fuel++)
                {
                    // get old curve lengths
                    BmuItem oldLengthItem = oldCurves.GetGroupLengthItem(swPos, fuel);
                    
                    // get default new curve length
                    BmuItem fuelItem = newCurves.GetCurveItem(newCurves.XCoordName, swPos, fuel);
                    // The ValueCount of the new default Fuel curve is taken as the capacity for
                    // the whole group.
                    int newLen = fuelItem.ValueCount;

                    // set new curves that are too long
                    if (oldLengthItem.GetInt16Val(0) > newLen)
                    {
                        // set item manually
                        BmuItem newLengthItem = newenv.ItemDef.GetNewItem(newCurves.GetGroupLengthItemName(swPos, fuel));
                        newenv.PutItem(newLengthItem);
                        newLengthItem.SetInt16Val(0, (short)newLen);
                        conversionResult.CreatedItems.Add(newLengthItem.Name);
                    }
                    else
                    {
                        foreach (string curveName in oldCurves.GetCurveNames())
                        {
                            string oldItemName = oldCurves.GetCurveItemName(curveName, swPos, fuel);
                            string newItemName = oldItemName;
                            // Curve names are passed through renameMap so that curves renamed by
                            // an earlier step are marked under their new names. This only has an
                            // effect if the rename step comes before this one in the conversion
                            // list.
                            if (renameMap.ContainsKey(oldItemName))
                            {
                                newItemName = renameMap[oldItemName];
                            }
                            conversionResult.NoErrorItems.Add(newItemName);
                        }
                    }
                }
            }

            return conversionResult;
        }

        /// <summary>
        /// Rename V5 curve to V6 curve (versions are in opposite params)
        /// </summary>
       
        private static ConversionResult FGRVSDToAux2Rename(BmuItemEnvironment oldenv, BmuItemEnvironment newenv,
                                                          Dictionary<string, string> renameMap)
        {
            // Produces only rename pairs and changes no values; ConvertVersion later copies each
            // old item's values into its renamed new item. The pairs cover the four fixed
            // parameters and, for each switch position and fuel, the curve data item and its
            // Standby, Purge and Ignition items. For example, switch 0 and fuel 0 map
            // ccFGRVSD_1_VariableSpeed to ccAux2_1_VariableSpeed.
            var conversionResult = new ConversionResult();

            CurveAdaptor oldCurves = new CurveAdaptor(oldenv);
            CurveAdaptor newCurves = new CurveAdaptor(newenv);
            
            // rename non-curve items
            foreach (string[] map in FGRVSDToAux2NameChanges)
            {
                conversionResult.RenameItems.Add(new KeyValuePair<string, string>(map[0], map[1]));
            }

            // rename curve datapoints and special params
            for (int swPos = 0; swPos < oldCurves.SwitchPositionNames.Length; swPos++)
            {
                for (int fuel = 0; fuel < oldCurves.FuelNames.Length; fuel++)
                {
                    // datapoints
                    conversionResult.RenameItems.Add(new KeyValuePair<string, string>(oldCurves.GetCurveItemName("FGRVSD", swPos, fuel), newCurves.GetCurveItemName("Aux2", swPos, fuel)));
                    
                    // special params
                    foreach (string special in oldCurves.CurveSpecialNames)
                    {
                        conversionResult.RenameItems.Add(new KeyValuePair<string, string>(oldCurves.GetSpecialCurvePropertyName("FGRVSD", special, swPos, fuel), newCurves.GetSpecialCurvePropertyName("Aux2", special, swPos, fuel)));
                    }
                }
            }

            return conversionResult;
        }

        /// <summary>
        /// Reuses the forward function with the environments swapped, then flips every pair. Keys
        /// become the names used on the Aux2 side, which are the old names here, and values become
        /// the FGRVSD names.
        /// </summary>
        private static ConversionResult Aux2ToFGRVSDRename(BmuItemEnvironment oldenv, BmuItemEnvironment newenv, Dictionary<string, string> renameMap)
        {
            // old and new env are opposite in this case
            ConversionResult ret = FGRVSDToAux2Rename(newenv, oldenv, renameMap);

            // reverse map, create copy of list so we don't get confused during iteration
            List<KeyValuePair<string, string>> oldMap = ret.RenameItems;
            // The new list is assigned before the loop, so the loop reads the forward pairs while
            // filling the reversed ones.
            ret.RenameItems = new List<KeyValuePair<string, string>>();
            foreach (KeyValuePair<string, string> pair in oldMap)
            {
                ret.RenameItems.Add(new KeyValuePair<string, string>(pair.Value, pair.Key));
            }

            return ret;
        }

        /// <summary>
        /// Value already exists in new environment.  Split the serial number into one item per byte
        /// </summary>
        private static ConversionResult SerialNumberSingleToMulti(BmuItemEnvironment oldenv, BmuItemEnvironment newenv,
                                                             Dictionary<string, string> renameMap)
        {
            // The single pSerialNumber value is split into the four version-1 byte items, most
            // significant byte first. These are stored in the new environment and reported as
            // created, which keeps the later copy pass from overwriting them.
            var conversionResult = new ConversionResult();
            List<BmuItem> snItems = GetSerialNumberItemsV1(newenv, GetSerialNumber(oldenv));
            newenv.PutItems(snItems, NullProgressCallback);
            conversionResult.CreatedItems.AddRange(ItemNames(snItems));
            conversionResult.NoErrorItems.Add("pSerialNumber");
            return conversionResult;
        }

        /// <summary>
        /// Set default parameter version number
        /// (param version number already exists in new environment)
        /// </summary>
        private static ConversionResult CreateParamVersion(BmuItemEnvironment oldenv, BmuItemEnvironment newenv,
                                                      Dictionary<string, string> renameMap)
        {
            // Only marks pParamVersion as accounted for, so the value from the new default
            // environment stays and no "new item" message is produced.
            return new ConversionResult { NoErrorItems = { "pParamVersion" } }; // default value used
        }

        /// <summary>
        /// OptionRelayFunction is the same, but with an extra index.  Copy to new index (0)
        /// </summary>
        private static ConversionResult AuxRelayFunctionArrayToMulti(BmuItemEnvironment oldenv, BmuItemEnvironment newenv,
                                                         Dictionary<string, string> renameMap)
        {
            // Index i of the old pOptionRelayFunction array becomes the single item
            // pOptionRelay{i+1}Function. Each item is stored before its value is set, so an item
            // whose copy fails is still present with its initial value and is listed on its own as
            // an error.
            var conversionResult = new ConversionResult();

            // get old item for repeated use
            BmuItem oldOptionRelayFunction = oldenv.GetItem("pOptionRelayFunction");

            for (int i = 0; i < 5; i++)
            {
                // create new item
                string v6newname = String.Format("pOptionRelay{0}Function", (i + 1));
                BmuItem item = newenv.ItemDef.GetNewItem(v6newname);
                newenv.PutItem(item);

                // set new item based on existing data
                try
                {
                    item.SetStringValue(0, oldOptionRelayFunction.GetStringValue(i));
                }
                catch
                {
                    conversionResult.HadErrorItems.Add(v6newname);
                }
                conversionResult.CreatedItems.Add(item.Name);
            }
            conversionResult.NoErrorItems.Add(oldOptionRelayFunction.Name);

            return conversionResult;
        }

        /// <summary>
        /// Current curves are shorter than v5.  Extend ALL curves
        /// </summary>
        private static ConversionResult LengthenCurves(BmuItemEnvironment oldenv, BmuItemEnvironment newenv,
                                                  Dictionary<string, string> renameMap)
        {
            // Leaves values untouched, since copying happens later in ConvertVersion. Curves that
            // exist in the new environment, under their renamed names where a rename applies, are
            // marked accounted for so their growth is not reported as expanded arrays.
            var conversionResult = new ConversionResult();

            CurveAdaptor oldCurves = new CurveAdaptor(oldenv);
            CurveAdaptor newCurves = new CurveAdaptor(newenv);

            for (int swPos = 0; swPos < oldCurves.SwitchPositionNames.Length; swPos++)
            {
                for (int fuel = 0; fuel < oldCurves.FuelNames.Length; fuel++)
                {
                    // account for curves that also exist in the new environment
                    foreach (string curveName in oldCurves.GetCurveNames())
                    {
                        string oldItemName = oldCurves.GetCurveItemName(curveName, swPos, fuel);
                        string newItemName = oldItemName;
                        if (renameMap.ContainsKey(oldItemName))
                        {
                            newItemName = renameMap[oldItemName];
                        }
                        // Names absent from the target are not marked, so they still appear among
                        // the items missing from the new version.
                        if (newenv.HasItem(newItemName))
                        {
                            conversionResult.NoErrorItems.Add(newItemName);
                        }
                    }
                }
            }

            return conversionResult;
        }
        #endregion
        #endregion

        #region Public Methods
        /// <summary>
        /// Convert an environment to another version
        /// converted environment includes defaults for unspecified values
        /// </summary>
        /// <param name="oldenv">Environment to be converted</param>
        /// <param name="newversion">Version to convert to</param>
        /// <param name="messages">Any messages resulting from the conversion</param>
        /// <returns></returns>
        public static BmuItemEnvironment ConvertVersion(BmuItemEnvironment oldenv, int newversion, out List<string> messages)
        {
            // Every item that is neither copied nor converted keeps the target's default value;
            // the "initialized to default values" messages rely on this.
            BmuItemEnvironment newenv = BmuItemDef.GetItemDef(newversion).NewDefaultPersistentEnvironment();
            
            int oldversion = oldenv.ItemDef.Version;
            string oldrelease = oldenv.ItemDef.ReleaseName;
            string newrelease = newenv.ItemDef.ReleaseName;
            List<string> oldnames = new List<string>(oldenv.GetItemNames());
            List<string> newnames = new List<string>(newenv.GetItemNames());
            var params_extra = new List<string>();
            var params_new = new List<string>();
            var params_error = new List<string>();
            // At first these two maps hold only renames from conversion steps; the loops at 405
            // and 418 then add an identity entry for every name that was not renamed.
            var oldname2new = new Dictionary<string, string>();
            var new2oldname = new Dictionary<string, string>();
            var newnamesAccountedFor = new List<string>();
            var createdNames = new List<string>();
            var renamedOldNames = new List<string>();
            var renamedNewNames = new List<string>();
            
            // ConversionFuncs maps a target version to an ordered list of step names. When there
            // is no entry, conversion is a plain copy by matching names.
            bool convertNeeded = oldenv.ItemDef.ConversionFuncs.ContainsKey(newversion);

            messages = new List<string>();

            if (convertNeeded)
            {
                // do conversions
                foreach (string converterName in oldenv.ItemDef.ConversionFuncs[newversion])
                {
                    ConversionFunction converter = ConversionFunctions[converterName];
                    // oldname2new is passed while it is still being filled, so the order of step
                    // names in ConversionFuncs decides which renames each step can see.
                    ConversionResult result = converter(oldenv, newenv, oldname2new);
                    newnamesAccountedFor.AddRange(result.NoErrorItems);
                    newnamesAccountedFor.AddRange(result.CreatedItems);
                    createdNames.AddRange(result.CreatedItems);
                    params_error.AddRange(result.HadErrorItems);

                    foreach (KeyValuePair<string, string> rename in result.RenameItems)
                    {
                        // A later pair for the same old or new name overwrites the earlier one.
                        oldname2new[rename.Key] = rename.Value;
                        new2oldname[rename.Value] = rename.Key;
                    }
                }
            }

            // Collects the old name behind each target item, whether renamed or identical, so
            // renamedOldNames holds the old names that have a place in the new version.
            foreach (string newname in newnames)
            {
                if (new2oldname.ContainsKey(newname))
                {
                    renamedOldNames.Add(new2oldname[newname]);
                }
                else
                {
                    // name is the same
                    new2oldname[newname] = newname;
                    renamedOldNames.Add(newname);
                }
            }
            // Collects, likewise, the new name each old item maps to.
            foreach (string oldname in oldnames)
            {
                if (oldname2new.ContainsKey(oldname))
                {
                    renamedNewNames.Add(oldname2new[oldname]);
                }
                else
                {
                    // name is the same
                    oldname2new[oldname] = oldname;
                    renamedNewNames.Add(oldname);
                }
            }

            // Example with old items A and B, new items A and C, and no renames: extra is B, new
            // is C, and same is A.
            List<string> old_params_extra = Helper.ListDifference(oldnames, renamedOldNames);
            List<string> old_params_new = Helper.ListDifference(newnames, renamedNewNames);
            List<string> old_params_same = Helper.ListIntersection(oldnames, renamedOldNames);
            List<string> array_params_expanded = new List<string>();
            List<string> array_params_contracted = new List<string>();

            if (convertNeeded)
            {
                // Items a step created are left out of the copy so its values are kept. Names a
                // step accounted for are reported neither as new nor as extra.
                old_params_same = Helper.ListDifference(old_params_same, createdNames);
                old_params_new = Helper.ListDifference(old_params_new, newnamesAccountedFor);
                old_params_extra = Helper.ListDifference(old_params_extra, newnamesAccountedFor);
            }

            // copy values from params that exist in both versions
            foreach (string pname_old in old_params_same)
            {
                BmuItem oldItem = oldenv.GetItem(pname_old);
                // After the loop at 418, every old name has an entry in oldname2new, either a
                // rename or the identity.
                BmuItem newItem = newenv.GetItem(oldname2new[pname_old]);

                // newvalues starts with the target's defaults, so in a longer new array the
                // elements past the old length keep their defaults. For example, 3 old values and
                // 5 new ones copy indexes 0 to 2 and keep the defaults at 3 and 4.
                string[] oldvalues = oldItem.GetStringValues();
                string[] newvalues = newItem.GetStringValues();

                // copy old values (short arrays) into new values (long arrays)
                for (int i = 0; i < Math.Min(oldvalues.Length, newvalues.Length); i++)
                {
                    newvalues[i] = oldvalues[i];
                }
                if (oldvalues.Length < newvalues.Length)
                {
                    array_params_expanded.Add(newItem.Name);
                }
                if (oldvalues.Length > newvalues.Length)
                {
                    array_params_contracted.Add(newItem.Name);
                }


                // set values from old to new, but if it fails, use default (item.SetValues does this)
                try
                {
                    newItem.SetStringValues(newvalues);
                }
                catch (Exception)
                {
                    // A failed set is recorded by its new name, which is how the error messages
                    // look it up in newenv.
                    params_error.Add(newItem.Name);
                }
            }

            // remove params already accounted for by a conversion
            array_params_expanded = Helper.ListDifference(array_params_expanded, newnamesAccountedFor);
            array_params_contracted = Helper.ListDifference(array_params_contracted, newnamesAccountedFor);

            // ForceParse is called on every item of the new environment, not only on the copied
            // ones. Any item that throws is added to the errors, possibly next to an entry from
            // the copy pass.
            foreach (BmuItem item in newenv.GetItems(newenv.GetItemNames(), NullProgressCallback))
            {
                try
                {
                    item.ForceParse();
                }
                catch (Exception)
                {
                    params_error.Add(item.Name);
                }
            }

            // messages!!!!!
            if (params_error.Count > 0)
            {
                // Each group is a header, then one quoted description per item, then an empty
                // line. Error names are looked up in newenv, so every name a step puts in
                // HadErrorItems must exist in the new version.
                messages.Add("The following items encountered errors during conversion and have been reset to defaults:");
                foreach (string pname in params_error)
                {
                    messages.Add(newenv.GetItem(pname).GetDescriptionDisplayStringQuoted());
                }
                messages.Add("");
            }

            if (array_params_expanded.Count > 0)
            {
                messages.Add(string.Format("The following arrays are longer in new version {0} and their additional elements have been initialized to default values:", newrelease));
                foreach (string pname in array_params_expanded)
                {
                    messages.Add(newenv.GetItem(pname).GetDescriptionDisplayStringQuoted());
                }
                messages.Add("");
            }

            if (array_params_contracted.Count > 0)
            {
                messages.Add(string.Format("The following arrays are shorter in new version {0} and their extra elements have been discarded:", newrelease));
                foreach (string pname in array_params_contracted)
                {
                    messages.Add(newenv.GetItem(pname).GetDescriptionDisplayStringQuoted());
                }
                messages.Add("");
            }

            if (old_params_extra.Count > 0)
            {
                // Extra items are described from oldenv, because they do not exist in the target.
                messages.Add(string.Format("The following items exist in old version {0} but not in new version {1}:", oldrelease, newrelease));
                foreach (string pname in old_params_extra)
                {
                    messages.Add(oldenv.GetItem(pname).GetDescriptionDisplayStringQuoted());
                }
                messages.Add("");
            }

            if (old_params_new.Count > 0)
            {
                
                // This last group has no trailing empty line.
                messages.Add(string.Format("The following items are new in version {1} and have been initialized to default values:", oldrelease, newrelease));
                foreach (string pname in old_params_new)
                {
                    messages.Add(newenv.GetItem(pname).GetDescriptionDisplayStringQuoted());
                }
            }

            return newenv;
        }

        /// <summary>
        /// Only the items of left are visited, so an item found only in right is never listed.
        /// Environments of different versions are refused with an ApplicationException.
        /// </summary>
        public static List<string> CompareEnvironments(BmuItemEnvironment left, BmuItemEnvironment right)
        {
            var itemsAreNotEqual = new List<string>();
            
            if (left.ItemDef.Version != right.ItemDef.Version)
            {
                throw new ApplicationException("Versions to compare must be the same");
            }

            foreach (BmuItem l in left.GetAllItems())
            {
                if (!l.Equals(right.GetItem(l.Name)))
                {
                    itemsAreNotEqual.Add(l.Name);
                }
            }

            return itemsAreNotEqual;
        }

        /// <summary>
        /// Returns eight uppercase hex digits. In version 1 the byte items are read in the order
        /// Month, Day, Hour, Minute, so the bytes 1B, 05, 0E and 07 give 0x1B050E07, which is
        /// "1B050E07". Other versions read the same 32-bit value from pSerialNumber. The casts
        /// throw if the items are not of the expected byte or 32-bit types.
        /// </summary>
        public static string GetSerialNumber(BmuItemSource source)
        {
            uint snraw = 0;
            if (source.ItemDef.Version == 1)
            {
                // find the 4 serial number bytes, one by one, from most significant to least significant
                foreach (BmuItem item in source.GetItems(SerialNumberParamsV1, NullProgressCallback))
                {
                    var itemUINT8 = (BmuItemUINT8)item;
                    // Shifting before the OR puts the first item in the most significant byte once
                    // all four bytes are in.
                    snraw <<= 8;
                    snraw |= (itemUINT8.GetRawValue(0));
                }
            }
            else
            {
                // find the 4 serial number bytes in a single parameter
                var item = (BmuItemUINT32)source.GetItem("pSerialNumber");
                snraw = item.GetRawValue(0);
            }

            return string.Format("{0:X8}", snraw);
        }

        public static void SetSerialNumber(BmuItemSource source, string sn)
        {
            // Items are built in the format of the source's own version and then stored back into
            // that source.
            source.PutItems(GetSerialNumberItems(source, sn), NullProgressCallback);
        }

        public static List<BmuItem> GetSerialNumberItems(BmuItemSource source, string sn)
        {
            // confirm hex string is valid, untestable in program
            uint.Parse(sn, NumberStyles.HexNumber);
            
            List<BmuItem> items;
            if (source.ItemDef.Version == 1)
            {
                // each byte in a seperate item
                items = GetSerialNumberItemsV1(source, sn);
            }
            else
            {
                // all bytes in a single item
                items = GetSerialNumberItemsOtherVersions(source, sn);
            }

            return items;
        }

        /// <summary>
        /// Each pass takes the top byte and then shifts left by 8, so 0x1B050E07 gives 1B, 05, 0E
        /// and 07 to Month, Day, Hour and Minute. The items are new from the definition and are not
        /// put into source here.
        /// </summary>
        public static List<BmuItem> GetSerialNumberItemsV1(BmuItemSource source, string sn)
        {
            var items = new List<BmuItem>();
            uint snraw = uint.Parse(sn, NumberStyles.HexNumber);
            foreach (string paramName in SerialNumberParamsV1)
            {
                var item = (BmuItemUINT8) source.ItemDef.GetNewItem(paramName);
                item.SetRawValue(0, (byte) ((snraw & 0xFF000000) >> 24));
                items.Add(item);
                snraw <<= 8;
            }

            return items;
        }

        public static List<BmuItem> GetSerialNumberItemsOtherVersions(BmuItemSource source, string sn)
        {
            var items = new List<BmuItem>();
            // A single new pSerialNumber item holds all 32 bits; like the version-1 variant, it is
            // returned without being stored in source.
            var item = (BmuItemUINT32)source.ItemDef.GetNewItem("pSerialNumber");
            uint snraw = uint.Parse(sn, NumberStyles.HexNumber);
            item.SetRawValue(0, snraw);
            items.Add(item);
            return items;
        }

        /// <summary>
        /// Packs a value from 0 to 99 into two BCD digits, one per nibble. For example 47 becomes
        /// (4 &lt;&lt; 4) + 7 = 0x47, which is 71, so hex formatting prints "47". Values of 100 or
        /// more give 0.
        /// </summary>
        private static int bcd(int i)
        {
            int ret;
            if (i < 10)
            {
                ret = i;
            }
            else if (i < 100)
            {
                ret = i / 10;
                ret <<= 4;
                ret += i % 10;
            }
            else
            {
                ret = 0;
            }
            return ret;
        }
        
        /// <summary>
        /// Serial Number a BMU would probably have if manufactured at this date.
        /// </summary>
        /// <param name="date">desired date of SN creation</param>
        /// <param name="version">desired SN format</param>
        /// <returns>SN appropriate to that date</returns>
        public static string SerialNumberForDate(DateTime date, int version)
        {
            var s = "";
            if (version == 1)
            {
                // Counts months from the start of the base year. A year offset of 2 with month 3
                // gives 2 × 12 + 3 = 27, printed "1B". Day, hour and minute follow as two hex
                // digits each, the same byte order that GetSerialNumber reads.
                int d = date.Year - 2006;
                d *= 12;
                d += date.Month;
                s = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", d, date.Day, date.Hour, date.Minute);
            }
            else
            {
                // Day and two-digit year are BCD, so day 25 prints "25". The month is a single hex
                // digit, so month 12 prints "C".
                int dy = bcd(date.Day);
                int yr = bcd(date.Year - 2000); // assumes it won't be used in any year before 2000.
                // Minutes since midnight are split into hundreds and a BCD remainder: hour 14 and
                // minute 7 give 847, printed as "8" and then "47".
                int min = date.Hour * 60 + date.Minute;
                int hrs = min / 100;
                min = bcd(min % 100);
                s = string.Format("{0:X1}{1:X2}{2:X2}{3:X1}{4:X2}", date.Month, dy, yr, hrs, min);
            }
            return s;
        }
        #endregion

        /// <summary>
        /// Each entry is a name pair in the FGRVSD-to-Aux2 direction, with the old name at index 0
        /// and the new name at index 1; Aux2ToFGRVSDRename uses them reversed.
        /// </summary>
        private static string[][] FGRVSDToAux2NameChanges = new string[][]
            {
                new string[] { "pFGRFanVSDOption", "pAux2CurveOption" },
                new string[] { "pFGRVSDRampRate", "pAux2RampRate" },
                new string[] { "pFGRVSDFeedbackCorrection", "pAux2FeedbackCorrection" },
                new string[] { "pVSDFeedbackHzDeadband", "pFDVSDFeedbackHzDeadband" }
            };

        /// <summary>
        /// A no-op callback for internal item lookups whose progress is not shown to the user.
        /// </summary>
        public static ProgressReportCallback NullProgressCallback = delegate(int soFar, int Total) { };

        // Internal storage variables
        static List<string> SerialNumberParamsV1 = new List<string>(new string[] { "pFinalTestMonth", "pFinalTestDay", "pFinalTestHour", "pFinalTestMinute" });
        /// <summary>
        /// CreatedItems are new-version names a step wrote, which the copy pass skips. NoErrorItems
        /// are names that need no missing, new or resize message. HadErrorItems are new-version
        /// names reported as reset to defaults. RenameItems are old-to-new name pairs fed into the
        /// shared rename map.
        /// </summary>
        private class ConversionResult
        {
            public List<string> CreatedItems = new List<string>();
            public List<string> NoErrorItems = new List<string>();
            public List<string> HadErrorItems = new List<string>();
            public List<KeyValuePair<string, string>> RenameItems = new List<KeyValuePair<string, string>>();
        }
    }
}
