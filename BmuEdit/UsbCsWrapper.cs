/*
 * Implements BmuSerial over the FTDI D2XX driver. The static helpers enumerate attached FTDI
 * devices, keep those whose device ID equals BMU_ID, and return their USB serial numbers. An
 * instance stores one serial number, and OpenPort opens and configures that device. WriteToPort,
 * ReadFromPort and ClosePort then all use the ftHandle set by OpenPort, so OpenPort must succeed
 * before any of them is called.
 */
#region Using Directives

using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
#endregion

namespace BmuEdit
{
    /// <summary>
    /// Wrapper class to Encapsulate FTDI DLL Functions
    /// </summary>
    public class UsbCsWrapper : BmuSerial
    {
        // FT_STATUS return values
        protected static uint FT_OK = 0;
        /// <summary>
        /// These are status codes returned by the D2XX calls. The code only ever compares against
        /// FT_OK and treats any other value as failure.
        /// </summary>
        protected static uint FT_INVALID_HANDLE = 1;
        protected static uint FT_DEVICE_NOT_FOUND = 2;
        protected static uint FT_DEVICE_NOT_OPENED = 3;
        protected static uint FT_IO_ERROR = 4;
        protected static uint FT_INSUFFICIENT_RESOURCES = 5;
        protected static uint FT_INVALID_PARAMETER = 6;
        protected static uint FT_INVALID_BAUD_RATE = 7;
        protected static uint FT_DEVICE_NOT_OPENED_FOR_ERASE = 8;
        protected static uint FT_DEVICE_NOT_OPENED_FOR_WRITE = 9;
        protected static uint FT_FAILED_TO_WRITE_DEVICE = 10;
        protected static uint FT_EEPROM_READ_FAILED = 11;
        protected static uint FT_EEPROM_WRITE_FAILED = 12;
        protected static uint FT_EEPROM_ERASE_FAILED = 13;
        protected static uint FT_EEPROM_NOT_PRESENT = 14;
        protected static uint FT_EEPROM_NOT_PROGRAMMED = 15;
        protected static uint FT_INVALID_ARGS = 16;
        protected static uint FT_NOT_SUPPORTED = 17;
        protected static uint FT_OTHER_ERROR = 18;
        // Word Lengths
        protected static byte FT_BITS_8 = 8;
        protected static byte FT_BITS_7 = 7;
        // Stop Bits
        protected static byte FT_STOP_BITS_1 = 0; //0=STOP_BIT_1
        protected static byte FT_STOP_BITS_2 = 2; //2=STOP_BIT_2
        // Parity
        protected static byte FT_PARITY_NONE = 0; //0=NONE
        protected static byte FT_PARITY_ODD = 1; //1=ODD
        protected static byte FT_PARITY_EVEN = 2; //2=EVEN
        protected static byte FT_PARITY_MARK = 3; //3=MARK
        protected static byte FT_PARITY_SPACE = 4; //4=SPACE
        // Flow Control
        protected static uint FT_FLOW_NONE = 0x0000;
        /// <summary>
        /// The flow-control values are stored as uint, but OpenPort casts FT_FLOW_RTS_CTS to ushort
        /// to match the usFlowControl parameter of FT_SetFlowControl.
        /// </summary>
        protected static uint FT_FLOW_RTS_CTS = 0x0100;
        protected static uint FT_FLOW_DTR_DSR = 0x0200;
        protected static uint FT_FLOW_XON_XOFF = 0x0400;
        // Purge rx and tx buffers
        protected static uint FT_PURGE_RX = 1;
        protected static uint FT_PURGE_TX = 2;
        // FT_GetDeviceInfoList Flags
        protected static uint FT_LIST_NUMBER_ONLY = 0x80000000;
        protected static uint FT_LIST_BY_INDEX = 0x40000000;
        protected static uint FT_LIST_ALL = 0x20000000;
        // FT_OpenEx Flags
        protected static uint FT_OPEN_BY_SERIAL_NUMBER = 0x00000001;
        protected static uint FT_OPEN_BY_DESCRIPTION = 0x00000002;
        // BMU ID
        protected static uint BMU_ID = 0x04036001;

        /// <summary>
        /// Assigned through the out parameter of FT_OpenEx in OpenPort. ClosePort leaves the field
        /// unchanged.
        /// </summary>
        private IntPtr ftHandle;     // Handle of USB device
        /// <summary>
        /// The USB serial number used to select the device in OpenPort. It also appears in
        /// exception messages.
        /// </summary>
        private string SerialNumber = null;

        #region External Dll
        // Device Driver 
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_Open(short uiPort, out IntPtr ftHandle);
        /// <summary>
        /// dwFlags chooses whether pvArg1 is matched as a serial number or as a description, and
        /// the string is marshalled as an ANSI pointer.
        /// </summary>
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_OpenEx([MarshalAs(UnmanagedType.LPStr)] string pvArg1, uint dwFlags, out IntPtr ftHandle); 
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_Close(IntPtr ftHandle); 
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_Read(IntPtr ftHandle, out byte lpBuffer, uint dwBytesToRead, out uint lpdwBytesReturned); 
        /// <summary>
        /// There are two FT_Read overloads. The first reads into a single byte and is the one
        /// ReadFromPort uses, one byte per call. The array overload marshals the buffer in both
        /// directions, with its length taken from dwBytesToRead.
        /// </summary>
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_Read(IntPtr ftHandle, [In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)] byte[] lpBuffer, uint dwBytesToRead, ref uint lpdwBytesReturned); 
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_Write(IntPtr ftHandle, byte[] lpBuffer, uint dwBytesToRead, out uint lpdwBytesWritten); 
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_SetBaudRate(IntPtr ftHandle, uint dwBaudRate); 
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_SetDataCharacteristics(IntPtr ftHandle, byte uWordLength, byte uStopBits, byte uParity);
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_SetFlowControl(IntPtr ftHandle, ushort usFlowControl, byte uXon, byte uXoff); 
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_Purge(IntPtr ftHandle, uint dwMask); 
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_SetTimeouts(IntPtr ftHandle, uint dwReadTimeout, uint dwWriteTimeout); 
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_GetQueueStatus(IntPtr ftHandle, ref uint lpdwAmountInRxQueue);  
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_GetStatus(IntPtr ftHandle, ref uint lpdwAmountInRxQueue, ref uint lpdwAmountInTxQueue, ref uint lpdwEventStatus);
        [DllImport("FTD2XX.dll")]
        unsafe private static extern uint FT_SetEventNotification(IntPtr ftHandle, uint dwEventMask, void* pvArg);
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_ResetDevice(IntPtr ftHandle);
        //
        //<summary>
        // Get Device Info List
        //</summary>
        [DllImport("FTD2XX.dll")]
        public static extern uint FT_CreateDeviceInfoList(out uint lpdwNumDevs);
        /// <summary>
        /// The serial-number and description StringBuilders receive text written by the driver, so
        /// they must already have capacity. FtDeviceListInfoNode preallocates both.
        /// </summary>
        [DllImport("FTD2XX.dll")]
        private static extern uint FT_GetDeviceInfoDetail(uint dwIndex, out uint lpdwFlags, out uint lpdwType, out uint lpdwID, out uint lpdwLocId, [MarshalAs(UnmanagedType.LPStr)]StringBuilder pcSerialNumber, [MarshalAs(UnmanagedType.LPStr)]StringBuilder pcDescription, out IntPtr ftHandle);
        #endregion
  
        /// <summary>
        /// Constructor - store serial number for subsequent open
        /// </summary>
        /// <param name="serial"></param>
        public UsbCsWrapper(string serial)
        {
            SerialNumber = serial;
        }

        /// <summary>
        /// structure to store the results
        /// </summary>
        private class FtDeviceListInfoNode
        {
            /// <summary>
            /// Holds one entry per device, filled by FT_GetDeviceInfoDetail through out parameters
            /// and the two preallocated buffers.
            /// </summary>
            public uint Flags;
            public uint Type;
            public uint ID;
            public uint LocId;
            /// <summary>
            /// Capacities of 16 and 64 characters are the space the driver writes the serial number
            /// and the description into.
            /// </summary>
            public StringBuilder SerialNumber = new StringBuilder(16); 
            public StringBuilder Description = new StringBuilder(64); 
            public IntPtr ftHandle;
        }
        /// <summary>
        /// Get all attached usb devices
        /// </summary>
        /// <returns></returns>
        private static FtDeviceListInfoNode[] GetDeviceInfoList()
        {
            uint numDevices;

            List<FtDeviceListInfoNode> result = new List<FtDeviceListInfoNode>();
            
            // Create the device information list
            uint ftStatus = FT_CreateDeviceInfoList(out numDevices);

            // If the device list cannot be created, the result is an empty array rather than an
            // exception, so IsUsbDeviceAttached then reports false.
            if (ftStatus == FT_OK)
            {
                for (uint i = 0; i < numDevices; i++)
                {
                    FtDeviceListInfoNode f = new FtDeviceListInfoNode();
                     ftStatus = FT_GetDeviceInfoDetail(i, out f.Flags, out f.Type, out f.ID, out f.LocId, f.SerialNumber, f.Description, out f.ftHandle);
                    // A device whose detail lookup fails is skipped, so the array can be shorter
                    // than numDevices. For example, with three devices where index 1 fails, the
                    // result holds the entries for indexes 0 and 2.
                    if (ftStatus == FT_OK)
                    {
                        result.Add(f);
                    }
                }                
            }

			return result.ToArray();
        }

        /// <summary>
        /// convenience wrapper
        /// </summary>
		public static bool IsUsbDeviceAttached()
		{
            // Returns true only when at least one attached device reports the BMU ID; other FTDI
            // devices do not count.
            return ListAttachedBMUsByUSBSN().Length != 0;
		}

        /// <summary>
        /// Return array of serial numbers for attached USB devices
        /// </summary> 
        public static string[] ListAttachedBMUsByUSBSN()
        {
            FtDeviceListInfoNode[] fdi = GetDeviceInfoList();
            List<string> result = new List<string>();
            foreach (FtDeviceListInfoNode f in fdi)
            {
                // Only devices whose reported ID equals BMU_ID are kept. The returned serial
                // numbers are the values the constructor takes for a later OpenPort.
                if (f.ID == BMU_ID)
                {
                    result.Add(f.SerialNumber.ToString());
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Sets Baud to 38400
        /// Parity to None
        /// Word Length to 8bits
        /// Stop Bits to 1
        /// and enables RTS/CTS flow control
        ///
        /// Timeouts are set - these might need to be adjustable.
        /// </summary>
        /// 
        public void OpenPort()
        {
            // If the device cannot be opened, an IOException is raised, and the configuration
            // calls below run only when the open returns FT_OK.
            uint ftStatus = FT_OpenEx(SerialNumber, FT_OPEN_BY_SERIAL_NUMBER, out ftHandle);

            // Set up port
            // BMU is set to use 38400
            if (ftStatus == FT_OK)
            {
                // Sets read and write timeouts of 1000 ms. ReadFromPort depends on the read
                // timeout to end a wait in which no byte arrives.
                FT_SetTimeouts(ftHandle, 1000, 1000);
                FT_SetBaudRate(ftHandle, 38400);      // BMU4 38400
                FT_SetDataCharacteristics(ftHandle, FT_BITS_8, FT_STOP_BITS_1, FT_PARITY_NONE);
                // Enables RTS/CTS hardware handshake. The XON and XOFF characters only matter in
                // XON/XOFF mode, so zeros are passed here.
                FT_SetFlowControl(ftHandle, (ushort) FT_FLOW_RTS_CTS, 0, 0);
            }
            else
            {
                throw new System.IO.IOException("Could not open USB device with serial number " + SerialNumber);
            }
        }
	
		/// <summary>
		/// Close the port
		/// </summary>
        public void ClosePort()
        {
            // Any status other than FT_OK from the driver is raised as an IOException.
            uint ftStatus = FT_Close(ftHandle);
            if (ftStatus != FT_OK)
            {
                throw new System.IO.IOException("Could not close USB device with serial number " + SerialNumber);
            }
        }

        /// <summary>
        /// Write bytes to BMU
        /// </summary>
        /// <param name="yOut">Array of bytes to write</param>
        /// <returns>number of bytes written</returns>
		public uint WriteToPort(byte[] yOut)
        {
            uint PortBytesWritten = 0;
            // Write data
            uint ftStatus = FT_Write(ftHandle, yOut, (uint) yOut.Length, out PortBytesWritten);

            // Only a failing status raises an exception. A write that returns FT_OK with fewer
            // bytes than yOut.Length is reported only through the returned count.
            if (ftStatus != FT_OK)
            {
                throw new System.IO.IOException("Could not write to BMU device");
            }

            // Return # of bytes written
            return PortBytesWritten;
        }   

		/// <summary>
		/// Read bytes from BMU, reads until newline
		/// </summary>
		/// <returns>array of bytes read</returns>
        public byte[] ReadFromPort()
        {
			// Reads one byte per driver call and appends it until a newline arrives, and the
			// newline is kept in the result. For example, if the device sends "OK\r\n", four calls
			// are made and four bytes are returned, ending in CR and LF.
			List<byte> data = new List<byte>();

            // Zero
            byte buffer = 0;
            uint bytes_returned = 0;

            // Read until newline
            while (buffer != '\n')
            {
                uint ftStatus = FT_Read(ftHandle, out buffer, 1, out bytes_returned);
                // A call that returns no byte means the read timeout set in OpenPort has elapsed.
                // The bytes gathered so far are dropped and a TimeoutException is raised.
                if (bytes_returned > 0)
                {
                    data.Add(buffer);
                }
                else
                {
                    throw new TimeoutException("Timeout reading from BMU device");
                }
            }
            // Return array of bytes received
            return data.ToArray();
        }
    }
}
