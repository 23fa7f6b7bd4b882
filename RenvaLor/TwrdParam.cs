/*
 * Holds an ordered list of Param entries keyed by their eparam kind, with typed getters that
 * return a ParamFactory default when a kind is absent. add(Param) replaces an entry of the same
 * kind, and add(eparam) skips one. A list holding only an eparam.none entry marks an otherwise
 * empty set: add drops that entry, and del puts it back when the list empties. Clone, ReadXml and
 * WriteXml each switch on the kind to cast an entry to its ComplexParam type, so a new complex
 * kind has to be handled in all three.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace RenvaLor
{
	[Serializable]
	public class TwrdParam: ICloneable, IXmlSerializable
	{
	/// <summary>
	/// Prefix for the exception messages thrown when a change is refused.
	/// </summary>
	private string classname = "TwrdParam.";
		/// <summary>
		/// When false, add, addif, del, Clear and KeepParamsByType throw ArgumentException instead
		/// of touching prms.
		/// </summary>
		private bool can_change = true;
		[XmlIgnore]
		public bool is_change { get { return can_change; } set { can_change = value; } }
		
		[XmlArray("param")]
		public List<Param> prms;
		
		public TwrdParam() { prms = new List<Param>(); }
		public TwrdParam(Int32 capacity) { prms = new List<Param>(capacity); }

		/// <summary>
		/// Each single-value constructor starts from an empty list and routes the value through
		/// add, so the usual placeholder and duplicate rules apply.
		/// </summary>
		public TwrdParam(edegr degree) { prms = new List<Param>(); add(ParamFactory.Get(degree)); }
		public TwrdParam(etime time) { prms = new List<Param>(); add(ParamFactory.Get(time)); }
		public TwrdParam(etime_en time) { prms = new List<Param>(); add(ParamFactory.Get(time)); }
		public TwrdParam(erod rod) { prms = new List<Param>(); add(ParamFactory.Get(rod)); }
		public TwrdParam(ecapital capital) { prms = new List<Param>(); add(ParamFactory.Get(capital)); }
		public TwrdParam(epadeg padeg) { prms = new List<Param>(); add(ParamFactory.Get(padeg)); }
		public TwrdParam(econj conj) { prms = new List<Param>(); add(ParamFactory.Get(conj)); }
		public TwrdParam(eparam param) { prms = new List<Param>(); add(param); }
		public TwrdParam(Param prm) { prms = new List<Param>(); add(prm); }
		/// <summary>
		/// Merges the other set's entries through add(TwrdParam), reusing its capacity; the Param
		/// objects themselves are shared, not cloned.
		/// </summary>
		public TwrdParam(TwrdParam parms) { prms = new List<Param>(parms.prms.Capacity); add(parms); }

		public Int32 Count
		{
			get { return prms.Count; }
		}

		/// <summary>
		/// Reads the CopyToSecondAnalizeAttribute on the eparam field named by the entry's kind and
		/// returns its copy flag. The field has to carry that attribute, since element 0 of the
		/// lookup result is taken directly.
		/// </summary>
		public static Boolean is_copyToSecondAnalize(Param p)
		{
		object[] attrs = typeof(eparam).GetField(p.param.ToString()).GetCustomAttributes(typeof(CopyToSecondAnalizeAttribute), true);
		CopyToSecondAnalizeAttribute attr = (CopyToSecondAnalizeAttribute)attrs[0];
			return attr.copy;
		}
		
		/// <summary>
		/// Reads the ApplyToTypeAttribute on the eparam field and accepts the entry if any listed
		/// type equals the given one. A listed etype.unknown accepts every type.
		/// </summary>
		public static Boolean isParamAppliable(Param p, etype type)
		{
		object[] attrs = typeof(eparam).GetField(p.param.ToString()).GetCustomAttributes(typeof(ApplyToTypeAttribute), true);
		ApplyToTypeAttribute attr = (ApplyToTypeAttribute)attrs[0];
			
			foreach (etype t in attr.type)
			{
				if (t == type || t == etype.unknown) return true;
			}
			
			return false;
		}

		/// <summary>
		/// Drops every entry not applicable to t. i is decremented after RemoveAt so that the
		/// element sliding into slot i is checked as well. With entries a, b, c and b rejected, b
		/// is removed at i=1, i becomes 0, and the next pass rechecks index 1, which is now c.
		/// </summary>
		public void KeepParamsByType(etype t)
		{
			if (!can_change ) throw new ArgumentException(classname + "KeepParamsByType" + ERTErrors.change_try);		
			for (Int32 i = 0; i < prms.Count; i++)
			{
				if (!isParamAppliable(prms[i], t))
				{
					prms.RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Same filtering against a set of types: an entry stays if it applies to at least one of
		/// t's types. Those types are read through the TwrdType indexer, from main_type at index 0
		/// onward.
		/// </summary>
		public void KeepParamsByType(TwrdType t)
		{
			if (!can_change ) throw new ArgumentException(classname + "KeepParamsByType" + ERTErrors.change_try);		
			for (Int32 i = 0; i < prms.Count; i++)
			{
				Boolean exist = false;

				for (Int32 j = 0; j < t.Count; j++)
				{
					if (isParamAppliable (prms[i], t[j])) exist = true;
				}
				
				if (!exist)
				{
					prms.RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Each typed getter finds the entry of its kind and casts it to the matching ComplexParam.
		/// If the kind is absent, it returns a default from ParamFactory without adding that
		/// default to prms.
		/// </summary>
		public ComplexParam<erod> rod { get
		{
		Int32 ind = find_num(eparam.rod);
			if (ind != -1)
			{
				return (ComplexParam<erod>)prms[ind];
			}
			else return ParamFactory.Get(erod.unknown);
		} }

		public ComplexParam<ecapital> capital { get
		{
		Int32 ind = find_num(eparam.capitalization);
			if (ind != -1)
			{
				return (ComplexParam<ecapital>)prms[ind];
			}
			else return ParamFactory.Get(ecapital.plain);
		} }

		public ComplexParam<epadeg> padeg { get
		{
		Int32 ind = find_num(eparam.padeg);
			if (ind != -1)
			{
				return (ComplexParam<epadeg>)prms[ind];
			}
			else return ParamFactory.Get(epadeg.p_im);
		} }

		/// <summary>
		/// Absent word entries default to an empty string value.
		/// </summary>
		public ComplexParam<String> insert_word { get
		{
		Int32 ind = find_num(eparam.insert_wrd);
			if (ind != -1)
			{
				return (ComplexParam<String>)prms[ind];
			}
			else return ParamFactory.Get(eparam.insert_wrd, "");
		} }

		public ComplexParam<String> change_word { get
		{
		Int32 ind = find_num(eparam.change_wrd);
			if (ind != -1)
			{
				return (ComplexParam<String>)prms[ind];
			}
			else return ParamFactory.Get(eparam.change_wrd, "");
		} }

		/// <summary>
		/// Unlike the getters, which stop at the first match, this checks every cust_param entry,
		/// comparing its string value with the given name.
		/// </summary>
		public Boolean find_cust_param(String param_name)
		{
			for (Int32 i = 0; i < prms.Count; i++)
			{
				if (prms[i].param == eparam.cust_param)
				{
					if (((ComplexParam<String>)prms[i]).value == param_name) return true;
				}
			}
			return false;
		}

		public ComplexParam<etime> time { get
		{
		Int32 ind = find_num(eparam.time);
			if (ind != -1)
			{
				return (ComplexParam<etime>)prms[ind];
			}
			else return ParamFactory.Get(etime.present);
		} }

		public ComplexParam<etime_en> time_en { get
		{
		Int32 ind = find_num(eparam.time_en);
			if (ind != -1)
			{
				return (ComplexParam<etime_en>)prms[ind];
			}
			else return ParamFactory.Get(etime_en.present_indef);
		} }

		public ComplexParam<econj> conj { get
		{
		Int32 ind = find_num(eparam.conj);
			if (ind != -1)
			{
				return (ComplexParam<econj>)prms[ind];
			}
			else return ParamFactory.Get(econj.ec_unknown);
		} }
		
		/// <summary>
		/// Unlike the other getters, this returns null rather than a default when no entry exists,
		/// so callers must test the result before use.
		/// </summary>
		public ComplexParam<TwrdParam> dontcopy_params { get
		{
		Int32 ind = find_num(eparam.dontcopy_params);
			if (ind != -1)
			{
				return (ComplexParam<TwrdParam>)prms[ind];
			}
			else return null;
		} }

		public ComplexParam<edegr> degree { get
		{
		Int32 ind = find_num(eparam.degree);
			if (ind != -1)
			{
				return (ComplexParam<edegr>)prms[ind];
			}
			else return ParamFactory.Get(edegr.ed_normal);
		} }
		
		/// <summary>
		/// The default goes through the Int32 overload of ParamFactory.Get, the same one ReadXml
		/// and Clone use to rebuild copyRod_luid entries, here with -1.
		/// </summary>
		public ComplexParam<Int32> copyRod_luid { get
		{
		Int32 ind = find_num(eparam.copyRod_luid);
			if (ind != -1)
			{
				return (ComplexParam<Int32>)prms[ind];
			}
			else return ParamFactory.Get(-1);
		} }


		public Param this[Int32 ind]
		{
			get { return prms[ind]; }
		}

		/// <summary>
		/// Only eparam.none is rejected; every other kind counts as a real parameter.
		/// </summary>
		static private Boolean check_param(eparam param)
		{
			if (param == eparam.none)
			{
				return false;
			}
			else return true;	
		}
		
		public void add(epadeg padeg) { add(ParamFactory.Get(padeg)); }
		public void add(erod rod) { add(ParamFactory.Get(rod)); }
		public void add(edegr degree) { add(ParamFactory.Get(degree)); }
		public void add(etime time) { add(ParamFactory.Get(time)); }
		public void add(etime_en time) { add(ParamFactory.Get(time)); }
		public void add(econj conj) { add(ParamFactory.Get(conj)); }

		/// <summary>
		/// Copies the entry of kind prm from another set when that set has one. The shared Param
		/// object goes through add(Param), so it replaces any entry of the same kind here.
		/// </summary>
		public void addif(eparam prm, TwrdParam where)
		{
		Int32 ind = where.find_num(prm);
			if (ind != -1)
			{
				add(where[ind]);
			}
		}
			
		/// <summary>
		/// A new kind is appended, while an existing kind leaves the list as it is. With one entry,
		/// a none entry is dropped first and a matching kind ends the call; otherwise find decides.
		/// eparam.none itself skips both checks and is appended as given.
		/// </summary>
		public void add(eparam param)
		{                                  
			if (!can_change ) throw new ArgumentException(classname + "add(eparam)" + ERTErrors.change_try);		
			if (check_param(param))
			{
				// Если параметр единственный, значит это должно быть none.
				if (prms.Count == 1)
				{
					if (prms[0].param == eparam.none)
						prms.RemoveAt(0);
					else
					{
						if (prms[0].param == param) return;
					}
				}
				else
				{
					if (find(param)) return;
				}
			}
			prms.Add(ParamFactory.Get(param));
		}
		
		/// <summary>
		/// Unlike add(eparam), an existing entry of the same kind is removed and the new one is
		/// appended. The newest value therefore wins and moves to the end of the list. A none entry
		/// passed in is ignored.
		/// </summary>
		public void add(Param prm)
		{
			if (!can_change ) throw new ArgumentException(classname + "add(s_param)" + ERTErrors.change_try);		
			if (!check_param(prm.param)) return;

			// Если параметр единственный, значит это должно быть none.
			if (prms.Count == 1)
			{
				// A lone none entry, or a lone entry of the same kind, is dropped before the
				// append.
				if (prms[0].param == eparam.none || prms[0].param == prm.param)
					prms.RemoveAt(0);
			}
			else
			{
				Int32 f = find_num(prm.param);
				if (f != -1)
					prms.RemoveAt(f);
			}
			
			prms.Add(prm);
		}

		/// <summary>
		/// Merges another set entry by entry through add(Param), so its values override same-kind
		/// entries here. A null or empty source leaves this set unchanged.
		/// </summary>
		public void add(TwrdParam parms)
		{
			if (!can_change ) throw new ArgumentException(classname + "add(TwrdParam)" + ERTErrors.change_try);		
			if (parms == null || parms.Count == 0) return;
			
			// Если параметр единственный, значит это должно быть none.
			if (prms.Count == 1)
			{
				// A lone entry here is removed early if it is none, or if parms holds the same
				// kind and would replace it anyway.
				if (prms[0].param == eparam.none || parms.find(prms[0].param)) prms.RemoveAt(0);
			}
			
			// Capacity is raised once to fit both lists plus one, so the appends that follow do
			// not grow it repeatedly.
			prms.Capacity = prms.Count + parms.Count + 1;
			
			for (Int32 i = 0; i < parms.Count; i++)
			{
				add(parms[i]);
			}
		}

		/// <summary>
		/// Removes the entry of the given kind, if present. Whenever the list is empty afterwards,
		/// a none entry is put back, so even deleting from an already empty set leaves one none
		/// entry.
		/// </summary>
		public void del(eparam param)
		{
			if (!can_change ) throw new ArgumentException(classname + "del(eparam)" + ERTErrors.change_try);		
			     	Int32 i = find_num(param);
				    if (i != -1)
				    	prms.RemoveAt(find_num(param));
				    if (prms.Count == 0 ) prms.Add(ParamFactory.Get(eparam.none));
		}

		/// <summary>
		/// Deletes every kind listed in param, ignoring the values it holds.
		/// </summary>
		public void del(TwrdParam param)
		{
			if (!can_change ) throw new ArgumentException(classname + "del(TwrdParam)" + ERTErrors.change_try);	
		    if (param == null) return;	
			for (Int32 i = 0; i < param.Count; i++)
				del(param[i].param);
		}
		
		/// <summary>
		/// An empty list counts as holding eparam.none, matching the placeholder that add and del
		/// maintain.
		/// </summary>
		public Boolean find(eparam param)
		{
			for (Int32 i = 0; i < prms.Count; i++)
				if (prms[i].param == param) return true;
			if (prms.Count == 0 && param == eparam.none) return true;
			else return false;
		}

		// возвращает индекс найденого параметра или - если его нет.
		private Int32 find_num(eparam param)
		{
			for (Int32 i = 0; i < prms.Count; i++)
				if (prms[i].param == param) return i;
			return -1;
		}

		/// <summary>
		/// Builds a new set with the same capacity and rebuilds each entry through ParamFactory
		/// from its kind and value. It appends to prms directly, bypassing add, so order and every
		/// entry are kept as they are. TPos, TwrdType and TwrdParam values are passed to
		/// ParamFactory as the same objects. Complex kinds not listed in the switch add nothing to
		/// the copy, and the copy starts with can_change true.
		/// </summary>
		public object Clone()
		{                
		TwrdParam res = new TwrdParam(prms.Capacity);

			for (Int32 i = 0; i < prms.Count; i++)
			{
				// Simple entries carry only their kind, so ParamFactory.Get(eparam) recreates
				// them.
				if (prms[i].is_simple)
				{
					res.prms.Add(ParamFactory.Get(prms[i].param));
				}
				else
				{
					switch(prms[i].param)
					{
						case eparam.capitalization:	
							res.prms.Add(ParamFactory.Get(((ComplexParam<ecapital>)prms[i]).value));
							break;
						case eparam.padeg:
							res.prms.Add(ParamFactory.Get(((ComplexParam<epadeg>)prms[i]).value));
							break;
						case eparam.rod:
							res.prms.Add(ParamFactory.Get(((ComplexParam<erod>)prms[i]).value));
							break;
						case eparam.time:
							res.prms.Add(ParamFactory.Get(((ComplexParam<etime>)prms[i]).value));
							break;	
						case eparam.time_en:
							res.prms.Add(ParamFactory.Get(((ComplexParam<etime_en>)prms[i]).value));
							break;	
						case eparam.conj:
							res.prms.Add(ParamFactory.Get(((ComplexParam<econj>)prms[i]).value));
							break;	
						case eparam.degree:
							res.prms.Add(ParamFactory.Get(((ComplexParam<edegr>)prms[i]).value));
							break;
						case eparam.copyRod_luid:
							res.prms.Add(ParamFactory.Get(((ComplexParam<Int32>)prms[i]).value));
							break;	
						case eparam.insert_wrd:
						case eparam.change_wrd:
						case eparam.cust_param:					
						case eparam.orig_word:
							res.prms.Add(ParamFactory.Get(prms[i].param, ((ComplexParam<String>)prms[i]).value));
							break;
						case eparam.copyPadeg:
						case eparam.copyRod:
						case eparam.copyMnog:
						case eparam.swap:
							res.prms.Add(ParamFactory.Get(prms[i].param, (((ComplexParam<TPos>)prms[i]) ).value));
							break;
						case eparam.del_type:
						case eparam.is_type:
						case eparam.is_oneoftype:
							res.prms.Add(ParamFactory.Get(prms[i].param, ((ComplexParam<TwrdType>)prms[i]).value));
							break;
						case eparam.del_param:
						case eparam.paramsAndList:
						case eparam.paramsOrList:
						case eparam.dontcopy_params:
							res.prms.Add(ParamFactory.Get(prms[i].param, ((ComplexParam<TwrdParam>)prms[i]).value));
							break;
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Joins each entry's text with commas and no spaces; an empty list gives an empty string.
		/// </summary>
		public override String ToString()
		{
		StringBuilder sb = new StringBuilder();
		int last = prms.Count-1;
			for (Int32 i = 0; i < prms.Count; i++)
			{
				sb.Append(prms[i].ToString());
				if (i != last) sb.Append(',');
			}
			
			return sb.ToString();
		}
		
		/// <summary>
		/// Empties the list completely, without the none entry that del leaves behind.
		/// </summary>
		public void Clear()
		{                                  
			if (!can_change ) throw new ArgumentException(classname + "Clear" + ERTErrors.change_try);	
			prms.Clear();
		}
		
		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		
		/// <summary>
		/// Reads back what WriteXml writes inside the enclosing element: a param element of s_param
		/// items, each naming its kind in how and, for complex kinds, holding the value in v.
		/// Entries are appended straight to prms, bypassing can_change and the duplicate handling
		/// of add, and existing entries stay. A kind or value name that is not a member of its enum
		/// makes Enum.Parse throw.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			reader.ReadStartElement();    //<param>
			
			// An empty param element holds no entries. It is consumed together with the end of the
			// enclosing element, and the list is left unchanged.
			if (reader.IsEmptyElement)
			{
				reader.ReadStartElement();
				reader.ReadEndElement();
				return;
			}

			Boolean read_item;
			do
			{
				reader.ReadStartElement();  // <s_param>
				reader.ReadStartElement();  // <how>
				
				 eparam param = (eparam)Enum.Parse(typeof(eparam), reader.ReadString());
				 
				 reader.ReadEndElement(); 	//</how>
				 
				switch (param)
				{
					case eparam.capitalization:
						reader.ReadStartElement();	//<v>
						prms.Add(ParamFactory.Get((ecapital)Enum.Parse(typeof(ecapital), reader.ReadString())));						
						reader.ReadEndElement();	//</v>
						break;
					case eparam.padeg:			
						reader.ReadStartElement();	//<v>
						prms.Add(ParamFactory.Get((epadeg)Enum.Parse(typeof(epadeg), reader.ReadString())));						
						reader.ReadEndElement();	//</v>
						break;
					case eparam.rod:
						reader.ReadStartElement();	//<v>
						prms.Add(ParamFactory.Get((erod)Enum.Parse(typeof(erod), reader.ReadString())));						
						reader.ReadEndElement();	//</v>
						break;
					case eparam.time:
						reader.ReadStartElement();	//<v>
						prms.Add(ParamFactory.Get((etime)Enum.Parse(typeof(etime), reader.ReadString())));						
						reader.ReadEndElement();	//</v>
						break;	
					case eparam.time_en:
						reader.ReadStartElement();	//<v>
						prms.Add(ParamFactory.Get((etime_en)Enum.Parse(typeof(etime_en), reader.ReadString())));						
						reader.ReadEndElement();	//</v>
						break;	
					case eparam.degree:
						reader.ReadStartElement();	//<v>
						prms.Add(ParamFactory.Get((edegr)Enum.Parse(typeof(edegr), reader.ReadString())));						
						reader.ReadEndElement();	//</v>
						break;	
					case eparam.conj:
						reader.ReadStartElement();	//<v>
						prms.Add(ParamFactory.Get((econj)Enum.Parse(typeof(econj), reader.ReadString())));						
						reader.ReadEndElement();	//</v>
						break;	
					case eparam.copyRod_luid:
						reader.ReadStartElement();	//<v>
						prms.Add(ParamFactory.Get(Int32.Parse(reader.ReadString())));						
						reader.ReadEndElement();	//</v>
						break;
					case eparam.insert_wrd:					
					case eparam.change_wrd:
					case eparam.cust_param:					
					case eparam.orig_word:
						reader.ReadStartElement();	//<v>
						prms.Add(ParamFactory.Get(param, reader.ReadString()));						
						reader.ReadEndElement();	//</v>
						break;
					case eparam.copyPadeg:
					case eparam.copyRod:
					case eparam.copyMnog:
					case eparam.swap:
						{
							reader.ReadStartElement();	//<v>								   			
								XmlSerializer ser = new XmlSerializer(typeof(TPos));
								prms.Add(ParamFactory.Get(param, (TPos)ser.Deserialize(reader)));
							reader.ReadEndElement();	//</v>	
						}
						break;
					case eparam.del_type:
					case eparam.is_type:
					case eparam.is_oneoftype:
						{
							reader.ReadStartElement();	//<v>								   			
								XmlSerializer ser = new XmlSerializer(typeof(TwrdType));
								prms.Add(ParamFactory.Get(param, (TwrdType)ser.Deserialize(reader)));
							reader.ReadEndElement();	//</v>	
						}
						break;
					case eparam.del_param:
					case eparam.paramsAndList:
					case eparam.paramsOrList:
					case eparam.dontcopy_params:
						{
							reader.ReadStartElement();	//<v>								   			
								// A nested TwrdParam is read by a fresh XmlSerializer, which calls
								// back into this ReadXml, so nested parameter lists are read
								// recursively.
								XmlSerializer ser = new XmlSerializer(typeof(TwrdParam));
								prms.Add(ParamFactory.Get(param, (TwrdParam)ser.Deserialize(reader)));
							reader.ReadEndElement();	//</v>	
						}
						break;
					// Kinds without a value, including any not listed above, are recreated from
					// the name alone.
					default:	
							prms.Add(ParamFactory.Get(param));						
						break;
				}
				
				reader.ReadEndElement(); 	//</s_param>
				
				// After an s_param closes, the reader sits either on the next s_param or on the
				// end tag of param, whose name ends the loop.
				if (reader.Name == "param") 
				{
					read_item = false; 
					break;
				}
				else read_item = true;				
			}
				while(read_item);

			// These close param and then the enclosing element, in that order.
			reader.ReadEndElement();
			reader.ReadEndElement();

		}

		/// <summary>
		/// Writes a param element holding one s_param per entry, with the kind in how and, for
		/// complex kinds only, the value in v. ReadXml decides from the kind alone whether a v
		/// element follows, so both switches must list the same complex kinds.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("param");

			for (Int32 i = 0; i < prms.Count; i++)
			{
				writer.WriteStartElement("s_param"); // <s_param>
				
				writer.WriteElementString("how", prms[i].param.ToString());

				if (!prms[i].is_simple)
				{
					switch(prms[i].param)
					{
						case eparam.capitalization:	
							writer.WriteElementString("v", ((ComplexParam<ecapital>)prms[i]).value.ToString());
							break;
						case eparam.padeg:
							writer.WriteElementString("v", ((ComplexParam<epadeg>)prms[i]).value.ToString());
							break;
						case eparam.rod:
							writer.WriteElementString("v", ((ComplexParam<erod>)prms[i]).value.ToString());
							break;
						case eparam.time:
							writer.WriteElementString("v", ((ComplexParam<etime>)prms[i]).value.ToString());
							break;	
						case eparam.time_en:
							writer.WriteElementString("v", ((ComplexParam<etime_en>)prms[i]).value.ToString());
							break;	
						case eparam.conj:
							writer.WriteElementString("v", ((ComplexParam<econj>)prms[i]).value.ToString());
							break;	
						case eparam.degree:
							writer.WriteElementString("v", ((ComplexParam<edegr>)prms[i]).value.ToString());
							break;	
						case eparam.copyRod_luid:
							writer.WriteElementString("v", ((ComplexParam<Int32>)prms[i]).value.ToString());
							break;	
						case eparam.insert_wrd:						
						case eparam.change_wrd:
						case eparam.cust_param:						
						case eparam.orig_word:
							writer.WriteElementString("v", ((ComplexParam<String>)prms[i]).value.ToString());
							break;
						case eparam.copyPadeg:
						case eparam.copyRod:
						case eparam.copyMnog:
						case eparam.swap:
						{
							// Object values are written by a nested XmlSerializer for their type
							// inside v, where ReadXml reads them back with the same type.
							writer.WriteStartElement("v");
							XmlSerializer ser = new XmlSerializer(typeof(TPos));
							ser.Serialize(writer, ((ComplexParam<TPos>)prms[i]).value);
							writer.WriteEndElement(); 	// </v>
						}
							break;
						case eparam.del_type:
						case eparam.is_type:
						case eparam.is_oneoftype:
						{
							writer.WriteStartElement("v");
							XmlSerializer ser = new XmlSerializer(typeof(TwrdType));
							ser.Serialize(writer, ((ComplexParam<TwrdType>)prms[i]).value);
							writer.WriteEndElement(); 	// </v>
						}
							break;
						case eparam.del_param:
						case eparam.paramsAndList:
						case eparam.paramsOrList:
						case eparam.dontcopy_params:
						{
							writer.WriteStartElement("v");
							XmlSerializer ser = new XmlSerializer(typeof(TwrdParam));
							ser.Serialize(writer, ((ComplexParam<TwrdParam>)prms[i]).value);
							writer.WriteEndElement(); 	// </v>
						}
							break;
					}
				}

			writer.WriteEndElement(); 	// </s_param>
			}

			writer.WriteEndElement(); // </param>
		}

		#endregion
	}
}
