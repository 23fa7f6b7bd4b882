/*
 * Represents one translation candidate: its text, word type, parameters, template index, and
 * optional linked words and phrase.
 */
using System;
using System.Xml.Serialization;

namespace RenvaLor
{
    [Serializable]
    public class TtrnsWord : ICloneable
    {
        public string wrd;
        public etype type;
        public bool is_phrase=false;
        public bool is_was_pronoun;
        public TwrdParam prm;
        public string word_class;

        [XmlElement(ElementName = "ti")]
        public int template_ind;
        public bool skloned;
        public TTranslationId id = null;//для разных транскрипций одного и того же слова(амер. англ)

        public TtrnsLinkedWordList linked_words=new TtrnsLinkedWordList();
        public bool is_linkedwords = false;

        /// <summary>
        /// Left out of both binary and XML serialization, so a deserialized word has no phrase.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public TTransPhrase tphrase;

        public Object Clone()
        {
            // wrd and prm must be non-null; the default constructor sets neither, so cloning such
            // an object throws NullReferenceException.
            TtrnsWord o = new TtrnsWord((String)wrd.Clone(), type, (TwrdParam)(prm.Clone()), is_phrase, template_ind,id);
            o.skloned = skloned;
            o.word_class = word_class;
            o.is_was_pronoun = is_was_pronoun;
            if(tphrase!=null) o.tphrase=(TTransPhrase)tphrase.Clone();
            // The id passed to the constructor above is replaced by its clone, so the copy shares
            // no id object.
            if(id!=null) o.id = (TTranslationId)id.Clone();
            else o.id=null;

            o.linked_words=(TtrnsLinkedWordList)linked_words.Clone();
            o.is_linkedwords=is_linkedwords;

            return o;
        }

        /// <summary>
        /// Parameterless form needed by XML deserialization; it leaves wrd, prm and word_class
        /// null.
        /// </summary>
        public TtrnsWord()
        {
            skloned = false;
            template_ind = -1;
        }

        public TtrnsWord(String w, etype typ, TwrdParam pr, bool is_phrs,  int tmpl, TTranslationId id)
        {
            wrd = w;
            type = typ;
            prm = pr;
            word_class = "";
            skloned = false;
            is_phrase = is_phrs;
            template_ind = tmpl;
            this.id = id;
        }

        public override string ToString()
        {
            return wrd;
        }
    }
}
