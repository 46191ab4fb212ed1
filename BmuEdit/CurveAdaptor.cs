/*
 * Builds the names of the curve items of an item source and looks them up in that source, from
 * fixed name fragments indexed by switch position and fuel. swPos 0 is variable speed and 1 is
 * fixed speed; fuel runs from 0 to 2, and indices outside these ranges throw
 * IndexOutOfRangeException. The Name methods only format strings, while the matching item methods
 * pass that name to the wrapped source. BmuOp creates one adaptor per environment so that curve
 * names from two versions can be paired.
 */
using System.Collections.Generic;

namespace BmuEdit
{
    public class CurveAdaptor
    {
        
        // a 2d array of curve items representation of itemsource
        private BmuItemSource File;

        /// <summary>
        /// The curve treated as the x axis: GetYCoordCurveNames leaves it out, and BmuOp reads its
        /// ValueCount as the point capacity of a group.
        /// </summary>
        public readonly string XCoordName = "Fuel";
        public readonly string CurveItemNamePrefix = "cc";
        public readonly string CurveLengthTagFragment = "FirstInvalidPoint";
        /// <summary>
        /// SwitchTagFragments, SwitchPositionNames and SwitchCtlTagFragments are parallel arrays
        /// indexed by swPos; the fragments go into item names, the names are for display.
        /// </summary>
        public readonly string[] SwitchTagFragments = { "VariableSpeed", "FixedSpeed" };
        public readonly string[] SwitchPositionNames = { "Variable Speed", "Fixed Speed" };
        /// <summary>
        /// FuelTagFragments and FuelNames are parallel arrays indexed by fuel; the tag is the
        /// fuel's 1-based digit.
        /// </summary>
        public readonly string[] FuelTagFragments = { "1", "2", "3" };
        public readonly string[] FuelNames = { "Oil", "Gas", "Fuel 3" };
        public readonly string[] SwitchCtlTagFragments = { "VS", "FS" };
        public readonly string[] CurveSpecialTagFragments = { "Standby", "Purge", "Ignition" };
        public readonly string[] CurveSpecialNames = { "Standby", "Purge", "Ignition" };
        public readonly string[] GroupSpecialTagFragments = { "LowFire", "Avoid", "HighFire" };
        public readonly string[] GroupSpecialNames = { "Low Fire", "Avoid", "High Fire" };

        public CurveAdaptor(BmuItemSource file)
        {
        	File = file;
        }
        
        // returns a list of the curve titles - traditionally Oxygen.1, Flame.1, Load.1, NOx.1
        public List<string> GetCurveNames()
        {
            return File.ItemDef.CurveNames;
        }

        public List<string> GetYCoordCurveNames()
        {
            List<string> AllCurveNames = File.ItemDef.CurveNames;
            List<string> YCoordCurveNames = new List<string>();
            foreach (string Name in AllCurveNames)
            {
                if (Name != XCoordName)
                {
                    YCoordCurveNames.Add(Name);
                }
            }
            return YCoordCurveNames;
        }

        public string GetCurveItemName(string curveName, int swPos, int fuel)
        {
            // For example ("Fuel", 1, 2) gives "ccFuel_3_FixedSpeed".
            return string.Format("{0}{1}_{2}_{3}", 
                CurveItemNamePrefix, curveName,
                FuelTagFragments[fuel], 
                SwitchTagFragments[swPos]);
        }
        public BmuItem GetCurveItem(string curveName, int swPos, int fuel)
        {
            return File.GetItem(GetCurveItemName(curveName, swPos, fuel));
        }

        public string GetGroupLengthItemName(int swPos, int fuel)
        {
            // Uses the short switch tag and puts the fuel last, so (0, 1) gives
            // "ccVSFirstInvalidPoint_2".
            return string.Format("{0}{1}{2}_{3}",
                CurveItemNamePrefix, 
                SwitchCtlTagFragments[swPos],
                CurveLengthTagFragment,
                FuelTagFragments[fuel]);
        }
        public BmuItem GetGroupLengthItem(int swPos, int fuel)
        {
            return File.GetItem(GetGroupLengthItemName(swPos, fuel));
        }

        /// <summary>
        /// like Low fire point\rate, or avoid point\rate, which exist at a switch\fuel position, but aren't curve specific
        /// </summary>
        /// <param name="property">LowFire, Avoid, etc</param>
        /// <param name="swPos">switch position</param>
        /// <param name="fuel">fuel</param>
        /// <returns>name of special item</returns>
        public string GetSpecialGroupPropertyName(string property, int swPos, int fuel)
        {
            // Same layout as a curve item name, with the property in the curve name slot:
            // ("LowFire", 1, 0) gives "ccLowFire_1_FixedSpeed".
            return string.Format("{0}{1}_{2}_{3}",
                CurveItemNamePrefix,
                property,
                FuelTagFragments[fuel],
                SwitchTagFragments[swPos]);
        }
        public BmuItem GetSpecialGroupProperty(string property, int swPos, int fuel)
        {
            return File.GetItem(GetSpecialGroupPropertyName(property, swPos, fuel));
        }

        /// <summary>
        /// like standby level\rate, purge level\rate, ignition level\rate, which exist uniquely for each curve, but at a switch\fuel position
        /// </summary>
        /// <param name="property">Standy, Purge, Ignition</param>
        /// <param name="swPos">switch position</param>
        /// <param name="fuel">fuel</param>
        /// <returns>name of special item</returns>
        public string GetSpecialCurvePropertyName(string curveName, string property, int swPos, int fuel)
        {
            // The property sits between fuel and switch position: ("FGRVSD", "Purge", 0, 1) gives
            // "ccFGRVSD_2_Purge_VariableSpeed".
            return string.Format("{0}{1}_{2}_{3}_{4}",
                CurveItemNamePrefix,
                curveName,
                FuelTagFragments[fuel],
                property, 
                SwitchTagFragments[swPos]);
        }
        public BmuItem GetSpecialCurveProperty(string curveName, string property, int swPos, int fuel)
        {
            return File.GetItem(GetSpecialCurvePropertyName(curveName, property, swPos, fuel));
        }

        public bool CurveHasProperty(string curveName, string property, int swPos, int fuel)
        {
            string name = GetSpecialCurvePropertyName(curveName, property, swPos, fuel);
            // Checks whether the item definition has the item, not whether the source currently
            // holds a value for it.
            return File.ItemDef.HasItem(name);
        }
    }
}
