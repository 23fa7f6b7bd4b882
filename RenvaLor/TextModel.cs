/*
 * Builds and keeps a parsed text: the lexer's word list is cut at paragraph marks into paragraphs,
 * and each paragraph is split into sentences by the factory modules. _pars is null until
 * Initialize, Load or the pars setter runs, so Count and the indexer need one of these first.
 * ReCreateEngText rebuilds the English text and records each sentence's start offset and length.
 * While text_parced is set, the selection lookups map an English or Russian selection to a word by
 * its luid, and Save and Load store the model as deflate-compressed XML through the pars array.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace RenvaLor
{
    public class TextModel: ITextModel, ISaveable, ILoadable
    {
        [XmlIgnore]
        public List<IParagraph> _pars;
        // Save and Load write _pars through this: XmlSerializer takes no list of interfaces.
        public Paragraph[] pars
        {
            get { return _pars == null ? null : _pars.ConvertAll(p => (Paragraph)p).ToArray(); }
            set { _pars = new List<IParagraph>(value); }
        }
        ITextPosition _tpos;

        /// <summary>
        /// Set by Initialize and Clear, and taken from the file by Load; the selection lookups
        /// return null while it is false.
        /// </summary>
        bool _text_parced;
        /// <summary>
        /// Reset to false by Initialize and Load; nothing in this class sets it to true.
        /// </summary>
        bool _after_parce_text_changed;

        /// <summary>
        /// Current selections in the English and Russian views, each holding at least paragraph,
        /// sentence and word indexes.
        /// </summary>
        SelectedWord _pos_en;
        SelectedWord _pos_ru;

        public TextModel()
        {
            _text_parced = false;
            _after_parce_text_changed = false;

            _pos_en = new SelectedWord();
            _pos_ru = new SelectedWord();

            _tpos = ModulesFactory.GetModule<ITextPosition>();
        }

        [XmlIgnore]
        public ITextPosition tpos
        {
            get { return _tpos; }
        }
        
        public int Count
        {
            get
            {
                return _pars.Count;
            }
        }

        public bool text_parced
        {
            get { return _text_parced; }
            set { _text_parced = value; }
        }

        public bool after_parce_text_changed
        {
            get { return _after_parce_text_changed; }
            set { _after_parce_text_changed = value; }
        }

        public IParagraph this[int index]
        {
            get
            {
                if ((index < 0) || (index > _pars.Count))
                    throw new System.ArgumentOutOfRangeException("TextModel[]: Выход за границы массива ind=" + index.ToString());
                if (_pars.Count == 0)
                    throw new System.ArgumentOutOfRangeException("TextModel[]: Попытка доступа к пустому массиву ind=" + index.ToString());
                return _pars[index];
            }
        }

        public SelectedWord pos_en
        {
            get { return _pos_en; }
            set { _pos_en = value; }
        }
        public SelectedWord pos_ru
        {
            get { return _pos_ru; }
            set { _pos_ru = value; }
        }

        /// <summary>
        /// Resolves the selected word in the chosen view, then returns the word with the same luid
        /// from the first Russian variant of that sentence. It returns null when nothing is parsed
        /// or any part of the selection is unset.
        /// </summary>
        public TMWord GetSelectedWord(bool from_eng_selection)
        {
            TMWord wrd;
            int par=-1;
            int snt=-1;
            if (from_eng_selection)
            {
                wrd = GetWordByEngSelection();
                par = pos_en.par;
                snt = pos_en.snt;
            }
            else
            {
                wrd = GetWordByRusSelection();
                par = pos_ru.par;
                snt = pos_ru.snt;
            }
            if (wrd == null) return null;
            if ((par == -1) || (snt == -1)) return null;
            return this[par][snt].rus[0].FindWord(wrd.luid);
        }

        public ITextModel CreateNew()
        {
            return new TextModel();
        }

        /// <summary>
        /// Each word with the paragraph flag ends a paragraph made of the words from start up to
        /// it, and the flagged word itself goes into no paragraph. With marks at 4 and 9, the
        /// paragraphs cover words 0 to 3 and 5 to 8.
        /// </summary>
        public void Initialize(string text)
        {
            _pars = new List<IParagraph>();
            ILexer lex = ModulesFactory.GetModule<ILexer>();
            List<TMWord> tmws = lex.ParseText(text);
            int start = 0;
            IParagraph par;
            for (int i = 0; i < tmws.Count; i++)
            {
                if (tmws[i].text.paragraph)
                {
                    par = ModulesFactory.GetModule<IParagraph>().CreateNew();
                    par.Initialize(tmws, start, i);
                    _pars.Add(par);
                    start = i+1;
                }
            }
            _text_parced = true;
            _after_parce_text_changed = false;
        }

        /// <summary>
        /// Each sentence's start offset is recorded before the sentence is appended, so text_pos[0]
        /// and the length that ReCreateEngSentence stores in text_pos[1] span exactly that sentence
        /// in the returned text. Each paragraph ends with one newline that belongs to no sentence.
        /// </summary>
        public StringBuilder ReCreateEngText()
        {
            StringBuilder stb = new StringBuilder();
            for (int p = 0; p < Count; p++)
            {
                for (int s = 0; s < _pars[p].Count; s++)
                {
                    _pars[p][s].snt.text_pos[0] = stb.Length;
                    stb.Append(_pars[p][s].ReCreateEngSentence());                 
                }
                stb.Append('\n');
            }
            return stb;
        }

        /// <summary>
        /// Empties the paragraph list without dropping it, notifies every registered GUI module
        /// through OnTextClear and turns off text_parced, while after_parce_text_changed is left as
        /// it was.
        /// </summary>
        public void Clear()
        {
            if (_pars != null) _pars.Clear();
            for (int i = 0; i < ModulesFactory.Instance.gui_modules.Count; i++)
            {
                ModulesFactory.Instance.gui_modules[i].obj.OnTextClear();
            }
            _text_parced = false;
        }

        /// <summary>
        /// Writes the whole model with XmlSerializer through a deflate stream, in code page 1251
        /// with indented formatting; closing s finishes the compressed stream.
        /// </summary>
        public void Save(string filename)
        {
            bool compress = true;
            bool formating = true;

            XmlSerializer xs = new XmlSerializer(typeof(TextModel));
            Stream s = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Read, 16384);
            if (compress)
            {
                Deflater def = new Deflater(Deflater.DEFAULT_COMPRESSION);
                DeflaterOutputStream sCompressed = new DeflaterOutputStream(s, def, 16384);
                s = new DeflaterOutputStream(s, def, 16384);
            }
            XmlTextWriter xtw = new XmlTextWriter(s, System.Text.Encoding.GetEncoding(1251));
            if (formating) xtw.Formatting = Formatting.Indented;
            else xtw.Formatting = Formatting.None;
            xs.Serialize(xtw, this);
            s.Close();
        }
        /// <summary>
        /// Reads a file written by Save into a temporary TextModel and copies only its paragraphs
        /// and its text_parced flag. The stored selections are not taken over, and
        /// after_parce_text_changed is reset.
        /// </summary>
        public void Load(string filename)
        {
            bool compress = true;
            bool formating = true;

            XmlSerializer xs = new XmlSerializer(typeof(TextModel));
            TextModel buftm;
            using (Stream s = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read, 16384))
            {
                if (compress)
                {
                    InflaterInputStream scompressed = new InflaterInputStream(s, new Inflater(), 16384);
                    // Deserialization builds the paragraphs through the pars setter, so
                    // buftm._pars holds the loaded list.
                    buftm = (TextModel)xs.Deserialize(scompressed);
                    scompressed.Close();
                }
                else
                {
                    buftm = (TextModel)xs.Deserialize(s);
                }
            }

            _pars = buftm._pars;
            _after_parce_text_changed = false;
            text_parced = buftm.text_parced;
        }

        TMWord GetWordByRusSelection()
        {
            if (!text_parced) return null;
            // No word is returned when any part of the Russian selection is unset.
            if (pos_ru.CheckAny()) return null;
            // Words carrying the inserted parameter are resolved in the English variant with
            // the same index as the Russian one; others in the source sentence.
            if (this[pos_ru.par][pos_ru.snt].rus[pos_ru.rus][pos_ru.wrd].prm.find(eparam.inserted))
                return this[pos_ru.par][pos_ru.snt].eng[pos_ru.rus].FindWord(
                    this[pos_ru.par][pos_ru.snt].rus[pos_ru.rus][pos_ru.wrd].luid);
            else
                return this[pos_ru.par][pos_ru.snt].snt.FindWord(
                    this[pos_ru.par][pos_ru.snt].rus[pos_ru.rus][pos_ru.wrd].luid);
        }
        TMWord GetWordByEngSelection()
        {
            if (!text_parced) return null;
            if (pos_en.CheckAny()) return null;
            // The English selection indexes a word of the source sentence directly and then looks
            // it up again by its luid.
            return this[pos_en.par][pos_en.snt].snt.FindWord(this[pos_en.par][pos_en.snt].snt[pos_en.wrd].luid);
        }
    }
}
