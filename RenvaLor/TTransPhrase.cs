/*
 * Groups a list of words with a list of links; the constructor leaves both null.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace RenvaLor
{
    public class TTransPhrase : ICloneable
    {
        public List<TMWord> words;
        public List<TLink> tlinks;

        public TTransPhrase()
        {
        }

        public Object Clone()
        {
            // Deep copy: each word and link is cloned, and a null list stays null in the copy.
            TTransPhrase o = new TTransPhrase();

            if (words != null)
            {
                o.words = new List<TMWord>();
                for (int i = 0; i < words.Count; i++)
                    o.words.Add((TMWord)words[i].Clone());
            }


            if (tlinks != null)
            {
                o.tlinks = new List<TLink>();
                for (int i = 0; i < tlinks.Count; i++)
                    o.tlinks.Add((TLink)tlinks[i].Clone());
            }

            return o;
        }

        public override string ToString()
        {
            StringBuilder ss = new StringBuilder();
            // Joins the original forms with single spaces and then drops the trailing space; words
            // must be non-null, and an empty list makes Remove throw because the builder's length
            // is 0.
            for (int i = 0; i < words.Count; i++)
            {
                ss.Append(words[i].orig);
                ss.Append(' ');
            }
            ss.Remove(ss.Length - 1, 1);
            return ss.ToString();

        }
    }
}
