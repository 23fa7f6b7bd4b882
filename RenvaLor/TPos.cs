/*
 * A position counted either from the start or from the end of a sequence, which GetNumFromPos
 * turns into an absolute index; equality and hashing compare both fields.
 */
using System;

namespace RenvaLor
{
	[Serializable]
	public class TPos: ICloneable
	{
		public Boolean start;
		public Int32 value; 
		
		public TPos()
		{
			start = true;
			value = -1;
		}
		
		public TPos(Boolean st, Int32 val)
		{
			start = st;
			value = val;		
		}

		/// <summary>
		/// A start-based position returns value unchanged, while an end-based one subtracts it from
		/// end. With end 10 and value 2, the result is 8.
		/// </summary>
		public Int32 GetNumFromPos(Int32 end)
		{
			if (start) return value; else return end - value;
		}

		public override String ToString()
		{
			if (start) return "->" + value; else return "<-" + value;
		}
		
		public object Clone()
		{
			return MemberwiseClone();
		}
		
		public static Boolean operator == (TPos c1, TPos c2)
		{
			return c1.start == c2.start && c1.value == c2.value;
		}
		
		public override Boolean Equals(object obj)
		{
			if (! (obj is TPos)) return false;
			else return this == (TPos)obj;
		}
		
		public override Int32 GetHashCode()
		{
			return value.GetHashCode() + start.GetHashCode();
		}
		
		public static Boolean operator != (TPos c1, TPos c2)
		{
			return !(c1 == c2);
		}
	}
}
