using System;
using System.Collections.Generic;
using System.Text;

namespace BmuEdit
{
    /// <summary>
    /// Class allowing the creation of abstract syntax trees representing
    /// a type of expression that can be used to dynamically determine
    /// which bmu items are visible/enabled
    /// </summary>
    public abstract class Rule
    {
        /// <summary>
        /// A rule is composed of several tokens: items, enum values, or functions, which
        /// are previously parsed into Expressions.  The expressions are then stitched togther
        /// by operators into a tree representing an expression. 
        /// </summary>
        private enum TokenType
        {
            Item,
            Enum,
            BinaryOp,
            UnaryOp,
            Func,
            Integer,
        };

        /// <summary>
        /// Evaluates the rule in the given env
        /// </summary>
        /// <param name="env"></param>
        /// <returns></returns>
        public abstract Int16 Eval(BmuItemSource env);

        /// <summary>
        /// Converts a bool to an int, corresponding to c++ style conversions
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Int16 BoolAsInt16(bool b)
        {
            return (Int16)(b ? 1 : 0);
        }

        /// <summary>
        /// Converts an int to a bool, corresponding to c++ style conversions.
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static bool Int16AsBool(Int16 i)
        {
            return i != 0;
        }

        /// <summary>
        /// Returns a string in the rule language corresponding to this rule, with replacements
        /// of enums with their description and items with their description, with nessisary 
        /// parenthesis inserted
        /// </summary>
        /// <param name="env"></param>
        /// <returns></returns>
        public string PrettyPrint(BmuItemSource env)
            {
                StringBuilder sb = new StringBuilder();
                PrettyPrintInternal(env, 0, sb);
                return sb.ToString();
            }

        /// <summary>
        /// Parses a rule from its text format. The rule is simply a list of tokens.
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        public static Rule Parse(string rule)
        {
            if (rule == null || rule.Trim() == "")
                return new TrueExpression();

            string[] tokens = rule.Split(new string[] { " ", "\t", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Stack<Rule> stack = new Stack<Rule>();

            foreach (string s in tokens)
            {
                Rule item;

                switch (ClassifyToken(s))
                {
                    case TokenType.Integer:
                        item = new IntegerExpression(Int16.Parse(s));
                        break;
                    case TokenType.Enum:
                        item = new EnumExpression(s);
                        break;
                    case TokenType.Func:
                        item = new FunctionExpression(s, stack.Pop());
                        break;
                    case TokenType.Item:
                        item = new ItemExpression(s);
                        break;
                    case TokenType.UnaryOp:
                        Rule unaryArg = stack.Pop();
                        item = new UnaryExpression(s, unaryArg);
                        break;
                    case TokenType.BinaryOp:
                        Rule binaryRight = stack.Pop();
                        Rule binaryLeft = stack.Pop();
                        item = new BinaryExpression(s, binaryLeft, binaryRight);
                        break;
                    default:
                        throw new ArgumentException(string.Format("Unrecognized token: {0}", s));
                }

                stack.Push(item);
            }

            return stack.Pop();
        }

        /// <summary>
        /// Internal method used to insert parenthesis as nessisary into the pretty pritned text
        /// </summary>
        /// <param name="env"></param>
        /// <param name="priority"></param>
        /// <param name="sb"></param>
        public abstract void PrettyPrintInternal(BmuItemSource env, Int32 priority, StringBuilder sb);

        /// <summary>
        /// Returns the Id of each item referenced by the rule, for emasesing the dependency graph.
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<string> GetReferencedItems();

        /// <summary>
        ///Determines the type of a given token, position isn't important since
        /// none are sub strings of each other
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static TokenType ClassifyToken(string s)
        {
            if (UnaryExpression.IsUnaryOperator(s))
                return TokenType.UnaryOp;
            else if (BinaryExpression.IsBinaryOperator(s))
                return TokenType.BinaryOp;
            else if (FunctionExpression.IsFunction(s))
                return TokenType.Func;
            else if (EnumExpression.IsEnumerationValue(s))
                return TokenType.Enum;
            else if (IntegerExpression.IsInteger(s))
                return TokenType.Integer;
            else
                return TokenType.Item;
        }

    }
}
