/*
 * Builds the translation variants of one word through a fixed chain of fallbacks. Contraction
 * pieces are first rewritten to full words. A capitalised word not yet marked custom_pronoun is
 * then tried in the pronoun DB, with any trailing 's removed, and symbol words stop there. The
 * dictionary is searched for the whole form, then for the base form from the morphology module;
 * after that the ending guesses a part of speech, and an unknown-type variant is the last resort.
 */
using System;
using System.Collections.Generic;
using RenvaLor;


namespace RenvaLor
{
    public class WordTranslator : IWordTranslator
    {
        /// <summary>
        /// Static and shared by all instances; each constructor re-assigns the same six keys, so
        /// the table does not grow.
        /// </summary>
        static Dictionary<string, etype[]> word_types = new Dictionary<string, etype[]>();
        /// <summary>
        /// Keys must match the whole w.mod exactly and case-sensitively, so a split 'didn' + ''t'
        /// becomes 'did' + 'not'.
        /// </summary>
        Dictionary<string, string> replaces = new Dictionary<string, string>();
        IDictionaryDb bse = null;
        IPronounDB pronList = null;
        IMorph morph=null;
        /// <summary>
        /// Fixed params handed to pronoun translations, built once with is_change cleared; this one
        /// also carries dep_dep and is used for the 's form.
        /// </summary>
        TwrdParam dep_cust_pronoun = null;
        TwrdParam cust_pronoun = null;
            
        public WordTranslator()
        {
            bse = ModulesFactory.GetModule<IDictionaryDb>();
            pronList = ModulesFactory.GetModule<IPronounDB>();
            morph = ModulesFactory.GetModule<IMorph>();
            dep_cust_pronoun = new TwrdParam(eparam.dep_dep);
            dep_cust_pronoun.add(eparam.custom_pronoun);
            dep_cust_pronoun.is_change = false;
            cust_pronoun = new TwrdParam(eparam.custom_pronoun);
            cust_pronoun.is_change = false;
            Init_word_types_Dictionary();
            InitReplacesDictionary();
        }

        /// <summary>
        /// No key is a suffix of another, so at most one entry can match any word and enumeration
        /// order does not matter.
        /// </summary>
        static void Init_word_types_Dictionary()
        {
            word_types["ing"] = new etype[] { etype.verb, etype.adjective, etype.noun };
            word_types["ed"] = new etype[] { etype.verb, etype.adjective };
            word_types["tion"] = new etype[] { etype.noun };
            word_types["ly"] = new etype[] { etype.adverb };
            word_types["est"] = new etype[] { etype.adjective };
            word_types["er"] = new etype[] { etype.noun, etype.adjective };
        }

        void InitReplacesDictionary()
        {
            replaces["didn"] = "did";
            replaces["wouldn"] = "would";
            replaces["shouldn"] = "should";
            replaces["'t"] = "not";
            replaces["wasn"] = "was";
            replaces["weren"] = "were";
            replaces["aren"] = "are";
            replaces["isn"] = "is";
            replaces["don"] = "do";
            replaces["hadn"] = "had";
            replaces["haven"] = "have";
            replaces["mustn"] = "must";
            replaces["couldn"] = "could";
            replaces["'ve"] = "have";
            replaces["'re"] = "are";
            replaces["'m"] = "am";
         }

        /// <summary>
        /// Returns true as soon as a suffix matches, even when AppendSomeTrans adds nothing, so the
        /// unknown fallback is then skipped.
        /// </summary>
        bool TryFindWordType(TMWord w)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, etype[]> pair in word_types)
            {
                if (w.mod.EndsWith(pair.Key))
                {
                    for (int i = 0; i < pair.Value.Length; i++)
                        AppendSomeTrans(w, pair.Value[i]);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds only when the word has no variants yet, so for a multi-type suffix just the first
        /// type is used: 'running' with no earlier variant gets a single verb variant.
        /// </summary>
        static void AppendSomeTrans(TMWord w, etype wtype)
        {
            if (w.trans.Count == 0) 
                w.trans.add(new TtrnsWord(w.mod, wtype, new TwrdParam(), false, -1, null));
        }

        public void FindWordTrans(TMWord w, bool use_all_variants)
        {
            // замена сокращённых форм на полные слова
            string word_replace;
            // Runs before every lookup, so later steps and callers see the full word.
            if (replaces.TryGetValue(w.mod, out word_replace))
                w.mod = word_replace;

            // заглавное слово - пробуем найти его среди местоимений
            if (w.prm.capital.value != ecapital.plain && !w.prm.find(eparam.custom_pronoun))
            {
                // отрезаем 's и ищем оставшуюся часть среди местоимений
                if (w.mod.EndsWith("'s"))
                {
                    // Drops the last two characters, so 'He's' becomes 'He'.
                    string mod_without_s = w.mod.Remove(w.mod.Length - 2);

                    IDictTranslation trans = pronList.find(mod_without_s);
                    if (trans != null)
                    {
                        w.trans.add(trans.GetTranslations(null, dep_cust_pronoun));
                        // Without use_all_variants a pronoun match ends the lookup; with it
                        // dictionary forms are added as well.
                        if (!use_all_variants) return;
                    }
                }
                else
                {
                    IDictTranslation trans = pronList.find(w.mod);
                    if (trans != null)
                    {
                        w.trans.add(trans.GetTranslations(null, cust_pronoun));
                        if (!use_all_variants) return;
                    }
                }
       
            }

            // здесь наше слово спец. Его не морфологизируем и не смотрим в transl
            if (w.type.is_symbol) return;

            // ищем встречено ли слоов целиком
            IDictTranslation word = bse.Find(w.mod);
            // A whole-word hit does not end the search, so base-form variants may be added below
            // as well.
            if (word != null)
                w.trans.add(word.GetTranslations(null, null));

            // ищем основную форму слова(также одновременно ищем другие параметры слова)
            etype[] to_param_t = null;
            TwrdParam to_param = null;
            bool is_can_change = false; 
            // Returns the base form, plus types and params that are passed on to GetTranslations;
            // is_can_change decides whether the base form is searched.
            string word_base = morph.GetOrigForm(w.mod, out to_param_t, out to_param, out is_can_change);
            if (is_can_change)
            {
                word = bse.Find(word_base);
                if (word != null)
                {
                    // w.mod is overwritten with the base form, and returning here skips the suffix
                    // guess and the unknown fallback.
                    w.mod = word_base;
                    w.trans.add(word.GetTranslations(to_param_t, to_param));
                    return;
                }
            }

            // не знаем основную форму слова, но можно предположить из правил изменений основной формы слова
            if (TryFindWordType(w)) 
                return;

            // если не удалось определить по окончанию, добавляем слово с неизвестной частью речи
            AppendSomeTrans(w, etype.unknown);
         }

       } // class WordTranslator
} //namespace RenvaLor
