/*
 * Represents a reference to a named item in a rule. Eval and PrettyPrintInternal look the item up
 * in the BmuItemSource and turn a missing key into NoSuchVariableException. Eval returns the
 * item's first Int16 value, and printing shows the quoted description, or the bare name when the
 * description is empty. GetReferencedItems yields just the name.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BmuEdit
{
    public class ItemExpression : Rule
    {
        private string ItemName;

        public ItemExpression(string name)
        {
            ItemName = name;
        }

        public override Int16 Eval(BmuItemSource env)
        {
            BmuItem i;
            try
            {
                i = env.GetItem(ItemName);
            }
            catch(KeyNotFoundException)
            {
                throw new NoSuchVariableException(String.Format("The item {0} does not exist in the environment provided", ItemName));
            }

            // Array items throw ArgumentException, so only single-value items take part in rules,
            // and element 0 is their value.
            if (i.IsArray)
                throw new ArgumentException("Array Items not allowed in rules");

            return i.GetInt16Val(0);
        }

        public override void PrettyPrintInternal(BmuItemSource env, Int32 priority, StringBuilder sb)
        {
            BmuItem i;
            try
            {
                i = env.GetItem(ItemName);
            }
            catch (KeyNotFoundException)
            {
                throw new NoSuchVariableException(String.Format("The item {0} does not exist in the environment provided", ItemName));
            }

            if (i.Description == "")
                sb.Append(i.Name);
            else
            {
                sb.Append('"');
                sb.Append(i.Description);
                sb.Append('"');
            }
        }

        public override IEnumerable<string> GetReferencedItems()
        {
            yield return ItemName;
        }
    }
}
