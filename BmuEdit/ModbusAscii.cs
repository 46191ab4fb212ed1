namespace BmuEdit
{
	using System;
	using System.Text;
	using System.Collections.Generic;
	using System.IO;//Stream, SerialPort, SerialDataReceivedHandler, SerialDataReceivedEventArgs

	/// <summary>
	/// Modbus ASCII master that talks to a device over a serial connection.
	/// Reads and writes coils and holding registers, batching addresses into polls.
	/// </summary>
	public class ModbusAscii
	{
	#region Constants
		//Addresses must be within this inclusive range: (0 <= Addr <= 65535).
		private const int _nMinAdd = 0;

		//Addresses must be within this inclusive range: (0 <= Addr <= 65535).
		private const int _nMaxAdd = 65535;

		/// <summary>
		/// The address recieved when a Modbus coil address is requested 
		/// to be read or set.
		/// </summary>
		private const int MinCoil = 1;
		private const int MaxCoil = 9999;

		private const int _nCoilAddAdj = -1;

		/// <summary>
		/// The address recieved when a Modbus register address is requested 
		/// to be read or set.
		/// </summary>
		private const int MinReg = 40001;
		private const int MaxReg = 49999;

		private const int _nRegAddAdj = -40001;

		/// <summary>
		/// Modbus Functions Codes
		/// </summary>
		private const byte _FuncReadCoils 	 = 0x01;
		private const byte _FuncReadRegs  	 = 0x03;
		private const byte _FuncWriteCoil 	 = 0x05;
		private const byte _FuncWriteReg  	 = 0x06;
		private const byte _FuncWriteCoils 	 = 0x0F;
		private const byte _FuncWriteRegs 	 = 0x10;
	#endregion //Constants

		/// <summary>
		/// Inner class to record a continuous modbus poll
		/// </summary>
		public class ModBusPoll
		{
			public int Address;
			public int Size;

			public ModBusPoll(int addr, int size)
			{
				this.Address = addr;
				this.Size = size;
			}
		}

		public class ModBusWritePoll : ModBusPoll
		{
			public ushort[] Values; // this modbus poll write poll uses a writes array as values
			public ModBusWritePoll(int addr, int size, ushort[] vals) 
				: base(addr, size)
			{
				this.Values = vals;
			}
		}
		
		private BmuSerial SerialConnection;
		private byte deviceAddress = 0x01;  //1 is default modbus slave address

		public ModbusAscii(BmuSerial serconn)
        {
            this.SerialConnection = serconn;
			this.SerialConnection.OpenPort();
        }

		public void Close()
		{
			this.SerialConnection.ClosePort();
			this.SerialConnection = null;
		}

		public byte DeviceAddress
		{
			get { return deviceAddress; }
			set { deviceAddress = value; }
		}


		/// <summary>
		/// Frames a modbus request as a Modbus ASCII message, adding the device
		/// address, the LRC, the start char and the terminators.
		/// Returns null if the framing fails.
		/// </summary>
		/// <param name="yModbusReqBuf"></param>
		/// <returns></returns>
		private byte[] FmtIntoAscii(byte[] yModbusReqBuf)
		{
			byte[] ModbusAsciiBuf = null;

			try
			{
				byte[] yModbusWithAddress = new byte[yModbusReqBuf.Length + 1];
				yModbusWithAddress[0] = deviceAddress;
				Buffer.BlockCopy(yModbusReqBuf, 0, yModbusWithAddress, 1, yModbusReqBuf.Length);

				byte[] yBufWithLRC = CalcAndAppendLRC(yModbusWithAddress);

				// need room for 2*, its twice as large for conversion, 
				// 1 for the start char and 
				// 2 for the CR,LF terminator chars
				ModbusAsciiBuf = new byte[(yBufWithLRC.Length * 2) + 3];

				int ayIdx = 0;

				foreach (byte ybyt in yBufWithLRC)
				{
					byte[] b = Helper.ByteToAsciiHex( ybyt );

					ModbusAsciiBuf[++ayIdx] = b[0];
					ModbusAsciiBuf[++ayIdx] = b[1];
				}

				// add start char
				ModbusAsciiBuf[0] = (byte)':';

				// terminators are CR, LF
				ModbusAsciiBuf[++ayIdx] = 0x0D;
				ModbusAsciiBuf[++ayIdx] = 0x0A;
			}
			catch
			{
				ModbusAsciiBuf = null;
			}

			return ModbusAsciiBuf;
		}

		private byte[] ConvertFromAscii(byte[] ModbusRespBuf)
		{
			byte[] yResponse = null;

			// test for expected response head
			if (ModbusRespBuf[0] != (byte)':')
			{
				throw new FormatException("ModBus ASCII frame must start with a ':' character");
			}

			// copy over payload N.B this removes terminating chars.
			byte[] tmpResponse = new byte[ModbusRespBuf.Length - 3];
			Buffer.BlockCopy(ModbusRespBuf, 1, tmpResponse, 0, tmpResponse.Length);

			// prepare recv buffer for binary form
			byte[] tmp = new byte[tmpResponse.Length / 2];

			int ayIdx = -1;
			for (int i = 0; i < tmpResponse.Length; i += 2)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append((char)tmpResponse[i]);
				sb.Append((char)tmpResponse[i + 1]);
				tmp[++ayIdx] = Helper.AsciiHexToByte( sb.ToString() );
			}

			// validate the checksum
			byte yLrc = Helper.CalcLRC(tmp);

			if (yLrc != 0x00)
			{
				throw new FormatException("ModBus ASCII LRC failure");
			}

			// copy over the payload of real data
			yResponse = new byte[tmp.Length - 2];
			Buffer.BlockCopy(tmp, 1, yResponse, 0, yResponse.Length);

			return yResponse;
		}

		private static byte[] CalcAndAppendLRC(byte[] yBufIn)
		{
			byte[] yBufOut = new byte[yBufIn.Length + 1];
			Buffer.BlockCopy(yBufIn, 0, yBufOut, 0, yBufIn.Length);
			yBufOut[yBufIn.Length] = Helper.CalcLRC(yBufIn);
			return yBufOut;
		}

		/// <summary>
		/// Analyze the provided list of modbus addresses and build an optimized
		/// set of ModBusPoll objects to execute.
		/// </summary>
		/// <param name="addrs"></param>
		/// <param name="pollSize"></param>
		/// <returns></returns>
		private List<ModBusPoll> BuildReadPollList(List<int> addrs, int pollSize)
		{
			List<ModBusPoll> polls = new List<ModBusPoll>();

			addrs.Sort();
			int idx = 0;
			while (idx < addrs.Count)
			{
				int start = addrs[idx];
				int len = 0;
				while (idx < addrs.Count && (addrs[idx] - start) < pollSize)
				{
					len = (addrs[idx] - start) + 1;
					idx++;
				}

				polls.Add(new ModBusPoll(start, len));
			}
			
			return polls;
		}

		private List<ModBusWritePoll> BuildWritePollList(Dictionary<int,ushort> writes, int pollSize)
		{
			List<ModBusWritePoll> polls = new List<ModBusWritePoll>();
			List<int> addrs = new List<int>(writes.Keys);
			addrs.Sort();
			
			int idx=0;
			while(idx < addrs.Count)
			{
				int start = addrs[idx];
				int sz = 1;

				// determine the length of the poll, bounded by pollSize.  We must also ensure that the writes use contiguous addresses
				for(idx++; idx < addrs.Count && (sz < pollSize && addrs[idx-1]+1 == addrs[idx]); sz++, idx++);

				// build the values array
				ushort[] vals = new ushort[sz];
				
				for(int vidx=0; vidx<sz; vidx++)
				{
					vals[vidx] = writes[start+vidx];
				}
				
				polls.Add(new ModBusWritePoll(start, sz, vals));
			}

			return polls;
		}

		/// <summary>
		/// Do the actual work of reading a poll
		/// </summary>
		/// <param name="poll"></param>
		/// <returns></returns>
		private IEnumerable<KeyValuePair<int, ushort>> TryReadPoll(ModBusPoll poll)
		{
			ushort[] results = null;
			bool success = false;

			Exception error = null;
			int retryLimit = 3;
			while (retryLimit-- > 0 && !success)
			{
				try
				{
					if (IsRegAddr(poll.Address))
					{
						results = this.ReadRegisters(poll.Address, poll.Size);
					}
					else
					{
						results = this.ReadCoils(poll.Address, poll.Size);
					}
					
					success = true;
				}
				catch (Exception e)
				{
					error = e;
					System.Threading.Thread.Sleep(250);
				}
			}

			if (!success)
			{
				throw error;
			}


			for (int j = 0; j < results.Length; j++)
			{
				yield return new KeyValuePair<int, ushort>(poll.Address + j, results[j]);
			}
		}

		/// <summary>
		/// Is the modbus address given a coil?
		/// </summary>
		/// <param name="addr"></param>
		/// <returns></returns>
		private bool IsCoilAddr(int addr)
		{
			return (addr >= MinCoil && addr <= MaxCoil);
		}

		/// <summary>
		/// Is the modbus address given a register?
		/// </summary>
		/// <param name="addr"></param>
		/// <returns></returns>
		private bool IsRegAddr(int addr)
		{
			return (addr >= MinReg && addr <= MaxReg);
		}

		/// <summary>
		/// Split addresses into coils and register lists
		/// </summary>
		/// <param name="addrs"></param>
		/// <param name="regs"></param>
		/// <param name="coils"></param>
		private void PartitionMBAddrs(List<int> addrs, out List<int> regs, out List<int> coils)
		{
			regs = new List<int>();
			coils = new List<int>();

			foreach (int addr in addrs)
			{
				if (IsCoilAddr(addr))
				{
					coils.Add(addr);
				}
				else if (IsRegAddr(addr))
				{
					regs.Add(addr);
				}
				else
				{
					throw new System.ArgumentException("Must provide a valid register or coil addresses", "addrs");
				}
			}
		}

		/// <summary>
		/// Poll and read from any addresses specified
		/// </summary>
		/// <param name="addrs"></param>
		/// <returns></returns>
		public IEnumerable<KeyValuePair<int,ushort>> PollReadAny(List<int> addrs)
		{
			Dictionary<int, bool> addrSet = new Dictionary<int, bool>();
			foreach (int addr in addrs)
			{
				addrSet[addr] = true;
			}

			// split the addresses into coils and register arrays
			List<int> regs, coils;
			this.PartitionMBAddrs(addrs, out regs, out coils);
						
			// then build poll lists for each
			List<ModBusPoll> polls = this.BuildReadPollList(regs, 20);
			polls.AddRange(this.BuildReadPollList(coils, 16));
			
			// and poll the modbus bits
			foreach (ModBusPoll poll in polls)
			{
				foreach (KeyValuePair<int, ushort> kv in this.TryReadPoll(poll))
				{
					if (addrSet.ContainsKey(kv.Key))
					{
						yield return kv;
					}
				}
			}
		}

		/// <summary>
		/// Modbus poll, a convenience function for reading a single arbitrary address
		/// </summary>
		/// <param name="addr"></param>
		/// <returns></returns>
		public ushort PollReadSingle(int addr)
		{
			foreach(KeyValuePair<int,ushort> kv in PollReadAny(new List<int>(new int[]{addr})))
			{
				if(kv.Key == addr)
				{
					return kv.Value;
				}
			}

			throw new KeyNotFoundException();
		}

		public void TryWritePoll(ModBusWritePoll poll)
		{
			bool success = false;

			Exception error = null;
			int retryLimit = 3;
			while (retryLimit-- > 0 && !success)
			{
				try
				{
					// write to the bus
					if (IsRegAddr(poll.Address))
					{
						this.SetRegisters(poll.Address, poll.Values);
					}
					else
					{
						this.SetCoils(poll.Address, poll.Values);
					}
					
					// record success
					success = true;
				}
				catch (Exception e)
				{
					error = e;
					System.Threading.Thread.Sleep(250);
				}
			}

			if (!success)
			{
				throw error;
			}
		}

		/// <summary>
		/// Build the write polls for a set of provided address value pairs
		/// </summary>
		/// <param name="writes"></param>
		/// <returns></returns>
		public List<ModBusWritePoll> PollsForAny(Dictionary<int,ushort> writes)
		{
			// split the addresses into coils and register arrays
            List<int> regs, coils;
			Dictionary<int,ushort> wregs = new Dictionary<int,ushort>();
			Dictionary<int,ushort> wcoils = new Dictionary<int,ushort>();

			this.PartitionMBAddrs(new List<int>(writes.Keys), out regs, out coils);
			foreach (int addr in regs)
			{
				wregs[addr] = writes[addr];
			}
			foreach (int addr in coils)
			{
				wcoils[addr] = writes[addr];
			}

            // then build poll lists for each
            List<ModBusWritePoll> polls = this.BuildWritePollList(wregs, 18);
			polls.AddRange(this.BuildWritePollList(wcoils, 120));
		
			return polls;
		}

		/// <summary>
		/// Poll and write to any addresses specified
		/// </summary>
		/// <param name="writes"></param>
		public void PollWriteAny(Dictionary<int,ushort> writes)
		{
			List<ModBusWritePoll> polls = this.PollsForAny(writes);

			foreach (ModBusWritePoll poll in polls)
			{
			    this.TryWritePoll(poll);
			}
		}

		public void PollWriteSingle(int addr, ushort val)
		{
			Dictionary<int,ushort> writes = new Dictionary<int,ushort>();
			writes[addr] = val;
			this.PollWriteAny(writes);
		}

		public ushort ReadCoil(int nCoilAdd)
        {
			return this.ReadCoils(nCoilAdd, 1)[0];
		}

		public ushort[] ReadCoils(int addr, int count)
		{
            byte[] buf = new byte[0];

			// adjust for offset declared at top of modbus functions 
			addr += _nCoilAddAdj;

			if (count <= 0)
			{
                throw new System.ArgumentOutOfRangeException("count", "Count must be a positive integer");
			}

            if (addr < _nMinAdd || addr > _nMaxAdd)
            {
                throw new System.ArgumentOutOfRangeException("addr", "Address must be a within the legal range for ModBus addresses");
            }

			byte[] respBuf;
			
			// build the modbus read coils request
			List<byte> wbuf = new List<byte>();
			wbuf.Add(_FuncReadCoils);
			wbuf.AddRange(Helper.CvtUInt16ToByte2((ushort)addr));
			wbuf.AddRange(Helper.CvtUInt16ToByte2((ushort)count));
			
			// add modbus ascii stuff,src and chksum
			byte[] ModBusAsciiBuf = this.FmtIntoAscii(wbuf.ToArray());

			// write the request to the device
			this.SerialConnection.WriteToPort(ModBusAsciiBuf);

			// read the response from the device
			byte[] resp = this.SerialConnection.ReadFromPort();

			// convert from modbus ascii, also chksums on frame validity 
			respBuf = this.ConvertFromAscii(resp);

			if (respBuf[0] > 0x80)
			{
				// Exception response
                throw new ModBusException(respBuf[1]);
			}

            // skip the function code and the byte count, the rest is coil data
            buf = new byte[respBuf.Length - 2];
		    System.Array.ConstrainedCopy(respBuf, 2, buf, 0, buf.Length);

		    return Helper.ConvertCoils(buf, count);
		}

		public int SetCoil(int addr, bool coil)
		{
			int nRetVal = 0;  

			// adjust for offset
			addr += _nCoilAddAdj;

			if (addr < _nMinAdd || addr > _nMaxAdd)
			{
				throw new System.ArgumentOutOfRangeException("addr", "Address must be a within the legal range for ModBus addresses");
			}

			// build the modbus write coils request
            List<byte> wbuf = new List<byte>();
			wbuf.Add(_FuncWriteCoil);
			wbuf.AddRange(Helper.CvtUInt16ToByte2((ushort)addr));
			
			// binary coil values
			if (coil == true)
			{
				wbuf.AddRange(new byte[] { 0xFF, 0x00 });
			}
			else
			{
				wbuf.AddRange(new byte[] { 0x00, 0x00 });
			}

			// add modbus ascii stuff,src and chksum
			byte[] ModBusAsciiBuf = this.FmtIntoAscii(wbuf.ToArray());
			
			// write the request to the device
			this.SerialConnection.WriteToPort(ModBusAsciiBuf);

			// read the response from the device
			byte[] resp = this.SerialConnection.ReadFromPort();

			// convert from modbus ascii, also chksums on frame validity 
			byte[] respBuf = this.ConvertFromAscii(resp);
			
			if (respBuf[0] > 0x80)
			{
				// Exception response, throw a modbus exception
				throw new ModBusException(respBuf[1]);
			}
			else
			{
				nRetVal = 1;	// Just return 1
			}
			return nRetVal;
		}

		public int SetCoils(int addr, ushort[] coils)
		{
			int nRetData = 0;
			int numCoils = coils.Length;
			byte[] buf = Helper.ConvertToCoils(coils);
            
            // adjust for offset
            addr += _nCoilAddAdj;

			if (numCoils <= 0)
			{
			    throw new System.ArgumentOutOfRangeException("count", "Count must be a positive integer");
			}

			if (addr < _nMinAdd || addr > _nMaxAdd)
            {
                throw new System.ArgumentOutOfRangeException("addr", "Address must be a within the legal range for ModBus addresses");
			}

            // build the modbus write coils request
            List<byte> wbuf = new List<byte>();
			wbuf.Add(_FuncWriteCoils);
			wbuf.AddRange(Helper.CvtUInt16ToByte2((ushort)addr));
			wbuf.AddRange(Helper.CvtUInt16ToByte2((ushort)numCoils));
			wbuf.Add((byte)buf.Length);
			wbuf.AddRange(buf);
			
			// add modbus ascii stuff,src and chksum
			byte[] ModBusAsciiBuf = this.FmtIntoAscii(wbuf.ToArray());
			
			// write the request to the device
			this.SerialConnection.WriteToPort(ModBusAsciiBuf);

			// read the response from the device
			byte[] resp = this.SerialConnection.ReadFromPort();

			// convert from modbus ascii, also chksums on frame validity 
			byte[] respBuf = this.ConvertFromAscii(resp);
			
			if (respBuf[0] > 0x80)
			{
				// Exception response, throw a modbus exception
				throw new ModBusException(respBuf[1]);
			}
			else
			{
				// the response echoes the function code, the addr and the number of coils set
				nRetData = respBuf[4];
			}

			if (nRetData != numCoils)
			{
				throw new System.IO.IOException("Server set fewer than the requested number of coils");
			}

			return nRetData;
		}

		public ushort ReadRegister(int addr)
		{
			ushort nRetData = 0;

            // sends command to board to receive a holding register requested addr.
            // Always returns 1 register
            nRetData = this.ReadRegisters(addr, 1)[0];

			return nRetData;
		}

		public ushort[] ReadRegisters(int addr, int count)
		{
            ushort[] retVal = new ushort[count];

			// adjust for offset
			addr += _nRegAddAdj;

            if (count <= 0)
			{
				throw new System.ArgumentOutOfRangeException("count", "Count must be a positive integer");
			}

			if (addr < _nMinAdd || addr > _nMaxAdd)
			{
				throw new System.ArgumentOutOfRangeException("addr", "Address must be a within the legal range for ModBus addresses");
			}

			// Build Modbus send
			// Build the modbus read buffer
			List<byte> modbus = new List<byte>();
			modbus.Add(_FuncReadRegs);
			modbus.AddRange(Helper.CvtUInt16ToByte2((ushort)addr));
			modbus.AddRange(Helper.CvtUInt16ToByte2((ushort)count));

            byte[] modBusAsciiBuf = this.FmtIntoAscii(modbus.ToArray());

            // establish our buffers from serial port
            byte[] respBuf;
            byte[] bufByte = null;

            // write the request to the device
            this.SerialConnection.WriteToPort(modBusAsciiBuf);

			// read the response from the device
			respBuf = this.SerialConnection.ReadFromPort();

			// validates chksum
			bufByte = this.ConvertFromAscii(respBuf);

            if (bufByte[0] > 0x80)
			{
				// Exception response,throw a modbus exception
				throw new ModBusException(bufByte[1]);
			}
			

			if (bufByte.Length < 4)
			{
				throw new IOException("Server responded with a truncated message");
			}

			byte[] b2 = new byte[2];
            for (int i = 0; i < count; i++)
            {
                b2[0] = bufByte[2 + (i * 2)];
                b2[1] = bufByte[2 + (i * 2) + 1];

				retVal[i] = Helper.CvtByte2ToUInt16(b2);
			}

			return retVal;
		}

		public int SetRegister(int addr, ushort reg)
		{
			int retVal = 0;
			
			// adjust for offset
			addr += _nRegAddAdj;

			if (addr < _nMinAdd || addr > _nMaxAdd)
			{
				throw new System.ArgumentOutOfRangeException("addr", "Address must be a within the legal range for ModBus addresses");
			}

			// Build Modbus send
			// Build the modbus write buffer
			List<byte> modbus = new List<byte>();
			modbus.Add(_FuncWriteReg);
			modbus.AddRange(Helper.CvtUInt16ToByte2((ushort)addr));
			modbus.AddRange(Helper.CvtUInt16ToByte2(reg));

			// add modbus ascii stuff,src and chksum
			byte[] ModBusAsciiBuf = this.FmtIntoAscii(modbus.ToArray());
			
			// write the request to the device
			this.SerialConnection.WriteToPort(ModBusAsciiBuf);

			// read the response from the device
			byte[] resp = this.SerialConnection.ReadFromPort();
			byte[] respBuf = this.ConvertFromAscii(resp);
            
            if (respBuf[0] > 0x80)
			{
				// Exception response,throw a modbus exception
				throw new ModBusException(respBuf[1]);
			}

			//  r[3] = modbus[3]; echo value hi, lo
			//  r[4] = modbus[4];
			if (respBuf[3] == modbus[3] && respBuf[4] == modbus[4])
			{
				retVal++;
			}

		    return retVal;
		}

		public void SetRegisters(int addr, ushort[] regs)
        {
            int nLen = regs.Length;

            // adjust for offset
            addr += _nRegAddAdj;

			if (addr < _nMinAdd || addr > _nMaxAdd)
			{
				throw new System.ArgumentOutOfRangeException("addr", "Address must be a within the legal range for ModBus addresses");
			}

			// Build Modbus send
			// Build the modbus write buffer
			List<byte> modbus = new List<byte>();
			modbus.Add(_FuncWriteRegs);
			modbus.AddRange(Helper.CvtUInt16ToByte2((ushort)addr));
			modbus.AddRange(Helper.CvtUInt16ToByte2((ushort)nLen));
			modbus.Add((byte)(nLen * 2));
			foreach (ushort reg in regs)
			{
				modbus.AddRange(Helper.CvtUInt16ToByte2(reg));
			}

			// add modbus ascii stuff,src and chksum
			byte[] ModBusAsciiBuf = this.FmtIntoAscii(modbus.ToArray());
			
			// write the request to the device
			this.SerialConnection.WriteToPort(ModBusAsciiBuf);

			// read the response from the device
			byte[] resp = this.SerialConnection.ReadFromPort();
			byte[] respBuf = this.ConvertFromAscii(resp);
            
			if (respBuf[0] > 0x80)
			{
				// Exception response,throw a modbus exception
				throw new ModBusException(respBuf[1]);
			}

			// the response echoes the function code, the addr and the register count
			// and we check these match...
			for (int i = 0; i < 5; i++)
			{
				if (respBuf[i] != modbus[i])
				{
					throw new System.IO.IOException("Server returned unexpected response");
				}
			}
		}
    }
}
