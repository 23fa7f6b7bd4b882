/*
 * Drives the dictionary editor window on a temporary copy of bases. The constructor copies the
 * files, points the dictionary at the copy and opens the editor; Dispose restores bases and
 * modules.cfg and deletes the copy. Modal dialogs are handled by timers armed before the button or
 * link that opens them: each timer polls the open forms, fills the matching dialog and clicks its
 * buttons from inside the dialog's own message loop. Page rebuilds the selected word's HTML
 * through the private GenTransHtml, and Click calls a link's window.external method by reflection.
 * A janitor timer cancels any dialog left unanswered, and Dispose fails the test if one was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RenvaLor;
using Xunit;

namespace RenvaLor.Tests
{
    /// <summary>
    /// Редактор словаря (BaseEditor2) на копии bases/: его кнопки, его диалоги и публичные методы,
    /// которые страница вызывает через window.external. Под Mono WebBrowser страницу не показывает,
    /// поэтому ссылки берутся из HTML, который строит сам редактор, и вызываются так, как их
    /// вызвал бы onclick.
    /// </summary>
    public class EditorTests : IDisposable
    {
        readonly string dir;
        readonly BaseEditor2 editor;
        /// <summary>
        /// Holds the type and caption of each dialog the janitor had to cancel. Dispose asserts the
        /// list is empty, so an unexpected dialog fails the test instead of blocking it.
        /// </summary>
        readonly List<string> stray = new List<string>();
        readonly Timer janitor = new Timer();
        /// <summary>
        /// Lists every answer timer this test armed, so that Dispose can dispose the ones still
        /// waiting.
        /// </summary>
        readonly List<Timer> answers = new List<Timer>();

        public EditorTests()
        {
            Modules.Load();
            // Each test instance gets its own folder with a GUID name, so edits and saves never
            // touch bases or another test's copy.
            dir = Path.Combine(Path.GetTempPath(), "renvalor_editor_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string f in Directory.GetFiles("bases"))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            // The path ends with a separator, in the same form as the default bases\\ value
            // restored in Dispose.
            UseDictionary(dir + Path.DirectorySeparatorChar);
            editor = new BaseEditor2();
            // DoEvents lets the newly shown form process its pending messages before the tests
            // press its buttons.
            editor.Show();
            Application.DoEvents();
            // Диалог, на который тест не ответил, закрывается через 15 с, чтобы тест не повис.
            Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
            // On each tick, a visible form other than the editor gets the time it was first seen.
            // Once more than 15 s have passed, it is recorded in stray and given
            // DialogResult.Cancel, which closes a modal dialog. With 500 ms ticks, the cancel
            // comes between 15 and 15.5 s after the form was first seen.
            janitor.Interval = 500;
            janitor.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x != editor && x.Visible).ToList())
                {
                    if (!seen.ContainsKey(f)) seen[f] = DateTime.Now;
                    else if (DateTime.Now - seen[f] > TimeSpan.FromSeconds(15))
                    {
                        stray.Add(f.GetType().Name + " '" + f.Text + "'");
                        f.DialogResult = DialogResult.Cancel;
                    }
                }
            };
            janitor.Start();
        }

        public void Dispose()
        {
            janitor.Stop();
            // Ответы, не дождавшиеся своего диалога, не должны достаться следующему тесту.
            foreach (Timer t in answers) t.Dispose();
            editor.Close();
            editor.Dispose();
            UseDictionary("bases\\");
            Modules.LoadFrom("modules.cfg");
            // The folder is deleted before the stray check, so files are removed even when that
            // assertion fails.
            Directory.Delete(dir, true);
            Assert.Empty(stray);
        }

        /// <summary>
        /// Как новый запуск программы: флаг редактора снова поднят, словарь будет прочитан заново из path.
        /// </summary>
        internal static void UseDictionary(string path)
        {
            TBasedb.is_db_editor = true;
            GlobalParams.db_path = path;
            TBasedb.Instance = null;
        }

        internal static T Get<T>(Control c, string name) where T : Control
        {
            // Find searches the control's whole tree by name and the first match is taken. A name
            // that matches nothing makes the [0] index throw IndexOutOfRangeException.
            return (T)c.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Отвечает на диалог T, когда тот откроется: ShowDialog крутит свой цикл сообщений, и таймер срабатывает в нём.
        /// </summary>
        void Answer<T>(Action<T> act) where T : Form
        {
            Answer(f => f is T, f => act((T)f));
        }

        void Answer(Func<Form, bool> match, Action<Form> act)
        {
            answers.Add(Reply(match, act));
        }

        internal static Timer Reply(Func<Form, bool> match, Action<Form> act)
        {
            // Polls every 20 ms and picks the last visible matching form, which is the most
            // recently opened one. On a match, the timer stops and disposes itself before act
            // runs, so each timer answers exactly one dialog, even if act opens another.
            Timer t = new Timer();
            t.Interval = 20;
            t.Tick += delegate
            {
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && match(x));
                if (f == null) return;
                t.Stop();
                t.Dispose();
                act(f);
            };
            t.Start();
            return t;
        }

        /// <summary>
        /// MessageBox под Mono — форма MessageBoxForm, которая рисует текст сама (поле msgbox_text);
        /// её ответ задаётся через DialogResult.
        /// </summary>
        void AnswerMessage(DialogResult r, List<string> texts)
        {
            Answer(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                // The text is read from a non-public field by reflection, which only works on the
                // form whose type name the match above requires.
                texts.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                f.DialogResult = r;
            });
        }

        void AnswerEtype(etype t)
        {
            Answer<OneEtypeSelectorForm>(f =>
            {
                // Casting the enum value to an index relies on the combo box listing the etype
                // values in enum order.
                Get<ComboBox>(f, "typeCB").SelectedIndex = (int)t;
                Get<Button>(f, "okBut").PerformClick();
            });
        }

        void AnswerWord(string text)
        {
            Answer<PhraseOrigWordWizard>(f =>
            {
                Get<TextBox>(f, "wordTB").Text = text;
                Get<Button>(f, "okBut").PerformClick();
            });
        }

        TBasedb Bse { get { return TBasedb.Instance; } }

        ListBox Words { get { return Get<ListBox>(editor, "ewordsLB"); } }

        /// <summary>
        /// The list box index is used directly as the dictionary index, so the list and TBasedb
        /// must stay in the same order.
        /// </summary>
        TBasedb.TElement Selected { get { return Bse[Words.SelectedIndex]; } }

        void Find(string text)
        {
            Get<TextBox>(editor, "findTB").Text = text;
            Get<Button>(editor, "findBut").PerformClick();
        }

        /// <summary>
        /// Добавляет английское слово кнопкой редактора: мастер слова, затем мастер перевода.
        /// </summary>
        void AddWord(string eng, string rus, etype type)
        {
            // Both wizards are answered before the add button is pressed, because PerformClick
            // returns only after the modal dialogs close. EngWordWizard opens first and
            // TransVariantWiz after it.
            Answer<EngWordWizard>(f =>
            {
                Get<TextBox>(f, "wordTB").Text = eng;
                Get<Button>(f, "okBut").PerformClick();
            });
            Answer<TransVariantWiz>(f =>
            {
                Get<TextBox>(f, "transTB").Text = rus;
                Get<ComboBox>(f, "typeCB").SelectedIndex = (int)type;
                Get<Button>(f, "okBut").PerformClick();
            });
            Get<Button>(editor, "addEWordBut").PerformClick();
        }

        void Save()
        {
            List<string> texts = new List<string>();
            AnswerMessage(DialogResult.OK, texts);
            // button1 triggers the save. Its confirmation box is answered with OK and must contain
            // Сохранено!.
            Get<Button>(editor, "button1").PerformClick();
            Assert.Contains("Сохранено!", texts);
        }

        /// <summary>
        /// Страница выбранного слова, как её строит UpdateInfo. Каждый вызов window.external в ней
        /// должен попадать в публичный метод редактора с тем же числом аргументов, и ни один тег
        /// не должен оставаться незакрытым перед следующим.
        /// </summary>
        string Page()
        {
            // GenTransHtml is private and static. It takes the element and the editor and returns
            // the page text.
            MethodInfo gen = typeof(BaseEditor2).GetMethod("GenTransHtml", BindingFlags.NonPublic | BindingFlags.Static);
            string html = gen.Invoke(null, new object[] { Selected, editor }).ToString();
            // Fails when a < appears before the previous tag's >, which is the sign of a tag left
            // unclosed.
            Assert.DoesNotMatch("<[^>]*<", html);
            foreach (Match m in Regex.Matches(html, @"window\.external\.(\w+)\(([^)]*)\)"))
            {
                MethodInfo mi = typeof(BaseEditor2).GetMethod(m.Groups[1].Value);
                Assert.True(mi != null && mi.IsPublic, m.Value);
                // The argument count is the number of comma-separated parts. For example, (0, 2)
                // needs two parameters and () needs none.
                int argc = m.Groups[2].Value.Trim().Length == 0 ? 0 : m.Groups[2].Value.Split(',').Length;
                Assert.True(mi.GetParameters().Length == argc, m.Value);
            }
            return html;
        }

        /// <summary>
        /// Group 1 is the method name, group 2 the argument list and group 3 the link text. The
        /// link text may contain markup, as in Удалить&lt;br&gt;перевод.
        /// </summary>
        static readonly Regex link = new Regex("<a href=\"#\" onclick=\"return window\\.external\\.(\\w+)\\(([^)]*)\\)\">(.*?)</a>");

        List<string> Links()
        {
            return link.Matches(Page()).Cast<Match>().Select(m => m.Groups[3].Value).ToList();
        }

        /// <summary>
        /// Нажимает n-ю ссылку страницы с текстом text: вызывает её метод с её аргументами.
        /// </summary>
        void Click(string text, int n = 0)
        {
            // n counts links with the same text from 0. ElementAt throws if there are fewer than
            // n+1 such links.
            Match m = link.Matches(Page()).Cast<Match>().Where(x => x.Groups[3].Value == text).ElementAt(n);
            // Each argument is parsed as an int, so only integer arguments can be passed. An empty
            // list gives a call with no arguments.
            object[] args = m.Groups[2].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => (object)int.Parse(s.Trim())).ToArray();
            // onclick возвращает результат метода; false не даёт браузеру перейти по "#".
            Assert.Equal(false, typeof(BaseEditor2).GetMethod(m.Groups[1].Value).Invoke(editor, args));
        }

        [Fact]
        public void NewWordAddedThroughWizardsAndSaved_IsTranslatedAfterRestart()
        {
            // Surrounding spaces and capitals typed into the wizard are removed, and the entry is
            // stored as teapot.
            AddWord("  Teapot ", "чайник", etype.noun);
            Assert.Equal("teapot", Words.SelectedItem);
            Assert.Equal("чайник", Selected.trans[0].words[0].orig);
            Save();
            // After the save, a fresh dictionary and module set translate the word. At the start
            // of the sentence it comes out as Чайник.
            Assert.Contains("<word>teapot</word>", File.ReadAllText(Path.Combine(dir, "base.bse.xml")));

            UseDictionary(dir + Path.DirectorySeparatorChar);
            Modules.LoadFrom("modules.cfg");
            TextTranslator tr = new TextTranslator(new TextModel());
            tr.textmode = etextmode.text;
            tr.txt = "The teapot.";
            tr.reparse = true;
            tr.TranslateText(null, null);
            Assert.Contains("Чайник", tr.output.ToString());
        }

        [Fact]
        public void Search_SelectsFirstPrefixMatchIgnoringCase_AndKeepsSelectionWithoutMatch()
        {
            // CA finds cat as a case-insensitive prefix. zebra finds nothing, and the previous
            // selection stays.
            Find("CA");
            Assert.Equal("cat", Words.SelectedItem);
            Find("zebra");
            Assert.Equal("cat", Words.SelectedItem);
        }

        [Fact]
        public void PartOfSpeechAndParameters_ChangedThroughPageLinks()
        {
            Find("book");
            TMWord w = Selected.trans[0].words[0];

            // The part-of-speech link shows the current type, существительное. Clicking it opens
            // the type selector, which is answered with adjective.
            AnswerEtype(etype.adjective);
            Click("существительное");
            Assert.Equal(etype.adjective, w.type.main_type);

            // "Добавить параметр": ParamsAdd со списком редактора словаря, в нём ParamsForm для падежа.
            Answer<ParamsAdd>(f =>
            {
                ListView kinds = Get<ListView>(f, "prmsList");
                // The parameter list offered by the editor must not include del_type.
                Assert.DoesNotContain(kinds.Items.Cast<ListViewItem>(), i => (eparam)i.Tag == eparam.del_type);
                kinds.Items.Cast<ListViewItem>().First(i => (eparam)i.Tag == eparam.padeg).Selected = true;
                Get<Button>(f, "add_prm").PerformClick();
                Get<Button>(f, "okBut").PerformClick();
            });
            Answer<ParamsForm>(f =>
            {
                Get<ComboBox>(f, "valueCB").SelectedIndex = (int)epadeg.p_rod;
                Get<Button>(f, "okBut").PerformClick();
            });
            Click("Добавить параметр");
            // The new genitive case sits alongside the feminine gender the word already had.
            Assert.Equal(epadeg.p_rod, w.prm.padeg.value);
            Assert.Equal(erod.woman, w.prm.rod.value);
            Assert.Contains("падеж [Ru] [родительный]", Page());

            // Вторая ссылка "Удалить" в таблице параметров — падеж, добавленный после рода.
            Click("Удалить", 1);
            Assert.False(w.prm.find(eparam.padeg));
            Assert.True(w.prm.find(eparam.rod));
        }

        [Fact]
        public void DelTrans_RemovesTheVariantOnlyWhenConfirmed()
        {
            Find("cat");
            List<string> texts = new List<string>();
            // Answering No leaves both variants in place. The same texts list then collects the
            // second box's text as well.
            AnswerMessage(DialogResult.No, texts);
            Click("Удалить<br>перевод");
            Assert.Contains("Вы уверены, что хотите удалить перевод?", texts);
            Assert.Equal(2, Selected.trans.Count);

            // After Yes, only one variant remains, and its first word is кот.
            AnswerMessage(DialogResult.Yes, texts);
            Click("Удалить<br>перевод");
            Assert.Equal(1, Selected.trans.Count);
            Assert.Equal("кот", Selected.trans[0].words[0].orig);
        }

        [Fact]
        public void LinkedWords_AddedInLowerCase_KindAndActionChange_ThenDeleted()
        {
            Find("go");
            TBasedb.TtrnsVariant v = Selected.trans[0];

            // The wizard text is split at runs of spaces and lower-cased, which gives the two
            // linked words away and home.
            AnswerWord("Away  Home");
            Click("Добавить связанные слова");
            Assert.True(v.is_linkedwords);
            Assert.Equal(new[] { "away", "home" }, v.lwords.Select(l => l.word));
            Assert.Contains("Удалить связанные слова", Links());

            // Часть речи показывается только у изменяемого связанного слова.
            Assert.DoesNotContain("неизвестно", Links());
            Answer<LinkedWordLWTypeSelectorForm>(f =>
            {
                Get<ComboBox>(f, "typeCB").SelectedIndex = (int)elwtype.dinamic_word;
                Get<Button>(f, "okBut").PerformClick();
            });
            // The second Неизменяемое link belongs to home. Making it dinamic_word makes its
            // part-of-speech link, неизвестно, appear.
            Click("Неизменяемое", 1);
            Assert.Equal(elwtype.dinamic_word, v.lwords[1].word_type);
            AnswerEtype(etype.noun);
            Click("неизвестно");
            Assert.Equal(etype.noun, v.lwords[1].type);

            // Each action link names the current action, and a click switches to the other one.
            // Clicking Заменить... sets join_words, and clicking Объединить... sets replace_trans
            // again.
            Click("Заменить перевод основного слова");
            Assert.Equal(elwaction.join_words, v.lwords_action);
            Click("Объединить слова как фразу");
            Assert.Equal(elwaction.replace_trans, v.lwords_action);

            Click("Удалить связанные слова");
            Assert.False(v.is_linkedwords);
            Assert.Empty(v.lwords);
            Assert.Contains("Добавить связанные слова", Links());
        }

        [Fact]
        public void PhraseEntry_EnglishWordsEditedAndPhraseLinksAdded_SurviveSaving()
        {
            // Repeated spaces and capitals are normalised, giving look after. The two Russian
            // words become a phrase variant of type verb with no links yet.
            AddWord("Look   After", "присматривать за", etype.verb);
            Assert.Equal("look after", Words.SelectedItem);
            TBasedb.TtrnsVariant v = Selected.trans[0];
            Assert.True(v.is_phrase);
            Assert.Equal(new[] { "присматривать", "за" }, v.words.Select(x => x.orig));
            Assert.Equal(etype.verb, v.phrase_params.type.main_type);
            Assert.Empty(v.tlinks);

            // Блок английской фразы: исходная форма, изменяемость и часть речи каждого слова.
            AnswerWord("Looking");
            // Clicking the English word look opens the word wizard for its original form, which is
            // stored lower-cased as looking.
            Click("look");
            Assert.Equal("looking", Selected.orig.ephrase.words[0].origword);
            // The second Изменяемое link marks after as unchanged. After that its text is no
            // longer a link, but its part-of-speech link, the second неизвестно, still works.
            Click("Изменяемое", 1);
            Assert.True(Selected.orig.ephrase.words[1].is_unchanged);
            Assert.DoesNotContain("after", Links());
            AnswerEtype(etype.prep);
            Click("неизвестно", 1);
            Assert.Equal(etype.prep, Selected.orig.ephrase.words[1].wordtype);

            Answer<PhraseLinkWizard>(f =>
            {
                Get<ListBox>(f, "fromLB").SelectedIndex = 0;
                Get<ListBox>(f, "toLB").SelectedIndex = 1;
                Get<Button>(f, "okBut").PerformClick();
            });
            Click("Добавить связь");
            // The link runs from Russian word 0 to Russian word 1, and TLink.ToString prints it as
            // from->to->flag.
            Assert.Equal(new[] { "0->1->False" }, v.tlinks.Select(l => l.ToString()));

            // Та же связь второй раз не добавляется.
            List<string> texts = new List<string>();
            Answer<PhraseLinkWizard>(f =>
            {
                Get<ListBox>(f, "fromLB").SelectedIndex = 0;
                Get<ListBox>(f, "toLB").SelectedIndex = 1;
                Get<Button>(f, "okBut").PerformClick();
            });
            AnswerMessage(DialogResult.OK, texts);
            Click("Добавить связь");
            Assert.Contains("Такая связь уже есть!", texts);
            Assert.Single(v.tlinks);

            Save();
            // The dictionary is reloaded from the saved copy. The original form, the unchanged
            // flag and the single link must all survive.
            UseDictionary(dir + Path.DirectorySeparatorChar);
            TBasedb.TElement e = (TBasedb.TElement)TBasedb.Instance.Find("look after");
            Assert.Equal("looking", e.orig.ephrase.words[0].origword);
            Assert.True(e.orig.ephrase.words[1].is_unchanged);
            Assert.Equal("0->1->False", e.trans[0].tlinks.Single().ToString());
        }

        [Fact]
        public void TypesOfAParameter_FixedTypeFlagKeepsOnlyTheMainType()
        {
            ParamsForm pf = new ParamsForm();
            // ParamsForm is used on its own for the is_type parameter. ReInit must run after
            // which_param is set and before ShowDialog.
            pf.which_param = eparam.is_type;
            pf.ReInit();
            Answer<ParamsForm>(f =>
            {
                ComboBox types = Get<ComboBox>(f, "typesBox");
                Button add = Get<Button>(f, "add_but");
                types.SelectedIndex = (int)etype.noun;
                add.PerformClick();
                types.SelectedIndex = (int)etype.verb;
                add.PerformClick();
                Assert.Equal(2, Get<ListBox>(f, "typesLB").Items.Count);
                // Two types were added, but with edTypeCB checked only the main type, noun,
                // survives, and hard_type is set.
                Get<CheckBox>(f, "edTypeCB").Checked = true;
                Get<Button>(f, "okBut").PerformClick();
            });
            pf.ShowDialog();
            Assert.True(pf.is_return);
            TwrdType t = ((ComplexParam<TwrdType>)pf.ret_prm).value;
            Assert.True(t.hard_type);
            Assert.Equal(etype.noun, t.main_type);
            Assert.Equal(1, t.Count);
        }

        [Fact]
        public void PhraseVariantWithoutLinks_IsTranslated()
        {
            // The element is built in code, with a phrase variant and no tlinks. GetTranslations
            // called with null arguments must still return its word.
            TBasedb.TElement el = TBasedb.GetNewElement(new TBasedb.TOrig("look after"));
            TBasedb.TtrnsVariant v = new TBasedb.TtrnsVariant();
            v.is_phrase = true;
            v.AddWord(new TMWord("присматривать"));
            el.trans.add(v);
            Assert.Equal("присматривать", el.GetTranslations(null, null)[0].wrd);
        }

        [Fact]
        public void NewElementAfterDelete_GetsAnUnusedId()
        {
            Find("cat");
            Bse.del(Words.SelectedIndex);
            TBasedb.TElement el = TBasedb.GetNewElement(new TBasedb.TOrig("teapot"));
            // Deleting cat frees its id. The new element's id must differ from the id of every
            // element that remains.
            Assert.DoesNotContain(Enumerable.Range(0, Bse.Count), i => Bse[i].orig.orig_id == el.orig.orig_id);
        }
    }
}
