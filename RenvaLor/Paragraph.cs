/*
 * Splits a run of lexer words into sentences and exposes them by index. Each sentence is made by
 * the module factory and given its own sublist of the words, and the sent array lets XmlSerializer
 * write and read the same list as concrete Sentence objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenvaLor
{
    public class Paragraph : IParagraph
    {
        /// <summary>
        /// Null until Initialize or the sent setter runs, and Count and the indexer need it set.
        /// </summary>
        List<ISentence> _sent;
        // Save and Load write the sentences through this: XmlSerializer takes no list of interfaces.
        public Sentence[] sent
        {
            get { return _sent.ConvertAll(s => (Sentence)s).ToArray(); }
            set { _sent = new List<ISentence>(value); }
        }

        public ISentence this[int ind]
        {
            get
            {
                if ((ind < 0) || (ind > _sent.Count))
                    throw new System.ArgumentOutOfRangeException("TTextParser.TPar[]: Выход за границы массива ind=" + ind.ToString());
                if (_sent.Count == 0)
                    throw new System.ArgumentOutOfRangeException("TTextParser.TPar[]: Попытка доступа к пустому массиву ind=" + ind.ToString());
                return _sent[ind];
            }
        }
        public int Count
        {
            get
            {
                return _sent.Count;
            }
        }

        /// <summary>
        /// Takes the words in [start, end), and each word with sentence_end closes a sentence that
        /// includes that word. For start=0, end=6 and sentence ends at 2 and 5, the sentences are
        /// GetRange(0,3) and GetRange(3,3).
        /// </summary>
        public void Initialize(List<TMWord> words, int start, int end)
        {
            int begin = start;

            _sent = new List<ISentence>();
            ISentence snt;
            bool sentc_found = false;

            int i = start;
            while (i < end)
            {
                if (words[i].text.sentence_end)
                {
                    snt = ModulesFactory.GetModule<ISentence>().CreateNew();
                    snt.Initialize(words.GetRange(begin, i - begin + 1));
                    _sent.Add(snt);
                    // The next sentence starts just after the closing word.
                    begin = i + 1;
                    sentc_found = true;
                }
                i++;
            }
            // A paragraph with no sentence end gets one sentence of its words (none for a blank
            // line), so Count is never zero after Initialize.
            if (!sentc_found)
            {
                snt = ModulesFactory.GetModule<ISentence>().CreateNew();
                snt.Initialize(words.GetRange(begin, end - begin));
                _sent.Add(snt);
            }
        }

        public IParagraph CreateNew()
        {
            return new Paragraph();
        }
    }
}
