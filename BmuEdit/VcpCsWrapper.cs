/*
 * Implements BmuSerial over a virtual COM port through System.IO.Ports.SerialPort, using the same
 * line settings as the USB path: 38400 baud, 8 data bits, no parity, one stop bit and RTS/CTS
 * handshake. OpenPort must be called first because it creates the SerialPort object that the other
 * methods use.
 */
#region Using Directives

using System.Collections.Generic;
using System.IO.Ports;
#endregion

namespace BmuEdit
{
    public class VcpCsWrapper : BmuSerial
    {
        SerialPort m_serialPort;
        private string PortName = null;
      
        public VcpCsWrapper(string Port)
        {
            // Store port name for subsequent open
            PortName = Port;
        }

        public void OpenPort()
        {
            m_serialPort = new SerialPort(PortName);

            // Set up port
            m_serialPort.BaudRate = 38400;
            m_serialPort.Parity = Parity.None;
            m_serialPort.DataBits = 8;
            m_serialPort.StopBits = StopBits.One;
            m_serialPort.Handshake = Handshake.RequestToSend;
            // Uses 500 ms timeouts. SerialPort raises TimeoutException when one expires, so a
            // stalled read in ReadFromPort throws rather than blocking.
            m_serialPort.ReadTimeout = 500;
            m_serialPort.WriteTimeout = 500;

            m_serialPort.Open();
        }

        public void ClosePort()
        {
            m_serialPort.Close();
        }

        public uint WriteToPort(byte[] yOut)
        {
            uint PortBytesWritten = 0;

            //Write data
            m_serialPort.Write(yOut, 0, yOut.Length);

            // SerialPort.Write either sends the whole range or throws, so the full length is
            // reported.
            PortBytesWritten = (uint)yOut.Length;

            // Return # of bytes written
            return PortBytesWritten;
        }   

        public byte[] ReadFromPort()
        {
            List<byte> data = new List<byte>();
           
            byte buffer = 0;
            // As in the USB reader, the loop stops after the newline, and the newline is the last
            // byte returned.
            while (buffer != '\n')
            {
                buffer = (byte) m_serialPort.ReadByte();
                data.Add(buffer);
            }
            // Return array of bytes received
            return data.ToArray();
        }
    }
}
