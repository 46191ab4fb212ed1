// The dialog that lists the attached BMUs (USB and serial ports) and connects to the chosen one.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;

namespace BmuEdit
{
    /// <summary>
    /// Chooses an attached BMU and opens a connection to it
    /// </summary>
    public partial class BmuSelectForm : Form
    {
        public BmuConnection SelectedConnection;

        // One serial link per list entry, in the list's order
        private List<BmuSerial> Units = new List<BmuSerial>();

        public BmuSelectForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Connects to the only USB unit directly, otherwise lets the user choose
        /// </summary>
        public DialogResult ShowDialogIfNeeded()
        {
            string[] UsbSerials;
            // Without the FTDI library there are no USB units
            try { UsbSerials = UsbCsWrapper.ListAttachedBMUsByUSBSN(); }
            catch (DllNotFoundException) { UsbSerials = new string[0]; }
            foreach (string Serial in UsbSerials)
            {
                Units.Add(new UsbCsWrapper(Serial));
                listBoxUnits.Items.Add("USB " + Serial);
            }
            foreach (string Port in SerialPort.GetPortNames())
            {
                Units.Add(new VcpCsWrapper(Port));
                listBoxUnits.Items.Add(Port);
            }

            if (Units.Count == 0)
            {
                MessageBox.Show("No BMU Found", "BMU Connection Error");
                return DialogResult.Cancel;
            }
            if (UsbSerials.Length == 1)
                return Connect(0);
            listBoxUnits.SelectedIndex = 0;
            if (ShowDialog() != DialogResult.OK)
                return DialogResult.Cancel;
            return Connect(listBoxUnits.SelectedIndex);
        }

        private DialogResult Connect(int Index)
        {
            try
            {
                SelectedConnection = new BmuConnection(new ModbusAscii(Units[Index]));
                return DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Couldn't connect to the BMU on " + listBoxUnits.Items[Index] + ": " + ex.Message, "BMU Connection Error");
                return DialogResult.Cancel;
            }
        }
    }
}
