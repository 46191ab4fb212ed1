using System.Collections.Generic;

namespace BmuEdit
{
	/// <summary>
	/// Helper routines for manipulating data structures.
	/// </summary>
	public class Helper
    {
        /// <summary>
        /// Convert an unsigned 16bit integer into an array of 2 bytes.
        /// </summary>
        /// <param name="uNum"></param>
        /// <returns></returns>
		public static byte[] CvtUInt16ToByte2(ushort uNum)
        {
            byte[] bBuffer = new byte [2];

            bBuffer [ 1 ] = ( byte ) ( uNum & 0xFF );
            bBuffer [ 0 ] = ( byte ) ( uNum >> 8 & 0xFF );

            return bBuffer;
        }
 
        /// <summary>
        /// Convert a 2 byte array into a 16bit unsigned integer.
        /// </summary>
        /// <param name="yNum"></param>
        /// <returns></returns>
		public static ushort CvtByte2ToUInt16(byte[] yNum)
        {
            int iVal = (yNum [ 0 ] * 256) + yNum [ 1 ];

            return (ushort)iVal;
        }
 
        /// <summary>
        /// Calculate the Modbus ASCII LRC field on the supplied buffer.
        /// </summary>
        /// <param name="yBuf">Pointer to buffer to calculate LRC field for.</param>
        /// <returns>The calculated LRC value.</returns>
		public static byte CalcLRC(byte[] yBuf) 
        {
            int iTmp = 0;

            for (int iIdx=0; iIdx < yBuf.Length; iIdx++) {
                iTmp += yBuf [ iIdx ];
            }

            int iNeg = ~iTmp + 1;

            byte yByte = ( byte ) iNeg;

            return yByte;
        }

        /// <summary>
        /// Since it is difficult to transmit binary 8bit characters using ASCII
        /// an 8bit value has to be broken into two characters (nibbles) which are
        /// then translated into their ASCII equivalents.
        /// </summary>
        /// <param name="yByte">The 8bit value to translate into ASCII.</param>
        /// <returns>A 2 byte array containing the ASCII characters.</returns>
		public static byte[] ByteToAsciiHex(byte yByte)
        {
            byte[] ASCII = new byte [ 2 ];

            byte yLowNibble  = ( byte ) ( yByte                   & 0x0F );
            byte yHighNibble = ( byte ) ( ( yByte >> 4 ) & 0x0F );

            ASCII [ 0 ] = ToHex(yHighNibble);
            ASCII [ 1 ] = ToHex(yLowNibble);

            return ASCII;
        }
 
        /// <summary>
        /// Translate the nibble value to its ASCII equivalent.
        /// </summary>
        /// <param name="yByte">Input nibble value.</param>
        /// <returns>The ASCII equivalent character.</returns>
        private static byte ToHex( byte yByte )
        {
            if (yByte >= 0x00 && yByte <= 0x09) {
                return ( byte ) ( yByte + 0x30 );
            }

            return ( byte ) ( yByte + 0x37 );
        }
 
        /// <summary>
        /// Translate 2 ASCII Hex characters into a byte value.
        /// </summary>
        /// <param name="AscHex">The ASCII hex characters to convert.</param>
        /// <returns>The calculated output byte</returns>
        public static byte AsciiHexToByte(string AscHex)
        {
            byte yRes = byte.Parse(AscHex, System.Globalization.NumberStyles.AllowHexSpecifier);

            return yRes;
        }

		/// <summary>
		/// Converts a byte array containing coils into an ushort array where each
		/// element represents a single coil.
		/// </summary>
		/// <param name="yCoils">The byte array containing the byte encoded coils.</param>
		/// <param name="nNumCoils">The number of coils in the byte array to convert.</param>
		/// <returns>A ushort array of length nNumCoils</returns>
		public static ushort[] ConvertCoils(byte[] yCoils, int nNumCoils)
		{
			ushort[] res = null;

			if (nNumCoils <= yCoils.Length * 8)
			{
                // Make the return array
				res = new ushort[nNumCoils];

				// Starting at bit 1 copy each coil value into the res array.
				int bitval = 0;
			    int yidx = 0;

				for (int idx=0; idx < nNumCoils; idx++)
				{
                    if (bitval == 8)
                    {
                        bitval = 0;
                        yidx++;
                    }

					byte mask = 0x01;
					mask <<= bitval;

                    if ((yCoils[yidx] & mask) != 0)
                    {
						res[idx] = 1;
					}
					else
					{
						res[idx] = 0;
					}

					bitval++;
				}
			}
			else
			{
				throw new System.ArgumentException(string.Format("Tried to read {0} coil(s) from a response containing {1}", 
                    nNumCoils, (yCoils.Length * 8)));
			}

			return res;
		}
		
		/// <summary>
		/// Converts a ushort array into a byte array where each coil is represented
		/// by a single bit.
		/// </summary>
		/// <param name="vals">The array of values to convert.  Non-zero values are considered ON.</param>
		/// <returns>A byte array conatining the encoded coil values.</returns>
		public static byte[] ConvertToCoils(ushort[] vals)
		{
			int num = vals.Length / 8;

			if (vals.Length % 8 != 0)
			{
                num++;
            }

			byte[] res = new byte[num];

			for (int idx=0; idx < vals.Length; idx++)
			{
				// Determine which byte in ret the coil value is in
				int byt = idx / 8;

				// Determine the bit that needs set in the tempoary byte
				int bit = idx % 8;
				byte mask = (byte) (1 << bit);

					// If the bit needs set, OR it in, otherwise AND it out
					if (vals[idx] != 0)
					{
						res[byt] |= mask;
					}
					else
					{
						res[byt] &= (byte) ~mask;
					}
			}

			return res;
		}

        /// <summary>
        /// Converts an eSecLevel enum into a readable string
        /// </summary>
        /// <param name="eseclevel"></param>
        /// <returns></returns>
		public static string GetSecurityLevelReadable(Common.eSecLevel eseclevel)
		{
			string sSecLvlRead = "";
			switch (eseclevel)
			{
				case BmuEdit.Common.eSecLevel.N:	// No Privileges Needed	
					sSecLvlRead = "No Privileges Needed"; break;
				case BmuEdit.Common.eSecLevel.O:	// Operator	
  					sSecLvlRead = "Operator"; break;
				case BmuEdit.Common.eSecLevel.T:	// Technician	
					  sSecLvlRead = "Technician"; break;
				case BmuEdit.Common.eSecLevel.oT:	// OEM Tech		
  					sSecLvlRead = "OEM Tech"; break;
				case BmuEdit.Common.eSecLevel.E:	// Engineer	
  					sSecLvlRead = "Engineer"; break;
				case BmuEdit.Common.eSecLevel.oE:	// OEM Eng	
					sSecLvlRead = "OEM Eng"; break;
				case BmuEdit.Common.eSecLevel.F:	// Factory	
  					sSecLvlRead = "Factory"; break;
				case BmuEdit.Common.eSecLevel.RO:	// Read Only	
  					sSecLvlRead = "Read Only"; break;
				default:
    					break;
			}
			return sSecLvlRead;
		}

        /// <summary>
        /// Converts a switch setting into a BMU eBmuCurveSel enum.
        /// A setting of 2 selects the fixed curve, anything else the variable curve.
        /// </summary>
        /// <param name="Setting"></param>
        /// <returns></returns>
		public static Common.eBmuCurveSel SwitchSettingToCurveSel(int Setting)
		{
			Common.eBmuCurveSel eCurveSel = Common.eBmuCurveSel.eVariable;
			if (Setting == 2)
			{
				eCurveSel = Common.eBmuCurveSel.eFixed;
			}

			return eCurveSel;
		}


		/// <summary>
		/// One level deep copy is a shallow copy, but for ICloneables
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="origA"></param>
		/// <returns></returns>
		public static T[] OneLevelDeepCopy<T>(T[] origA) where T : System.ICloneable
		{
			T[] newA = new T[origA.Length];
			for (int i = 0; i < origA.Length; ++i)
			{
				newA[i] = (T)origA[i].Clone();
			}
			return newA;
		}

		/// <summary>
		/// Update a dictionary's content from another dictionary
		/// </summary>
		/// <typeparam name="TKey"></typeparam>
		/// <typeparam name="TVal"></typeparam>
		public static void UpdateDictionary<TKey, TVal>(Dictionary<TKey, TVal> To, Dictionary<TKey, TVal> From)
		{
			foreach (KeyValuePair<TKey, TVal> ktPr in From)
			{
				To[ktPr.Key] = From[ktPr.Key];
			}
		}

		public static void UpdateDictionary<TKey, TVal>(Dictionary<TKey, TVal> To, IEnumerable<KeyValuePair<TKey, TVal>> From)
		{
			foreach (KeyValuePair<TKey, TVal> ktPr in From)
			{
				To[ktPr.Key] = ktPr.Value;
			}
		}

		public static List<T> ListIntersection<T>(List<T> l1, List<T> l2)
		{
			l1.Sort();
			l2.Sort();

			List<T> llResult = new List<T>();

			foreach(T lItem in l1)
			{
				if (l2.BinarySearch(lItem) >= 0)
					llResult.Add(lItem);
			}

			return llResult;
		}

		public static List<T> ListDifference<T>(List<T> l1, List<T> l2)
		{
			l1.Sort();
			l2.Sort();
			List<T> llResult = new List<T>();

			foreach(T lItem in l1)
			{
				if (l2.BinarySearch(lItem) < 0)
					llResult.Add(lItem);
			}

			return llResult;
		}


		/// <summary>
		/// Used to format a report string with date and time
		/// </summary>
		/// <param name="sRpt">The report text</param>
		/// <returns></returns>
		public static string FormatRptString(string sRpt)
		{
			System.DateTime tmNow = System.DateTime.Now;
			return string.Format("{0}, {1} : {2}", tmNow.ToLongDateString(), tmNow.ToLongTimeString(), sRpt);
		}
	}
}
