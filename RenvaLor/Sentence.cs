/*
 * Holds one sentence as the word string snt plus lists of Russian and English variants, and
 * rebuilds the sentence's source text from its words and their recorded spacing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;

namespace RenvaLor
{
    public class Sentence : ISentence
    {
        private TMStr _snt;
        private List<TRStr> _rus = new List<TRStr>();
        private List<TMStr> _eng;

        public TMStr snt
        {
            get { return _snt; }
            set { _snt = value; }
        }

        public List<TRStr> rus
        {
            get { return _rus; }
            set { _rus = value; }
        }

        public List<TMStr> eng
        {
            get { return _eng; }
            set { _eng = value; }
        }

        /// <summary>
        /// Writes each word's leading spaces, its orig text and its trailing spaces, with a
        /// backslash before a brace symbol. One space then "{" gives space, backslash and brace, so
        /// text_pos[1] becomes 3, the length of this sentence alone.
        /// </summary>
        public StringBuilder ReCreateEngSentence()
        {
            StringBuilder stb = new StringBuilder();
            for (int w = 0; w < snt.Count; w++)
            {
                for (int i = 0; i < snt.words[w].text.spaces_before; i++) stb.Append(' ');
                if (snt.words[w].type.is_symbol && (snt.words[w].orig == "}" || snt.words[w].orig == "{"))
                    stb.Append("\\");
                stb.Append(snt.words[w].orig);
                for (int i = 0; i < snt.words[w].text.spaces_after; i++) stb.Append(' ');
            }
            snt.text_pos[1] = stb.Length;
            return stb;
        }

        public ISentence CreateNew()
        {
            return new Sentence();
        }

        public void Initialize(List<TMWord> words)
        {
            snt = new TMStr(words);
        }
    }
}
