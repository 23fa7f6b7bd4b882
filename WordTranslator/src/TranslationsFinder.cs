/*
 * Looks up translation variants for each non-segment word of a TMStr, then shares parameters
 * between the word and its variants: the word's params are copied into each variant and cut down
 * to that variant's type, and the cut sets are merged back into the word.
 */
using RenvaLor;


namespace RenvaLor
{
    public class TranslationsFinder : IMStrProcessor
    {
        private IWordTranslator wrd_trans = ModulesFactory.GetModule<IWordTranslator>();
        #region IMStrProcessor Members

        public void ProcessString(TMStr s, int par, int sent)
        {
            FindTranslations(s);
            DebugFuncs.TMStrSimpleOut(s, "-------------------- После поиска переводов --------------------");
        }

        #endregion
        public void FindTranslations(TMStr s)
        {
            // сначала ищем переводы для всех слов
            for (int i = 0; i < s.Count; i++)
            {
                // Segments get no lookup and keep their types and params as they are.
                if (s.str[i].is_segment) continue;
                TMWord w = s[i];
                wrd_trans.FindWordTrans(w, true);
                // если слово - заглавное без контекста 100% имя
                if (i > 0)
                {
                    // Skipped for i = 0. For example, in 'saw Jane', if 'Jane' has one
                    // unknown-type variant and a non-plain capital, that variant becomes a noun.
                    if (w.trans.Count == 1 && w.trans[0].type == etype.unknown)
                    {
                        ecapital capital = w.prm.capital.value;
                        if (capital != ecapital.plain)
                            w.trans[0].type = etype.noun;
                    }
                }
                // переносим параметры перевода в само слово 
                for (int j = 0; j < w.trans.Count; j++)
                {
                    w.type.add(w.trans[j].type);
                    w.trans[j].prm.add(w.prm);

                    w.trans[j].prm.KeepParamsByType(w.trans[j].type);
                }
                // все параметры перевода  в параметры слова (для согласования существительных и глаголов)
                for (int j = w.trans.Count - 1; j >= 0; j--)
                    w.prm.add(w.trans[j].prm);
            }                            
        }

     }
}
