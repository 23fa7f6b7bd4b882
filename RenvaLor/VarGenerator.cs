/*
 * Expands a sentence into one variant for each combination of its words' translation types, then
 * merges translation types and parameters into the words. GenerateVariants hands a clone to
 * MakeVariantsArray. MakeVariantsArray lists each word's translation types and steps through every
 * pick of one type per word, using MyInc as an odometer. Each pick becomes a MyClone of the
 * sentence. VBS_PRON translations are typed as verb while variants are built and get their type
 * back afterwards.
 */
#define DEBUG
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace RenvaLor
{
    public class VarGenerator : IStrVariantsGenerator
    {
        public List<TMStr> GenerateVariants(TMStr s)
        {
            int i, j, k, k2;
            List<TMStr> snt;

            // A single-word sentence yields just one clone and skips combination building.
            if (s.Count > 1)
            {
                MakeVariantsArray((TMStr)s.Clone(), out snt);
            }
            else
            {
                snt = new List<TMStr>(1);
                snt.Add((TMStr)s.Clone());
            }

            // The caller's own sentence is changed too: each word's type and prm sets gain every
            // translation's type and prm.
            for (i = 0; i < s.Count; i++)
                for (j = 0; j < s[i].trans.Count; j++)
                {
                    s[i].type.add(s[i].trans[j].type);
                    s[i].prm.add(s[i].trans[j].prm);
                }

            for (j = 0; j < snt.Count; j++)
                for (k = 0; k < snt[j].Count; k++)
                    if (!snt[j].str[k].is_segment)
                    {
                        // Walks translations from last to first, merging each one's prm and type
                        // into the word; segment words are skipped.
                        for (k2 = snt[j][k].trans.Count - 1; k2 >= 0; k2--)
                        {
                            snt[j][k].prm.add(snt[j][k].trans[k2].prm);
                            snt[j][k].type.add(snt[j][k].trans[k2].type);
                        }
                        // снимем игнор перевода частиц там, где их активно используют в варианте
                        snt[j][k].prm.del(eparam.PRM_PARTICLE_UNIQUE_TRANS);
                    }

            // Runs only after all merging on the variants is finished.
            for (j = 0; j < snt.Count; j++)
                snt[j].RememberTransCount();

            return snt;
        }

        // формирование всех возможных вариантов предложения
        private static void MakeVariantsArray(TMStr s, out List<TMStr> snt)
        {
            int i = 0;
            int j;
            TMStr ss;
            TtrnsWord w;

            // A VBS_PRON translation is typed as verb while variants are built and flagged so the
            // pronoun type can be restored afterwards.
            for (; i < s.Count; i++)
            {
                for (j = 0; j < s[i].trans.Count; j++)
                {
                    w = s[i].trans[j];
                    if (w.type == etype.VBS_PRON)
                    {
                        w.type = etype.verb;
                        w.is_was_pronoun = true;
                    }
                    else
                        w.is_was_pronoun = false;
                }
            }

            int kv;
            if (GlobalParams.write_debug)
            {
                // The estimate is the product of translation counts over words with more than one
                // translation; for example, counts 2, 1 and 3 give 6.
                kv = 1;
                for (i = 0; i < s.Count; i++)
                    if (s[i].trans.Count > 1)
                        kv *= s[i].trans.Count;
                System.Diagnostics.Debug.Write("примерное количество вариантов=");
                System.Diagnostics.Debug.WriteLine(kv.ToString());
            }

            snt = new List<TMStr>();

            bool old;
            TwrdType[] indtyp;
            int[] ind;
            etype[] swt;
            bool ok;

            // формирование всех комбинаций частей речи
            if (GlobalParams.write_debug)
            {
                // The hide_wtrans_variants flag is cleared only while the words are printed, then
                // put back to its earlier value.
                old = GlobalParams.hide_wtrans_variants;
                GlobalParams.hide_wtrans_variants = false;
                for (i = 0; i < s.Count; i++)
                {
                    Debug.Write(s[i].orig + "=" + s[i].trans.Count + "      " + s[i] + "  [");
                    for (j = 0; j < s[i].trans.Count; j++)
                        Debug.Write(s[i].trans[j].prm + "] ");
                    Debug.WriteLine("");
                }
                GlobalParams.hide_wtrans_variants = old;
            }

            // indtyp[i] holds the types gathered from word i's translations; ind[i] picks which of
            // them word i takes in the current combination.
            indtyp = new TwrdType[s.Count];
            // Switched off while variants are cloned and set to true afterwards, whatever its
            // earlier value was.
            s.use_virtual_wrd_segment = false;
            for (i = 0; i < s.Count; i++)
            {
                indtyp[i] = new TwrdType();
                for (j = 0; j < s[i].trans.Count; j++)
                    indtyp[i].add(s[i].trans[j].type);
            }

            ind = new int[indtyp.Length];
            swt = new etype[indtyp.Length];
            ok = true;
            // The all-zero combination is cloned first, then MyInc advances the indices until
            // every combination has been cloned; for example, type counts 2 and 3 give 6 variants.
            do
            {
                if (ok)
                {
                    for (i = 0; i < swt.Length; i++)
                        swt[i] = indtyp[i][ind[i]];
                    snt.Add(s.MyClone(swt));
                }
                ok = MyInc(ind, indtyp, 0);
            } while (ok);

            s.use_virtual_wrd_segment = true;

            if (GlobalParams.write_debug)
            {
                System.Diagnostics.Debug.Write("полученное количество вариантов=");
                System.Diagnostics.Debug.WriteLine(snt.Count.ToString());
            }

            // Cloning reads each translation's type as verb, so the pronoun type set aside above is
            // put back on the translations of every built variant.
            for (j = 0; j < snt.Count; j++)
            {
                ss = snt[j];
                for (i = 0; i < ss.Count; i++)
                    for (int k = 0; k < ss[i].trans.Count; k++)
                        if (ss[i].trans[k].is_was_pronoun)
                            ss[i].trans[k].type = etype.VBS_PRON;
            }
        }

        // переход к следующей комбинации индексов частей речи
        private static bool MyInc(int[] ind, TwrdType[] tpa, int i)
        {
            // Odometer step in which position 0 changes fastest. With counts 2 and 3, ind [1,0]
            // overflows at 0, resets to 0 and carries, giving [0,1]. When the last position
            // overflows, the method returns false and enumeration ends.
            ind[i]++;
            if (ind[i] >= tpa[i].Count)
            {
                if (i + 1 < ind.Length)
                {
                    ind[i] = 0;
                    return MyInc(ind, tpa, i + 1);
                }
                else
                    return false;
            }
            else
                return true;
        }
    }
}
