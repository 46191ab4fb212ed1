/*
 * Holds an Int16 constant from the rule text, which Eval returns and PrettyPrintInternal writes
 * without parentheses; it references no items.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BmuEdit
{
    public class IntegerExpression : Rule
    {
        private Int16 Int;

        public IntegerExpression(Int16 i)
        {
            Int = i;
        }

        public static bool IsInteger(string i)
        {
            // Only the first character is checked; Rule.Parse then calls Int16.Parse on the whole
            // token.
            return char.IsDigit(i[0]);
        }

        public override Int16 Eval(BmuItemSource env)
        {
            return Int;
        }

        public override void PrettyPrintInternal(BmuItemSource env, Int32 priority, StringBuilder sb)
        {
            sb.Append(Int);
        }
        public override IEnumerable<string> GetReferencedItems()
        {
            yield break;
        }
    }
}
