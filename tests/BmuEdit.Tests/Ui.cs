using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Windows Forms under Mono keeps one X connection: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BmuEdit.Tests
{
    /// <summary>
    /// Drives the program's windows the way a user would: calls a form's own handlers and answers
    /// the modal dialogs and message boxes they open.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Runs action. Every modal window that opens meanwhile (dialogs and message boxes) is
        /// handed to answer, which sets what the user would choose and closes it; without an
        /// answer, or when answer sets no DialogResult, it is closed with Cancel. Returns
        /// "caption: message" for each message box seen.
        /// </summary>
        public static List<string> WithModals(Action action, Action<Form> answer = null)
        {
            List<string> messages = new List<string>();
            HashSet<Form> seen = new HashSet<Form>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in OpenForms())
                {
                    if (!form.Modal || !form.Visible || seen.Contains(form))
                        continue;
                    seen.Add(form);
                    string text = MessageText(form);
                    if (text != null)
                        messages.Add(form.Text + ": " + text);
                    if (answer != null)
                        answer(form);
                    if (form.DialogResult == DialogResult.None)
                        form.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return messages;
        }

        /// <summary>The message of a message box, or null when form is not one.</summary>
        public static string MessageText(Form form)
        {
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return field == null ? null : (string)field.GetValue(form);
        }

        /// <summary>Answers a message box with the given button, e.g. DialogResult.Yes.</summary>
        public static void Press(Form box, DialogResult result)
        {
            box.DialogResult = result;
        }

        public static List<Form> OpenForms()
        {
            List<Form> forms = new List<Form>();
            foreach (Form form in Application.OpenForms)
                forms.Add(form);
            return forms;
        }

        /// <summary>Calls a non-public instance method, e.g. a menu item's Click handler.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            try { return info.Invoke(target, args); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        /// <summary>Reads a non-public field or property.</summary>
        public static T Get<T>(object target, string name)
        {
            Type type = target.GetType();
            FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
                return (T)field.GetValue(target);
            return (T)type.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target, null);
        }

        /// <summary>Finds a control on a form by its Name.</summary>
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>Answers Mono's file dialog: types path into its file-name box and presses Open.</summary>
        public static void ChooseFile(Form dialog, string path)
        {
            dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
        }

        /// <summary>Clicks a menu item: calls its handler with the usual sender and event.</summary>
        public static void Click(object form, string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
        }
    }
}
