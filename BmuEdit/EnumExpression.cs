/*
 * Represents an enumeration value in a rule, identified by its token text. Eval and
 * PrettyPrintInternal both resolve it through env.ItemDef.GetEnumByIdentifier: Eval returns its
 * Value as Int16, and printing shows its quoted description or, when that is empty, its name.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BmuEdit
{
    public class EnumExpression : Rule
    {
        private String Ident;

        public EnumExpression(String ident)
        {
            Ident = ident;
        }

        public override Int16 Eval(BmuItemSource env)
        {
            return (Int16)env.ItemDef.GetEnumByIdentifier(Ident).Value;
        }

        public static bool IsEnumerationValue(string ev)
        {
            // Any token starting with "e" counts, but Rule.ClassifyToken tests operators and
            // functions first.
            return ev.StartsWith("e");
        }

        public override void PrettyPrintInternal(BmuItemSource env, Int32 priority, StringBuilder sb)
        {
            BmuEnum e = env.ItemDef.GetEnumByIdentifier(Ident);

            if (e.Description != string.Empty)
            {
                sb.Append('"');
                sb.Append(e.Description);
                sb.Append('"');
            }
            else
                sb.Append(e.Name);
        }


        public override IEnumerable<string> GetReferencedItems()
        {
            yield break;
        }
    }
}
