/*
 * Keeps the ordered list of candidate translations for one word, with operations that reorder,
 * filter and print it. The first entry has a special role: when variants are hidden only it is
 * printed, and its parameters decide whether capitalization applies at all. Otherwise printing
 * joins all entries with "+". The is_change flag locks the list, but only add, RemoveAt,
 * RemoveExcept and check test it; the other removal and reordering methods work regardless of the
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace RenvaLor
{
    [Serializable]
    public class TTranslation : ICloneable
    {
        public List<TtrnsWord> trans;

        /// <summary>
        /// Set from outside, for example by TMWord.RememberTransCount; nothing in this class reads
        /// or updates it, and Clone does not copy it.
        /// </summary>
        public int trans_count;

        private bool can_change=true;

        private void Swap(int ind1, int ind2)
        {
            TtrnsWord t;
            t = trans[ind1];
            trans[ind1] = trans[ind2];
            trans[ind2] = t;
        }

        public bool SetFirst(TTranslationId id)
        {
            // Needs at least two entries; returns false when the list is shorter or when no id
            // matches.
            if (!(trans.Count > 1)) return false;
            int i;
            bool b = false;
            // Finds the first entry whose id equals id, compared with ==.
            for (i = 0; i < trans.Count; i++)
                if (trans[i].id == id) { b = true; break; }
            if (!b) return false;

            // Inserts first, then removes at i + 1 because the insert shifted the old entry one
            // place right; moving c in [a, b, c] (i = 2) gives [c, a, b, c] and then [c, a, b].
            trans.Insert(0, trans[i]);
            trans.RemoveAt(i + 1);
            return true;
        }

        public void SortByType()
        {
            if (trans.Count == 0) return;
            // Bubble sort into descending etype order; swapping only strictly smaller neighbours
            // keeps entries of equal type in their original order, so same-typed entries end up
            // contiguous, which is the run TMWord.MyClone copies.
            for (int i = 0; i < trans.Count - 1; i++)
                for (int j = 0; j < trans.Count - 1; j++)
                    if (trans[j].type < trans[j + 1].type)
                    {
                        Swap(j, j + 1);
                    }
        }

        public bool is_change
        {
            get { return can_change; }
            set { can_change = value; }
        }

        public int Count
        {
            get { return trans.Count; }
        }

        public Object Clone()
        {
            // Deep copy with capacity preset to the current count; is_change and trans_count are
            // not copied, so the copy starts unlocked with trans_count 0.
            TTranslation o = new TTranslation(trans.Count);
            for(int i=0; i<trans.Count; i++)
                o.trans.Add((TtrnsWord)trans[i].Clone());
            return o;
        }

        public TTranslation()
        {
           trans = new List<TtrnsWord>();
        }

        public TTranslation(int count )
        {
            trans = new List<TtrnsWord>(count);
        }

        public void RemoveByWord(string word)
        {
            // Removes only the first entry whose wrd equals word, and does nothing if none
            // matches.
            for (int i = 0; i < trans.Count; i++)
            {
                if (trans[i].wrd == word)
                {
                    trans.RemoveAt(i);
                    break;
                }
            }
        }

        public void RemoveByType(etype type)
        {
            // Removes only the first entry of the given type, and does nothing if none matches.
            for (int i = 0; i < trans.Count; i++)
            {
                if (trans[i].type == type)
                {
                    trans.RemoveAt(i);
                    break;
                }
            }
        }

        public void RemoveExcept(int ind)
        {
            if( !can_change ) throw new Exception("TTranslation.RemoveExcept: Попытка измения значения!");
            // Keeps just the entry at ind; an invalid ind makes the List indexer throw before
            // anything is cleared.
            TtrnsWord t = trans[ind];
            trans.Clear();
            trans.Add(t);
        }

        public void RemoveAt(int ind)
        {
            if (!can_change) throw new Exception("TTranslation.RemoveAt: Попытка измения значения!");
            trans.RemoveAt(ind);
        }

        public void RemoveExceptType(etype type)
        {
            // Removes every entry of another type; i-- revisits the slot that the removal shifted
            // the next entry into.
            for (int i = 0; i < trans.Count; i++)
            {
                if (trans[i].type != type)
                {
                    trans.RemoveAt(i);
                    i--;
                }
            }
        }

        public TtrnsWord this[int ind]
        {
            get 
            {
                // Range check that puts the index in the message and throws before the List's own
                // exception would.
                if (ind < 0 || ind >= trans.Count) 
                    throw new Exception("TTranslation: Выход за пределы массива!!! " + ind);
                if( trans.Count==0 ) 
                    throw new Exception("TTranslation: Массив пуст!!!");
                return trans[ind];
            }
        }

        public void add(TtrnsWord w)
        {
            if (!can_change) throw new Exception("TTranslation.add: Попытка измения значения!");
            trans.Add(w);
        }

        public void add(TTranslation transes)
        {
            if (!can_change) throw new Exception("TTranslation.add: Попытка измения значения!");
            // Appends the same TtrnsWord objects rather than clones, so both translations share
            // them afterwards.
            for (int i = 0; i < transes.Count; i++)
                trans.Add(transes[i]);
        }

        public string ToString(ecapital capital)
        {
            // Short path: plain capitalization with a single entry, or hidden variants, returns
            // the first wrd unchanged, or "" when the list is empty.
            if(capital==ecapital.plain && (trans.Count == 1 || GlobalParams.hide_wtrans_variants))
                if(trans.Count!=0) 
                    return trans[0].wrd;
                else return "";
            else
            {
                // If the first entry carries custom_pronoun, no entry is capitalized.
                bool pronoun = false;
                if( trans.Count > 0 )
                    pronoun = trans[0].prm.find(eparam.custom_pronoun);

                if (GlobalParams.hide_wtrans_variants)
                {
                    if (trans.Count != 0)
                    {
                        if( pronoun )
                            return trans[0].wrd;
                        else
                            return Capitalize(trans[0].wrd, capital);
                    }
                    else
                        return "";
                }
                else
                {
                    // With entries house and home and ecapital.capital, the result is
                    // "House+Home".
                    StringBuilder ss = new StringBuilder();

                    for (int i = 0; i < trans.Count; i++)
                    {
                        if (pronoun)
                            ss.Append(trans[i].wrd);
                        else
                            Capitalize(ss, trans[i].wrd, capital);

                        if (i != trans.Count - 1) ss.Append("+");
                    }

                    return ss.ToString();
                }
            }
        }

        public static string Capitalize(string word, ecapital capital)
        {
            // all_capital upper-cases the whole word; the remaining values go through the builder
            // overload, which handles capital and mixed.
            if (capital == ecapital.plain) return word;
            else if (capital == ecapital.all_capital)
                return word.ToUpper();
            else
            {
                System.Text.StringBuilder s = new System.Text.StringBuilder(word.Length + 1);
                Capitalize(s, word, capital);
                return s.ToString();
            }
        }

        public static void Capitalize(System.Text.StringBuilder s, string word, ecapital capital)
        {

            // capital and mixed both upper-case only the first character; an empty word adds
            // nothing, and values not listed in the switch add nothing either.
            switch (capital)
            {
                case ecapital.plain:
                    s.Append(word);
                    break;
                case ecapital.capital:
                case ecapital.mixed:
                    if (word.Length > 0)
                    {
                        s.Append(Char.ToUpper(word[0]));
                        s.Append(word.Substring(1, word.Length - 1));
                    }

                    break;

                case ecapital.all_capital:
                    s.Append(word.ToUpper());
                    break;

            }
        }

        public override string ToString()
        {
            // Produces the same text as ToString(ecapital.plain): the first wrd when variants are
            // hidden, otherwise all entries joined by "+".
            if (GlobalParams.hide_wtrans_variants)
            {
                if(trans.Count!=0)
                return trans[0].wrd;
                else return "";
            }
            else
            {
                StringBuilder s = new StringBuilder();
            
                int last = trans.Count - 1;
                for (int i = 0; i < trans.Count; i++)
                {
                    s.Append(trans[i].wrd);
                    if (i != last) s.Append("+");
                }
                return s.ToString();
            }
        }

        public void check(TwrdType typs, TwrdParam prm, bool check_passive)
        {
            // Filters the list in two steps: it first drops entries whose type is not in typs,
            // then, when typs includes verb and prm has ing_form, time or time_en, drops every
            // entry that is not a verb.
            if (!can_change) throw new Exception("TTranslation.check: Попытка измения значения!");

            int i;
            int[] to_del=null;
            int to_del_i=0;
            for (i = 0; i < trans.Count; i++)
            {
                if (typs.find(trans[i].type) == false)
                {
                    // Allocated only on the first miss, and sized for the worst case of removing
                    // every entry.
                    if(to_del==null) to_del=new int[trans.Count];
                    to_del[to_del_i] = i;
                    to_del_i++; 
                }
            }

            if (to_del != null)
            {
                //массив to_del упорядочен по возрастанию i
                for (i = 0; i < to_del_i; i++)
                {
                    // Each removal shifts later entries one place left, so the indices still to
                    // use are decremented; with to_del [1, 3] it removes 1, the list becomes [0,
                    // 2], and it then removes 2, the entry that was first at 3.
                    trans.RemoveAt(to_del[i]);
                    for (int j = i; j < to_del_i; j++)
                        to_del[j]--;
                }
            }

            if (typs.find(etype.verb))
            {
                if (prm.find(eparam.ing_form)
                    || prm.find(eparam.time)
                    || prm.find(eparam.time_en))
                {
                    for (i = 0; i < trans.Count; i++)
                        if (trans[i].type != etype.verb)
                        {
                            trans.RemoveAt(i);
                            i--;
                        }
                }
            }
        }
    }
}
