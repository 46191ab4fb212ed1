/*
 * Models editable numeric items, each holding a fixed-length array of one value type with a lower
 * and upper bound, and converts them between text, Int16 values and arrays of 16-bit words.
 * BmuItem<T> holds the storage and sends every conversion through the virtual GetRawValue and
 * SetRawValue, so subclasses can hook reads and writes. BmuItemDouble<T> packs each value into two
 * words. Text is shown through an enum group on Environment.ItemDef, as a plain number, as hex for
 * the unsigned 32-bit item, or with a decimal point for the signed 16-bit item. That item keeps
 * typed text pending and turns it into an integer only when a value is read or ForceParse runs,
 * using a decimal position that may come from another item.
 */
using System.Collections.Generic;
using System;
using System.Globalization;

namespace BmuEdit
{
	/// <summary>
	/// T must be IComparable because range checks and Equals compare through CompareTo; subclasses
	/// supply FromInt16 and FromUInt16 to turn words back into T.
	/// </summary>
	public abstract class BmuItem<T> : BmuItem where T : System.IComparable
	{
        /// <summary>
        /// ValueCount is assigned first because its setter allocates the array; the init loop then
        /// calls the virtual SetRawValue, so an override runs here before the subclass constructor
        /// body.
        /// </summary>
        public BmuItem(T init, int count, T min, T max)
        {
            Min = min;
            Max = max;

            ValueCount = count;
            for(int i = 0; i < count; i++)
            {
                SetRawValue(i, init);
            }
        }	

        // Data
        protected T[] Values;
		public T Min, Max;

        public override string GetStringValue(int idx)
        {
            // With an enum group, the value read as Int16 selects an enum and its Name is
            // returned; without one, the raw value's own ToString is the text.
            if (this.EnumGroupName == null)
                return GetRawValue(idx).ToString();

            BmuEnumGroup e = Environment.ItemDef.GetEnumGroup(this.EnumGroupName);
            return e.GetEnum(GetInt16Val(idx)).Name;
        }

        /// <summary>
        /// Returns DisplayName where GetStringValue returns Name; without a group it falls back to
        /// GetStringValue, so subclass formatting such as the decimal point still applies.
        /// </summary>
        public override string GetValueDisplayString(int idx)
        {
            if (this.EnumGroupName == null)
                return GetStringValue(idx);

            BmuEnumGroup e = Environment.ItemDef.GetEnumGroup(this.EnumGroupName);
            return e.GetEnum(GetInt16Val(idx)).DisplayName;
        }

        public override string[] GetStringValues()
        {
            string[] res = new string[ValueCount];
            for (int i = 0; i < ValueCount; i++)
                res[i] = GetStringValue(i);
            return res;
        }

        public override void SetStringValue(int idx, string val)
        {
            if (this.EnumGroupName == null)
            {
                // Convert.ChangeType parses the text as T and throws on text that is not a number
                // or does not fit T.
                SetRawValue(idx, (T)Convert.ChangeType(val, typeof(T)));
            }
            else
            {
                // Text is first tried as an enum name; if that lookup throws for any reason, the
                // text is parsed as a number instead, so both names and numbers are accepted.
                try
                {
                    SetInt16Val(idx, (Int16)Environment.ItemDef.GetEnum(this.EnumGroupName, val).Value);
                }
                catch
                {
                    SetRawValue(idx, (T)Convert.ChangeType(val, typeof(T)));
                }
            }
        }

        /// <summary>
        /// Reads exactly ValueCount entries from vals; extra entries are ignored.
        /// </summary>
        public override void SetStringValues(string[] vals)
        {
            for (int i = 0; i < ValueCount; i++)
                SetStringValue(i, vals[i]);
        }

        /// <summary>
        /// Builds a single-value copy holding Min so the bound is formatted by the same
        /// GetStringValue rules as the item, for example as an enum name; setting ValueCount to 1
        /// reallocates the copy's array before the write.
        /// </summary>
        public override BmuItem GetMin()
        {
            BmuItem<T> ret = (BmuItem<T>)Copy();
            ret.ValueCount = 1;
            ret.SetRawValue(0, Min);
            return ret;
        }

        public override BmuItem GetMax()
        {
            BmuItem<T> ret = (BmuItem<T>)Copy();
            ret.ValueCount = 1;
            ret.SetRawValue(0, Max);
            return ret;
        }

        /// <summary>
        /// Needs the same BmuItem&lt;T&gt; type, the same Name and equal values at each index up to
        /// this item's ValueCount; Min, Max and the enum group are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is BmuItem<T>))
                return false;
            BmuItem<T> that = (BmuItem<T>)obj;

            if (this.Name != that.Name)
                return false;

            bool value = true;
            for (int i = 0; i < ValueCount; i++)
            {
                if (this.GetRawValue(i).CompareTo(that.GetRawValue(i)) != 0)
                    value = false;
            }
            return value;
        }

        /// <summary>
        /// Throws on every call, so these items cannot serve as keys in a Dictionary or HashSet.
        /// </summary>
        public override int GetHashCode()
        {
            throw new Exception("Can't use BmuItems as hash keys");
        }

        public virtual T GetRawValue(int idx)
        {
            return Values[idx];
        }

        public virtual void SetRawValue(int idx, T v)
        {
            Values[idx] = v;
        }

        /// <summary>
        /// Reads through GetRawValue, so a pending value is converted before the check; the message
        /// shows the value and both bounds as formatted text.
        /// </summary>
        public override void CheckMinMax(int idx)
       {
            T val = GetRawValue(idx);
            if (val.CompareTo(this.Min) < 0 || val.CompareTo(this.Max) > 0)
                throw new Exception(String.Format(
                    "{0} not within Min {1} and Max {2}",
                    GetStringValue(idx),
                    GetMin().GetStringValue(0),
                    GetMax().GetStringValue(0)));
        }

        public override Int16[] GetInt16Vals()
        {
            Int16[] ret = new Int16[ValueCount];

            for (int i = 0; i < ValueCount; i++)
                ret[i] = GetInt16Val(i);

            return ret;
        }

        /// <summary>
        /// Convert.ToInt16 throws OverflowException when the raw value lies outside -32768..32767,
        /// for example a uint of 40000.
        /// </summary>
        public override Int16 GetInt16Val(int i)
        {
            return Convert.ToInt16(GetRawValue(i));
        }

        public override void SetInt16Val(int idx, Int16 val)
        {
            SetRawValue(idx, FromInt16(val));
        }

        public override void SetInt16Vals(Int16[] vals)
        {
            for (int i = 0; i < ValueCount; i++)
                SetInt16Val(i, vals[i]);
        }

        public abstract T FromInt16(Int16 val);
		public abstract T FromUInt16(UInt16 val);

        /// <summary>
        /// Setting the count discards all stored values by allocating a fresh default-filled array,
        /// so values must be written again afterwards.
        /// </summary>
        public override int ValueCount
        {
            get
            {
                return valueCount;
            }
            set
            {
                valueCount = value;
                Values = new T[valueCount];
            }
        }
        private int valueCount;

        /// <summary>
        /// Counts the 16-bit words the item occupies: one per value here and two per value in
        /// BmuItemDouble, matching the lengths GetWordArray returns.
        /// </summary>
        public override int MBCount
        {
            get
            {
                return ValueCount;
            }
        }

        /// <summary>
        /// MemberwiseClone would leave both items sharing one Values array, so the array is copied
        /// to keep writes to the clone out of this item.
        /// </summary>
        public override object Clone()
        {
            BmuItem<T> t = (BmuItem<T>)MemberwiseClone();
            t.Values = (T[])this.Values.Clone();
            return t;
        }

        /// <summary>
        /// Null or empty text leaves the constructor's bound in place.
        /// </summary>
        public override void ParseMin(string s)
        {
            if (s != null && s != "")
                Min = (T)Convert.ChangeType(s, typeof(T));
        }

        public override void ParseMax(string s)
        {
            if (s != null && s != "")
                Max = (T)Convert.ChangeType(s, typeof(T));
        }

        public override UInt16[] GetWordArray()
        {
            UInt16[] outp = new UInt16[ValueCount];
            for (int i = 0; i < ValueCount; i++)
                outp[i] = ToUInt16(GetRawValue(i));
            return outp;
        }

        /// <summary>
        /// Convert.ToUInt16 throws for negative values, so the signed subclasses override this with
        /// a cast that keeps the bit pattern; -1 becomes 0xFFFF.
        /// </summary>
        public virtual UInt16 ToUInt16(T val)
        {
            return Convert.ToUInt16(val);
        }

        /// <summary>
        /// Writes arr.Length values starting at index 0; a shorter array leaves the later values
        /// unchanged.
        /// </summary>
        public override void SetWordArray(UInt16[] arr)
        {
            for (int i = 0; i < arr.Length; i++)
                SetRawValue(i, FromUInt16(arr[i]));
        }
	}

    /// <summary>
    /// Stores each value as two 16-bit words, low word first.
    /// </summary>
    public abstract class BmuItemDouble<T> : BmuItem<T> where T : System.IComparable
    {
        public BmuItemDouble(T init, int count, T min, T max) : base(init, count, min, max) { }

        public override UInt16[] GetWordArray()
        {
            UInt16[] outp = new UInt16[ValueCount * 2];
            for (int i = 0, w = 0; i < ValueCount; i++, w += 2)
            {
                // Widening to Int64 before the uint cast lets negative Int32 values through: -5
                // becomes 0xFFFFFFFB, written as 0xFFFB and then 0xFFFF.
                uint l = (uint)Convert.ToInt64(GetRawValue(i));
                outp[w] = (UInt16)l;
                outp[w + 1] = (UInt16)(l >> 16);
            }
            return outp;
        }

        public override void SetWordArray(UInt16[] arr)
        {
            // A trailing odd word is dropped by the integer division.
            for (int i = 0, w = 0; i < arr.Length / 2; i++, w += 2)
            {
                // Low word plus the high word shifted up 16 bits: 0x5678 and 0x1234 give
                // 0x12345678.
                UInt32 val = (UInt32)arr[w] + (((UInt32)arr[w + 1]) << 16);
                // A signed item takes the same 32 bits as a negative number.
                SetRawValue(i, (T)Convert.ChangeType(typeof(T) == typeof(Int32) ? (object)(Int32)val : val, typeof(T)));
            }
        }

        public override int MBCount
        {
            get
            {
                return ValueCount * 2;
            }
        }
    }

    public class BmuItemBit : BmuItem<byte>
    {
        public BmuItemBit(byte init, int count, byte min, byte max) : base(init, count, min, max) { }

        /// <summary>
        /// Keeps only the low 8 bits of the word, so 300 becomes 44; the allowed range comes from
        /// Min and Max, not from this conversion.
        /// </summary>
        public override byte FromInt16(Int16 val)
        {
			return (byte)val;
        }

		public override byte FromUInt16(UInt16 val)
		{
			return (byte)val;
		}
    }

    public class BmuItemUINT8 : BmuItem<byte>
    {
        public BmuItemUINT8(byte init, int count, byte min, byte max) : base(init, count, min, max) { }

        public override byte FromInt16(Int16 val)
        {
            return (byte)val;
        }
		public override byte FromUInt16(UInt16 val)
		{
			return (byte)val;
		}
    }

    public class BmuItemSINT8 : BmuItem<sbyte>
    {
        public BmuItemSINT8(sbyte init, int count, sbyte min, sbyte max) : base(init, count, min, max) { }

        public override sbyte FromInt16(Int16 val)
        {
            return (sbyte)val;
        }
		public override sbyte FromUInt16(UInt16 val)
		{
			return (sbyte)val;
		}

		/// <summary>
		/// Replaces the base conversion so a negative value such as -1 is written as 0xFFFF instead
		/// of throwing.
		/// </summary>
		public override UInt16 ToUInt16(sbyte val)
		{
			return (UInt16)val;
		}
    }

    public class BmuItemUINT16 : BmuItem<UInt16>
    {
        public BmuItemUINT16(UInt16 init, int count, UInt16 min, UInt16 max) : base(init, count, min, max) { }

        public override UInt16 FromInt16(Int16 val)
        {
            // Negative words wrap, so -1 becomes 65535.
            return (UInt16)val;
        }
		public override UInt16 FromUInt16(UInt16 val)
		{
			return val;
		}
    }

    /// <summary>
    /// Holds a fixed-point number as an Int16 scaled by ten to the power of the decimal position,
    /// which DecPtType takes either from DecPtLiteral or from the first value of the item named
    /// DecPtItem.
    /// </summary>
    public class BmuItemSINT16 : BmuItem<Int16>
    {
        public Common.eDecPtType DecPtType;
        public sbyte DecPtLiteral;
        public string DecPtItem;

        // Base constructor
        public BmuItemSINT16(Int16 init, int count, Int16 min, Int16 max, sbyte DecPt) : base(init,count,min,max)
        {
            this.DecPtType = Common.eDecPtType.eLiteral;
            this.DecPtLiteral = DecPt;
            this.DecPtItem = "";
        }

        public BmuItemSINT16(Int16 init, int count, Int16 min, Int16 max, string DecPt) : base(init, count, min, max)
        {
            this.DecPtType = Common.eDecPtType.eItem;
            this.DecPtItem = DecPt;
            this.DecPtLiteral = 0;
        }

        public override Int16 FromInt16(Int16 val)
        {
            return val;
        }
		public override Int16 FromUInt16(UInt16 val)
		{
			return (Int16)val;
		}

        // Specific methods
        public override object Clone()
        {
            // base.Clone leaves the ValueThunks array shared because it uses MemberwiseClone; the
            // clone gets the array from Helper.OneLevelDeepCopy instead, since ForceThunk changes
            // thunks in place.
            BmuItemSINT16 o =(BmuItemSINT16)base.Clone();

            o.ValueThunks = Helper.OneLevelDeepCopy(this.ValueThunks);
            return o;
        }

		public override UInt16 ToUInt16(short val)
		{
			return (UInt16)val;
		}

        // Value Thunks
        class ValueThunk : ICloneable
        {
            /// <summary>
            /// True means no text is pending and the raw value is current. LeftOfDec and RightOfDec
            /// hold the digits before and after the point, and DecPos counts the digits after it,
            /// so the leading zero in "1.05" is kept.
            /// </summary>
            public bool Forced = true;
            public bool Negative;
            public int LeftOfDec , RightOfDec;
            public sbyte DecPos;

            public object Clone()
            {
                return this.MemberwiseClone();
            }
        }

        /// <summary>
        /// One thunk per value, allocated by SetRawValue, which the base constructor calls for
        /// every index.
        /// </summary>
        private ValueThunk[] ValueThunks;

        public override IEnumerable<string> ParseDependencyList
        {
            get
            {
                // A position taken from another item makes that item's name the only dependency; a
                // literal position defers to the base list.
                if (DecPtType == Common.eDecPtType.eItem)
                    return new List<string>(new string[] { DecPtItem });
                else
                    return base.ParseDependencyList;
            }
        }

        /// <summary>
        /// Scales both parts to the current decimal position and adds them: "1.05" at position 2
        /// gives 1*100 + 5*10^0 = 105. "-1.25" at position 1 gives -10 + -2.5 = -12.5, which
        /// Convert.ToInt16 rounds half to even, giving -12. A result outside the Int16 range throws
        /// OverflowException.
        /// </summary>
        private void ForceThunk(int idx)
        {
            // If we are not forced, then extract the value of the decimal item and fix this item.
            if (!ValueThunks[idx].Forced)
            {
                sbyte DecPtVal = GetDecPtPos();


                int sgn = ValueThunks[idx].Negative ? -1 : 1;
                double LeftOfDec = sgn * ValueThunks[idx].LeftOfDec * (Math.Pow(10, DecPtVal));
                double RightOfDec = sgn * ValueThunks[idx].RightOfDec * (Math.Pow(10, (DecPtVal - ValueThunks[idx].DecPos)));
                
                LeftOfDec += RightOfDec;
                // SetRawValue below replaces this thunk with a fresh forced one, so the parsed
                // text is dropped once it has been converted.
                ValueThunks[idx].Forced = true;
                SetRawValue(idx, Convert.ToInt16(LeftOfDec));                
            }
        }

        private void ForceAllThunks()
        {
            for (int i = 0; i < ValueCount; i++)
                ForceThunk(i);
        }

        /// <summary>
        /// Converts every pending value now; any failure, such as an overflow, is rethrown as
        /// BMUItemException with the item's Description appended to the message.
        /// </summary>
        public override void ForceParse()
        {
            try
            {
                ForceAllThunks();
            }
            catch (Exception e)
            {
                throw new BMUItemException(e.Message + " - " + Description);
            }
        }

        /// <summary>
        /// The referenced item is looked up on every call, so the position used is whatever that
        /// item holds when this value is forced or shown.
        /// </summary>
        private sbyte GetDecPtPos()
        {
            if (DecPtType == Common.eDecPtType.eLiteral)
                return DecPtLiteral;
            else
                return (sbyte) Environment.GetItem(DecPtItem).GetInt16Val(0);
        }




                            
        // #.# only storage of decimal place!
        //                    => becomes integer
        public override void SetStringValue(int idx, string val)
        {
            // Only splits and stores the text; ForceThunk computes the number later, so the
            // decimal position in effect then sets the scale. The leading minus is taken off and
            // kept as a flag, so "-.5" parses like ".5".
            bool Negative;
            if (val[0] == '-')
            {
                Negative = true;
                val = val.Substring(1);
            }
            else
                Negative = false;

            // Splitting into at most two parts leaves any further points in the fraction, where
            // Int32.Parse throws FormatException, for example on "1.2.3".
            string[] dec = val.Split(new char[] {'.'},2);

            ValueThunk vt = new ValueThunk();
            vt.Forced = false;

            // Always allow .1
            if (dec[0] == String.Empty)
            {
                vt.LeftOfDec = 0;
            }
            else
            {
                vt.LeftOfDec = Int32.Parse(dec[0]);
            }
            

            // "3" and "3." both store no fraction digits.
            if (dec.Length == 1 || dec[1] == String.Empty)
            {
                vt.RightOfDec = 0;
                vt.DecPos = 0;
            }
            else
            {
                vt.RightOfDec = Int32.Parse(dec[1]);
                vt.DecPos = (sbyte) (dec[1].Length);
            }

            if (Negative)
                vt.Negative = true;

            ValueThunks[idx] = vt;
        }

        /// <summary>
        /// Every read goes through here, so GetInt16Val, GetWordArray, Equals and CheckMinMax all
        /// see the converted number.
        /// </summary>
        public override Int16 GetRawValue(int idx)
        {
            // Update value
            ForceThunk(idx);
            return base.GetRawValue(idx);
        }

        public override void SetRawValue(int idx, Int16 v)
        {
            // Allocated here because the base constructor calls this method before this class's
            // constructor body runs. Any direct write installs a forced thunk and discards pending
            // text.
            if (ValueThunks == null)
                ValueThunks = new ValueThunk[ValueCount];
            ValueThunks[idx] = new ValueThunk();
            base.SetRawValue(idx, v);
        }

        /// <summary>
        /// Formats the integer with the decimal point put back: raw -1250 at position 2 gives
        /// "-12.50", and raw 5 at position 2 is padded to "005" and gives "0.05".
        /// </summary>
        public override string GetStringValue(int idx)
        {
            ForceThunk(idx);
            string ret =  base.GetStringValue(idx);

            sbyte DecPos = GetDecPtPos();

            bool Negative;
            if (ret[0] == '-')
            {
                Negative = true;
                ret = ret.Substring(1);
            }
            else
                Negative = false;

            // Put in decimal place            
            if (DecPos != 0)
            {
                // Padding to DecPos + 1 digits leaves at least one digit before the point.
                if (ret.Length <= DecPos)
                    ret = new String('0',DecPos + 1 - ret.Length)  + ret;

                ret = ret.Substring(0, ret.Length - DecPos) + '.' + ret.Substring(ret.Length - DecPos);
            }

            if (Negative)
                ret = '-' + ret;

            return ret;
        }
    }

    /// <summary>
    /// Shown and entered as hexadecimal: 255 displays as "000000FF", and parsing with
    /// AllowHexSpecifier takes bare hex digits without a "0x" prefix. These overrides bypass any
    /// enum group.
    /// </summary>
    public class BmuItemUINT32 : BmuItemDouble<uint>
    {
        public BmuItemUINT32(uint init, int count, uint min, uint max) : base(init, count, min, max) { }

        public override uint FromInt16(Int16 val)
        {
			return Convert.ToUInt32(val);
        }

		public override uint FromUInt16(UInt16 val)
		{
            return val;
		}

        public override string GetStringValue(int idx)
        {
            return String.Format("{0:X8}", GetRawValue(idx));
        }

        public override void SetStringValue(int idx, string val)
        {
            SetRawValue(idx, UInt32.Parse(val, NumberStyles.AllowHexSpecifier));
        }


    }

    public class BmuItemSINT32 : BmuItemDouble<Int32>
    {
        public BmuItemSINT32(Int32 init, int count, Int32 min, Int32 max) : base(init, count, min, max) { }

        public override Int32 FromInt16(Int16 val)
        {
			return Convert.ToInt32(val);
        }

		public override Int32 FromUInt16(UInt16 val)
		{
            return Convert.ToInt32(val);
		}

    }

    /// <summary>
    /// Message is overridden to return NewMessage, because the base Exception is built without a
    /// message.
    /// </summary>
    public class BMUItemException : Exception
    {
        public BMUItemException(string NewMes)
        {
            NewMessage = NewMes;
        }
        public string NewMessage;
        public override string Message
        {
            get
            {
                return NewMessage;
            }
        }
    }
}
