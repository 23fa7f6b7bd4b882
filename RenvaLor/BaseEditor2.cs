/*
 * Runs a dictionary editor window: the list box shows every entry of the shared TBasedb instance,
 * and the web browser shows the selected entry as a generated HTML page. The form is exposed to
 * that page as its scripting object, so each link in the page calls a public method through
 * window.external. Those methods read ewordsLB.SelectedIndex as the entry index, change the entry
 * (often after a dialog) and call UpdateInfo, which rebuilds the whole page. Each rebuild starts
 * from fresh markup, so whether each collapsible block is shown or hidden is kept in the form's
 * fields and written back into the markup on every render. The save button writes the whole
 * database to disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;

namespace RenvaLor
{
    [ComVisible(true)]
    public partial class BaseEditor2 : Form
    {
        #region Fields
        /// <summary>
        /// The shared database. List row i is filled from bse[i], so a selected list index is used
        /// directly as an entry index throughout.
        /// </summary>
        TBasedb bse;
        /// <summary>
        /// Display style of each translation's phrase-words span, one string per translation:
        /// "none" means hidden and "" means shown. It is indexed by translation number.
        /// </summary>
        List<string> visible_sub_words;
        /// <summary>
        /// Same as visible_sub_words, but for the linked-words spans. The page sends span ids
        /// offset by 100, and LinkedSubWordsVisible and GetLinkedWordsVisible subtract that offset.
        /// </summary>
        List<string> visible_linked_sub_words;
        /// <summary>
        /// Display style of the span with id ref1000, which holds the phrase parameters of the
        /// entry itself. It is reset to "none" whenever the selection changes.
        /// </summary>
        String engPhraseWordsVisible;
        #endregion

        #region Constructor
        public BaseEditor2()
        {
            InitializeComponent();

            // init database

            bse = TBasedb.Instance;

            // This is a static field, so it stays set for the whole process and not only for this
            // form; nothing here clears it.
            TBasedb.is_db_editor = true;

            visible_sub_words = new List<string>();
            visible_linked_sub_words = new List<string>();

            // The item order matters: DrawItem casts the selected combo index straight to etype,
            // so item i must name the etype value whose number is i.
            colorCombo.Items.AddRange(ERTNames.GetAllEnumNames<etype>());

            // The list is filled before selecting. Setting SelectedIndex to 0 raises
            // SelectedIndexChanged, which builds the visibility lists and renders the first entry.
            // An empty database leaves nothing selected and no page is generated.
            UpdateEWLV();
            if (ewordsLB.Items.Count != 0)
            {
                ewordsLB.SelectedIndex = 0;
            }
        }
        #endregion


        #region Methods

        #region External Methods

        public bool SetSklon(int i, int j)
        {
            return false;
        }

        /// <summary>
        /// Adds a parameter chosen in ParamsAdd to translation i: to the phrase-level set when
        /// is_phrase_param is 1, otherwise to word j. Example: a phrase link passes (2, 0, 1) and
        /// edits trans[2].phrase_params, while a word link passes (2, 3, 0) and edits
        /// trans[2].words[3].
        /// </summary>
        public bool SetTransParam(int i, int j,int is_phrase_param)
        {
            // The same two guards open every handler below. With an empty list or no selection
            // there is no entry to edit, so the call does nothing.
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            int sel_ind = ewordsLB.SelectedIndex;

            // открываем форму параметров для добавления
            ParamsAdd pradd = new ParamsAdd();
            pradd.where_edit = eprog.dbedit;

            DialogResult dr = pradd.ShowDialog();
            // Cancelling the dialog leaves the entry unchanged and skips the re-render.
            if (dr != DialogResult.OK) return false;
            TwrdParam param = pradd.prm; // добавляемый параметр
            if (is_phrase_param == 1)
                bse[sel_ind].trans[i].phrase_params.prm.add(param);
            else
                bse[sel_ind].trans[i].words[j].prm.add(param);

            UpdateInfo();
            // The link's onclick returns this value. Returning false, as every handler here does,
            // stops the browser from following href="#".
            return false;
        }

        public bool ChangePhraseOrigWord(int word_num)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            int sel_ind = ewordsLB.SelectedIndex;
            // The wizard opens with the current original form. Only OK writes entered_word back
            // into word word_num of the entry's English phrase.
            PhraseOrigWordWizard powwiz = new PhraseOrigWordWizard(bse[sel_ind].orig.ephrase.words[word_num].origword);

            DialogResult dr = powwiz.ShowDialog();
            if (dr == DialogResult.OK)
            {
                bse[sel_ind].orig.ephrase.words[word_num].origword = powwiz.entered_word;
                UpdateInfo();
            }

            return false;
        }

        public bool ChangePhraseWordChgType(int word_num)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            int sel_ind = ewordsLB.SelectedIndex;
            // Flips the word between unchanged and changeable. On the next render
            // GenerateEngPhraseHtml shows its original form as plain text when unchanged and as an
            // edit link otherwise.
            bse[sel_ind].orig.ephrase.words[word_num].is_unchanged = !bse[sel_ind].orig.ephrase.words[word_num].is_unchanged;
            UpdateInfo();

            return false;
        }

        public bool ChangePhraseWordType(int word_num)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            int sel_ind = ewordsLB.SelectedIndex;

            // The current part of speech is passed in so the selector opens on it.
            etype ty = bse[sel_ind].orig.ephrase.words[word_num].wordtype;
            OneEtypeSelectorForm otsf = new OneEtypeSelectorForm(ty);
            DialogResult dr = otsf.ShowDialog();

            if (dr == DialogResult.OK)
            {
                bse[sel_ind].orig.ephrase.words[word_num].wordtype = otsf.type;
                UpdateInfo();
            }

            return false;
        }

        public bool ChangeTransType(int i, int j, int is_phrase_param)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            int sel_ind = ewordsLB.SelectedIndex;

            etype ty;

            // is_phrase_param picks the same target as in SetTransParam: 1 reads translation i's
            // phrase-level type and ignores j, while any other value reads word j.
            if (is_phrase_param == 1)
                ty = bse[sel_ind].trans[i].phrase_params.type.main_type;
            else
                ty = bse[sel_ind].trans[i].words[j].type.main_type;
            
            OneEtypeSelectorForm otsf = new OneEtypeSelectorForm(ty);
            DialogResult dr = otsf.ShowDialog();

            if (dr == DialogResult.OK)
            {
                if (is_phrase_param == 1)
                    bse[sel_ind].trans[i].phrase_params.type.main_type = otsf.type;
                else
                    bse[sel_ind].trans[i].words[j].type.main_type = otsf.type;

                UpdateInfo();
            }

            return false;
        }

        public bool DelTransParam(int i, int j, int k, int is_phrase_param)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            int sel_ind = ewordsLB.SelectedIndex;

            // k is the row index that AppendParamsTable wrote into the link, and no confirmation
            // is asked. The page sends 1 to remove from the phrase-level list and 0 to remove from
            // word j's list.
            switch (is_phrase_param)
            {
                case -1: MessageBox.Show("not working yet!"); break;
                case 1: // фразы
                    bse[sel_ind].trans[i].phrase_params.prm.prms.RemoveAt(k);
                    break;
                case 0:
                default:
                    bse[sel_ind].trans[i].words[j].prm.prms.RemoveAt(k);
                    break;
            }

            UpdateInfo();

            return false;
        }

        public bool DeleteLinkedWords(int trans_num)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            int sel_ind = ewordsLB.SelectedIndex;

            // The whole linked-word set of the translation is removed at once, without a
            // confirmation dialog.
            bse[sel_ind].trans[trans_num].DeleteLinkedWords();
            UpdateInfo();

            return false;
        }

        public bool AddLinkedWords(int trans_num)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            int sel_ind = ewordsLB.SelectedIndex;

            // The wizard opens empty. Its text may hold several words separated by spaces.
            PhraseOrigWordWizard powwiz = new PhraseOrigWordWizard("");

            DialogResult dr = powwiz.ShowDialog();
            if (dr == DialogResult.OK)
            {
                // The flag is set before the text is split, so an OK with blank text marks the
                // translation as having linked words while adding none.
                bse[sel_ind].trans[trans_num].is_linkedwords = true;
                String s = powwiz.entered_word;
                string[] name;

                // RemoveEmptyEntries drops runs of spaces. For example, "in  on " yields two
                // linked words, "in" and "on", each appended after any existing ones.
                name = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < name.Length; i++ )
                {
                    TBasedb.TLinkedWord lin = new TBasedb.TLinkedWord();
                    lin.word = name[i];
                    bse[sel_ind].trans[trans_num].lwords.Add(lin);
                }

                // Reopens the linked-words block after adding. An empty display shows the span, as
                // the page script's toggle does, and GetLinkedWordsVisible puts it straight into the
                // span's display style.
                visible_linked_sub_words[trans_num] = "";
                UpdateInfo();
            }

            return false;
        }

        public bool ChangeLinkedWordType(int trans_num, int lword_num)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            int sel_ind = ewordsLB.SelectedIndex;

            // trans_num and lword_num come from the link written by GenerateLinkedWordsHtml, which
            // appears only for dinamic_word linked words.
            TBasedb.TLinkedWord lword = bse[sel_ind].trans[trans_num].lwords[lword_num];

            etype ty = lword.type;
            OneEtypeSelectorForm otsf = new OneEtypeSelectorForm(ty);
            DialogResult dr = otsf.ShowDialog();

            if (dr == DialogResult.OK)
            {
                lword.type = otsf.type;
                UpdateInfo();
            }

            return false;
        }

        public bool ChangeLinkedWordAction(int trans_num)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            int sel_ind = ewordsLB.SelectedIndex;

            TBasedb.TtrnsVariant tmp = bse[sel_ind].trans[trans_num];

            // Only two actions are toggled. Any value other than replace_trans becomes
            // replace_trans.
            if (tmp.lwords_action == elwaction.replace_trans)
                tmp.lwords_action = elwaction.join_words;
            else
                tmp.lwords_action = elwaction.replace_trans;

            UpdateInfo();

            return false;
        }

        public bool ChangeLinkedWordLWType(int trans_num, int lword_num)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            int sel_ind = ewordsLB.SelectedIndex;

            TBasedb.TLinkedWord lword = bse[sel_ind].trans[trans_num].lwords[lword_num];

            // The selector opens on the current linked-word kind. Switching a word to or from
            // dinamic_word also shows or hides its part-of-speech link on the next render.
            LinkedWordLWTypeSelectorForm lwwt = new LinkedWordLWTypeSelectorForm(lword.word_type);
            DialogResult dr = lwwt.ShowDialog();

            if (dr == DialogResult.OK)
            {
                lword.word_type = lwwt.new_lwtype;
                UpdateInfo();
            }

            return false;
        }

        public bool DelTrans(int i)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            // Deletion runs only after the user answers Yes. The default button is Button1, which
            // is Yes.
            DialogResult dr = MessageBox.Show("Вы уверены, что хотите удалить перевод?"
                , "Внимание!", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (dr == DialogResult.Yes)
            {
                bse[ewordsLB.SelectedIndex].DelTrans(i);
                UpdateInfo();
            }
            return false;
        }

        public bool AddTrans()
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            // The wizard's result is not checked. The lists are rebuilt in every case, with one
            // "none" per translation, so a new translation has an entry for GetWordsVisible and
            // GetLinkedWordsVisible and every block renders collapsed.
            TransVariantWiz tvw = new TransVariantWiz(bse[ewordsLB.SelectedIndex]);
            tvw.ShowDialog();

            visible_sub_words = new List<string>();
            visible_linked_sub_words = new List<string>();

            for (int i = 0; i < bse[ewordsLB.SelectedIndex].trans.Count; i++)
            {
                visible_sub_words.Add("none");
                visible_linked_sub_words.Add("none");
            }

            UpdateInfo();
            return false;
        }

        public bool AddPhraseWordsLinks(int trans_num)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;

            // The wizard gets the translation itself so the two linked words can be chosen from
            // it.
            PhraseLinkWizard plwiz = new PhraseLinkWizard(bse[ewordsLB.SelectedIndex].trans[trans_num]);
            if (plwiz.ShowDialog() == DialogResult.OK)
            {
                // AddLink returning false means the same link already exists. That case is
                // reported and the page is left as it was.
                if (!bse[ewordsLB.SelectedIndex].trans[trans_num].AddLink(plwiz.link))
                {
                    MessageBox.Show("Такая связь уже есть!");
                    return false;
                }
                UpdateInfo();
            }

            return false;
        }

        public bool DelPhraseWordsLink(int trans_num, int link_num)
        {
            if (ewordsLB.Items.Count == 0)
                return false;

            if (ewordsLB.SelectedIndex == -1)
                return false;
            DialogResult dr = MessageBox.Show("Вы уверены, что хотите удалить связь?"
                , "Внимание!", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if(dr == DialogResult.Yes)
            {
                // link_num is the row index that GeneratePhraseWordsTable put in the link, counted
                // over tlinks.
                bse[ewordsLB.SelectedIndex].trans[trans_num].tlinks.RemoveAt(link_num);
                UpdateInfo();
            }

            return false;
        }

        public bool SetEngWordParam()
        {
            MessageBox.Show("not working yet!");

            return false;
        }

        /// <summary>
        /// Called by the page's toggle script after it flips span ref&lt;trans_num&gt;. The value
        /// is the new style.display, "none" or "", and is stored for the next render.
        /// </summary>
        public void SubWordsVisible(int trans_num, String visible)
        {
            visible_sub_words[trans_num] = visible;
        }

        /// <summary>
        /// The page passes the span id, which is trans_num + 100, so 100 is subtracted. For
        /// translation 2 the script sends 102 and index 2 is updated.
        /// </summary>
        public void LinkedSubWordsVisible(int trans_num, String visible)
        {
            visible_linked_sub_words[trans_num - 100] = visible;
        }

        /// <summary>
        /// Called by the toggle script of span ref1000 with that span's new display value.
        /// </summary>
        public void EngPhraseWordsVisible(String visible)
        {
            engPhraseWordsVisible = visible;
        }

        public string GetEngPhraseWordsVisible()
        {
            return engPhraseWordsVisible;
        }

        /// <summary>
        /// Read while the page is built, to set the initial display of span ref&lt;trans_num&gt;.
        /// </summary>
        public String GetWordsVisible(int trans_num)
        {
            return visible_sub_words[trans_num];
        }

        /// <summary>
        /// Also takes the offset id: GeneratePhraseTransHtml and GenerateSimpleTransHtml pass
        /// trans_num + 100.
        /// </summary>
        public String GetLinkedWordsVisible(int trans_num)
        {
            return visible_linked_sub_words[trans_num - 100];
        }

        #endregion





        #endregion

        private void BaseEditor2_Load(object sender, EventArgs e)
        {
            // Exposes this form to the page as window.external. Together with ComVisible on the
            // class, this is what lets the links' scripts call the public methods above.
            infoWB.ObjectForScripting = this;
        }


        private void ewordsLB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no items or no selection there is no entry to show, and UpdateInfo would index
            // bse with -1.
            if (ewordsLB.Items.Count == 0)
                return;

            if (ewordsLB.SelectedIndex == -1)
                return;

            // рисуем везде подробности
            visible_sub_words = new List<string>();
            visible_linked_sub_words = new List<string>();

            // The lists are sized to the new entry's translation count, and every block starts
            // hidden.
            for (int i = 0; i < bse[ewordsLB.SelectedIndex].trans.Count; i++)
			{
                visible_sub_words.Add("none");
                visible_linked_sub_words.Add("none");
			}
            engPhraseWordsVisible = "none";
            UpdateInfo();
        }

        /// <summary>
        /// Replaces the browser's whole document. The stored visibility strings are what carry
        /// collapsed or expanded blocks across renders. Callers need a valid selection.
        /// </summary>
        private void UpdateInfo()
        {
            TBasedb.TElement tmp = bse[ewordsLB.SelectedIndex];
            StringBuilder sb = GenTransHtml(tmp, this);
            infoWB.DocumentText = sb.ToString();
        }

        /// <summary>
        /// Writes an anchor whose onclick returns the result of
        /// window.external.&lt;func_name&gt;(params). Example: ("Удалить", "DelPhraseWordsLink",
        /// {1, 4}) gives &lt;a href="#" onclick="return window.external.DelPhraseWordsLink(1,
        /// 4)"&gt;Удалить&lt;/a&gt;. link_name is inserted as HTML, so it can carry markup such as
        /// &lt;br&gt;.
        /// </summary>
        private static void AppendLink(StringBuilder sb, string link_name, string func_name, int[] link_params)
        {
            sb.Append("<a href=\"" + '#' + "\" onclick=\"return window.external.");
            sb.Append(func_name);
            sb.Append('(');
            for (int i = 0; i < link_params.Length; i++)
            {
                // A separator goes before every parameter except the first. An empty array gives
                // Func().
                if (i != 0) sb.Append(", ");
                sb.Append(link_params[i]);
            }
            sb.Append(")\">");
            sb.Append(link_name);
            sb.Append("</a>");
        }

        /// <summary>
        /// is_phrase_param is 1 for the phrase's own parameters and 0 for the parameters of one
        /// word. It is passed on so DelTransParam knows which list to remove from. When the set
        /// contains none it is shown as empty, whatever its count.
        /// </summary>
        private static void AppendParamsTable(StringBuilder sb, TwrdParam prm, int trans_num, int word_num, int is_phrase_param)
        {
            sb.Append("<table border=0 width=100%>");
            if (prm.Count == 0 ||
                prm.find(eparam.none))
            {
                sb.Append("Нет параметров");
            }
            else
            {
                for (int i = 0; i < prm.Count; i++)
                {
                    sb.Append("<tr><td>");
                    sb.Append(ERTNames.GetParamHumanString(prm[i]));
                    sb.Append("</td><td align=right>");
                    // The row index i is passed as k, together with the translation, the word and
                    // the target-list flag.
                    AppendLink(sb, "Удалить", "DelTransParam", new int[] { trans_num,word_num, i, is_phrase_param });
                    sb.Append("</td></tr>");
                }
            }
            sb.Append("</table>");
        }

        /// <summary>
        /// Builds the page in three framed blocks: the entry heading, the table of translations,
        /// and the add-translation link. For a phrase entry the heading also holds the
        /// phrase-parameter editor. The method is static and reads display state through editor.
        /// </summary>
        private static StringBuilder GenTransHtml(TBasedb.TElement tmp, BaseEditor2 editor)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<html><head>");
            // The stylesheet is loaded from images\ertranslator.css under the application's start
            // folder.
            sb.Append("<link href=\"" + Application.StartupPath + "\\images\\ertranslator.css\"" +
                "text=\"text/css\" rel=\"stylesheet\" /></head><body>");
            sb.Append("</head><body>");

            // отображаемое слово Мегашапками
            sb.Append("<div class='outer1'><div class='outer2'><div class='outer3'><div class='outer4'><div class='outer5'><div class='outer6'><div class='outer7'><div class='outer8'> ");
            sb.Append("<table width='95%' border=0>");

            sb.Append("<tr><td align=center><br><h1>");
            sb.Append(tmp.orig.ToString());
            sb.Append("</h1><br></td>");
            // For a phrase entry, AppendEngPhraseParams continues the heading row with the edit
            // cell and adds the parameter row beneath it.
            if (tmp.orig.is_phrase)
                AppendEngPhraseParams(tmp, sb, editor);
            else
                sb.Append("</tr>");

            sb.Append("</table>");
            sb.Append("</div></div></div></div></div></div></div></div>");

            sb.Append("<br>");

            // переводы (таблица с возможностью проваливания)
            sb.Append("<div class='outer1'><div class='outer2'><div class='outer3'><div class='outer4'><div class='outer5'><div class='outer6'><div class='outer7'><div class='outer8'> ");
            sb.Append("<table width='95%' border=0 CELLPADDING=7>");

            sb.Append("<tr>");
            sb.Append("<td align=center><b>Перевод</b></td>");
            sb.Append("<td align=center><b>Часть речи</b></td>");
            sb.Append("<td align=center><b>Параметры</b></td>");
            sb.Append("<td>&nbsp;</td></tr>");

            // An entry with no translations gets a notice row, and the loop below then adds
            // nothing.
            if (tmp.trans.Count == 0)
            {
                sb.Append("<tr><td COLSPAN=4><hr></td></tr>");
                sb.Append("<tr><td align=center COLSPAN=4>Нет переводов</td></tr>");
            }

            for (int i = 0; i < tmp.trans.Count; i++)
            {
                sb.Append("<tr><td COLSPAN=4><hr></td></tr>");
                // Each translation is drawn as a plain one-word variant or as a phrase, chosen by
                // its own is_phrase. Its index i becomes the trans_num that every link in it
                // carries.
                if (!tmp.trans[i].is_phrase)
                    GenerateSimpleTransHtml(tmp.trans[i], sb, i, editor);
                else
                    GeneratePhraseTransHtml(tmp.trans[i], sb, i, editor);
            }

            sb.Append("<tr><td COLSPAN=4>&nbsp;</td></tr>");
            sb.Append("</table>");
            sb.Append("</div></div></div></div></div></div></div></div>");

            sb.Append("<p>");

            // кнопка добавления перевода
            sb.Append("<div class='outer1'><div class='outer2'><div class='outer3'><div class='outer4'><div class='outer5'><div class='outer6'><div class='outer7'><div class='outer8'> ");
            sb.Append("<table width='95%' border=0>");

            sb.Append("<tr><td>&nbsp;</td></tr>");
            sb.Append("<tr><td align=center>");
            // No parameters are needed, because AddTrans works on the current selection.
            AppendLink(sb, "Добавить перевод", "AddTrans", new int[] { });
            sb.Append("<br>&nbsp;</td></tr>");
            sb.Append("<tr><td>&nbsp;</td></tr>");
            sb.Append("</table>");
            sb.Append("</div></div></div></div></div></div></div></div>");

            sb.Append("</body></html>");

            return sb;
        }

        /// <summary>
        /// Adds a toggle link and a span with the fixed id ref1000. The link's script flips the
        /// span between "none" and "" and reports the new value through EngPhraseWordsVisible, so
        /// the state survives the next render. The span starts with the stored value.
        /// </summary>
        private static void AppendEngPhraseParams(TBasedb.TElement tmp, StringBuilder sb, BaseEditor2 editor)
        {
            sb.Append("<td align=center width=20%>");
            sb.Append("<a href=\"" + "#"
                + "\" onClick=\"var ref" + (1000) + "=document.getElementById('ref" + (1000) + "');"
                + "if (ref" + (1000) + ".style.display=='none') ref" + (1000) + ".style.display=''; else"
                + " ref" + (1000) + ".style.display='none';"
                + " window.external.EngPhraseWordsVisible(ref" + (1000) + ".style.display);"
                + "  return false\">"
                + "Редактировать параметры фразы"
                + "</a>");
            sb.Append("</td>");
            sb.Append("<tr>");
            sb.Append("<td COLSPAN=2>");
            sb.Append("<span id=ref" + (1000) + " style=\"display:" + editor.GetEngPhraseWordsVisible() + ";\">");

            GenerateEngPhraseHtml(tmp.orig.ephrase, sb, editor);

            sb.Append("</td>");
            sb.Append("</tr>");
        }

        /// <summary>
        /// Writes one row per word of the English phrase. Each editable column is a link to a
        /// handler that takes the word index j.
        /// </summary>
        private static void GenerateEngPhraseHtml(TBasedb.TEngPhrase ephrase,StringBuilder sb,BaseEditor2 editor)
        {
            sb.Append("<table width=100% border=1px>");
            sb.Append("<tr>");
            sb.Append("<td align=center><b>Слово фразы</b></td>");
            sb.Append("<td align=center><b>Исходная форма</b></td>");
            sb.Append("<td align=center><b>Вид</b></td>");
            sb.Append("<td align=center><b>Часть речи</b></td>");
            sb.Append("</tr>");

            sb.Append("<tr><td colspan=4><hr></td></tr>");

            int phrase_word_num = ephrase.words.Count;
            for (int j = 0; j < phrase_word_num; j++)
            {
                sb.Append("<tr>");
                sb.Append("<td align=center>");
                sb.Append(ephrase.words[j].word);
                sb.Append("</td>");

                sb.Append("<td align=center>");
                // An unchanged word shows its original form as plain text. Only changeable words
                // get the edit link.
                if (ephrase.words[j].is_unchanged)
                    sb.Append(ephrase.words[j].origword);
                else
                    AppendLink(sb, ephrase.words[j].origword, "ChangePhraseOrigWord", new int[] { j });
                sb.Append("</td>");

                sb.Append("<td align=center>");
                // The kind link shows the current state and toggles it, whichever label it
                // carries.
                if (ephrase.words[j].is_unchanged)
                    AppendLink(sb, "Неизменяемое", "ChangePhraseWordChgType", new int[] { j });
                else
                    AppendLink(sb, "Изменяемое", "ChangePhraseWordChgType", new int[] { j });
                sb.Append("</td>");
                
                sb.Append("<td align=center>");
                AppendLink(sb, ERTNames.GetEnumName<etype>(ephrase.words[j].wordtype), "ChangePhraseWordType",
                    new int[] { j });
                sb.Append("</td>");

                sb.Append("</tr>");
            }
            sb.Append("</tr>");
            sb.Append("<tr><td colspan=3>&nbsp;</td></tr>");


            sb.Append("</table>");
        }

        /// <summary>
        /// Writes the first row of a phrase translation: the joined words, the toggle for its words
        /// table, the linked-words links, the phrase-level type and parameters, and the delete
        /// link. It then writes the words table and, only when is_linkedwords is set, the
        /// linked-words table.
        /// </summary>
        private static void GeneratePhraseTransHtml(TBasedb.TtrnsVariant tmp, StringBuilder sb, int trans_num, BaseEditor2 editor)
        {
            // слова перевода
            sb.Append("<td valign=top align=center><font color='green' bold>");

            StringBuilder words = new StringBuilder();
            for (int i = 0; i < tmp.words.Count; i++)
            {
                // Words stored as "-==zero==-" are listed as "(не переводится)". Every word,
                // including the last, is followed by a space.
                if (tmp.words[i].orig != "-==zero==-")
                    words.Append(tmp.words[i].orig);
                else
                    words.Append("(не переводится)");
                words.Append(" ");
            }
            sb.Append(words);

            sb.Append("</font>");
            sb.Append("<br><hr>");
            // Toggle for span ref<trans_num>. It uses the same scheme as the phrase-parameter
            // toggle but reports through SubWordsVisible with the translation number.
            sb.Append("<a href=\"" + "#"
                + "\" onClick=\"var ref" + trans_num + "=document.getElementById('ref" + trans_num + "');"
                + "if (ref" + trans_num + ".style.display=='none') ref" + trans_num + ".style.display=''; else"
                + " ref" + trans_num + ".style.display='none'; window.external.SubWordsVisible(" + trans_num
                + ", ref" + trans_num + ".style.display);"
                + "  return false\">"
                + "Изменить параметры<br>слов словосочетания"
                + "</a>");

            // вывод ссылки на отображение связанных слов
            AppendLinkedWordsLink(tmp, sb, trans_num, editor);

            sb.Append("</td>");

            // добавляем ссылку на добавление части речи
            sb.Append("<td valign=top align=center>");
            // The parameters {trans_num, 0, 1} make ChangeTransType edit the phrase-level type;
            // the word index 0 is not used in that case.
            AppendLink(sb, ERTNames.GetEnumName<etype>(tmp.phrase_params.type.main_type),
                "ChangeTransType", new int[] { trans_num,0,1 });
            sb.Append("</td>");

            // Выводим параметры перевода
            sb.Append("<td valign=top >");
            AppendParamsTable(sb, tmp.phrase_params.prm, trans_num, 0, 1);
            sb.Append("<hr>");
            AppendLink(sb, "Добавить параметр", "SetTransParam", new int[] { trans_num,0,1 });
            sb.Append("<br><hr>");
            // A template_ind of -1 shows the set label, and any other value shows the change
            // label. Both call SetSklon with the same arguments.
            if (tmp.phrase_params.template_ind == -1)
                AppendLink(sb, "Задать склонение", "SetSklon", new int[] { trans_num, 0 });
            else
                AppendLink(sb, "Изменить склонение", "SetSklon", new int[] { trans_num, 0 });
            sb.Append("<p>");
            sb.Append("<td align=center width=120>");
            AppendLink(sb, "Удалить<br>перевод", "DelTrans", new int[] { trans_num });
            sb.Append("</td>");
            sb.Append("</tr>");

            // таблица слов перевода
            sb.Append("<tr>");
            sb.Append("<td>&nbsp;</td>");
            sb.Append("<td COLSPAN=3>");
            // The span id equals trans_num, while linked-word spans use trans_num + 100. The ids
            // therefore stay apart only while an entry has fewer than 100 translations.
            sb.Append("<span id=ref" + trans_num + " style=\"display:" + editor.GetWordsVisible(trans_num) + ";\">");

            GeneratePhraseWordsTable(sb, tmp, trans_num);

            sb.Append("</td>");
            sb.Append("</tr>");

            // The linked-words row is written only for a translation that has linked words.
            if (tmp.is_linkedwords == true)
            {
                sb.Append("<tr>");
                sb.Append("<td>&nbsp;</td>");
                sb.Append("<td COLSPAN=3>");
                sb.Append("<span id=ref" + (trans_num + 100) + " style=\"display:" + editor.GetLinkedWordsVisible(trans_num + 100) + ";\">");

                GenerateLinkedWordsHtml(sb, tmp, trans_num);

                sb.Append("</td>");
                sb.Append("</tr>");
            }
        }

        /// <summary>
        /// With linked words, adds a toggle for span ref&lt;trans_num + 100&gt; that reports
        /// through LinkedSubWordsVisible, plus a delete link. Without them, adds only an add link.
        /// </summary>
        private static void AppendLinkedWordsLink(TBasedb.TtrnsVariant tmp, StringBuilder sb, int trans_num, BaseEditor2 editor)
        {
            sb.Append("<br><hr>");
            if (tmp.is_linkedwords == true)
            {
                sb.Append("<a href=\"" + "#"
                           + "\" onClick=\"var ref" + (trans_num + 100) + "=document.getElementById('ref" + (trans_num + 100) + "');"
                           + "if (ref" + (trans_num + 100) + ".style.display=='none') ref" + (trans_num + 100) + ".style.display=''; else"
                           + " ref" + (trans_num + 100) + ".style.display='none'; window.external.LinkedSubWordsVisible(" + (trans_num + 100)
                           + ", ref" + (trans_num + 100) + ".style.display);"
                           + "  return false\">Отобразить связанные слова"
                           + "</a>");
                sb.Append("<br><hr>");
                AppendLink(sb, "Удалить связанные слова", "DeleteLinkedWords", new int[] { trans_num });
            }
            else
                AppendLink(sb, "Добавить связанные слова", "AddLinkedWords", new int[] { trans_num });
        }

        /// <summary>
        /// Lists each linked word with its part of speech and kind, then a link showing
        /// lwords_action that toggles it through ChangeLinkedWordAction.
        /// </summary>
        private static void GenerateLinkedWordsHtml(StringBuilder sb, TBasedb.TtrnsVariant trans, int trans_num)
        {
            sb.Append("<table width=100%>");
            sb.Append("<tr><td COLSPAN=3><hr></td></tr>");

            sb.Append("<tr>");
            sb.Append("<td align=center><b>Слово</b></td>");
            sb.Append("<td align=center><b>Часть речи</b></td>");
            sb.Append("<td align=center><b>Вид</b></td>");
            sb.Append("</tr>");

            // k is the linked word's index in lwords and is passed to the type and kind handlers.
            for (int k = 0; k < trans.lwords.Count; k++)
            {
                TBasedb.TLinkedWord lword = trans.lwords[k];

                sb.Append("<tr>");
                sb.Append("<td>");
                sb.Append(lword.word);
                sb.Append("</td>");

                sb.Append("<td valign=top align=center>");
                // A part of speech is shown and editable only for dinamic_word linked words. Other
                // kinds leave the cell empty.
                if (lword.word_type == elwtype.dinamic_word)
                    AppendLink(sb, ERTNames.GetEnumName<etype>(lword.type),
                        "ChangeLinkedWordType", new int[] { trans_num, k });
                else
                    sb.Append("&nbsp;");
                sb.Append("</td>");

                sb.Append("<td valign=top align=center>");
                AppendLink(sb, ERTNames.GetEnumName<elwtype>(lword.word_type),
                    "ChangeLinkedWordLWType", new int[] { trans_num, k });
                sb.Append("</td>");

                sb.Append("</tr>");
            }

            sb.Append("<tr><td COLSPAN=3><hr></td></tr>");
            sb.Append("<tr><td COLSPAN=3 align=center>");
            AppendLink(sb, ERTNames.GetEnumName<elwaction>(trans.lwords_action),
                "ChangeLinkedWordAction", new int[] { trans_num });
            sb.Append("</td></tr>");


            sb.Append("</table>");
        }

        /// <summary>
        /// Writes one row per word of the phrase translation, then the list of links between words.
        /// Every per-word link passes trans_num and the word index j, and where a target must be
        /// chosen, 0 for word level.
        /// </summary>
        private static void GeneratePhraseWordsTable(StringBuilder sb, TBasedb.TtrnsVariant tmp, int trans_num)
        {

            sb.Append("<table width=100%>");
            sb.Append("<tr><td COLSPAN=3><hr></td></tr>");

            sb.Append("<tr>");
            sb.Append("<td align=center><b>Перевод</b></td>");
            sb.Append("<td align=center><b>Часть речи</b></td>");
            sb.Append("<td align=center><b>Параметры</b></td>");
            sb.Append("</tr>");

            // перебираем слова словосочетания
            for (int j = 0; j < tmp.words.Count; j++)
            {
                sb.Append("<tr><td COLSPAN=3><hr></td></tr>");

                sb.Append("<tr>");
                sb.Append("<td valign=top align=center><font color='green' bold>");
                sb.Append(tmp.words[j].orig);
                sb.Append("</font></td>");

                // добавляем ссылку на добавление части речи
                sb.Append("<td valign=top align=center>");
                AppendLink(sb, ERTNames.GetEnumName<etype>(tmp.words[j].type.main_type),
                    "ChangeTransType", new int[] { trans_num, j, 0 });
                sb.Append("</td>");

                // Выводим параметры перевода
                sb.Append("<td>");
                AppendParamsTable(sb, tmp.words[j].prm, trans_num, j, 0);

                sb.Append("<hr>");
                AppendLink(sb, "Добавить параметр", "SetTransParam", new int[] { trans_num, j, 0 });
                sb.Append("<br><hr>");
                if (tmp.words[j].template_ind == -1)
                    AppendLink(sb, "Задать склонение", "SetSklon", new int[] { trans_num, j });
                else
                    AppendLink(sb, "Изменить склонение", "SetSklon", new int[] { trans_num, j });

                sb.Append("<p>");
                sb.Append("</td>");

                sb.Append("</tr>");
            }

            sb.Append("<tr>");
            sb.Append("<tr><td COLSPAN=3><hr></td></tr>");
            sb.Append("<tr><td align=center COLSPAN=3><b>Связи между словами</b></td></tr>");
            sb.Append("<tr><td COLSPAN=3><hr></td></tr>");
            // A null tlinks is shown the same way as an empty one.
            if (tmp.tlinks == null || tmp.tlinks.Count == 0)
                sb.Append("<tr><td COLSPAN=3 align=center>Нет связей</td></tr>");
            else
            {
                sb.Append("<tr><td COLSPAN=3>");
                sb.Append("<table border=0 width=100%>");
                sb.Append("<tr>");
                sb.Append("<td align=center><b>Откуда</b></td>");
                sb.Append("<td align=center>&nbsp;</td>");
                sb.Append("<td align=center><b>Куда</b></td>");
                sb.Append("<td align=center>&nbsp;</td>");
                sb.Append("</tr>");
                sb.Append("<tr><td COLSPAN=4><hr></td></tr>");

                for (int i = 0; i < tmp.tlinks.Count; i++)
                {
                    sb.Append("<tr>");
                    sb.Append("<td align=center>");
                    // from and to are indexes into tmp.words, and each is shown as that word's
                    // text.
                    sb.Append(tmp.words[tmp.tlinks[i].from].orig);
                    sb.Append("</td>");
                    sb.Append("<td align=center>");
                    sb.Append("--->");
                    sb.Append("</td>");
                    sb.Append("<td align=center>");
                    sb.Append(tmp.words[tmp.tlinks[i].to].orig);
                    sb.Append("</td>");
                    sb.Append("<td align=center>");
                    AppendLink(sb, "Удалить", "DelPhraseWordsLink", new int[] { trans_num, i });
                    sb.Append("</td>");
                    sb.Append("</tr>");
                }
                sb.Append("</table>");
                sb.Append("</td></tr>");
            }
            sb.Append("<tr><td COLSPAN=3><hr></td></tr>");
            sb.Append("<tr><td align=center COLSPAN=3>");
            // AddPhraseWordsLinks opens the link wizard for this translation.
            AppendLink(sb, "Добавить связь", "AddPhraseWordsLinks", new int[] { trans_num });
            sb.Append("</td></tr>");

            sb.Append("</tr>");
            sb.Append("</table>");
        }

        /// <summary>
        /// Writes a one-word translation. Every field comes from words[0], so the variant needs at
        /// least one word. Unlike the phrase form, the linked-words row is written whether or not
        /// is_linkedwords is set.
        /// </summary>
        private static void GenerateSimpleTransHtml(TBasedb.TtrnsVariant tmp, StringBuilder sb, int trans_num,BaseEditor2 editor)
        {
            sb.Append("<td valign=top align=center><font color='green'><b>");
            sb.Append(tmp.words[0].orig);
            sb.Append("</b></font>");

            // вывод ссылки на отображение связанных слов
            AppendLinkedWordsLink(tmp, sb, trans_num, editor);
            sb.Append("</td>");

            // добавляем ссылку на добавление части речи
            sb.Append("<td valign=top align=center>");
            AppendLink(sb, ERTNames.GetEnumName<etype>(tmp.words[0].type.main_type),
                "ChangeTransType", new int[] { trans_num, 0, 0 });
            sb.Append("</td>");

            // Выводим параметры перевода
            sb.Append("<td valign=center>");
            // The parameters {trans_num, 0, 0} address word 0's own list, which is the same target
            // the add link below uses.
            AppendParamsTable(sb, tmp.words[0].prm, trans_num, 0, 0);

            sb.Append("<hr>");
            AppendLink(sb, "Добавить параметр", "SetTransParam", new int[] { trans_num, 0, 0 });
            sb.Append("<br><hr>");
            if (tmp.words[0].template_ind == -1)
                AppendLink(sb, "Задать склонение", "SetSklon", new int[] { trans_num, 0 });
            else
                AppendLink(sb, "Изменить склонение", "SetSklon", new int[] { trans_num, 0 });


            sb.Append("<p>");
            sb.Append("<td align=center width=120>");
            AppendLink(sb, "Удалить<br>перевод", "DelTrans", new int[] { trans_num });
            sb.Append("</td>");
            sb.Append("</tr>");

            sb.Append("<tr>");
            sb.Append("<td>&nbsp;</td>");
            sb.Append("<td COLSPAN=3>");
            // GetLinkedWordsVisible takes the offset id, trans_num + 100, matching the toggle
            // written by AppendLinkedWordsLink.
            sb.Append("<span id=ref" + (trans_num + 100) + " style=\"display:" + editor.GetLinkedWordsVisible(trans_num + 100) + ";\">");
            GenerateLinkedWordsHtml(sb, tmp, trans_num);

            sb.Append("</td>");
            sb.Append("</tr>");
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the designer's component container when called with disposing true, then lets
        /// Form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private void findBut_Click(object sender, EventArgs e)
        {
            // FindString returns the first item that begins with the text, ignoring case. Setting
            // SelectedIndex raises SelectedIndexChanged, which renders that entry. No match leaves
            // the selection as it is.
            int index = ewordsLB.FindString(findTB.Text);
            if (index != -1)
            {
                ewordsLB.SelectedIndex = index;
            }
        }

        private void findTB_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same search as the button.
            if (e.KeyCode == Keys.Enter)
            {
                findBut_Click(sender, e);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Writes the whole database to GlobalParams.db_path and GlobalParams.database joined
            // as they are, so db_path must end with its own separator.
            bse.Save(GlobalParams.db_path + GlobalParams.database);

            MessageBox.Show("Сохранено!", "Сохранение");
        }

        private void addEWordBut_Click(object sender, EventArgs e)
        {
            // перед добавлением устанавливаем английский язык
            InputLanguage.CurrentInputLanguage = InputLanguage.FromCulture(new System.Globalization.CultureInfo("en"));

            // открытие мастера
            EngWordWizard ewwiz = new EngWordWizard();

            // On OK the list is rebuilt and the new entry is found by exact text. It is then
            // selected, which renders it, and AddTrans opens straight away. If the text is not
            // found, nothing is selected and AddTrans is not called.
            if (ewwiz.ShowDialog() == DialogResult.OK)
            {
                UpdateEWLV();
                // делаем выбранным только что добавленное слово
                int index = ewordsLB.FindStringExact(ewwiz.entered_word);
                if (index != -1)
                {
                    ewordsLB.SelectedIndex = index;
                    // сразу покажем добавление переводов
                    AddTrans();
                }
            }
        }

        private void UpdateEWLV()
        {
            // Clears the list and refills it from the database in order, so row i names bse[i].
            // BeginUpdate holds repainting during the refill.
            ewordsLB.Items.Clear();

            ewordsLB.BeginUpdate();
            for (int i = 0; i < bse.Count; i++)
            {
                ewordsLB.Items.Add(bse[i].orig.ToString());
            }
            ewordsLB.EndUpdate();
        }

        /// <summary>
        /// Owner-draws each row: the background first, then the text, then the focus frame. The
        /// text is black, or blue when the entry has a translation matching the chosen part of
        /// speech.
        /// </summary>
        private void ewordsLB_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();

            // Index -1 is requested for the empty list area, where only the background is drawn.
            if (e.Index < 0)
                return;

            // подсвечиваем слова по указанным частям речи, если они есть в наборе


            Brush color_brush ;
            color_brush = Brushes.Black;

            if (colorCombo.SelectedIndex != -1)
            {
                // Example: with combo item 3 selected, te_chk is (etype)3.
                etype te_chk = (etype)colorCombo.SelectedIndex;

                // для каждого перевода (2 варианта разбора - для фразы и для слова)
                int trans_num = bse[e.Index].trans.Count;
                // The loop does not stop at a match. Once the brush is blue it stays blue for this
                // row.
                for (int i = 0; i < trans_num; i++)
                {
                    // A phrase entry, or a phrase variant, is blue when highlighting phrase. A
                    // word entry with a phrase variant checks the phrase-level type. A plain
                    // variant checks words[0]. Any variant that matches makes the whole entry
                    // blue.
                    if (   (bse[e.Index].trans[i].is_phrase)
                        || (bse[e.Index].orig.is_phrase))
                    {
                        //Если искомое часть фразы проверяем ее параметры
                        if (te_chk == etype.phrase)
                            color_brush = Brushes.Blue;
                        else if (!bse[e.Index].orig.is_phrase)
                        {
                            // Example: a word entry with a phrase translation whose phrase-level
                            // type contains value X turns blue when X is chosen. On a phrase
                            // entry, only choosing phrase turns the row blue.
                            if (bse[e.Index].trans[i].phrase_params.type.find(te_chk))
                            color_brush = Brushes.Blue;



                        }
                    }
                    else
                    {
                        // A plain variant checks only the type of its first word.
                        if (bse[e.Index].trans[i].words[0].type.find(te_chk))
                            color_brush = Brushes.Blue;

                    }
                }
            }

            e.Graphics.DrawString(ewordsLB.Items[e.Index].ToString(), e.Font, color_brush, e.Bounds, StringFormat.GenericDefault);
            e.DrawFocusRectangle();
        }

        private void colorCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Forces every row to redraw with the newly chosen highlight.
            ewordsLB.Invalidate();
        }
    }
}
