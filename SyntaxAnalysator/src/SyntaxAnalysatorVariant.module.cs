using System.Diagnostics;

namespace RenvaLor
{
    /* ==========================================================
     * Компонент синтаксического анализа - второй вариативный этап
     * 
     * Сканируется фраза после анализа первым правилом. 
     */
    /// <summary> Компонент синтаксического анализа - второй вариативный этап </summary>
    public class SyntaxAnalysatorVariant : IMStrVariantProcessor
    {
        /// <summary>  Обрабатывающий модуль синтаксического анализатора вторго этапа  </summary>
        public TFormId analiz2;

        /// <summary> Конструктор компонента синтаксического анализа </summary>
        public SyntaxAnalysatorVariant()
        {
            analiz2 = new TFormId();
            analiz2.Load(GlobalParams.db_path + "base.idm1.xml");
        }

        /// <summary>
        /// The paragraph, sentence and variant numbers are not used, so every variant gets the same
        /// analysis.
        /// </summary>
        public bool ProcessVariantString(TMStr s, int par, int sent, int variant)
        {
           return AnalizeVariant(s);
        }

        public bool AnalizeVariant(TMStr s1)
        {
            DebugFuncs.TMStrSimpleOut(s1, "---------------------- Анализ. Второй Этап ---------------------");

            // analiz second
            analiz2.Work(ref s1, GlobalParams.write_debug);

            // A sentence of more than three tokens with no whole-sentence rule returns true;
            // shorter sentences always return false here.
            if (!analiz2.is_ID_Sent_applyed && s1.Count > 3)
            {
                // нет правила на данную фразу, надо переходить к новой переменной
                return true;
            }

            if (GlobalParams.write_debug)
            {
                Debug.WriteLine("------------------------- Конец анализа ------------------------");
            }
            // False also covers the case where a rule was applied to the sentence.
            return false;
        }
    } // class SyntaxAnalysatorVariant
} // namespace RenvaLor
