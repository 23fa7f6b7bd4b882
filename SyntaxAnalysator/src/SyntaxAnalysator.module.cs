namespace RenvaLor
{
    /// <summary> Компонент синтаксического анализа - 1 этап </summary>
    public class SyntaxAnalysator : IMStrProcessor
    {
        /// <summary>
        /// Обрабатывающий модуль синтаксического анализатора первого этапа
        /// </summary>
        public TFormId analiz;

        /// <summary> Конструктор компонента синтаксического анализа </summary>
        public SyntaxAnalysator()
        {
            analiz = new TFormId();
            analiz.Load(GlobalParams.db_path + "base.idm.xml");
        }

        public void ProcessString(TMStr s, int par, int sent)
        {
            AnalizStr_step1(s);
        }

        public void AnalizStr_step1(TMStr s)
        {
            if (GlobalParams.write_debug)
            {
                System.Diagnostics.Debug.WriteLine("---------------------- Анализ. Первый Этап ---------------------");
                System.Diagnostics.Debug.WriteLine("Оригинальная строка: " + s.MakeString());
            }

            analiz.Work(ref s, /*isout*/GlobalParams.write_debug);

            if (GlobalParams.write_debug)
            {
                System.Diagnostics.Debug.WriteLine("------------------------- Конец анализа ------------------------");
            }

            // удаляем параметр ByVariant и все правила слова, не привязанные к этому параметру
            for (int j = 0; j < s.Count; j++)
            {
                TMWord w = s[j];
                if (w.prm.find(eparam.ByVariant))
                {
                    // The word-level ByVariant is removed before its rules are checked, so the
                    // filter tests only the rule parameters.
                    w.prm.del(eparam.ByVariant);
                    // проверка всех правил не на удаление, есть ли ByVariant - в случае отсутствия 
                    // правило удалить
                    for (int i = 0; i < w.trans.Count; i++)
                    {
                        // Only rules that carry ByVariant survive for a word that had it, so a
                        // word can end with an empty rule list.
                        if (!w.trans[i].prm.find(eparam.ByVariant))
                        {
                            w.trans.trans.RemoveAt(i);
                            // Step back after RemoveAt, otherwise the rule that shifted into slot
                            // i would be skipped.
                            i--;
                        }
                    }

                    // Runs after the filtering pass, so only the surviving VARIANT rules become
                    // REPLACE and lose their ByVariant mark.
                    for (int i = 0; i < w.trans.Count; i++)
                    {
                        if (w.trans[i].type == etype.VARIANT)
                        {
                            w.trans[i].type = etype.REPLACE;
                            w.trans[i].prm.del(eparam.ByVariant);
                        }
                    }
                }
            }

            // Parameter copying comes last, so kept rules get word parameters only after the
            // variant filtering.
            CopyParamsToSecondAnalyse(s);

        }  

        /* ====================================
         * Ищем отдельные слова правил, чтобы скопировать их
         * на следующий этап, основной параметр - ID_word
         */
        /// <summary> 	
        /// Ищем отдельные слова правил, чтобы скопировать их
        /// на следующий этап, основной параметр - ID_word
        /// </summary>
        private static void CopyParamsToSecondAnalyse(TMStr s)
        {
            // The index i is declared here and reset by the inner loop for each word.
            for (int i, k = 0; k < s.Count; k++)
            {
                TMWord  s_k = s[k];
                // Symbol tokens keep their type and parameters, and only non-symbol words are
                // reset.
                if (!s_k.type.is_symbol)
                {
                    s_k.type.Clear();
                    for (i = 0; i < s_k.prm.Count; i++)
                    {
                        if (TwrdParam.is_copyToSecondAnalize(s_k.prm[i]))
                        {
                            for (int j = 0; j < s_k.trans.Count; j++)
                            {
                                // Each qualifying parameter is added, then trimmed to what suits
                                // each rule type.
                                s_k.trans[j].prm.add(s_k.prm[i]);
                                s_k.trans[j].prm.KeepParamsByType(s_k.trans[j].type);
                            }
                        }
                    }

                    // Clearing the word parameters means only the copies held on the rules reach
                    // the second stage.
                    s_k.prm.Clear();
                }
            }

        }
    } // class SyntaxAnalysator
} // namespace RenvaLor
