/*
 * Keeps a list of TPronoun entries that can be looked up by word or index and stored as a
 * pipe-separated text file. Load clears the list and rebuilds it from GlobalParams.pronouns_list,
 * then creates the template manager from GlobalParams.pronouns_templates. Save writes the same
 * layout back and then saves those templates, so pns must be set, by Load or the setter, before
 * Save is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;


namespace RenvaLor
{
    public class PronounDB : IPronounDB, IDatabase
    {
        /// <summary>
        /// Entries in file order; indexes from find_id and the indexer are positions here, and
        /// RemoveAt shifts later entries down by one.
        /// </summary>
        List<TPronoun> prons;
        private TemplateManager _pns;


        public PronounDB()
        {
            prons = new List<TPronoun>();
        }

        public TemplateManager pns
        {
            get { return _pns; }
            set { _pns = value; }
        }
        public int Count
        {
            get { return prons.Count; }
        }

        public TPronoun this[int ind]
        {
            get { return prons[ind]; }
        }

        public void add(TPronoun pronoun)
        {
            prons.Add(pronoun);
        }

        /// <summary>
        /// Linear scan that returns the index of the first entry whose word equals w by ordinal
        /// comparison, or -1 when nothing matches or the list is empty.
        /// </summary>
        public int find_id(String w)
        {
            int i;
            int res = -1;

            for (i = 0; i < prons.Count; i++)
            {
                if (prons[i].word == w)
                {
                    res = i;
                    break;
                }
            }

            return res;
        }

        public IDictTranslation find(String w)
        {
            int ind = find_id(w);

            // find_id signals a missing word with -1, which callers of find see as null.
            if (ind == -1) return null;
            else
            {
                return prons[ind];
            }
        }

        public void RemoveAt(int ind)
        {
            prons.RemoveAt(ind);
        }

        public string Name
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public object Load(string path)
        {
            using (StreamReader f = new StreamReader(GlobalParams.pronouns_list))
            {
                String ln = f.ReadLine();

                prons.Clear();
                // The first line holds the entry count, so "3" reserves room for 4 entries;
                // int.Parse throws if the file is empty or that line is not a number.
                prons.Capacity = int.Parse(ln) + 1;
                while ((ln = f.ReadLine()) != null)
                {
                    TPronoun p = new TPronoun(this);
                    // Each later line is word|is_phrase|rod|trans|template_ind, and a line with
                    // fewer than five fields throws IndexOutOfRangeException.
                    String[] toks = ln.Split('|');
                    p.word = toks[0];
                    p.is_phrase = bool.Parse(toks[1]);
                    p.rod = (erod)Enum.Parse(typeof(erod), toks[2]);
                    p.trans = toks[3];
                    p.template_ind = int.Parse(toks[4]);
                    prons.Add(p);
                }
            }

            // Templates are created only after the list has loaded, so if parsing throws, pns
            // keeps its previous value.
            pns = new TemplateManager(GlobalParams.pronouns_templates, 6);

            return this;
        }

        public void Save(string path)
        {
            int i;

            using (StreamWriter f = new StreamWriter(GlobalParams.pronouns_list))
            {
                f.WriteLine(prons.Count);
                TPronoun p; StringBuilder sb = new StringBuilder();
                for (i = 0; i < prons.Count; i++)
                {
                    p = prons[i];
                    // Clears the reused builder so each line starts empty.
                    sb.Length = 0;
                    sb.Append(p.word);
                    sb.Append('|');
                    // The bool and the enum are written as their names, such as "True", which
                    // bool.Parse and Enum.Parse in Load read back.
                    sb.Append(p.is_phrase);
                    sb.Append('|');
                    sb.Append(p.rod);
                    sb.Append('|');
                    sb.Append(p.trans);
                    sb.Append('|');
                    sb.Append(p.template_ind);
                    f.WriteLine(sb.ToString());
                }
            }

            // Throws NullReferenceException if pns was never set.
            pns.SaveTemplates(GlobalParams.pronouns_templates);
        }
    }
}
