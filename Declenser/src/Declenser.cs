/*
 * Declenser keeps one decliner per part of speech, plus a phrase decliner that is handed the
 * Declenser itself, and sends each word translation to the right one. Work arrives through the two
 * variant-processor interfaces. ProcessVariantString walks a structured string's links and adds an
 * econj conjugation to every verb that a link targets, taken from the link's source.
 * ProcessRStringVariant declines each translation of each word by that word's params.
 * ApplyVerbSklon reads prm.conj, the kind of value SetVerbConj adds. Template managers can be
 * swapped or read per decliner, and pronouns are split between the built-in pronoun decliner and a
 * pronoun database taken from ModulesFactory.
 */
using System;

namespace RenvaLor
{
    public class Declenser : IMStrVariantProcessor, IRStrVariantProcessor
    {
        private adjSkloner adjs = new adjSkloner();
        private numSkloner nums = new numSkloner();
        private nounSkloner ns = new nounSkloner();
        private PronounSkloner pns = new PronounSkloner();
        private verbSkloner vers = new verbSkloner();
        /// <summary>
        /// Built in the constructor rather than inline, because phraseSkloner takes this Declenser,
        /// and a field initializer cannot reference this.
        /// </summary>
        private phraseSkloner phs;

        public adjSkloner adjSklon
        {
            get { return adjs; }
        }

        public numSkloner numSklon
        {
            get { return nums; }
        }

        public nounSkloner nounSklon
        {
            get { return ns; }
        }

        public PronounSkloner pronounSklon
        {
            get { return pns; }
        }

        public phraseSkloner phraseSklon
        {
            get { return phs; }
        }

        public verbSkloner verbSklon
        {
            get { return vers; }
        }

        /// <summary>
        /// Pronoun database from ModulesFactory; its template manager and its entries serve
        /// pronouns marked custom_pronoun.
        /// </summary>
        private IPronounDB pronList;

        public Declenser()
        {
            pronList = ModulesFactory.GetModule<IPronounDB>();
            phs = new phraseSkloner(this);
        }

        /// <summary>
        /// The flag chooses which pronoun store gets the manager: true replaces the pronoun
        /// database's manager, false the built-in pronoun decliner's, and the other store keeps its
        /// own.
        /// </summary>
        public void SetTemplateMan(TemplateManager new_tman, bool custom_pronoun)
        {
            if (custom_pronoun) pronList.pns = new_tman;
            else pronounSklon.pns = new_tman;
        }

        /// <summary>
        /// Each supported kind replaces the manager on its matching decliner. etype.pronoun always
        /// reaches the built-in pronoun decliner and never the pronoun database, and any other kind
        /// throws SystemException.
        /// </summary>
        public void SetTemplateMan(TemplateManager new_tman, etype type)
        {
            switch (type)
            {
                case etype.verb: vers.verbs = new_tman; break;
                case etype.noun: ns.nouns = new_tman; break;
                case etype.adjective: adjs.adjs = new_tman; break;
                case etype.numeral: nums.nums = new_tman; break;
                case etype.pronoun: pronounSklon.pns = new_tman; break;
                default: throw new SystemException("Склонение типа " + type + " не поддерживается! Нет менеджера шаблонов!");   
            }
        }


        /// <summary>
        /// Mirrors the setter: true reads the pronoun database's manager, false the built-in
        /// decliner's.
        /// </summary>
        public TemplateManager GetTemplateMan(bool custom_pronoun)
        {
            if (custom_pronoun) return pronList.pns;
            else return pronounSklon.pns;
        }

        public TemplateManager GetTemplateMan(etype type)
        {
            switch (type)
            {
                case etype.verb: return vers.verbs;
                case etype.noun: return ns.nouns;
                case etype.adjective: return adjs.adjs;
                case etype.numeral: return nums.nums;
                case etype.pronoun: return pronounSklon.pns;
                default: throw new SystemException("Склонение типа " + type + " не поддерживается! Нет менеджера шаблонов!"); 
            }
        }


        /// <summary>
        /// Adds one econj value to the verb wrd2's params, chosen from its subject wrd1. Whether
        /// wrd2 is in the past tense decides between past and present values throughout. A wrd1
        /// that is neither a pronoun nor a noun adds nothing.
        /// </summary>
        public static void SetVerbConj(TMWord wrd1, TMWord wrd2, bool is_segment_mnog)
        {
            econj cnj = econj.ec_unknown;
            bool is_past = false;
            if (wrd2.prm.time.value == etime.past) is_past = true;
            // A plural segment as subject overrides everything about wrd1, so the verb gets the
            // plural third-person form for its tense.
            if (is_segment_mnog)
            {
                if (is_past) cnj = econj.ec_we_they_past;
                else cnj = econj.ec_they;
                wrd2.prm.add(cnj);
                return;
            }

            // For a pronoun subject, a plural verb wins first; otherwise the pronoun's mod string
            // picks the form. Example: mod "she" gives ec_she_past with a past verb and
            // ec_he_she_it with a present one.
            if (wrd1.type.find(etype.pronoun))
            {
                if (wrd2.prm.find(eparam.mnog))
                {
                    if (is_past) wrd2.prm.add(econj.ec_we_they_past);
                    else wrd2.prm.add(econj.ec_they);
                    return;
                }

                switch (wrd1.mod)
                {
                    case "i": 
                        if (is_past) cnj = econj.ec_i_he_past;
                        else cnj = econj.ec_i;
                        break;

                    case "you":
                        {
                            // Plural "you" gives ec_you_mnog in the present and the shared plural
                            // past ec_we_they_past in the past.
                            if (wrd1.prm.find(eparam.mnog))
                            {
                                if (is_past) cnj = econj.ec_we_they_past;
                                else cnj = econj.ec_you_mnog;
                                break;
                            }

                            // Singular past "you" is chosen by the pronoun's gender: woman gives
                            // ec_she_past, thing gives ec_we_they_past, and man or unknown gives
                            // ec_i_he_past.
                            if (is_past)
                            {
                                switch (wrd1.prm.rod.value)
                                {
                                    case erod.woman: cnj = econj.ec_she_past; break;
                                    case erod.thing: cnj = econj.ec_we_they_past; break;
                                    default: cnj = econj.ec_i_he_past; break;
                                }
                            }
                            else cnj = econj.ec_you;
                        } break;

                    case "who":
                    case "he":
                    case "she":
                    case "it":
                        {
                            // For "who" in the past none of these checks matches, so cnj stays
                            // ec_unknown, and that value is what gets added.
                            if (is_past)
                            {
                                if (wrd1.mod == "he") cnj = econj.ec_i_he_past;
                                if (wrd1.mod == "she") cnj = econj.ec_she_past;
                                if (wrd1.mod == "it") cnj = econj.ec_it_past;
                            }
                            else cnj = econj.ec_he_she_it;
                        } break;

                    case "we":
                        {
                            if (is_past) cnj = econj.ec_we_they_past;
                            else cnj = econj.ec_we;
                        } break;

                    case "they":
                    case "them":
                        {
                            if (is_past) cnj = econj.ec_we_they_past;
                            else cnj = econj.ec_they;
                        } break;

                    default:
                        {
                            // Only pronouns marked custom_pronoun are resolved here, from their
                            // first translation, which must exist. Any other unrecognised mod
                            // leaves ec_unknown.
                            if (wrd1.prm.find(eparam.custom_pronoun))
                            {
                                erod rd = is_past ? wrd1.trans[0].prm.rod.value : erod.unknown; // род - только в прошедшем времени
                                bool trans_mnog = wrd1.trans[0].prm.find(eparam.mnog);

                                // In the present rd is always unknown, so the translation's plural
                                // flag decides: plural gives ec_they, singular gives ec_he_she_it.
                                // In the past, an unknown gender gives ec_we_they_past.
                                switch (rd)
                                {
                                    case erod.unknown: 
                                        {
                                            if (is_past) cnj = econj.ec_we_they_past;
                                            else
                                            {
                                                if (trans_mnog) cnj = econj.ec_they;
                                                else cnj = econj.ec_he_she_it;
                                            }
                                        } break;
                                    case erod.man: cnj = econj.ec_i_he_past; break;
                                    case erod.woman: cnj = econj.ec_she_past; break;
                                    case erod.thing: cnj = econj.ec_it_past; break;
                                }
                            }
                        } break;
                }
                // Every pronoun path ends here, so the verb always receives some econj, possibly
                // ec_unknown.
                wrd2.prm.add(cnj);
                return;
            }

            // Nouns check the verb's plural flag first, then the noun's own. A singular noun in
            // the present gives ec_he_she_it; in the past its gender picks the form, and an
            // unknown gender leaves ec_unknown.
            if (wrd1.type.find(etype.noun))
            {
                if (wrd2.prm.find(eparam.mnog))
                {
                    if (is_past) wrd2.prm.add(econj.ec_we_they_past);
                    else wrd2.prm.add(econj.ec_they);
                    return;
                }

                if (wrd1.prm.find(eparam.mnog))
                {
                    if (is_past) cnj = econj.ec_we_they_past;
                    else cnj = econj.ec_they;
                }
                else
                {
                    if (!is_past) cnj = econj.ec_he_she_it;
                    else
                    {
                        switch (wrd1.prm.rod.value)
                        {
                            case erod.man: cnj = econj.ec_i_he_past; break;
                            case erod.woman: cnj = econj.ec_she_past; break;
                            case erod.thing: cnj = econj.ec_it_past; break;
                        }
                    }
                }
                wrd2.prm.add(cnj);
                return;
            }
        }

        /// <summary>
        /// Copies case and gender from wrd2 into wrd1, so the target comes first and the source
        /// second. It then hands wrd2's params to addif for the mnog and soul flags.
        /// </summary>
        public static void CopyRodPadegInfo(TMWord wrd1, TMWord wrd2)
        {
            wrd1.prm.add(wrd2.prm.padeg);
            wrd1.prm.add(wrd2.prm.rod);
            wrd1.prm.addif(eparam.mnog, wrd2.prm);
            wrd1.prm.addif(eparam.soul, wrd2.prm);
        }

        

        /// <summary>
        /// Sends one translation to the decliner for its part of speech, using the word's params
        /// and the translation's template index. The result is written back into twt.wrd by ref and
        /// the translation is marked declined. A type outside these five leaves both wrd and
        /// skloned unchanged.
        /// </summary>
        public static void SklonHelper(Declenser skl, TMWord wrd, TtrnsWord twt)
        {
            switch (twt.type)
            {
                case etype.noun: { ApplyNounSklon(skl, ref twt.wrd, twt.template_ind, wrd.prm); twt.skloned = true; } return;
                case etype.pronoun: { ApplyProNounSklon(skl, ref twt.wrd, twt.template_ind, wrd.prm); twt.skloned = true; } return;
                case etype.adjective: { ApplyAdjSklon(skl, ref twt.wrd, twt.template_ind, wrd.prm); twt.skloned = true; } return;
                case etype.numeral: { ApplyNumSklon(skl, ref twt.wrd, twt.template_ind, wrd.prm); twt.skloned = true; } return;
                case etype.verb: { ApplyVerbSklon(skl, ref twt.wrd, twt.template_ind, wrd.prm); twt.skloned = true; } return;
            }
        }

        /// <summary>
        /// A perfective infinitive still goes through SklonVerb with sov forced true. An
        /// imperfective infinitive is left as it is and only gets "не " prefixed when negated, so a
        /// negated imperfective s becomes "не " + s. All other forms pass their sov, tense and
        /// negation flags straight through.
        /// </summary>
        public static void ApplyVerbSklon(Declenser skl, ref string s, int template_ind, TwrdParam prm)
        {
            if (prm.find(eparam.infinitive))
            {
                if (prm.find(eparam.sov))
                {
                    s = skl.vers.SklonVerb(s, prm.conj.value, prm.time.value, true, prm.find(eparam.negate), template_ind);
                }
                else
                    if (prm.find(eparam.negate)) s = "не " + s;
            }
            else
                s = skl.vers.SklonVerb(s, prm.conj.value, prm.time.value, prm.find(eparam.sov), prm.find(eparam.negate), template_ind);
        }

        /// <summary>
        /// A custom pronoun is declined with the pronoun database's template manager. Here
        /// template_ind indexes a database entry, and that entry's own template_ind is the template
        /// used; the case goes in as its integer value. Other pronouns use the built-in decliner
        /// with case, gender and plural.
        /// </summary>
        public static void ApplyProNounSklon(Declenser skl, ref string s, int template_ind, TwrdParam prm)
        {
            if (prm.find(eparam.custom_pronoun))
            {
                s = skl.pronList.pns.Sklon(s, skl.pronList[template_ind].template_ind, (int)prm.padeg.value);
            }
            else
                s = skl.pns.SklonPronoun(s, prm.padeg.value, prm.rod.value, prm.find(eparam.mnog),template_ind);
        }

        public static void ApplyAdjSklon(Declenser skl, ref string s, int template_ind, TwrdParam prm)
        {
            s = skl.adjs.SklonAdj(s, prm.padeg.value, prm.rod.value, prm.find(eparam.mnog), prm.degree.value, prm.find(eparam.soul), template_ind);
        }

        public static void ApplyNumSklon(Declenser skl, ref string s, int template_ind, TwrdParam prm)
        {
            s = skl.nums.SklonNum(s, prm.padeg.value, prm.rod.value, prm.find(eparam.mnog), prm.find(eparam.soul), template_ind);
        }

        public static void ApplyNounSklon(Declenser skl, ref string s, int template_ind, TwrdParam prm)
        {
            // Nouns use only case and plurality; gender is not passed.
            s = skl.ns.SklonNoun(s, prm.padeg.value, prm.find(eparam.mnog), template_ind);
        }

        /// <summary>
        /// Runs the link pass over one variant: for every link whose target is a verb, SetVerbConj
        /// sets the verb's conjugation from the link's source. It always returns false.
        /// </summary>
        public bool ProcessVariantString(TMStr s, int par, int sent, int variant)
        {
            if (GlobalParams.write_debug)
            {
                System.Diagnostics.Debug.WriteLine("--------- Перед подготовкой к склонению ---------- Вариант №" + variant.ToString());
                // Variant hiding is switched off only for the dump, so every translation variant
                // is printed, and the previous setting is then put back.
                bool old_hide_variants = GlobalParams.hide_wtrans_variants;
                GlobalParams.hide_wtrans_variants = false;
                for (int i = 0; i < s.Count; i++) System.Diagnostics.Debug.WriteLine(s[i].ToString());
                System.Diagnostics.Debug.WriteLine("---------\nСтруктура:");
                System.Diagnostics.Debug.WriteLine(s.ToString());
                GlobalParams.hide_wtrans_variants = old_hide_variants;
                System.Diagnostics.Debug.WriteLine("---------             Конец             ---------- Вариант №" + variant.ToString());
            }

            for (int i = 0; i < s.links.Count; i++)
            {
                TMWord wrd1, wrd2;
                bool is_mnog;
                // forwardlink means from indexes a segment: the subject is that segment's main
                // word, and the segment's own plural flag becomes is_mnog. Otherwise from indexes
                // a single word and is_mnog is false.
                if (s.links[i].forwardlink)
                {
                    wrd1 = s.seg[s.links[i].from].main_wrd;
                    is_mnog = s.seg[s.links[i].from].word.prm.find(eparam.mnog);
                }
                else
                {
                    wrd1 = s.words[s.links[i].from];
                    is_mnog = false;
                }

                // backlink likewise means to indexes a segment, and that segment's main word is
                // the target.
                if (s.links[i].backlink)
                {
                    wrd2 = s.seg[s.links[i].to].main_wrd;
                }
                else
                    wrd2 = s.words[s.links[i].to];

                // Example: a plural segment linked to a past-tense verb gives the verb
                // ec_we_they_past, whatever the segment's main word is.
                if (wrd2.type.find(etype.verb)) SetVerbConj(wrd1, wrd2, is_mnog);
            }

            if (GlobalParams.write_debug)
            {
                System.Diagnostics.Debug.WriteLine("--------- После подготовки к склонению ---------- Вариант №" + variant.ToString());
                for (int i = 0; i < s.Count; i++) System.Diagnostics.Debug.WriteLine(s[i].ToString());
                System.Diagnostics.Debug.WriteLine("---------             Конец            ---------- Вариант №" + variant.ToString());
            }
            return false;
        }

        /// <summary>
        /// Declines every translation of every word in place from that word's params; words marked
        /// unchanged are skipped entirely.
        /// </summary>
        public void ProcessRStringVariant(TRStr s, int par, int sent, int variant)
        {
            for (int w = 0; w < s.words.Count; w++)
            {
                TMWord wrd = s[w];

                if (wrd.prm.find(eparam.unchanged)) continue;

                for (int t = 0; t < wrd.trans.Count; t++)
                {
                    TtrnsWord ttw = wrd.trans[t];
                    // Translations already declined are skipped, so running this again on the same
                    // string never declines a word twice.
                    if (ttw.skloned) continue;

                    if (ttw.is_phrase)
                    {
                        // SklonPhrase returns the text rather than updating ttw, so the result is
                        // stored and the translation is marked declined here.
                        ttw.wrd = phs.SklonPhrase(ttw.tphrase, wrd.prm);
                        ttw.skloned = true;
                    }
                    else SklonHelper(this, wrd, ttw);
                }
            }
        }
    }
}
