using System;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace RenvaLor
{
    //Местоимения
    public class TPronoun : IDictTranslation
    {	//Местоимения помечены влагом - они ищутся не в словаре, а в этом файле
        //этот флаг непонятно зачем, пусть будет на будущее
        //Короче был нужен для того, чтоб формировать prm=-1.
        //Но сейчас я обошелся без этого
        public bool is_phrase;
        public string word;
        public erod rod;
        //значение свойства GNC.pid
        public string trans;	//Что подставлять в качестве перевода.
        [XmlElement(ElementName = "ti")]
        public Int32 template_ind;

        private IPronounDB db;

        //параметры, которым подходят местоимения.
        //тобишь падеж число, лицо и т.д.
        TwrdParam dep_cust_pronoun;

        /// <summary>
        /// Only this constructor fills dep_cust_pronoun; the two word constructors leave it null.
        /// </summary>
        public TPronoun(IPronounDB db)
        {
            //ищем только там, где стоит непричастное
            dep_cust_pronoun = new TwrdParam(eparam.dep_dep);

            dep_cust_pronoun.add(eparam.custom_pronoun);
            //нам нужно от остального, чтоб было любое
            dep_cust_pronoun.is_change = false;

            this.db = db;
        }

        //это конструктор, по которому создается пронон
        public TPronoun(string w, bool ip, IPronounDB db)
        {
            // The translation starts equal to the English word and gender defaults to masculine
            // until set otherwise.
            word = w;
            trans = w;
            is_phrase = ip;
            rod = erod.man;
            template_ind = -1;

            this.db = db;
        }

        public TPronoun(string w, bool ip, erod rod)
        {
            word = w;
            trans = w;
            is_phrase = ip;
            this.rod = rod;
            // A template_ind of -1 means no template is attached.
            template_ind = -1;

            this.db = ModulesFactory.GetModule<IPronounDB>();
        }

        //каждый раз, когда встречается это слово
        //поиск среди словаря не идет. И все остальные устаревшие перевода мигом забываются
        public TTranslation GetTranslations(etype[] accept_types, TwrdParam prm)
        {
            int id = db.find_id(word);

            TTranslation d = new TTranslation();
            // The caller's parameters are cloned so adding gender or reflexive markers below never
            // alters the prm passed in; the same id serves as the word id and the translation id.
            TtrnsWord values = new TtrnsWord(trans, etype.pronoun, (TwrdParam)prm.Clone(), false, id, new TTranslationId(id, -1, true));

            // Neuter gender is not added as a gender: a neuter entry is marked reflexive with mnog
            // instead, so erod.thing doubles as the reflexive flag.
            if (rod == erod.thing)
            {
                values.prm.add(eparam.mnog);    //mnog знаменует признак возвратности
            }
            else
            {
                values.prm.add(rod);
            }
            // The result always holds exactly one variant, the fixed trans text, so no dictionary
            // lookup competes with it.
            d.add(values);
            return d;
        }
    }
}
