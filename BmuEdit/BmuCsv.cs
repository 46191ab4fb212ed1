/*
 * Reads and writes BMU settings as a text file whose first line is a version tag, followed by
 * "#tag:value" metadata lines and "name, value, value..." item lines. ReadCsv uses the version to
 * pick the item definition, fills a new environment from the lines, and reports names it does not
 * recognise and persistent items the file lacks. WriteCsv produces the same layout, escaping
 * metadata values so that each one stays on a single line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Common = BmuEdit.Common;

namespace BmuEdit
{
    public class BmuCsv
    {
        public static string _sCsvFolder = "Data";

        public static BmuItemEnvironment ReadCsv(string filename, out List<string> unknownItems, out List<string> missingItems)
        {
            string contents = FileIO.ReadFromTextFile(filename);
            // Splitting on both "\r" and "\n" with empty entries removed handles either line
            // ending and drops blank lines, so every remaining line has at least one character for
            // the line[0] check.
            string[] lines = contents.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            string versionLine = lines[0];
            string[] body = new string[lines.Length - 1];
            unknownItems = new List<string>();
            Array.ConstrainedCopy(lines, 1, body, 0, body.Length);

            if (!versionLine.StartsWith("##BmuFileVersion:"))
                throw new IOException("BMU File did not contain a version tag");

            // The number after the first colon selects the definition, e.g. "##BmuFileVersion:12"
            // gives 12.
            int version = int.Parse(versionLine.Split(':')[1]);
            BmuItemDef itemDef = BmuItemDef.GetItemDef(version);
            BmuItemEnvironment rv = new BmuItemEnvironment(itemDef);

            const string NAME = "name";
            const string UNIT = "unit";
            const string LOCATION = "location";
            const string COMMENT = "comment";
            const string DATE = "date";

            foreach (string line in body)
            {
                //Process the comment lines
                if (line[0] == '#')
                {//we are interested in these
                    int colpos = line.IndexOf(':');
                    if (colpos < 0)
                        continue;
                    // The tag is the text between '#' and the first colon, e.g. "#name:Pump 3"
                    // gives tag "name" and value "Pump 3"; tags not handled in the switch are
                    // ignored.
                    string tag = line.Substring(1, colpos - 1);
                    string val = line.Substring(colpos + 1);
                    // Undoes WriteCsv's escaping: a backslash followed by "n" becomes a newline,
                    // by "r" a carriage return, and by any other character that character, so a
                    // doubled backslash becomes one.
                    val = new Regex(@"\\(.)").Replace(val, m => m.Groups[1].Value == "n" ? "\n" : (m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value));

                    switch (tag)
                    {
                        case UNIT:
                            rv.Unit = val;
                            break;
                        case NAME:
                            rv.Name = val;
                            break;
                        case LOCATION:
                            rv.Location = val;
                            break;
                        case COMMENT:
                            rv.Comment = val;
                            break;
                        case DATE:
                            rv.Date = val;
                            break;
                        default: //undefined, ignore
                            break;
                    }
                    continue;
                }

                //Now process the values
                string[] fields = line.Split(',');
                for (int n = 0; n < fields.Length; n++)
                {
                    fields[n] = fields[n].Trim(new Common().whiteSpace);
                }
                // The first field is the item name and the rest are its values, e.g. "Gain, 1, 2"
                // gives key "Gain" and values "1" and "2".
                string key = fields[0];
                string[] values = new string[fields.Length - 1];
                Array.ConstrainedCopy(fields, 1, values, 0, values.Length);

                try
                {
                    BmuItem item = itemDef.GetNewItem(key);
                    rv.PutItem(item);
                    item.SetStringValues(values);
                }
                catch (ItemNotFoundException)
                {
                    // An unrecognised name is recorded and the line skipped, so one unknown item
                    // does not stop the rest of the file from loading.
                    unknownItems.Add(key);
                }
            }//next line

            missingItems = new List<string>();

            foreach (string itemName in itemDef.GetItemNames())
            {
                // Only persistent items count as missing; they are added as newly created items so
                // the environment still holds every persistent item.
                if (!rv.HasItem(itemName) && itemDef.GetItem(itemName).Persistent)
                {
                    missingItems.Add(itemName);
                    rv.PutItem(itemDef.GetNewItem(itemName));
                }
            }

            //Force all items to parse after the item itemspace is populated. must do this for rules 
            foreach (BmuItem item in rv.GetAllItems())
            {
                item.ForceParse();
            }

            return rv;
        }
        public static void WriteCsv(string filename, BmuItemEnvironment env)
        {
            string csvstring = string.Format("##BmuFileVersion:{0}\n", env.ItemDef.Version);
            List<string> comments = new List<string>();
            System.DateTime dt = System.DateTime.Now;
            string dtString = dt.ToString();
            // The environment's Date is overwritten with the write time, so it matches the date
            // written to the file.
            env.Date = dtString;

            string[] keys = { "unit", "name", "location", "comment", "date" };
            string[] vals = { env.Unit, env.Name, env.Location, env.Comment, dtString };

            for (int i = 0; i < keys.Length; i++)
            {
                // Backslashes are doubled before newlines and carriage returns are turned into
                // escapes; doing it the other way round would double the backslashes those escapes
                // add.
                string cval = new Regex(@"\\").Replace(vals[i], @"\\");
                cval = new Regex(@"\n").Replace(cval, @"\n");
                cval = new Regex(@"\r").Replace(cval, @"\r");
                comments.Add(string.Format("#{0}:{1}", keys[i], cval));
            }

            foreach (BmuItem item in env.GetAllItems())
            {
                //User should never see or change these config registers
                if (!item.Persistent)
                    continue;

                // Writes "Name, v1, v2", which ReadCsv splits on commas and trims back into a name
                // and values.
                string itemString = string.Format("{0}, ", item.Name);
                itemString += string.Join(", ", item.GetStringValues());
                comments.Add(itemString);
            }

            csvstring += string.Join("\n", comments.ToArray());
            FileIO.WriteToTextFile(filename, csvstring);
        }

    }
}
