// Tests of the item definition files (ItemDefs/bmudef1A/1B/2A/2B) through the item model, files, conversion and rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace BmuEdit.Tests
{
    public class ItemDefTests
    {
        /// <summary>
        /// Returns a default document holding the persistent items of the given definition version.
        /// </summary>
        static BmuItemEnvironment New(int version)
        {
            return BmuItemDef.GetItemDef(version).NewDefaultPersistentEnvironment();
        }

        /// <summary>
        /// The fixed-speed air curve of fuel 3 has 10 points in version 1 and 12 in version 2.
        /// </summary>
        [Theory, InlineData(1, 10), InlineData(2, 12)]
        public void NewHoldsTheSavedItemsWithTheirDefaults(int version, int points)
        {
            BmuItemDef def = BmuItemDef.GetItemDef(version);
            BmuItemEnvironment env = def.NewDefaultPersistentEnvironment();
            // The document's names must equal the persistent items' names, sorted.
            Assert.Equal(def.GetAllItems().Where(i => i.Persistent).Select(i => i.Name).OrderBy(n => n), env.GetItemNames());
            // The password, curve lock and select, USB write-enable and fuel status items are not
            // persistent, so a new document omits them.
            foreach (string name in new[] { def.PasswordLevelName, def.CurveLockName, def.CurveSelectName, def.UsbWriteEnableName, "ccFuel_Status" })
                Assert.False(def.GetItem(name).Persistent, name);
            Assert.Equal("30", env.GetItem("pPurgeTime").GetStringValue(0));
            Assert.Equal("0.5", env.GetItem("pServoDeadband").GetStringValue(9));
            Assert.Equal("None", env.GetItem("pServoFunction").GetStringValue(0));
            Assert.Equal("4", env.GetItem("ccFSFirstInvalidPoint_3").GetStringValue(0));
            Assert.Equal(points, env.GetItem("ccAir_3_FixedSpeed").ValueCount);
            // Collects every Modbus address of every item, so an overlap between two items fails
            // on the second Add.
            HashSet<int> used = new HashSet<int>();
            foreach (BmuItem item in def.GetAllItems())
            {
                // An item at 40001 with a count of 2 ends at 40002.
                int last = item.MBAddress + item.MBCount - 1;
                Assert.NotEqual("", item.Description);
                // Bit items must lie in 1..9999 and all other items in 40001..49998.
                Assert.True(item is BmuItemBit ? item.MBAddress >= 1 && last <= 9999 : item.MBAddress >= 40001 && last <= 49998, item.Name);
                for (int a = item.MBAddress; a <= last; a++)
                    Assert.True(used.Add(a), item.Name);
                // Every saved item belongs to exactly one group and has exactly one document
                // number.
                if (item.Persistent)
                    Assert.True(item.Groups.Count == 1 && item.DocNum.Count == 1, item.Name);
            }
        }

        [Fact]
        public void SavedFileOpensWithItsValuesAndMetadata()
        {
            // The metadata holds a newline, a comma and a backslash, so the CSV writer and reader
            // must carry them through unchanged.
            BmuItemEnvironment env = New(2);
            env.GetItem("pServoFunction").SetStringValue(2, "Fuel1Valve");
            env.GetItem("pServoDeadband").SetStringValue(1, "1.5");
            BmuOp.SetSerialNumber(env, "1A2B3C4D");
            env.Unit = "Boiler 1";
            env.Name = "Jo";
            env.Location = "Plant\nroom";
            env.Comment = "a, b \\ c";
            string path = Path.Combine(Path.GetTempPath(), "itemdef-saved.bmu");
            BmuCsv.WriteCsv(path, env);
            List<string> unknown, missing;
            BmuItemEnvironment read = BmuCsv.ReadCsv(path, out unknown, out missing);
            Assert.Empty(unknown);
            Assert.Empty(missing);
            // An empty comparison means every item value matched after the round trip.
            Assert.Empty(BmuOp.CompareEnvironments(env, read));
            Assert.Equal("Fuel1Valve", read.GetItem("pServoFunction").GetStringValue(2));
            Assert.Equal("1.5", read.GetItem("pServoDeadband").GetStringValue(1));
            Assert.Equal("1A2B3C4D", BmuOp.GetSerialNumber(read));
            Assert.Equal(new[] { env.Unit, env.Name, env.Location, env.Comment, env.Date }, new[] { read.Unit, read.Name, read.Location, read.Comment, read.Date });
        }

        [Fact]
        public void OpenReportsUnknownAndMissingItems()
        {
            string path = Path.Combine(Path.GetTempPath(), "itemdef-imperfect.bmu");
            // This file holds a version header, one metadata line, one known item and one unknown
            // item.
            File.WriteAllText(path, "##BmuFileVersion:1\n#name:x\npIgnitionTime, 20\npNoSuchItem, 5\n");
            List<string> unknown, missing;
            // Reading still succeeds. The unknown name is listed, and absent items take defaults
            // and are listed as missing.
            BmuItemEnvironment read = BmuCsv.ReadCsv(path, out unknown, out missing);
            Assert.Equal(new[] { "pNoSuchItem" }, unknown);
            Assert.Contains("pPurgeTime", missing);
            Assert.DoesNotContain("pIgnitionTime", missing);
            Assert.Equal("30", read.GetItem("pPurgeTime").GetStringValue(0));
            Assert.Equal("20", read.GetItem("pIgnitionTime").GetStringValue(0));
            // A nonexistent path throws instead of giving an empty document.
            Assert.Throws<FileNotFoundException>(() => BmuCsv.ReadCsv(Path.Combine(Path.GetTempPath(), "itemdef-missing.bmu"), out unknown, out missing));
        }

        [Fact]
        public void NegativeSignedItemsGoToModbusWordsAndBack()
        {
            // -5 is stored as two 16-bit two's-complement words, low word first: 0xFFFB then
            // 0xFFFF. Reading 0xFFFE, 0xFFFF back gives -2, and an 8-bit -1 fills its whole word.
            BmuItemSINT32 wide = new BmuItemSINT32(-5, 1, int.MinValue, int.MaxValue);
            Assert.Equal(new ushort[] { 0xFFFB, 0xFFFF }, wide.GetWordArray());
            wide.SetWordArray(new ushort[] { 0xFFFE, 0xFFFF });
            Assert.Equal(-2, wide.GetRawValue(0));
            Assert.Equal(new ushort[] { 0xFFFF }, new BmuItemSINT8(-1, 1, -128, 127).GetWordArray());
        }

        [Fact]
        public void ConvertCarriesSerialNumberAndReportsCurveLengths()
        {
            BmuItemEnvironment v1 = New(1);
            BmuOp.SetSerialNumber(v1, "0C1F170B");
            // Index 9 is the last point of a 10-point version-1 curve, and the value must survive
            // into the longer version-2 curve.
            v1.GetItem("ccFuel_2_FixedSpeed").SetStringValue(9, "77");
            List<string> messages;
            BmuItemEnvironment v2 = BmuOp.ConvertVersion(v1, 2, out messages);
            Assert.Equal("0C1F170B", BmuOp.GetSerialNumber(v2));
            Assert.Equal("77", v2.GetItem("ccFuel_2_FixedSpeed").GetStringValue(9));
            // Conversion messages name the affected items by their quoted descriptions.
            Assert.Contains("\"Post-purge time (s)\"", messages);

            // 12 is beyond version 1's 10 points, so converting back caps it at 10 and reports
            // both variable-speed curves of fuel 3.
            v2.GetItem("ccVSFirstInvalidPoint_3").SetStringValue(0, "12");
            BmuItemEnvironment back = BmuOp.ConvertVersion(v2, 1, out messages);
            Assert.Equal("0C1F170B", BmuOp.GetSerialNumber(back));
            Assert.Equal("10", back.GetItem("ccVSFirstInvalidPoint_3").GetStringValue(0));
            Assert.Contains("\"Fuel curve points, fuel 3, variable speed\"", messages);
            Assert.Contains("\"Air curve points, fuel 3, variable speed\"", messages);
        }

        [Fact]
        public void CompareListsChangedItemsOfOneVersionOnly()
        {
            BmuItemEnvironment left = New(1), right = New(1);
            right.GetItem("pIgnitionTime").SetStringValue(0, "12");
            Assert.Equal(new[] { "pIgnitionTime" }, BmuOp.CompareEnvironments(left, right));
            // Documents of different versions cannot be compared and throw instead.
            Assert.Throws<ApplicationException>(() => BmuOp.CompareEnvironments(left, New(2)));
        }

        [Theory, InlineData(1), InlineData(2)]
        public void CheckRulesPassesDefaultsAndReportsBrokenRules(int version)
        {
            BmuItemEnvironment env = New(version);
            Assert.Empty(CheckRules(env));
            env.GetItem("pPurgeTime").SetStringValue(0, "10");
            env.GetItem("pIgnitionTime").SetStringValue(0, "20");
            env.GetItem("pFuel1Enabled").SetStringValue(0, "1");
            // Only the first line of each message is compared, sorted, so the order in which rules
            // are reported does not matter.
            Assert.Equal(new[] { "Fuel 1 enabled, needs a fuel 1 valve servo", "Ignition time (s), at most 15", "Purge time (s), at least 15" },
                CheckRules(env).Select(m => m.Split('\n')[0]).OrderBy(m => m));
            // Parse reads postfix. "10 4 2 - -" is 10 - (4 - 2), which evaluates to 8.
            Assert.Equal("10 - (4 - 2)", Rule.Parse("10 4 2 - -").PrettyPrint(env));
            // A rule of only whitespace evaluates to 1.
            Assert.Equal(1, Rule.Parse(" \n").Eval(env));
        }

        // Sets the vServoEnabled... rule variables as BmuEnvironmentWriter does before it checks rules.
        static List<string> CheckRules(BmuItemEnvironment env)
        {
            // The method name is built from the version, e.g. RuleVariableOverrideV2. The returned
            // items are put into env before every item is checked.
            env.PutItems((List<BmuItem>)Ui.Call(new BmuEnvironmentWriter(), "RuleVariableOverrideV" + env.ItemDef.Version, env), BmuOp.NullProgressCallback);
            return RulesEngine.CheckRules(env.GetAllItems()).ToList();
        }
    }
}
