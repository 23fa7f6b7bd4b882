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

        private IPronounDB pronList;

        public Declenser()
        {
            pronList = ModulesFactory.GetModule<IPronounDB>();
            phs = new phraseSkloner(this);
        }

        public void SetTemplateMan(TemplateManager new_tman, bool custom_pronoun)
        {
            if (custom_pronoun) pronList.pns = new_tman;
            else pronounSklon.pns = new_tman;
        }

        public void SetTemplateMan(TemplateManager new_tman, etype type)
        {
            switch (type)
            {
                case etype.etVerb: vers.verbs = new_tman; break;
                case etype.etNoun: ns.nouns = new_tman; break;
                case etype.etAdjective: adjs.adjs = new_tman; break;
                case etype.etNumber: nums.nums = new_tman; break;
                case etype.etPronoun: pronounSklon.pns = new_tman; break;
                default: throw new SystemException("Склонение типа " + type + " не поддерживается! Нет менеджера шаблонов!");   
            }
        }


        public TemplateManager GetTemplateMan(bool custom_pronoun)
        {
            if (custom_pronoun) return pronList.pns;
            else return pronounSklon.pns;
        }

        public TemplateManager GetTemplateMan(etype type)
        {
            switch (type)
            {
                case etype.etVerb: return vers.verbs;
                case etype.etNoun: return ns.nouns;
                case etype.etAdjective: return adjs.adjs;
                case etype.etNumber: return nums.nums;
                case etype.etPronoun: return pronounSklon.pns;
                default: throw new SystemException("Склонение типа " + type + " не поддерживается! Нет менеджера шаблонов!"); 
            }
        }


        public static void SetVerbConj(TMWord wrd1, TMWord wrd2, bool is_segment_mnog)
        {
            econj cnj = econj.ecInf;
            bool is_future = false;
            if (wrd2.prm.time.value == etime.etFuture) is_future = true;
            if (is_segment_mnog)
            {
                if (is_future) cnj = econj.ecPrFormMnog;
                else cnj = econj.ecThirdMnog;
                wrd2.prm.add(cnj);
                return;
            }

            if (wrd1.type.find(etype.etPronoun))
            {
                if (wrd2.prm.find(eparam.ecOboth))
                {
                    if (is_future) wrd2.prm.add(econj.ecPrFormMnog);
                    else wrd2.prm.add(econj.ecThirdMnog);
                    return;
                }

                switch (wrd1.mod)
                {
                    case "i": 
                        if (is_future) cnj = econj.ecPrFormM;
                        else cnj = econj.ecFirstEdn;
                        break;

                    case "you":
                        {
                            if (wrd1.prm.find(eparam.ecUvt))
                            {
                                if (is_future) cnj = econj.ecPrFormMnog;
                                else cnj = econj.ecSecondMnog;
                                break;
                            }

                            if (is_future)
                            {
                                switch (wrd1.prm.rod.value)
                                {
                                    case erod.erZhen: cnj = econj.ecPrFormF; break;
                                    case erod.erSrWithoutAO: cnj = econj.ecPrFormMnog; break;
                                    default: cnj = econj.ecPrFormM; break;
                                }
                            }
                            else cnj = econj.ecSecondEdn;
                        } break;

                    case "who":
                    case "he":
                    case "she":
                    case "it":
                        {
                            if (is_future)
                            {
                                if (wrd1.mod == "he") cnj = econj.ecPrFormM;
                                if (wrd1.mod == "she") cnj = econj.ecPrFormF;
                                if (wrd1.mod == "it") cnj = econj.ecPrFormIsZh;
                            }
                            else cnj = econj.ecThirdEdn;
                        } break;

                    case "we":
                        {
                            if (is_future) cnj = econj.ecPrFormMnog;
                            else cnj = econj.ecFirstMnog;
                        } break;

                    case "they":
                    case "them":
                        {
                            if (is_future) cnj = econj.ecPrFormMnog;
                            else cnj = econj.ecThirdMnog;
                        } break;

                    default:
                        {
                            if (wrd1.prm.find(eparam.ecOtvlch))
                            {
                                erod rd = wrd1.trans[0].prm.rod.value;
                                bool oburd = wrd1.trans[0].prm.find(eparam.ecUvt);

                                switch (rd)
                                {
                                    case erod.erNONE: 
                                        {
                                            if (is_future) cnj = econj.ecPrFormMnog;
                                            else
                                            {
                                                if (oburd) cnj = econj.ecThirdMnog;
                                                else cnj = econj.ecThirdEdn;
                                            }
                                        } break;
                                    case erod.erMuzh: cnj = econj.ecPrFormM; break;
                                    case erod.erZhen: cnj = econj.ecPrFormF; break;
                                    case erod.erSrWithoutAO: cnj = econj.ecPrFormIsZh; break;
                                }
                            }
                        } break;
                }
                wrd2.prm.add(cnj);
                return;
            }

            if (wrd1.type.find(etype.etNoun))
            {
                if (wrd2.prm.find(eparam.ecOboth))
                {
                    if (is_future) wrd2.prm.add(econj.ecPrFormMnog);
                    else wrd2.prm.add(econj.ecThirdMnog);
                    return;
                }

                if (wrd1.prm.find(eparam.ecUvt))
                {
                    if (is_future) cnj = econj.ecPrFormMnog;
                    else cnj = econj.ecThirdMnog;
                }
                else
                {
                    if (!is_future) cnj = econj.ecThirdEdn;
                    else
                    {
                        switch (wrd1.prm.rod.value)
                        {
                            case erod.erMuzh: cnj = econj.ecPrFormM; break;
                            case erod.erZhen: cnj = econj.ecPrFormF; break;
                            case erod.erSrWithoutAO: cnj = econj.ecPrFormIsZh; break;
                        }
                    }
                }
                wrd2.prm.add(cnj);
                return;
            }
        }

        public static void CopyRodPadegInfo(TMWord wrd1, TMWord wrd2)
        {
            wrd1.prm.add(wrd2.prm.padeg);
            wrd1.prm.add(wrd2.prm.rod);
            wrd1.prm.addif(eparam.ecUvt, wrd2.prm);
            wrd1.prm.addif(eparam.ecIsSokr, wrd2.prm);
        }

        

        public static void SklonHelper(Declenser skl, TMWord wrd, TtrnsWord twt)
        {
            switch (twt.type)
            {
                case etype.etNoun: { ApplyNounSklon(skl, ref twt.wrd, twt.template_ind, wrd.prm); twt.skloned = true; } return;
                case etype.etPronoun: { ApplyProNounSklon(skl, ref twt.wrd, twt.template_ind, wrd.prm); twt.skloned = true; } return;
                case etype.etAdjective: { ApplyAdjSklon(skl, ref twt.wrd, twt.template_ind, wrd.prm); twt.skloned = true; } return;
                case etype.etNumber: { ApplyNumSklon(skl, ref twt.wrd, twt.template_ind, wrd.prm); twt.skloned = true; } return;
                case etype.etVerb: { ApplyVerbSklon(skl, ref twt.wrd, twt.template_ind, wrd.prm); twt.skloned = true; } return;
            }
        }

        public static void ApplyVerbSklon(Declenser skl, ref string s, int template_ind, TwrdParam prm)
        {
            if (prm.find(eparam.ecInf))
            {
                if (prm.find(eparam.ecSov))
                {
                    s = skl.vers.SklonVerb(s, prm.conj.value, prm.time.value, true, prm.find(eparam.ecNeg), template_ind);
                }
                else
                    if (prm.find(eparam.ecNeg)) s = "не " + s;
            }
            else
                s = skl.vers.SklonVerb(s, prm.conj.value, prm.time.value, prm.find(eparam.ecSov), prm.find(eparam.ecNeg), template_ind);
        }

        public static void ApplyProNounSklon(Declenser skl, ref string s, int template_ind, TwrdParam prm)
        {
            if (prm.find(eparam.ecOtvlch))
            {
                s = skl.pronList.pns.Sklon(s, skl.pronList[template_ind].template_ind, (int)prm.padeg.value);
            }
            else
                s = skl.pns.SklonPronoun(s, prm.padeg.value, prm.rod.value, prm.find(eparam.ecUvt),template_ind);
        }

        public static void ApplyAdjSklon(Declenser skl, ref string s, int template_ind, TwrdParam prm)
        {
            s = skl.adjs.SklonAdj(s, prm.padeg.value, prm.rod.value, prm.find(eparam.ecUvt), prm.degree.value, prm.find(eparam.ecIsSokr), template_ind);
        }

        public static void ApplyNumSklon(Declenser skl, ref string s, int template_ind, TwrdParam prm)
        {
            s = skl.nums.SklonNum(s, prm.padeg.value, prm.rod.value, prm.find(eparam.ecUvt), prm.find(eparam.ecIsSokr), template_ind);
        }

        public static void ApplyNounSklon(Declenser skl, ref string s, int template_ind, TwrdParam prm)
        {
            s = skl.ns.SklonNoun(s, prm.padeg.value, prm.find(eparam.ecUvt), template_ind);
        }

        public bool ProcessVariantString(TMStr s, int par, int sent, int variant)
        {
            if (GlobalParams.write_debug)
            {
                System.Diagnostics.Debug.WriteLine("--------- Перед подготовкой к склонению ---------- Вариант №" + variant.ToString());
                bool tmp_b = GlobalParams.hide_wtrans_variants;
                GlobalParams.hide_wtrans_variants = false;
                for (int i = 0; i < s.Count; i++) System.Diagnostics.Debug.WriteLine(s[i].ToString());
                System.Diagnostics.Debug.WriteLine("---------\nСтруктура:");
                System.Diagnostics.Debug.WriteLine(s.ToString());
                GlobalParams.hide_wtrans_variants = tmp_b;
                System.Diagnostics.Debug.WriteLine("---------             Конец             ---------- Вариант №" + variant.ToString());
            }

            for (int i = 0; i < s.links.Count; i++)
            {
                TMWord wrd1, wrd2;
                bool is_mnog;
                if (s.links[i].forwardlink)
                {
                    wrd1 = s.seg[s.links[i].from].main_wrd;
                    is_mnog = s.seg[s.links[i].from].word.prm.find(eparam.ecUvt);
                }
                else
                {
                    wrd1 = s.words[s.links[i].from];
                    is_mnog = false;
                }

                if (s.links[i].backlink)
                {
                    wrd2 = s.seg[s.links[i].to].main_wrd;
                }
                else
                    wrd2 = s.words[s.links[i].to];

                if (wrd2.type.find(etype.etVerb)) SetVerbConj(wrd1, wrd2, is_mnog);
            }

            if (GlobalParams.write_debug)
            {
                System.Diagnostics.Debug.WriteLine("--------- После подготовки к склонению ---------- Вариант №" + variant.ToString());
                for (int i = 0; i < s.Count; i++) System.Diagnostics.Debug.WriteLine(s[i].ToString());
                System.Diagnostics.Debug.WriteLine("---------             Конец            ---------- Вариант №" + variant.ToString());
            }
            return false;
        }

        public void ProcessRStringVariant(TRStr s, int par, int sent, int variant)
        {
            for (int w = 0; w < s.words.Count; w++)
            {
                TMWord wrd = s[w];

                if (wrd.prm.find(eparam.ecIgn)) continue;

                for (int t = 0; t < wrd.trans.Count; t++)
                {
                    TtrnsWord ttw = wrd.trans[t];
                    if (ttw.skloned) continue;

                    if (ttw.is_phrase)
                    {
                        ttw.wrd = phs.SklonPhrase(ttw.tphrase, wrd.prm);
                        ttw.skloned = true;
                    }
                    else SklonHelper(this, wrd, ttw);
                }
            }
        }
    }
}
