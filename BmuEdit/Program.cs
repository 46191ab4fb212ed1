using System;
using System.Windows.Forms;

namespace BmuEdit
{
    /// <summary>
    /// Entry point: "/factory" turns on factory mode, any other argument names a .bmu file to open.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string filePath = null;
            bool factMode = false;
            foreach (string arg in args)
            {
                if (string.Equals(arg, "/factory", StringComparison.OrdinalIgnoreCase))
                    factMode = true;
                else
                    filePath = arg;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(filePath, factMode));
        }
    }
}
