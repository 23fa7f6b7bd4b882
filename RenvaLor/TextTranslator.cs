namespace RenvaLor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Класс выполняет перевод текста, сохраняя результаты перевода и исходный текст.
    /// </summary>
    public class TextTranslator
    {
        /// <summary>
        /// Разобранный на части текст.
        /// </summary>
        public ITextModel tp;

        /// <summary>
        /// Таймер, для подсчета времени перевода.
        /// </summary>
        private QueryPerfCounter qpc;

        /// <summary>
        /// Выходной текст.
        /// </summary>
        public StringBuilder output;

        /// <summary>
        /// Исходный текст.
        /// </summary>
        public string txt;

        /// <summary>
        /// Время работы перевода.
        /// </summary>
        public double worktime;

        /// <summary>
        /// Выполнять ли перепарсивание переведенного текста.
        /// </summary>
        public bool reparse = false;

        /// <summary>
        /// Режим вывода текста.
        /// </summary>
        public etextmode textmode = etextmode.rtf;

        /// <summary>
        /// Модуль для генерации вывода текста
        /// </summary>
        static ITextGenerator textGen;

        /// <summary>
        /// Модуль для генерации вариантов из строки морфем.
        /// </summary>
        static IStrVariantsGenerator var_gen;

        /// <summary>
        /// Инициализация класса.
        /// </summary>
        /// <param name="tp">Модель текста.</param>
        public TextTranslator(ITextModel tp)
        {
            this.tp = tp;
            this.qpc = new QueryPerfCounter();
            // These module fields are static, so each new translator replaces the generators
            // shared by all instances.
            textGen = ModulesFactory.GetModule<ITextGenerator>();
            var_gen = ModulesFactory.GetModule<IStrVariantsGenerator>();
        }

        /// <summary>
        /// Выполняет перевод всего текста.
        /// </summary>
        /// <param name="worker">Фоновая задача, вызвавшая функцию. NULL, если вызываюшая сторона хочет дождаться окончания выполнения функции.</param>
        /// <param name="e">Аргументы перевода.</param>
        public void TranslateText(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Empty input returns before the timer and output are touched, so output and worktime
            // keep their values from the previous run.
            if (this.txt.Length == 0)
            {
                return;
            }

            if (GlobalParams.rules_test_mode)
            {
                GlobalParams.test_out = new StringBuilder();
            }

            // The timer is started, stopped and started again, so only the second Start sets the
            // measured interval.
            this.qpc.Start();
            this.qpc.Stop();
            this.qpc.Start();
            // The text is parsed only on the first run or when a reparse is asked for, and the
            // flag is reset so later runs reuse the parsed model.
            if ((!tp.text_parced) || reparse)
            {
                this.tp.Initialize(this.txt);
                this.reparse = false;
            }

            int i;
            int j;
            int n = 0;
            // Capacity is a guess of twice the source length; the builder is replaced by
            // ConvertText after the loop.
            this.output = new StringBuilder(this.txt.Length * 2);
            // The total sentence count across all paragraphs is the base for percent progress.
            for (i = 0; i < this.tp.Count; i++)
            {
                n += this.tp[i].Count;
            }

            int min = 0;
            int max = n;
            int cur = 0;
            // Sentences done, then lower and upper bounds, are passed with each progress report.
            int[] sent_range = new int[3] { 0, min, max };

            for (i = 0; i < this.tp.Count; i++)
            {
                if (worker != null)
                {
                    // Cancellation is checked only between paragraphs, so a cancel takes effect
                    // only once the current paragraph has finished.
                    if (worker.CancellationPending == true)
                    {
                        this.qpc.Stop();
                        System.Diagnostics.Debug.WriteLine("Перевод прерван!");
                        // The multiplier yields nanoseconds, so dividing by 1,000,000 stores
                        // worktime in milliseconds.
                        this.worktime = this.qpc.Duration(1) / 1000000.0;
                        System.Diagnostics.Debug.WriteLine("Общее время перевода: " + this.worktime);
                        e.Cancel = true;
                        return;
                    }
                }

                for (j = 0; j < this.tp[i].Count; j++)
                {
                    this.TranslateSentence(this.tp[i][j], i, j);

                    ++cur;
                    sent_range[0] = cur;

                    if (worker != null)
                    {
                        // When there are no sentences, the loop body never runs, so this division
                        // is never made with max equal to zero.
                        worker.ReportProgress(100 * cur / max, sent_range);
                    }
                }
            }

            // The timer stops before text generation, so worktime covers only sentence
            // translation.
            this.qpc.Stop();

            this.ConvertText();

            // The source text is replaced by the rebuilt text of the model.
            txt = tp.ReCreateEngText().ToString();

            this.worktime = this.qpc.Duration(1) / 1000000.0;
            System.Diagnostics.Debug.WriteLine("Общее время перевода: " + this.worktime);

            if (GlobalParams.rules_test_mode)
            {
                // initiate writing into Test file:
                using (var writeTestFile = new System.IO.StreamWriter(new System.IO.FileStream("test\\" + GlobalParams.current_test_name + ".test", System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite), System.Text.Encoding.GetEncoding(1251)))
                {
                    writeTestFile.WriteLine(GlobalParams.test_out);
                }
            }
        }

        /// <summary>
        /// Выполняет конвертацию текста.
        /// </summary>
        public void ConvertText()
        {
            this.output = textGen.ConvertText(this.tp, this.textmode);
        }

        /// <summary>
        /// Выполняет перевод предложения из исходного текста, заменяя результаты перевода.
        /// </summary>
        /// <param name="par">Номер абзаца.</param>
        /// <param name="sent">Номер предложения.</param>
        public void RetranslateSent(int par, int sent)
        {
            // Only one sentence is translated again, but the whole output text is generated again.
            this.TranslateSentence(this.tp[par][sent], par, sent);
            this.ConvertText();
            this.tp.ReCreateEngText();
        }

        /// <summary>
        /// Выполняет обработку строки процессорами строк.
        /// </summary>
        /// <param name="snt">Строка для обработки.</param>
        /// <param name="par">Номер абзаца.</param>
        /// <param name="sent">Номер предложения.</param>
        private void RunProccessQueue(TMStr snt, int par, int sent)
        {
            for (int i = 0; i < ModulesFactory.Instance.proccess_queue.Count; i++)
            {
                (ModulesFactory.Instance.proccess_queue[i].obj as IMStrProcessor).ProcessString(snt, par, sent);
            }
        }

        /// <summary>
        /// Выполняет обработку вариантов строки процессорами строк.
        /// </summary>
        /// <param name="snt">Строка для обработки.</param>
        /// <param name="par">Номер абзаца.</param>
        /// <param name="sent">Номер предложения.</param>
        private void RunProccessVariantQueue(List<TMStr> snt, int par, int sent)
        {
            // Each variant processor filters the list in turn, so later processors see only the
            // variants kept by earlier ones.
            for (int i = 0; i < ModulesFactory.Instance.evar_proccess_queue.Count; i++)
            {
                MakeTranslatedVariants(snt, ModulesFactory.Instance.evar_proccess_queue[i].obj as IMStrVariantProcessor, par, sent);
            }
        }

        /// <summary>
        /// Выполняет обработку вариантов строки процессорами строк.
        /// </summary>
        /// <param name="snt">Строка для обработки.</param>
        /// <param name="par">Номер абзаца.</param>
        /// <param name="sent">Номер предложения.</param>
        /// <param name="variant">Номер варианта строки.</param>
        private void RunProccessRVariantQueue(List<TRStr> snt, int par, int sent, int variant)
        {
            for (int i = 0; i < ModulesFactory.Instance.rvar_proccess_queue.Count; i++)
            {
                (ModulesFactory.Instance.rvar_proccess_queue[i].obj as IRStrVariantProcessor).ProcessRStringVariant(snt[variant], par, sent, variant);
            }
        }

        /// <summary>
        /// Переводит строку.
        /// </summary>
        /// <param name="ersent">Строка для перевода.</param>
        /// <param name="par">Номер абзаца.</param>
        /// <param name="sent">Номер предложения.</param>
        public void TranslateSentence(ISentence ersent, int par, int sent)
        {
            // восстанавливаем корректное состояние предложения
            RestoreStr(ersent);
            int i;
            // The morpheme string is cloned before the processors change it and put back at the
            // end, so the sentence's source string is the same after translation and RestoreStr
            // can rebuild it on the next run.
            TMStr old = (TMStr)ersent.snt.Clone();
            // Target variants are rebuilt from scratch on each call, so translating a sentence
            // again replaces its earlier results and does not add to them.
            ersent.rus.Clear();

            this.RunProccessQueue(ersent.snt, par, sent);
            // Processors in the string queue run on the single string before it is expanded into
            // variants; the variant filters then run on the whole list.
            ersent.eng = var_gen.GenerateVariants(ersent.snt);
            this.RunProccessVariantQueue(ersent.eng, par, sent);

            for (i = 0; i < ersent.eng.Count; i++)
            {
                // Exactly one target variant is made per remaining source variant, so index i in
                // rus matches index i in eng.
                ersent.rus.Add(new TRStr(ersent.eng[i]));
            }

            for (i = 0; i < ersent.rus.Count; i++)
            {
                this.RunProccessRVariantQueue(ersent.rus, par, sent, i);
            }

            for (i = 0; i < ersent.rus.Count; i++)
            {
                ersent.rus[i].CreateIDString();

                if (GlobalParams.write_debug)
                {
                    Debug.WriteLine("Done!");
                }
            }

            ersent.snt = old;
        }

        /// <summary>
        /// Подготавливает строки-варианты с учетом
        /// изменений, внесенных процессорами строк.
        /// </summary>
        /// <param name="snt">Исходные строки</param>
        /// <param name="proc">Процессор</param>
        /// <param name="par">Номер абзаца.</param>
        /// <param name="sent">Номер предложения.</param>
        public static void MakeTranslatedVariants(List<TMStr> snt, IMStrVariantProcessor proc, int par, int sent)
        {
            int i, j, k;
            TMStr s;
            int[] forremoval = new int[snt.Count];

            // фильтруем
            k = 0;
            for (i = 0; i < snt.Count; i++)
            {
                s = snt[i];

                if (proc.ProcessVariantString(s, par, sent, i))
                {
                    forremoval[k] = i;
                    ++k;

                    if (GlobalParams.write_debug)
                    {
                        Debug.Write("DELETING variant: ");
                        Debug.WriteLine(i.ToString());
                    }
                }
            }

            // удаляем
            if (k < snt.Count)
            {
                // Each removal shifts later items left by one, so every pending index after it is
                // lowered by one. Example: removing 1 and 3 from five items removes 1, then 3
                // becomes 2, which removes the original item 3.
                for (i = 0; i < k; i++)
                {
                    snt.RemoveAt(forremoval[i]);

                    for (j = i + 1; j < k; j++)
                    {
                        forremoval[j] = forremoval[j] - 1;
                    }
                }
            }

            for (i = 0; i < snt.Count; i++)
            {
                snt[i].check(true);
            }

            DeleteIncorrectVariants(snt);
        }

        /// <summary>
        /// Удаляет неподходящие варианты.
        /// </summary>
        /// <param name="snt">Строка вариантов.</param>
        public static void DeleteIncorrectVariants(List<TMStr> snt)
        {
            for (int i = 0; i < snt.Count; i++)
            {
                for (int j = 0; j < snt[i].words.Count; j++)
                {
                    if ((snt[i].words[j].trans.trans_count != 0) && (snt[i].words[j].trans.Count == 0))
                    {
                        // The last remaining variant is kept even if a word has translations
                        // counted but none left, so the sentence always has at least one variant
                        // here.
                        if (snt.Count == 1)
                        {
                            break;
                        }

                        snt.RemoveAt(i);
                        // Stepping i back makes the next pass look at the item that moved into
                        // this slot after RemoveAt.
                        --i;

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Восстанавливает исходную строку после работы функции.
        /// </summary>
        /// <param name="ersent">Исходное предложение.</param>
        static private void RestoreStr(ISentence ersent)
        {
            int i;
            TMStr snt = ersent.snt;
            // Only the first four slots are used.
            bool[] par = new bool[5];

            // Symbols keep their parameters; every other word is reduced to its capitalization
            // plus the Protected, auxverb, iterative and first-word flags. Its type and any earlier
            // translations are dropped.
            for (i = 0; i < snt.words.Count; i++)
            {
                if (snt.words[i].type.is_symbol)
                {
                    continue;
                }

                ComplexParam<ecapital> c = snt.words[i].prm.capital;
                par[0] = snt.words[i].prm.find(eparam.Protected);
                par[1] = snt.words[i].prm.find(eparam.auxverb);
                par[2] = snt.words[i].prm.find(eparam.iterative);
                par[3] = snt.words[i].prm.find(eparam.first_word);

                snt.words[i].prm.Clear();

                // Zero capitalization is not re-added, so words with no capitalization end up with
                // no capital parameter.
                if (!c.value.Equals(ecapital.plain))
                {
                    snt.words[i].prm.add(ParamFactory.Get(c.value));
                }

                if (par[0])
                {
                    snt.words[i].prm.add(eparam.Protected);
                }

                if (par[1])
                {
                    snt.words[i].prm.add(eparam.auxverb);
                }

                if (par[2])
                {
                    snt.words[i].prm.add(eparam.iterative);
                }

                if (par[3])
                {
                    snt.words[i].prm.add(eparam.first_word);
                }

                snt.words[i].type.del(snt.words[i].type);
                snt.words[i].trans.trans.Clear();
            }

            // Links between words come from an earlier pass and are cleared so they do not carry
            // over into a new translation.
            snt.links.links.Clear();
        }
    }

    /// <summary>
    /// Класс подсчета времени выполнения для измерения производительности.
    /// </summary>
    public class QueryPerfCounter
    {
        /// <summary>
        /// Импорт библиотечных функций для работы таймера.
        /// </summary>
        [DllImport("KERNEL32")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        /// <summary>
        /// Импорт библиотечных функций для работы таймера.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);

        /// <summary>
        /// Decimal 1e9 turns seconds into nanoseconds in Duration.
        /// </summary>
        decimal multiplier = 1.0E9M;
        long start;
        long stop;
        long frequency;

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public QueryPerfCounter()
        {
            // получаем частоту таймера
            if (QueryPerformanceFrequency(out frequency) == false)
            {
                // генерируем исключение, в случае отсутствия необходимых функций в системе
                throw new Win32Exception();
            }
        }

        /// <summary>
        /// Запускает таймер.
        /// </summary>
        public void Start()
        {
            QueryPerformanceCounter(out start);
        }

        /// <summary>
        /// Останавливает таймер.
        /// </summary>
        public void Stop()
        {
            QueryPerformanceCounter(out stop);
        }

        /// <summary>
        /// Возвращает время выполнения работы между Start и Stop.
        /// </summary>
        /// <param name="iterations">Параметр для последующих вычислений.</param>
        public double Duration(int iterations)
        {
            // Duration in nanoseconds: ticks times 1e9 divided by ticks per second, then split
            // across iterations. Example: 3,000,000 ticks at a frequency of 10,000,000 gives
            // 300,000,000 ns; callers divide by 1,000,000 to get 300 ms.
            return (((stop - start) * (double)multiplier) / frequency) / iterations;
        }
    }
}
