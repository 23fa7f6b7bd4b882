/*
 * Defines a linked word with its original form and types, and a list of such words paired with an
 * action; the list clones each word, and each word is cloned memberwise.
 */
using System;
using System.Collections.Generic;

namespace RenvaLor
{
    public class TtrnsLinkedWord : ICloneable
    {
        public string word;
        public string orig_word;
        public elwtype word_type;
        public Object Clone()
        {
            // A memberwise copy is enough here because the fields are strings and enums, so the
            // copy shares no mutable state.
            return this.MemberwiseClone();
        }

        public etype type = etype.unknown;
    }

    public class TtrnsLinkedWordList : ICloneable
    {
        public elwaction action;
        public List<TtrnsLinkedWord> words = new List<TtrnsLinkedWord>();

        public int Count
        {
            get
            {
                return words.Count;
            }
        }

        public TtrnsLinkedWord this[int ind]
        {
            get
            {
                // No range check of its own; List throws ArgumentOutOfRangeException for a bad
                // index.
                return words[ind];
            }
        }

        public void Add(TtrnsLinkedWord word)
        {
            words.Add( word);
        }

        public Object Clone()
        {
            TtrnsLinkedWordList o = new TtrnsLinkedWordList();
            for (int i = 0; i < words.Count; i++)
                o.words.Add((TtrnsLinkedWord)(words[i].Clone()));
            o.action = this.action;
            return o;
        }
    }
}
