/*
 * Checks each item against its own rule, evaluated against the item's source, and lazily yields a
 * text report for every item whose rule fails. EvaluateRule does the evaluation, and CheckRules
 * calls it once per item as the caller enumerates.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace BmuEdit
{
    /// <summary>
    /// Simple rules engine that checks items are set to valid values, returning a message for each item that is not
    /// </summary>
    public class RulesEngine
    {
        static public IEnumerable<string> CheckRules(IEnumerable<BmuItem> items)
        {
            foreach (BmuItem item in items)
            {
                string message = null;
                string prettyRule = "";
                bool valid;
                try
                {
                    valid = EvaluateRule(item);
                }
                catch (NoSuchVariableException)
                {
                    // A lookup of an unknown variable or function counts as a pass, so that item
                    // yields no message. Any other exception from evaluation propagates to whoever
                    // is enumerating.
                    valid = true;        // Missing variables are not checked
                }
                catch (NoSuchFunctionException)
                {
                    valid = true;
                }
                if (valid)
                    continue;
                message = item.Description;
                Rule rule = item.Rule;
                prettyRule = rule.PrettyPrint(item.Environment);

                // The report is the description, a line of three dashes, then the rule's
                // pretty-printed form, each followed by a newline.
                yield return message + "\n---\n" + prettyRule + "\n";
            }
        }

        static public bool EvaluateRule(BmuItem item)
        {
            return Rule.Int16AsBool(item.Rule.Eval(item.Environment));
        }
        
    }

    public class RuleException : Exception
    {
        public BmuItem Item;

        public RuleException(BmuItem item, string message) : base(message)
        {
            this.Item = item;
        }
    }

}
