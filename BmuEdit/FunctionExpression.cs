/*
 * Represents a named one-argument function in a rule, whose argument Rule.Parse pops from its
 * stack. Evaluating it throws NoSuchFunctionException for every name. Printing writes the name
 * with the argument in parentheses, and GetReferencedItems passes on the argument's items.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BmuEdit
{
    public class FunctionExpression : Rule
    {
        private String Func;
        private Rule Arg;

        public FunctionExpression(String func, Rule arg)
        {
            Func = func;
            Arg = arg;
        }

        public static bool IsFunction(string sFunc)
        {
            return sFunc.StartsWith("f");
        }

        public override Int16 Eval(BmuItemSource env)
        {
            throw new NoSuchFunctionException(string.Format("The Rule function {0} is not implemented", Func));
        }

        public override void PrettyPrintInternal(BmuItemSource env, Int32 priority, StringBuilder sb)
        {
            sb.Append(Func);
            sb.Append('(');
            // Priority 0 is passed because the surrounding parentheses already delimit the
            // argument.
            Arg.PrettyPrintInternal(env, 0, sb);
            sb.Append(')');
        }

        public override IEnumerable<string> GetReferencedItems()
        {
            foreach (string i in Arg.GetReferencedItems())
                yield return i;
        }
    }
}
