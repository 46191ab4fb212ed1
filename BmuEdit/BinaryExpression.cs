/*
 * Represents a two-operand node of a parsed rule. Rule.Parse builds it after popping the right
 * operand and then the left one from its stack. The operator symbol is looked up in a static table
 * that pairs it with a priority and an Int16 function. Eval computes both subtrees and applies
 * that function, while PrettyPrintInternal uses the priority to decide where parentheses go.
 * Comparison and logical operators yield 1 or 0 through BoolAsInt16.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BmuEdit
{
    public class BinaryExpression : Rule
    {
        
        private class OpInfo
        {
            public OpInfo(String s, Int32 p, BinOpFunc f)
            {
                Symbol = s;
                Priority = p;
                Func = f;
            }

            public String Symbol;
            public Int32 Priority;
            public BinOpFunc Func;
        };

        private delegate Int16 BinOpFunc(Int16 left, Int16 right);

        /// <summary>
        /// A higher priority binds tighter. Lookup is by exact symbol match, so "&lt;" and "&lt;=",
        /// or "&amp;" and "&amp;&amp;", never collide, and the order of entries does not affect
        /// which one is found.
        /// </summary>
        private static OpInfo[] BinaryOps = 
        {            
            new OpInfo("*", 7, ((Int16 left, Int16 right) => (Int16)(left *  right))),
            new OpInfo("/", 7, ((Int16 left, Int16 right) => (Int16)(left /  right))),
            new OpInfo("%", 6, ((Int16 left, Int16 right) => (Int16)(left %  right))),
            new OpInfo("<<", 5, ((Int16 left, Int16 right) => (Int16)(left << right))),
            new OpInfo(">>", 5, ((Int16 left, Int16 right) => (Int16)(left >> right))),
            new OpInfo("+", 4, ((Int16 left, Int16 right) => (Int16)(left +  right))),
            new OpInfo("-", 4, ((Int16 left, Int16 right) => (Int16)(left -  right))),
            new OpInfo("<=", 3, ((Int16 left, Int16 right) => BoolAsInt16(left <= right))),
            new OpInfo(">=", 3, ((Int16 left, Int16 right) => BoolAsInt16(left >= right))),
            new OpInfo("==", 3, ((Int16 left, Int16 right) => BoolAsInt16(left == right))),
            new OpInfo("!=", 3, ((Int16 left, Int16 right) => BoolAsInt16(left != right))),
            new OpInfo("<", 3, ((Int16 left, Int16 right) => BoolAsInt16(left < right))),
            new OpInfo(">", 3, ((Int16 left, Int16 right) => BoolAsInt16(left > right))),
            new OpInfo("^", 2, ((Int16 left, Int16 right) => (Int16)(left ^right))),
            new OpInfo("|", 2, ((Int16 left, Int16 right) => (Int16)(left | right))),
            new OpInfo("&", 2, ((Int16 left, Int16 right) => (Int16)(left & right))),
            new OpInfo("&&", 1, ((Int16 left, Int16 right) => BoolAsInt16(Int16AsBool(left) && Int16AsBool(right)))),
            new OpInfo("||", 1, ((Int16 left, Int16 right) => BoolAsInt16(Int16AsBool(left) || Int16AsBool(right)))),
        };

        public static bool IsBinaryOperator(string op)
        {
            return GetOpInfoIndex(op) >= 0;
        }

        /// <summary>
        /// Gets the index of the operator represented by "op" in the BinaryOps array
        /// </summary>
        /// <param name="op"></param>
        /// <returns></returns>
        private static int GetOpInfoIndex(string op)
        {
            // Returns -1 when no entry matches, which IsBinaryOperator uses to reject a token.
            return Array.FindIndex<OpInfo>(BinaryOps, (OpInfo oi) => oi.Symbol == op);
        }

        public BinaryExpression(string op, Rule left, Rule right)
        {
            // The op must be one of the table's symbols; an unknown one gives index -1, and the
            // array access throws IndexOutOfRangeException.
            Info = BinaryOps[GetOpInfoIndex(op)];
            Left = left;
            Right = right;
        }


        public override Int16 Eval(BmuItemSource env)
        {
            // Both operands are evaluated before the function runs, so && and || evaluate their
            // right side even when the left side already decides the result.
            return Info.Func(Left.Eval(env), Right.Eval(env));
        }

        public override void PrettyPrintInternal(BmuItemSource env, Int32 priority, StringBuilder sb)
        {
            bool addParens = Info.Priority < priority;
            if(addParens)
                sb.Append('(');

            // Operators of one priority group from the left, so a right operand of the same
            // priority keeps its parentheses.
            Left.PrettyPrintInternal(env, Info.Priority, sb);
            sb.Append(" " + Info.Symbol + " ");
            // Raising the bound by one makes a right operand of equal priority print in
            // parentheses. For a - (b - c), the inner "-" has priority 4, which is below 5, so it
            // gets them.
            Right.PrettyPrintInternal(env, Info.Priority + 1, sb);

            if(addParens)
                sb.Append(')');
        }

        public override IEnumerable<string> GetReferencedItems()
        {
            foreach (string i in Left.GetReferencedItems())
                yield return i;

            foreach (string i in Right.GetReferencedItems())
                yield return i;
        }

        OpInfo Info;

        Rule Left;
        Rule Right;
    }
}
