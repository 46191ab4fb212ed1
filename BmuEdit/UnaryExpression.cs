/*
 * Represents a one-operand node of a parsed rule, built by Rule.Parse from the operand on top of
 * its stack. The symbol selects a table entry holding a priority and an Int16 function. Eval
 * applies that function to the evaluated operand, and PrettyPrintInternal adds parentheses when
 * its priority is below the caller's.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BmuEdit
{
    public class UnaryExpression : Rule
    {
        private class OpInfo
        {
            public OpInfo(String s, Int32 p, UnOp f)
            {
                Symbol = s;
                Priority = p;
                Func = f;
            }

            public String Symbol;
            public Int32 Priority;
            public UnOp Func;
        };
            
        private delegate Int16 UnOp(Int16 arg);

        /// <summary>
        /// Negation uses "_" so it stays distinct from the binary "-" token. "!" maps 0 to 1 and
        /// anything else to 0. Priority 8 exceeds every binary priority, so these operators bind
        /// tightest.
        /// </summary>
        private static OpInfo[] UnaryOps =
        {
            new OpInfo("_", 8, ((Int16 arg) => (Int16)(-arg))),
            new OpInfo("!", 8, ((Int16 arg) => BoolAsInt16(!Int16AsBool(arg)))),
            new OpInfo("~", 8, ((Int16 arg) => (Int16)(~arg)))
        };

        public UnaryExpression(string op, Rule arg)
        {
            Info = UnaryOps[GetOpInfoIndex(op)];
            Arg = arg;
        }


        public static bool IsUnaryOperator(string op)
        {
            return GetOpInfoIndex(op) >= 0;
        }

        /// <summary>
        /// Gets the index of the operator represented by "op" in the UnaryOps array
        /// </summary>
        /// <param name="op"></param>
        /// <returns></returns>
        private static int GetOpInfoIndex(string op)
        {
            return Array.FindIndex<OpInfo>(UnaryOps, (OpInfo oi) => oi.Symbol == op);
        }

        public override Int16 Eval(BmuItemSource env)
        {
            return Info.Func(Arg.Eval(env));
        }

        public override void PrettyPrintInternal(BmuItemSource env, Int32 priority, StringBuilder sb)
        {
            bool addParens = Info.Priority < priority;
            if(addParens)
                sb.Append('(');

            if(Info.Symbol == "_")
                sb.Append('-');
            else
                sb.Append(Info.Symbol);
            // The operand gets the same priority, so a nested unary prints without parentheses, as
            // in -!a. A binary operand, with priority at most 7, is wrapped, so negating a + b
            // prints -(a + b).
            Arg.PrettyPrintInternal(env, Info.Priority, sb);

            if(addParens)
                sb.Append(')');
        }

        public override IEnumerable<string> GetReferencedItems()
        {
            foreach (string i in Arg.GetReferencedItems())
                yield return i;
        }

        OpInfo Info;

        Rule Arg;
    }
}
