/*
 * Pairs two integers with a pronoun flag and gives the pair value equality, so two instances with
 * the same three fields compare equal and hash alike.
 */
using System;

namespace RenvaLor
{
	[Serializable]
	public class TTranslationId: ICloneable
	{
		public Int32 orig;
		public Int32 trans;
		public Boolean cust_pronoun;
		
		public	TTranslationId() {}
		public	TTranslationId(Int32 orig, Int32 trans) { this.orig = orig; this.trans = trans; }
		public	TTranslationId(Int32 orig, Int32 trans, Boolean cust_pronoun) { this.orig = orig; this.trans = trans; this.cust_pronoun = cust_pronoun; }
		
		/// <summary>
		/// Reference identity is checked first, so two nulls are equal. A single null then yields
		/// false before any field is read, and otherwise all three fields must match.
		/// </summary>
		public static Boolean operator == (TTranslationId rhs1, TTranslationId rhs2)
		{
			//returns if 2 object are reference same one , or pass through Equal operator.(if both null -> true)
			if(object.ReferenceEquals(rhs1,rhs2))
				return true;
			// if either lhs or rhs are null returns false
			else if( (object)rhs1 == null || (object)rhs2== null ) return false;
			else return (rhs1.cust_pronoun == rhs2.cust_pronoun && rhs1.orig == rhs2.orig && rhs1.trans == rhs2.trans);
			
		}
		
		public override Boolean Equals(object o)
		{
			return (this == (TTranslationId)o);
		}
		
		public override Int32 GetHashCode()
		{
			// The hash sums the three field hashes, so equal instances under == always get the
			// same hash.
			return (cust_pronoun.GetHashCode() + orig.GetHashCode() + trans.GetHashCode());
		}

		public static Boolean operator != (TTranslationId rhs1, TTranslationId rhs2)
		{
			return !(rhs1 == rhs2);
		}

		public object Clone()
		{
			return new TTranslationId(orig, trans, cust_pronoun);
		}
		
		public override String ToString()
		{
			return "[" + orig + ", " + trans + ", " + cust_pronoun + ']';
		}
	}
}
