/*
 * Holds a word's main type plus an ordered list of alternative types; the hard_type flag restricts
 * the set to the main type alone. add fills main_type first and then appends distinct extras,
 * move_up and move_down reorder by swapping neighbours, and del promotes the first extra when the
 * main type is removed. ToChar compresses the whole set into one character, using type_chrs for a
 * single type and the cmbs table for a combination. Most mutators throw ArgumentException while
 * the change flag is off.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace RenvaLor
{
	[Serializable]
	[XmlType("type")]
    
    public class TwrdType: ICloneable
    {
	/// <summary>
	/// Maps a string of type characters to the one character ToChar returns for that combination.
	/// ToChar sorts its key before lookup, so each key here must be written in ascending character
	/// order.
	/// </summary>
	private static Hashtable InitHT()
	{
	Hashtable ht = new Hashtable();
		ht["an"] = '0';
		ht["np"] = '1';
		ht["anv"] = '2';
		ht["nv"] = '3';
		ht["ap"] = '4';
		ht["ad"] = '5';
		ht["cp"] = '6';
		ht["dn"] = '7';
		ht["dr"] = '8';
		ht["adv"] = '9';
		ht["dv"] = 'A';
		ht["ov"] = 'B';
		ht["adn"] = 'C';
		ht["ado"] = 'D';
		ht["co"] = 'E';
		ht["dp"] = 'F';
		ht["adnv"] = 'G';
		ht["do"] = 'H';
		ht["or"] = 'I';
		ht["av"] = 'J';

		ht["mn"] = 'M'; 
		ht["dm"] = 'K'; 
		ht["mp"] = 'L'; 	
		return ht;
	}
	
		private static String classname = "TwrdType.";
		/// <summary>
		/// Indexed by the numeric value of an etype, giving one character per value.
		/// </summary>
		private static Char[] type_chrs = {'s', 'u', 'v', 'n', 'a', 'p', 't', 'd', '?', 'r', 'c', 'o', 'm', 'e', 'b', 'x', 'y', 'z'};
		private static Hashtable cmbs = InitHT();
		private bool can_change = true;
		/// <summary>
		/// Scratch buffer reused by every ToChar call to build the combination key.
		/// </summary>
		private StringBuilder tmp_sb = new StringBuilder();

		public etype main_type;
		[XmlArrayItem(Type = typeof(etype))] public List<etype> other_types;
		public Boolean hard_type;
		public bool is_change {set{can_change = value;}}

		public TwrdType() 	{ other_types = new List<etype>(); main_type = etype.unknown;}
		public TwrdType(Int32 capacity) { other_types = new List<etype>(capacity); main_type = etype.unknown;}

		/// <summary>
		/// Index 0 is main_type and index k for k ≥ 1 is other_types[k-1], so valid indexes run
		/// from 0 to Count-1. Anything else throws ArgumentOutOfRangeException.
		/// </summary>
		public etype this[Int32 ind] 
		{ 
			get 
			{ 
				if (ind == 0) return main_type;
				else 
				{
					if (ind == 0 || (ind < 0 || ind >= other_types.Count + 1))
						throw new ArgumentOutOfRangeException(classname + ERTErrors.outofbounds);
					return other_types[ind - 1];
				}
			}
		}

		public void Clear()
		{
			other_types.Clear();
			hard_type = false;
			main_type = etype.unknown;
		}

		public Boolean is_symbol { get { return main_type == etype.symb; } }
		
		/// <summary>
		/// main_type is counted even when unknown, so Count is never below 1.
		/// </summary>
		public Int32 Count
		{ get { return other_types.Count + 1; } }
		
		/// <summary>
		/// Swaps the type with the one before it; from other_types[0] it trades places with
		/// main_type. The presence checks return before the change flag is tested, so a missing
		/// type leaves everything unchanged even while changes are locked.
		/// </summary>
		public void move_up(etype type) 
		{ 
			if (main_type == type) return;
			if (!other_types.Contains(type)) return;
			if (!can_change ) throw new ArgumentException(classname + "move_up" + ERTErrors.change_try);		
			etype temp;
			if (other_types[0] == type)
			{
				temp = main_type;
				main_type = other_types[0];
				other_types[0] = temp; 
			}
			else
			{
				Int32 ind = other_types.IndexOf(type);
				if (ind == -1) return;
				temp = other_types[ind];
				other_types[ind] = other_types[ind - 1];
				other_types[ind - 1]=temp; 
			}
		}
		
		/// <summary>
		/// Swaps the type with the one after it; main_type trades places with other_types[0]. A
		/// hard type, an empty extras list, a type already last or a type not present leaves the
		/// order alone.
		/// </summary>
		public void move_down(etype type) 
		{
			if (hard_type) return;
			if (other_types.Count == 0 ) return;
			if (type == other_types[other_types.Count - 1]) return;
			if (!can_change ) throw new ArgumentException(classname + "move_down" + ERTErrors.change_try);		
			etype temp;
			if (main_type == type)
			{
				temp = main_type;
				main_type = other_types[0];
				other_types[0] = temp;
			}
			else
			{
				Int32 ind = other_types.IndexOf(type);
				if (ind == -1) return;
				temp = other_types[ind];
				other_types[ind] = other_types[ind + 1];
				other_types[ind + 1] = temp;
			}
		}
		
		public static Char GetTypeChar(etype type)
		{
			return type_chrs[(Int32)type];
		}
		
		/// <summary>
		/// An unknown or hard main type, or a set with no extras, yields that type's own character.
		/// Otherwise the characters of all types are bubble-sorted ascending and looked up in cmbs.
		/// For example, types with characters 'n' and 'a' give the key "an" and return '0'. An
		/// unmatched key is logged and returns '!'.
		/// </summary>
		public Char ToChar ()
		{
			if (main_type == etype.unknown) return type_chrs[(Int32)main_type];			
			if (hard_type) return type_chrs[(Int32)main_type];

			tmp_sb.Length = 0; tmp_sb.Append(type_chrs[(Int32)main_type]);
			for (Int32 i = 0; i < other_types.Count; i++) tmp_sb.Append(type_chrs[(Int32)other_types[i]]);
			
			if (tmp_sb.Length == 1)  return type_chrs[(Int32)main_type];
			
			for (Int32 i = 0; i < tmp_sb.Length - 1; i++)
				for (Int32 j = 0; j < tmp_sb.Length - 1; j++)
					if (tmp_sb[j] > tmp_sb[j + 1])
					{
						Char t = tmp_sb[j];
						tmp_sb[j] = tmp_sb[j + 1];
						tmp_sb[j + 1] = t;
					}
			String key = tmp_sb.ToString();
			if (cmbs.Contains(key)) return (Char)cmbs[key];
			Debug.WriteLine("unknown type combination: " + key);
			return '!';
		}

		/// <summary>
		/// unknown and duplicates are ignored, and the first real type fills an unknown main_type.
		/// Further types are appended only while hard_type is off.
		/// </summary>
		public void add(etype type)
		{
			if (!can_change ) throw new ArgumentException(classname + "add(etype)" + ERTErrors.change_try);		
			if (type == etype.unknown) return;

			if (main_type == type) 
			{ 
				return;
			}

			if (main_type == etype.unknown) 
			{ 
				main_type = type;
				return;		
			}
			
			if (hard_type) return;
			
			for (Int32 i = 0; i < other_types.Count; i++)
				if (other_types[i] == type) return;
				
			other_types.Add(type);
		}
		
		
		public void add(TwrdType tpe)
		{
			if (!can_change ) throw new ArgumentException(classname + "add(TwrdType)" + ERTErrors.change_try);		
			// A source whose main type is unknown contributes nothing, even if it has extras.
			if (tpe.main_type == etype.unknown) return;
			
			// Capacity is grown once, to both counts plus one, when the incoming types might not
			// fit.
			if (other_types.Capacity - tpe.Count <= other_types.Count)
				other_types.Capacity = other_types.Count + tpe.Count + 1;
			
			for (Int32 i = 0; i < tpe.Count ; i++)
				add(tpe[i]);
		}
		
		public void add(etype[] tpe)
		{
			if (!can_change ) throw new ArgumentException(classname + "add(TwrdType)" + ERTErrors.change_try);	
			for (Int32 i = 0; i < tpe.Length ; i++)
				add(tpe[i]);
		}

		/// <summary>
		/// Makes type the only type and sets hard_type. This stops add from appending extras and
		/// makes ToChar and ToString show main_type alone.
		/// </summary>
		public void set_hard_type(etype type)
		{
			if (!can_change ) throw new ArgumentException(classname + "set_hard_type" + ERTErrors.change_try);		
			main_type = type;
			other_types.Clear();
			hard_type = true;
		}
		
		public void remove_hard_flag()
		{
			if (!can_change ) throw new ArgumentException(classname + "remove_hard_flag" + ERTErrors.change_try);	
			hard_type = false;
		}
		
		public Boolean find(etype type)
		{
			if (main_type == type) return true;
			for (Int32 i = 0; i < other_types.Count; i++)
				if (other_types[i] == type) return true;
			return false;
		}

		/// <summary>
		/// Removing main_type promotes the first extra, or leaves unknown when there is no extra or
		/// the type is hard. Removing an extra drops its first occurrence.
		/// </summary>
		public void del(etype type)
		{
			if (!can_change ) throw new ArgumentException(classname + "del(etype)" + ERTErrors.change_try);		
			if (main_type == type) 
			{
				if (hard_type)
					main_type = etype.unknown;
				else
					if (other_types.Count == 0) main_type = etype.unknown;
					else
					{
						main_type = other_types[0];
						other_types.RemoveAt(0);
					}
			}
			else
				for (Int32 i = 0; i < other_types.Count; i++)
					if (other_types[i] == type) 
					{
						other_types.RemoveAt(i);
						return;
					}
			
		}

		public void del(TwrdType tp)
		{
			if (!can_change ) throw new ArgumentException(classname + "del(TwrdType)" + ERTErrors.change_try);		
			for (Int32 i = 0; i < tp.Count; i++)
				del(tp[i]);
		}

		/// <summary>
		/// A hard type is rebuilt through set_hard_type; otherwise main_type and a copy of the
		/// extras list are taken, with hard_type false. Either copy starts with the change flag on.
		/// </summary>
		public object Clone()
		{
		TwrdType tp;
			if (hard_type)
			{
				tp = new TwrdType();
				tp.set_hard_type(main_type);
				return tp;
			}
			else
			{
				tp = new TwrdType(other_types.Capacity);
				tp.main_type = main_type;
				tp.other_types.AddRange(other_types);
				return tp;
			}
		}
		
		/// <summary>
		/// A soft type prints as "main: extra1, extra2"; with no extras the text ends in ": ".
		/// </summary>
		public override String ToString()
        {
			if (hard_type) return main_type.ToString();
			else
			{
				StringBuilder res = new StringBuilder();
				
				res.Append(main_type);
				res.Append(": ");
				for (Int32 i = 0; i <  other_types.Count; i++)
				{
					res.Append(other_types[i]);
					if (i < other_types.Count - 1) res.Append(", ");
				}
				
				return res.ToString();
			}
        }
    }
}
