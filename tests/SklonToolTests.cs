/*
 * Drives the template dialogs and TemplateManager of the Declenser found after Modules.Load, and
 * checks how templates are generated, stored, looked up and applied. Tests that change a manager
 * work on a Clone, install it with SetTemplateMan and restore the original in finally, so later
 * tests still see the bases/ data. TempBase builds small managers from temporary files for lookup
 * tests that need no module. SklonWindowTests opens the SklonPhrase window over a dictionary with
 * two nouns added in memory, and reloads dictionary and modules in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RenvaLor;
using Xunit;

namespace RenvaLor.Tests
{
	/// <summary>
	/// Программа SklonPhrase (012): диалоги шаблонов и TemplateManager модуля Declenser, которого она
	/// находит через FindModuleByClass после загрузки modules.cfg. Менеджеры модуля подменяются
	/// копиями (Clone) и возвращаются на место, файлы bases/ не меняются.
	/// </summary>
	public class SklonToolTests
	{
		/// <summary>
		/// Six case labels handed to the template dialogs as captions for their input boxes.
		/// </summary>
		static readonly string[] padeg_txt = { "им", "род", "дат", "вин", "твор", "пр" };
		/// <summary>
		/// Twelve forms in the order of padeg_txt, singular first then plural, so index 7 is
		/// genitive plural.
		/// </summary>
		static readonly string[] vremja = { "время", "времени", "времени", "время", "временем", "времени",
		                                    "времена", "времён", "временам", "времена", "временами", "временах" };

		static Declenser Sklon()
		{
			Modules.Load();
			return ModulesFactory.FindModuleByClass<Declenser>();
		}

		static void Generate(Form f)
		{
			// The form is shown first because Button.PerformClick raises Click only when the
			// button can be selected, which needs a visible form.
			f.Show();
			((Button)f.Controls["genTempl_But"]).PerformClick();
			f.Close();
		}

		static TemplateManager TempBase(params string[] rows)
		{
			string fn = Path.GetTempFileName();
			// Writes the row count as the first line, then appends the rows, matching the layout
			// the saved-template test reads back.
			File.WriteAllLines(fn, new[] { rows.Length.ToString() });
			File.AppendAllLines(fn, rows);
			// Row width comes from the '|' count of the first row; with no rows it defaults to 12,
			// for example 12 pieces in "ка|ки|…|ках".
			return new TemplateManager(fn, rows.Length == 0 ? 12 : rows[0].Split('|').Length);
		}

		[Fact]
		public void NounForm_TemplateSavedAsRow_AndTranslatorDeclinesWithIt()
		{
			Declenser d = Sklon();
			TemplateManager nouns = d.GetTemplateMan(etype.noun);
			TemplateManager tm = (TemplateManager)nouns.Clone();
			NounForm nf = new NounForm(padeg_txt, tm);
			for (int i = 0; i < 12; i++) nf.tboxs[i].Text = vremja[i];
			Generate(nf);
			// The shared stem "врем" is cut from every form and the remaining endings are joined
			// with "; ", e.g. "времён" gives "ён".
			Assert.Equal("я; ени; ени; я; енем; ени; ена; ён; енам; ена; енами; енах", nf.templateBox.Text);

			int ti = tm.AddTemplate(nf.templ);
			string fn = Path.GetTempFileName();
			tm.SaveTemplates(fn);
			string[] lines = File.ReadAllLines(fn);
			// The count line equals ti + 1, so the added template is the last row of the file.
			Assert.Equal((ti + 1).ToString(), lines[0]);
			Assert.Equal("я|ени|ени|я|енем|ени|ена|ён|енам|ена|енами|енах", lines[ti + 1]);

			// The Declenser now reads nouns from the file just written; the finally block puts the
			// original manager back even if an assertion fails.
			d.SetTemplateMan(new TemplateManager(fn, 12), etype.noun);
			try
			{
				TMWord w = new TMWord("times");
				w.prm.add(epadeg.p_rod);
				w.prm.add(eparam.mnog);
				// The translation word carries template index ti, which selects the new row when
				// declining.
				w.trans.add(new TtrnsWord("время", etype.noun, new TwrdParam(), false, ti, null));
				TRStr s = new TRStr();
				s.words = new List<TMWord> { w };
				d.ProcessRStringVariant(s, 0, 0, 0);
				// Genitive plural picks slot 7: stem "врем" plus ending "ён" gives "времён".
				Assert.Equal("времён", w.trans[0].wrd);
			}
			finally
			{
				d.SetTemplateMan(nouns, etype.noun);
			}
		}

		[Fact]
		public void VerbTemplate_WholeFormsAreRead_AndReAddingGivesTheSameRow()
		{
			Declenser d = Sklon();
			TemplateManager verbs = d.GetTemplateMan(etype.verb);
			TemplateManager tm = (TemplateManager)verbs.Clone();
			string[] forms = { "пел", "пела", "пело", "пели", "спел", "спела", "спело", "спели",
			                   "пою", "поёт", "поёшь", "поём", "поёте", "поют",
			                   "петь", "петь", "петь", "петь", "петь", "петь",
			                   "спою", "споёт", "споёшь", "споём", "споёте", "споют" };
			// Each call gets a separate array, so the equal index from the second call shows a row
			// equal by content is reused, not appended.
			int ti = tm.AddTemplate((string[])forms.Clone());
			Assert.Equal(ti, tm.AddTemplate((string[])forms.Clone()));
			d.SetTemplateMan(tm, etype.verb);
			try
			{
				// The expected results are whole entries of forms, such as "поёшь" and "споют", so
				// the verb comes straight from the template rather than from a stem plus ending.
				Assert.Equal("поёшь", d.verbSklon.SklonVerb("петь", econj.ec_you, etime.present, false, false, ti));
				Assert.Equal("пела", d.verbSklon.SklonVerb("петь", econj.ec_she_past, etime.past, false, false, ti));
				Assert.Equal("споют", d.verbSklon.SklonVerb("петь", econj.ec_they, etime.future, true, false, ti));
			}
			finally
			{
				d.SetTemplateMan(verbs, etype.verb);
			}
		}

		[Fact]
		public void NumeralForm_KeepsWholeForms_WhichReplaceTheWord()
		{
			Declenser d = Sklon();
			TemplateManager nums = d.GetTemplateMan(etype.numeral);
			TemplateManager tm = (TemplateManager)nums.Clone();
			NumeralForm numf = new NumeralForm(padeg_txt, tm);
			string[] tri = { "три", "трёх", "трём", "трёх", "тремя", "трёх" };
			// The 24 boxes are filled by repeating the six case forms, i % 6, four times.
			for (int i = 0; i < 24; i++) numf.tboxs[i].Text = tri[i % 6];
			Generate(numf);
			// The numeral template keeps "трёх" whole rather than an ending.
			Assert.Equal(tri[1], numf.templ[1]);
			int ti = tm.AddTemplate(numf.templ);
			d.SetTemplateMan(tm, etype.numeral);
			try
			{
				Assert.Equal("тремя", d.numSklon.SklonNum("три", epadeg.p_tvor, erod.woman, false, false, ti));
				// Винительный неодушевлённого мужского рода берётся из именительного (слот - 3).
				Assert.Equal("три", d.numSklon.SklonNum("три", epadeg.p_vin, erod.man, false, false, ti));
			}
			finally
			{
				d.SetTemplateMan(nums, etype.numeral);
			}
		}

		[Fact]
		public void PhraseLinks_APickInOneListOnly_AddsNoLink()
		{
			TTransPhrase ph = new TTransPhrase();
			ph.words = new List<TMWord> { new TMWord("белый"), new TMWord("дом") };
			PhraseLinks pl = new PhraseLinks(ph);
			pl.Show();
			EditorTests.Get<ListBox>(pl, "listBox1").SelectedIndex = 0;
			EditorTests.Get<Button>(pl, "button1").PerformClick();
			// A pick in only one of the lists must not close the dialog with OK.
			Assert.NotEqual(DialogResult.OK, pl.DialogResult);
			pl.Close();
		}

		[Fact]
		public void GenTemplate_CutsAtAShorterFormOrKeepsLastLetterOfEqualForms()
		{
			string[] sobaka = TemplateManager.GenTemplate(etype.noun, new[] { "собака", "собаки", "собаке", "собаку",
				"собакой", "собаке", "собаки", "собак", "собакам", "собак", "собаками", "собаках" });
			// The cut falls at "собак", the shortest form, so the genitive and accusative plural
			// endings come out empty.
			Assert.Equal("а|и|е|у|ой|е|и||ам||ами|ах", string.Join("|", sobaka));

			string[] kofe = new string[12];
			for (int i = 0; i < 12; i++) kofe[i] = "кофе";
			TemplateManager tm = TempBase();
			// When all twelve forms are equal, the last letter is kept as the ending ("е"), so
			// declining "кофе" gives "кофе" back. TempBase() with no rows gives width 12 and index
			// 0.
			int ti = tm.AddTemplate(TemplateManager.GenTemplate(etype.noun, kofe));
			Assert.Equal(0, ti);
			Assert.Equal("е", tm[ti, 7]);
			Assert.Equal("кофе", tm.Sklon("кофе", ti, 7));
		}

		[Fact]
		public void Lookup_FullfindListsEveryEndingInFileOrder_FindTakesTheFirst()
		{
			TemplateManager tm = TempBase("ка|ки|ке|ку|кой|ке|ки|ек|кам|ек|ками|ках",
			                              "а|ы|е|у|ой|е|ы||ам|ы|ами|ах",
			                              "|а|у||ом|е|а|ов|ам|а|ами|ах");
			// Every row whose nominative ending ends "кошка" is listed in file order, including
			// the empty ending of row 2; "дом" matches only that empty ending.
			Assert.Equal(new List<int> { 0, 1, 2 }, tm.fullfind("кошка"));
			Assert.Equal(new List<int> { 2 }, tm.fullfind("дом"));
			Assert.Equal(0, tm.find("кошка"));
			// "работа" skips row 0 ("ка") and first matches row 1 ("а").
			Assert.Equal(1, tm.find("работа"));
			// "кошка" minus "ка" plus slot 7 ending "ек" gives "кошек".
			Assert.Equal("кошек", tm.Sklon("кошка", tm.find("кошка"), 7));
			Assert.Equal("домов", tm.Sklon("дом", tm.find("дом"), 7));
			// Index -1 means no template, and the word comes back unchanged.
			Assert.Equal("дом", tm.Sklon("дом", -1, 7));
		}
	}

	/// <summary>
	/// Окно SklonPhrase на словаре из bases/ с двумя существительными без шаблона, добавленными в
	/// памяти; после теста словарь и модули загружаются заново.
	/// </summary>
	public class SklonWindowTests : IDisposable
	{
		readonly SklonPhrase form;

		public SklonWindowTests()
		{
			Modules.Load();
			// Edit mode is set before the nouns are added to TBasedb.Instance.
			TBasedb.is_db_editor = true;
			AddNoun("girl", "девочка");
			AddNoun("table", "стол");
			form = new SklonPhrase();
			form.Show();
		}

		public void Dispose()
		{
			form.Close();
			// Reloads the dictionary and modules so the in-memory nouns do not leak into other
			// tests.
			EditorTests.UseDictionary("bases\\");
			Modules.LoadFrom("modules.cfg");
		}

		static void AddNoun(string eng, string rus)
		{
			// Each noun gets one element with one variant holding a single Russian noun word and
			// no template.
			TBasedb.TElement el = TBasedb.GetNewElement(new TBasedb.TOrig(eng));
			TBasedb.TtrnsVariant vr = new TBasedb.TtrnsVariant();
			TMWord w = new TMWord(rus);
			w.type.main_type = etype.noun;
			vr.AddWord(w);
			el.trans.add(vr);
			TBasedb.Instance.add(el);
		}

		void Select(string word)
		{
			ListBox words = EditorTests.Get<ListBox>(form, "listBox1");
			// IndexOf returns -1 for a missing word, which clears the selection instead of
			// throwing.
			words.SelectedIndex = words.Items.IndexOf(word);
		}

		[Fact]
		public void VerbDialogTemplate_GivesOneAuxiliaryInTheFuture()
		{
			// The combo index is taken from the etype value, which relies on the items being
			// listed in etype order.
			EditorTests.Get<ComboBox>(form, "cb1").SelectedIndex = (int)etype.verb;
			Select("идти");
			VerbForm vf = null;
			// Handlers answer the dialogs opened by button2: the VerbForm is confirmed with its
			// own button2, and the message box with Yes.
			EditorTests.Reply(f => f is VerbForm, f => { vf = (VerbForm)f; EditorTests.Get<Button>(f, "button2").PerformClick(); });
			EditorTests.Reply(f => f.GetType().Name == "MessageBoxForm", f => f.DialogResult = DialogResult.Yes);
			EditorTests.Get<Button>(form, "button2").PerformClick();

			// The form's private sklon field is read by reflection so the new template can be
			// applied through the same Declenser.
			Declenser d = (Declenser)typeof(SklonPhrase).GetField("sklon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
			// The future tense must hold a single auxiliary, "буду идти".
			Assert.Equal("буду идти", d.verbSklon.SklonVerb("идти", econj.ec_i, etime.future, false, false, vf.template_ind));
		}

		[Fact]
		public void NextWordWithFewerCandidates_SetsTheTrackbarRange_RedrawKeepsTheChoice()
		{
			TrackBar tb = EditorTests.Get<TrackBar>(form, "trackBar1");
			Select("девочка");
			// Maximum is the candidate count minus one: 6 for "девочка", and 2 for "стол", whose
			// label reports 3 variants.
			Assert.Equal(6, tb.Maximum);
			// Value 5 is set before switching to a word with fewer candidates, so the range change
			// must clamp it.
			tb.Value = 5;
			Select("стол");
			Assert.Equal(2, tb.Maximum);
			Assert.Equal("Выберите шаблон из 3 вариантов:", EditorTests.Get<Label>(form, "label1").Text);
			tb.Value = 2;
			// The handler is invoked directly because Scroll is raised by user input, not by
			// setting Value.
			typeof(SklonPhrase).GetMethod("TrackBar1Scroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { tb, EventArgs.Empty });
			Assert.Equal(2, tb.Value);
		}

		[Fact]
		public void PartOfSpeechChange_ToNoEntry_ThenSearchAndTrackbarScroll()
		{
			Select("девочка");
			EditorTests.Get<ComboBox>(form, "cb1").SelectedIndex = (int)etype.symb;
			EditorTests.Get<Button>(form, "button1").PerformClick();
			// The test makes no assertions and passes if searching and scrolling with no entry
			// throw nothing.
			typeof(SklonPhrase).GetMethod("TrackBar1Scroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
		}

		[Fact]
		public void AddLink_WithNoEntry_DoesNothing()
		{
			EditorTests.Get<ComboBox>(form, "cb1").SelectedIndex = (int)etype.symb;
			EditorTests.Get<Button>(form, "button3").PerformClick();
			// With no dictionary entry, button3 adds nothing to the word list.
			Assert.Empty(EditorTests.Get<ListBox>(form, "listBox1").Items);
		}
	}
}
