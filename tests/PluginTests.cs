/*
 * Exercises three context-menu modules along the path the main window uses. The tests translate
 * the two-sentence Source, place the cursor on a word in the English or Russian pane, ask the
 * module for its menu with ReInitMenu, click an item and translate again. Rus renders a sentence's
 * first Russian variant as lower-case text, so the tests can check which translation appears and
 * in what order. A block or preference set by a click stays in effect for later translations of
 * the same text.
 */
using System.Linq;
using System.Windows.Forms;
using RenvaLor;
using Xunit;

namespace RenvaLor.Tests
{
    /// <summary>
    /// Модули TransBlocker, TransSorter и dbAdder так, как их ведёт главное окно: перевод, выбор
    /// слова щелчком (tpos -> pos_en/pos_ru), ReInitMenu, щелчок по пункту, повторный перевод.
    /// </summary>
    public class PluginTests
    {
        // "cat" = "кошка" | "кот", "dog" = "собака" (bases/base.bse.xml).
        const string Source = "The cat sees the dog. The cat runs.\n";

        static TextTranslator Translate()
        {
            Modules.Load();
            // Each call makes a new model and clears it, which, as the later text-block test
            // shows, drops blocks left over from earlier.
            TextModel model = new TextModel();
            model.Clear();
            TextTranslator tr = new TextTranslator(model);
            tr.textmode = etextmode.text;
            tr.txt = Source;
            tr.reparse = true;
            tr.TranslateText(null, null);
            return tr;
        }

        // Щелчок в английской панели: позиции модели считаются с единицы.
        static void ClickEng(ITextModel tp, string text, string word)
        {
            SelectedWord sel = tp.pos_en;
            // LastIndexOf takes the last occurrence of the word, so for cat the cursor lands in
            // the second sentence. The +1 turns the 0-based string index into the model's 1-based
            // position.
            tp.tpos.GetEngWordPos(tp, text.LastIndexOf(word) + 1, ref sel);
            tp.pos_en = sel;
        }

        static void ClickRus(ITextModel tp, int par, int snt, string word)
        {
            SelectedWord sel = tp.pos_ru;
            TRStr rus = tp[par][snt].rus[0];
            // The position is the sentence's start in the Russian text (text_pos[0]), plus the
            // word's index in the rendered sentence, plus one for 1-based counting.
            tp.tpos.GetRusWordPos(tp, rus.text_pos[0] + Rus(tp, par, snt).IndexOf(word) + 1, ref sel);
            tp.pos_ru = sel;
        }

        static string Rus(ITextModel tp, int par, int snt)
        {
            int len, spaces;
            // Lower-casing lets a capital at the start of a sentence, such as Кошка, still match
            // кошка.
            return ModulesFactory.GetModule<ITextGenerator>().ConvertSentence(tp[par][snt].rus[0], out len, out spaces, etextmode.text).ToLower();
        }

        static ToolStripMenuItem Menu(string module, ITextModel tp, bool eng_active)
        {
            // Single requires exactly one module of that class, and each module must be injected
            // as a dynamic context menu.
            TInject ti = ModulesFactory.Instance.gui_modules.Single(g => g.obj.GetType().Name == module);
            Assert.Equal(einject.DinamicContextMenu, ti.where);
            return (ToolStripMenuItem)ti.obj.ReInitMenu(tp, eng_active);
        }

        static ToolStripMenuItem Item(ToolStripMenuItem menu, string text)
        {
            return menu.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
        }

        static void Retranslate(TextTranslator tr)
        {
            tr.TranslateText(null, null);
        }

        [Fact]
        public void TransBlocker_SentenceBlockFromEnglishPane_DropsVariantInThatSentenceOnly()
        {
            TextTranslator tr = Translate();
            ClickEng(tr.tp, tr.txt, "cat");

            ToolStripMenuItem menu = Menu("TransBlocker", tr.tp, true);
            Assert.Equal("Блокировка переводов", menu.Text);
            // The menu lists the selected word's translations in dictionary order.
            Assert.Equal(new[] { "кошка", "кот" }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            Item(Item(menu, "кошка"), "Для текущего предложения").PerformClick();
            Retranslate(tr);

            // Sentence 1, the second sentence, loses кошка and shows кот. Sentence 0 keeps кошка.
            Assert.DoesNotContain("кошка", Rus(tr.tp, 0, 1));
            Assert.Contains("кот", Rus(tr.tp, 0, 1));
            Assert.Contains("кошка", Rus(tr.tp, 0, 0));
        }

        [Fact]
        public void TransBlocker_WordBlockFromRussianPane_SecondClickLiftsIt()
        {
            TextTranslator tr = Translate();
            ClickRus(tr.tp, 0, 1, "кошка");
            Item(Item(Menu("TransBlocker", tr.tp, false), "кошка"), "Для текущего слова").PerformClick();
            Retranslate(tr);
            Assert.DoesNotContain("кошка", Rus(tr.tp, 0, 1));
            Assert.Contains("кошка", Rus(tr.tp, 0, 0));

            // Меню перечисляет и заблокированный вариант, отмеченным; повторный щелчок снимает блок.
            ToolStripMenuItem word = Item(Item(Menu("TransBlocker", tr.tp, false), "кошка"), "Для текущего слова");
            // The same Checked item read from a fresh menu shows that the block is stored in the
            // module, not in the menu object.
            Assert.True(word.Checked);
            word.PerformClick();
            Assert.False(word.Checked);
            Retranslate(tr);
            Assert.Contains("кошка", Rus(tr.tp, 0, 1));
        }

        [Fact]
        public void TransBlocker_TextBlock_HoldsInEverySentenceUntilTextClear()
        {
            TextTranslator tr = Translate();
            ClickEng(tr.tp, tr.txt, "cat");
            // A whole-text block removes кот from both sentences.
            Item(Item(Menu("TransBlocker", tr.tp, true), "кот"), "Для всего текста").PerformClick();
            Retranslate(tr);
            Assert.DoesNotContain("кот", Rus(tr.tp, 0, 0));
            Assert.DoesNotContain("кот", Rus(tr.tp, 0, 1));

            // Очистка текста через модель (OnTextClear) сбрасывает блокировки.
            tr = Translate();
            // A fresh Translate clears the model, and кот is back.
            Assert.Contains("кот", Rus(tr.tp, 0, 0));
        }

        [Fact]
        public void TransSorter_PreferredTranslation_ComesFirstInThatSentence()
        {
            TextTranslator tr = Translate();
            // By default, кошка comes before кот in the rendered sentence.
            Assert.True(Rus(tr.tp, 0, 1).IndexOf("кошка") < Rus(tr.tp, 0, 1).IndexOf("кот"));
            ClickRus(tr.tp, 0, 1, "кошка");

            ToolStripMenuItem menu = Menu("TransSorter", tr.tp, false);
            Assert.Equal("Перевод", menu.Text);
            Item(menu, "кот").PerformClick();
            Retranslate(tr);

            Assert.True(Rus(tr.tp, 0, 1).IndexOf("кот") < Rus(tr.tp, 0, 1).IndexOf("кошка"));
            // The preference was set for sentence 1 only, so sentence 0 keeps the default order.
            Assert.True(Rus(tr.tp, 0, 0).IndexOf("кошка") < Rus(tr.tp, 0, 0).IndexOf("кот"));
            // Выбранный перевод в меню подчёркнут и стоит первым.
            ToolStripMenuItem first = (ToolStripMenuItem)Menu("TransSorter", tr.tp, false).DropDownItems[0];
            // The preferred variant is moved to the top of the menu and underlined.
            Assert.Equal("кот", first.Text);
            Assert.True(first.Font.Underline);
        }

        [Fact]
        public void WordWithOneTranslation_OrTextChangedAfterParse_GetsNoChoiceMenus()
        {
            TextTranslator tr = Translate();
            ClickEng(tr.tp, tr.txt, "dog");
            // dog has a single translation, so neither module offers a menu and both return null.
            Assert.Null(Menu("TransBlocker", tr.tp, true));
            Assert.Null(Menu("TransSorter", tr.tp, true));

            ClickEng(tr.tp, tr.txt, "cat");
            tr.tp.after_parce_text_changed = true;
            // Once after_parce_text_changed is set, both modules return null even for cat, which
            // has two translations.
            Assert.Null(Menu("TransBlocker", tr.tp, true));
            Assert.Null(Menu("TransSorter", tr.tp, true));
        }

        [Fact]
        public void DbAdder_ItemNamesSelectedWord_AndOpensItsWindow()
        {
            TextTranslator tr = Translate();
            ClickEng(tr.tp, tr.txt, "dog");
            ToolStripMenuItem item = Menu("dbAdder", tr.tp, true);
            Assert.Equal("Добавить перевод: dog", item.Text);

            // The dbAdder window is the only GUI module that is a Form. A timer firing inside the
            // modal loop started by the click records that the window is visible and modal, then
            // closes it so that PerformClick returns.
            Form window = (Form)ModulesFactory.Instance.gui_modules.Single(g => g.obj is Form).obj;
            bool shown = false;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) => { timer.Stop(); shown = window.Visible && window.Modal; window.Close(); };
            timer.Start();
            item.PerformClick();
            Assert.True(shown);
        }
    }
}
