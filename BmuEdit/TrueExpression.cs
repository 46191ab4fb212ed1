/*
 * A rule that always passes: Eval returns 1, it pretty-prints as a fixed phrase, and it references
 * no items, so its enumeration is empty.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Text;

#endregion

namespace BmuEdit
{
    public class TrueExpression : Rule
    {
        public override short Eval(BmuItemSource env)
        {
            return 1;
        }

        public override void PrettyPrintInternal(BmuItemSource env, int priority, StringBuilder sb)
        {
            sb.Append("Always true");
        }

        public override IEnumerable<string> GetReferencedItems()
        {
            yield break;
        }
    }
}
