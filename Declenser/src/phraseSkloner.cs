/*
 * Declines a whole phrase in four passes. It first gives up if any changeable word lacks a
 * template, then hands the caller's parameters to words marked dep_main, then spreads agreement
 * along the phrase's links, and finally declines each word in place through the stored Declenser.
 * The order matters, because links can only pass on parameters that the main word has already
 * received.
 */
namespace RenvaLor
{
    public class phraseSkloner
    {
        private Declenser skl;

        public phraseSkloner(Declenser skl)
        {
            this.skl = skl;
        }
        public string SklonPhrase(TTransPhrase ph, TwrdParam prms)
        {
            bool is_correct = true;
            for (int i = 0; i < ph.words.Count; i++)
            {
                if (ph.words[i].template_ind == -1 && !ph.words[i].prm.find(eparam.unchanged))
                {
                    is_correct = false;
                    break;
                }
            }
            // Returning here leaves the phrase as it was, with no parameters copied.
            if (!is_correct) return ph.ToString();

            for (int i = 0; i < ph.words.Count; i++)
            {
                if (ph.words[i].prm.find(eparam.dep_main))
                {
                    ComplexParam<TwrdParam> dcp = ph.words[i].prm.dontcopy_params;
                    if (dcp == null) ph.words[i].prm.add(prms);
                    else
                    {
                        // Parameters listed in dontcopy_params are held back, and the rest are
                        // added one at a time.
                        for (int p = 0; p < prms.Count; p++)
                        {
                            if (!dcp.value.find(prms[p].param)) ph.words[i].prm.add(prms[p]);
                        }
                    }
                }
            }

            for (int i = 0; i < ph.tlinks.Count; i++)
            {
                TMWord wrd1 = ph.words[ph.tlinks[i].from];
                TMWord wrd2 = ph.words[ph.tlinks[i].to];
                if (!wrd1.prm.find(eparam.unchanged) && !wrd2.prm.find(eparam.unchanged))
                {
                    // The adjective or numeral is always the first argument to CopyRodPadegInfo,
                    // whichever end of the link it sits on. A pronoun linked to a verb is skipped,
                    // and a verb end instead gets SetVerbConj with the other word first. Links
                    // touching an unchanged word are ignored.
                    if (wrd1.type.find(etype.adjective) || wrd1.type.find(etype.numeral))
                    {
                        Declenser.CopyRodPadegInfo(wrd1, wrd2);
                    }
                    if (wrd1.type.find(etype.pronoun) && (!wrd2.type.find(etype.verb)))
                    {
                        Declenser.CopyRodPadegInfo(wrd1, wrd2);
                    }

                    if (wrd2.type.find(etype.noun) && wrd1.type.find(etype.noun))
                    {
                        wrd2.prm.addif(eparam.mnog, wrd1.prm);
                    }
                    if (wrd2.type.find(etype.adjective) || wrd2.type.find(etype.numeral))
                    {
                        Declenser.CopyRodPadegInfo(wrd2, wrd1);
                    }
                    if (wrd2.type.find(etype.verb)) Declenser.SetVerbConj(wrd1, wrd2, false);
                }
            }
            

            for (int i = 0; i < ph.words.Count; i++)
            {
                TMWord wrd = ph.words[i];
                // wrd.orig is passed by ref, so each word's text is replaced inside the phrase
                // before ToString builds the result.
                PhraseSklonHelper(wrd.type.main_type, ref wrd.orig, wrd.prm, wrd.template_ind);
            }
            return ph.ToString();
        }

        private void PhraseSklonHelper(etype type, ref string word, TwrdParam prm, int template_ind)
        {
            // Any other main type has no case here, and the word stays untouched.
            switch (type)
            {
                case etype.noun: Declenser.ApplyNounSklon(skl, ref word, template_ind, prm); return;
                case etype.pronoun: Declenser.ApplyProNounSklon(skl, ref word, template_ind, prm); return;
                case etype.adjective: Declenser.ApplyAdjSklon(skl, ref word, template_ind, prm); return;
                case etype.numeral: Declenser.ApplyNumSklon(skl, ref word, template_ind, prm); return;
                case etype.verb: Declenser.ApplyVerbSklon(skl, ref word, template_ind, prm); return;
            }
        }
    }
}
