/*
 * Represents one source word as it moves through translation: its original text, a lowercase form,
 * candidate translations, word types, parameters and spacing in the text. The length properties
 * measure the word as it would be printed, both in original and in translated form, and two of
 * them add the surrounding spaces for layout. Clone makes a deep copy, while MyClone copies only
 * one run of same-typed translations and starts with an empty type set.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace RenvaLor
{
    [Serializable]
    [XmlType("word")]
    public class TMWord : ICloneable
    {
        public String orig;
        public String mod;
        public TTranslation trans;

        [XmlElement(ElementName = "types")]
        public TwrdType type;
        [XmlElement(ElementName = "params")]
        public TwrdParam prm;

        [XmlElement(ElementName = "ti")]
        public int template_ind;
        public int luid;
        public TTextPosition text=new TTextPosition();

        [XmlIgnore]
        public int orig_length
        {
            get
            {
                // Uses the length of mod instead of orig whenever orig contains an apostrophe; mod
                // starts as orig.ToLower() but is public and may be reassigned.
                int ret= orig.Length;
                if (orig.IndexOf('\'') != -1)
                {
                    ret= mod.Length;
                }
                return ret;
            }
        }

        [XmlIgnore]
        public int trans_length
        {
            get
            {
                // Mirrors how TTranslation.ToString prints: only the first translation when
                // variants are hidden, otherwise all of them joined by "+", which adds one per
                // separator; translations of length 4 and 5 give 4 + 5 + 1 = 10.
                int res = 0;
                if (trans.Count == 0) res += mod.Length;//для случаем словаря транскрипции, когда в строке перевода стоит скобочка
                if (GlobalParams.hide_wtrans_variants)
                {
                    if (trans.Count > 0) res += trans[0].wrd.Length;
                }
                else
                {
                    for (int i = 0; i < trans.Count; i++)
                    {
                        res += trans[i].wrd.Length;
                        if (i < trans.Count - 1) res += 1;
                    }
                }
                return res;
            }
        }

        [XmlIgnore]
        public int trans_text_length
        {
            get
            {
                return trans_length + text.spaces_before + text.spaces_after;
            }
        }

        [XmlIgnore]
        public int orig_text_length
        {
            get
            {
                // Counts orig.Length rather than orig_length, so the apostrophe rule does not
                // apply here.
                return orig.Length + text.spaces_before + text.spaces_after;
            }
        }

        public TMWord(String s)
        {
            type = new TwrdType();
            prm = new TwrdParam();
            trans = new TTranslation();
            template_ind = -1;
            orig = s;
            // s must be non-null, since ToLower is called on it.
            mod = s.ToLower();
        }

        public void set_symb()
        {
            // Fixes the type as symb and adds the original text as its own translation, so
            // printing shows the symbol unchanged; add throws if is_change has locked the
            // translation list.
            type.set_hard_type(etype.symb);
            trans.add(new TtrnsWord(orig, type.main_type, new TwrdParam(), false, -1,null));
        }

        public TMWord()
        {
            orig = "";
            mod = "";
            template_ind = -1;
            trans = new TTranslation();
            type = new TwrdType();
            prm = new TwrdParam();
        }

        public Object Clone()
        {
            // Deep copy; TTranslation.Clone copies neither trans_count nor is_change, so the
            // copy's list starts unlocked with trans_count 0.
            TMWord o = new TMWord();
            o.orig = orig;
            o.mod = mod;
            o.luid = luid;
            o.trans = (TTranslation)trans.Clone();
            o.template_ind = template_ind;
            o.type = (TwrdType)type.Clone();
            o.prm = (TwrdParam)prm.Clone();
            o.text = (TTextPosition)text.Clone();
            return o;
        }

        public TMWord MyClone(int idx)
        {
            TMWord o = new TMWord();
            o.orig = orig;
            o.mod = mod;
            o.luid = luid;

            o.trans = new TTranslation();

            if (trans.Count != 0)
            {
                // Copies translations from idx onward while they keep the type of trans[idx],
                // stopping at the first different one; with types noun, noun, verb, idx 0 copies
                // two entries and idx 2 copies one. An idx at or past Count copies nothing, while
                // a negative idx makes the indexer throw.
                for (int i = idx; i < trans.Count; i++)
                {
                    if (trans[i].type == trans[idx].type)
                        o.trans.add((TtrnsWord)trans[i].Clone());
                    else
                        break;
                }
            }

            o.template_ind = template_ind;
            // Unlike Clone, the type set is not copied, so the copy starts with an empty TwrdType.
            o.type = new TwrdType();
            o.prm = (TwrdParam)prm.Clone();
            o.text = (TTextPosition)text.Clone();
            return o;
        }

        public override string ToString()
        {
            StringBuilder s=new StringBuilder();
            s.Append(orig); s.Append("/");
            s.Append(mod); s.Append("/");
            s.Append(trans);
            s.Append("{");
            s.Append(type.ToString());
            s.Append("-|-");
            s.Append(prm.ToString());
            s.Append("}");
            return s.ToString();
        }

        public void ToRusString(StringBuilder ss)
        {
            // Appends orig when there is no translation, otherwise the translation text
            // capitalized according to this word's capital parameter.
            if (trans.Count == 0)
                ss.Append(orig);
            else
                ss.Append(trans.ToString(prm.capital.value));
        }

        public void RememberTransCount()
        {
            // Snapshots the current translation count into trans_count; later additions or
            // removals do not update it.
            trans.trans_count = trans.Count;
        }
    }
}
