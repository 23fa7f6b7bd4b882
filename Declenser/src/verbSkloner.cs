/*
 * Conjugates verbs from base.verbs and keeps a map from words to their perfective forms, read from
 * base.svfs when built and written back by saveSovForms. SklonVerb turns tense, person and aspect
 * into a slot from 0 to 25, then joins an optional "не ", an optional auxiliary "быть" for the
 * imperfective future, and the table form. SetSovForm changes the map only in memory until
 * saveSovForms runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections;

namespace RenvaLor
{
    public class verbSkloner
    {
        public TemplateManager verbs;
        public SortedList svf;
        /// <summary>
        /// tmp_bit is conjugated as the auxiliary in front of imperfective future forms and never
        /// gets an auxiliary itself.
        /// </summary>
        private static string tmp_bit = "быть";

        public verbSkloner()
        {
            verbs = new TemplateManager(GlobalParams.db_path + "base.verbs",26);
            svf = new SortedList();
            using (StreamReader f = new StreamReader(GlobalParams.db_path + "base.svfs")){
                string s;
                while ((s=f.ReadLine())!=null){
                    // Each line must have the form key|value, because a line without '|' throws on
                    // tmp[1]. A repeated key keeps its last value.
                    string[] tmp = s.Split('|');
                    svf[tmp[0]] =tmp[1];
                }
            }
        }

        public void saveSovForms()
        {
            // The current file is copied to base.svfs.backup before it is overwritten, so the
            // previous contents survive one save.
            File.Delete(GlobalParams.db_path + "base.svfs.backup");
            File.Copy(GlobalParams.db_path + "base.svfs",GlobalParams.db_path + "base.svfs.backup", true);
            using (StreamWriter f = new StreamWriter(GlobalParams.db_path + "base.svfs")) {
                StringBuilder val = new StringBuilder();
                IDictionaryEnumerator ide = svf.GetEnumerator();
                // SortedList enumerates in key order, so the saved file comes out sorted by key.
                while (ide.MoveNext()){
                    val.Length = 0;
                    val.Append((string)ide.Key);
                    val.Append('|');
                    val.Append((string)ide.Value);                    
                    f.WriteLine(val);                
                }
            }
        }

        public string ToSovForm(string s)
        {
            // A word with no mapping is treated as its own perfective form.
            if (svf.Contains(s)) return (string)(svf[s]);
            else return s;
        }

        public void SetSovForm(string s, string nw)
        {
            svf[s] = nw;
        }


        public string SklonVerb(string s, econj conj, etime time, bool is_sov, bool is_negate, int template)
        {
            // Slots: 0-3 imperfective past, 4-7 perfective past, 8-13 present, 14-19 imperfective
            // future, 20-25 perfective future. For example, perfective past with ec_she_past gives
            // 4 + 1 = 5.
            int add = 0;
            string neg_out = "";
            switch (time)
            {
                case etime.past:
                    if (is_sov) add = 4;
                    else add = 0;
                    // Any other conj, including ec_unknown, stays on the block's first slot.
                    switch (conj)
                    {
                        case econj.ec_she_past: add += 1; break;
                        case econj.ec_it_past: add += 2; break;
                        case econj.ec_we_they_past: add += 3; break;
                    } break;
                case etime.present:
                case etime.none:
                    {
                        switch (conj)
                        {
                            // ec_unknown shares the he_she_it slot here and in both future blocks.
                            case econj.ec_unknown: add = 9; break;
                            case econj.ec_i: add = 8; break;
                            case econj.ec_he_she_it: add = 9; break;
                            case econj.ec_you: add = 10; break;
                            case econj.ec_we: add = 11; break;
                            case econj.ec_you_mnog: add = 12; break;
                            case econj.ec_they: add = 13; break;
                        }
                    } break;
                case etime.future:
                    {
                        if (is_sov)
                        {
                            switch (conj)
                            {
                                case econj.ec_unknown: add = 21; break;
                                case econj.ec_i: add = 20; break;
                                case econj.ec_he_she_it: add = 21; break;
                                case econj.ec_you: add = 22; break;
                                case econj.ec_we: add = 23; break;
                                case econj.ec_you_mnog: add = 24; break;
                                case econj.ec_they: add = 25; break;
                            }
                        }
                        else
                        {
                            switch (conj)
                            {
                                case econj.ec_unknown: add = 15; break;
                                case econj.ec_i: add = 14; break;
                                case econj.ec_he_she_it: add = 15; break;
                                case econj.ec_you: add = 16; break;
                                case econj.ec_we: add = 17; break;
                                case econj.ec_you_mnog: add = 18; break;
                                case econj.ec_they: add = 19; break;
                            }
                            // The auxiliary is conjugated with template 1 and no negation. "не "
                            // is added in front of it afterwards, so the negation comes before the
                            // auxiliary.
                            if (s != tmp_bit) neg_out = SklonVerb(tmp_bit, conj, time, is_sov, false, 1);
                        }
                    } break;
            }

            if (neg_out.Length != 0) neg_out += " ";
            if (is_negate) neg_out = "не " + neg_out;

            // With no tense, a perfective request returns the svf mapping and ignores the
            // template.
            if (time == etime.none)
            {
                if (is_sov) return neg_out + ToSovForm(s);
            }

            // Without a template, the word itself comes back, still carrying any negation and
            // auxiliary.
            if (template == -1) return neg_out + s;

            if (is_sov)
            {
                if (time == etime.future)
                {
                    // If the perfective slot holds the same word as s, the verb is treated as
                    // imperfective. In the future, s gets the auxiliary rebuilt with negation in
                    // front. Other tenses are redone by recursion without is_sov, which for the
                    // past moves the read from slots 4-7 to 0-3.
                    if ((verbs[template, add] == s))
                    {
                        is_sov = false;
                        if (s != tmp_bit) neg_out = SklonVerb(tmp_bit, conj, time, is_sov, is_negate, 1);
                        if (neg_out.Length != 0) neg_out += " ";
                        return neg_out + s;
                    }
                    else return neg_out + verbs[template, add];
                }
                else
                {
                    if ((verbs[template, add] == s))
                    {
                        is_sov = false;
                        return SklonVerb(s, conj, time, is_sov, is_negate, template);
                    }
                    else return neg_out + verbs[template, add];
                }
            }

            else return neg_out + verbs[template, add];
        }
    }
}
