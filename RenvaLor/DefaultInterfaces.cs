/*
 * Declares the contracts between the translator's core and its pluggable modules: a text model
 * split into paragraphs and sentences, the databases and lexer used to fill it, the generators
 * that turn it back into text, and the description a GUI plugin gives of where its menu item goes.
 * SelectedWord is the one class with behaviour: it stores a selection as indices into that model
 * and records whether the last Set moved it.
 */
using System.Windows.Forms;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenvaLor
{
    public interface ITextGenerator
    {
        string ConvertSentence(TRStr str, out int len, out int end_spaces_count, etextmode textmode);
        //Преобразует в строку массив выбранных слов в массиве rus_sents
        StringBuilder ConvertSentences(ISentence ersent, ref int add, etextmode textmode);
        StringBuilder ConvertText(ITextModel tp, etextmode textmode);
    }

    public interface IRStrVariantProcessor
    {
        void ProcessRStringVariant(TRStr s, int sent, int par, int variant);
    }

    /// <summary>
    /// Binds a plugin instance to the library path and assembly it was taken from;
    /// TInject.moduleInfo carries one so the placed menu can be traced back to its source.
    /// </summary>
    public class ModuleInfo
    {	//Экземпляр класса, в котором размещен плагин
        public object obj;
        //Путь к файлу библиотеки классов плагина
        public string module_dll;
        //Сборка, откуда взяли объект плагина
        public Assembly assembly;

        /// <summary>
        /// Stores the three references as given, with no checks, so any of them may be null.
        /// </summary>
        public ModuleInfo(object obj, string module_dll, Assembly assembly)
        {
            this.obj = obj;
            this.module_dll = module_dll;
            this.assembly = assembly;
        }
    }

    public interface IGUIModule
    {
        TInject GetInjection();
        /// <summary>
        /// Returns the item to show for the given text model; eng_active is passed through for the
        /// module to decide which side the menu serves.
        /// </summary>
        ToolStripItem ReInitMenu(ITextModel tp, bool eng_active);
        void OnTextClear();
    }

    //Описывает элементы, с которыми плагин будет интегрирован в интерфейс пользователя
    public class TInject
    {
        //Здесь находится элемент, в котором размещается плагин.
        public einject where;
        //созданный элемент меню
        public ToolStripItem new_menu_item;
        //Созданное меню. Например, для main_menu это будет "Эксперт", "Файл"
        public string[] menus;  //основной список
        /// <summary>
        /// Only meaningful for the main menu, since emenupos has just top and bottom of that menu.
        /// </summary>
        public emenupos position;
        //Ссылка на объект, управляющий этим плагином
        public IGUIModule obj;

        //начинается ли меню с разделителя
        public bool splitter_before;
        //заканчивается ли меню разделителем
        public bool splitter_after;

        //объект для валидации
        public ModuleInfo moduleInfo;
    }

    public interface IStrVariantsGenerator
    {
        List<TMStr> GenerateVariants(TMStr s);
    }

    public interface IMStrProcessor
    {
        void ProcessString(TMStr s, int par, int sent);
    }

    public interface IMStrVariantProcessor
    {
        bool ProcessVariantString(TMStr s, int par, int sent, int variant);
    }

    /// <summary>
    /// The four possible targets for TInject.where.
    /// </summary>
    public enum einject
    { MainMenu, StaticContextMenu, DinamicContextMenu, Panel }

    public enum emenupos
    {
        top,    //вверху главного меню
        bottom  //внизу главного меню
    }

    /// <summary>
    /// A selection is three or four indices; -1 in par, snt or wrd marks that level as unselected,
    /// as CheckAny reads it.
    /// </summary>
    public class SelectedWord
    {
        //ПАРАГРАФ
        public int par;
        //ПРЕДЛОЖЕНИЕ
        public int snt;
        /// <summary>
        /// Written only by the four-argument Set and read only by the four-argument
        /// compare_selection; the three-argument forms leave it untouched, so an older value stays.
        /// </summary>
        public int rus;
        //ВЫБРАННОЕ СЛОВО
        public int wrd;

        /// <summary>
        /// Nothing is written when the position is unchanged, only word_changed is cleared.
        /// Example: Set(0,1,2) on a fresh object gives word_changed true, a second Set(0,1,2) gives
        /// false.
        /// </summary>
        public void Set(int paragraph, int sentence, int word)
        {
            if (par == paragraph && snt == sentence && wrd == word)
            {
                word_changed = false;
                return;
            }

            par = paragraph;
            snt = sentence;
            wrd = word;

            word_changed = true;
        }

        /// <summary>
        /// Same as the three-argument form, but rus also counts: Set(0,1,0,2) followed by
        /// Set(0,1,1,2) leaves word_changed true because only rus differs.
        /// </summary>
        public void Set(int paragraph, int sentence, int rus_sent, int word)
        {
            if (par == paragraph && snt == sentence && rus == rus_sent && wrd == word)
            {
                word_changed = false;
                return;
            }

            par = paragraph;
            snt = sentence;
            rus = rus_sent;
            wrd = word;

            word_changed = true;
        }

        //проверяет, есть ли хоть одно невыделенное слово
        public bool CheckAny()
        {
            // Returns true on the first of par, snt, wrd found to be -1; rus is never checked, so
            // par=2, snt=-1 gives true and only three set indices give false.
            if (par == -1)
                return true;

            if (snt == -1)
                return true;

            if (wrd == -1)
                return true;

            //если все слова выделены - то - false
            return false;
        }

        /// <summary>
        /// Ignores rus, so two selections that differ only there compare equal.
        /// </summary>
        public bool compare_selection(int paragraph, int sentence, int word)
        {
            return (par == paragraph && snt == sentence && wrd == word);
        }

        public bool compare_selection(int paragraph, int sentence, int rus_snt, int word)
        {
            return (par == paragraph && snt == sentence && wrd == word && rus == rus_snt);
        }

        /// <summary>
        /// Starts true so a reader sees a change before any Set has been called.
        /// </summary>
        public bool word_changed = true;
    }

    public interface ITextPosition
    {
        /// <summary>
        /// Both lookups map a character offset inside one string to a word index.
        /// </summary>
        int FindEngWordAtPos(TMStr s, long wpos);
        int FindRusWordAtPos(TRStr s, long wpos);
        /// <summary>
        /// The ref argument is the SelectedWord to be filled with the found position.
        /// </summary>
        void GetRusWordPos(ITextModel tp, long x, ref SelectedWord sel2);
        void GetEngWordPos(ITextModel tp, long x, ref SelectedWord sel1);
    }

    public interface IDatabase
    {
        string Name { get; }
        object Load(string path);
        void Save(string path);
    }

    public interface IDictTranslation
    {
        TTranslation GetTranslations(etype[] accept_types, TwrdParam prm);
    }

    public interface IDictionaryDb : IDatabase
    {
        IDictTranslation Find(string s);
        IDictTranslation FindAbbrev(string w);
        List<string[]> GetPhrasesStartedFromWord(string w);
    }

    public interface ILexer
    {
        List<TMWord> ParseText(string s);
    }

    public interface ILoadable
    {
        void Load(string filename);
    }

    public interface ISaveable
    {
        void Save(string filename);
    }

    public interface IMorph : IDatabase
    {
        string GetOrigForm(string s, out etype[] type, out TwrdParam prms, out bool found);
    }

    public interface IParagraph
    {
        ISentence this[int ind] { get; }
        int Count { get; }
        void Initialize(List<TMWord> words, int start, int end);
        IParagraph CreateNew();
    }

    public interface IPronounDB : IDatabase
    {
        TemplateManager pns { get; set; }
        int Count { get; }
        TPronoun this[int ind] { get; }
        void add(TPronoun pronoun);
        IDictTranslation find(string w);
        int find_id(string w);
        void RemoveAt(int ind);
    }

    public interface ISentence
    {
        TMStr snt { get; set; }
        List<TRStr> rus { get; set; }
        List<TMStr> eng { get; set; }
        void Initialize(List<TMWord> words);
        StringBuilder ReCreateEngSentence();
        ISentence CreateNew();
    }

    public interface ITextModel : ISaveable, ILoadable
    {
        [XmlIgnore]
        ITextPosition tpos { get; }
        int Count { get; }
        bool text_parced { get; set; }
        bool after_parce_text_changed { get; set; }
        IParagraph this[int index] { get; }
        /// <summary>
        /// English and Russian selections are kept apart; GetSelectedWord picks one of them by its
        /// flag.
        /// </summary>
        SelectedWord pos_en { get; set; }
        SelectedWord pos_ru { get; set; }
        TMWord GetSelectedWord(bool from_eng_selection);
        ITextModel CreateNew();
        void Initialize(string text);
        StringBuilder ReCreateEngText();
        void Clear();
    }

    public interface IWordTranslator
    {
        void FindWordTrans(TMWord w, bool use_all_variants);
    }
}
