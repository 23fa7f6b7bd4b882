/*
 * Checks sentence analysis and phrase joining, both through full translations and through single
 * steps. Prepare runs the processors that precede SyntaxAnalysator in modules.cfg, in queue order.
 * Work then loads ad-hoc rules as TFormId XML from a temporary file and applies them to that
 * prepared sentence. Group, Pos, Word and Prm build that XML, so each test states a rule's mask,
 * its word actions, links and segment inline. The last tests build TMStr values by hand to check
 * the luid values of inserted words and nested segments.
 */
using System.IO;
using RenvaLor;
using Xunit;

namespace RenvaLor.Tests
{
    /// <summary>
    /// Синтаксический анализ (SyntaxAnalysator, правила bases/base.idm.xml и base.idm1.xml) и
    /// связанные слова и фразы (PhrasesFinder, статьи "at" + "home" и "white paper" словаря
    /// bases/base.bse.xml).
    /// </summary>
    public class SyntaxTests
    {
        static string Translate(string text)
        {
            Modules.Load();
            TextTranslator tr = new TextTranslator(new TextModel());
            tr.textmode = etextmode.text;
            tr.txt = text;
            tr.TranslateText(null, null);
            // Output is trimmed so exact comparisons ignore leading and trailing whitespace and
            // newlines.
            return tr.output.ToString().Trim();
        }

        // Предложение после процессоров, стоящих в modules.cfg до синтаксического анализа.
        static TMStr Prepare(string text)
        {
            Modules.Load();
            TextModel tm = new TextModel();
            tm.Initialize(text);
            // Only the first element of the first paragraph is analysed, so test text should be
            // one sentence.
            TMStr s = tm[0][0].snt;
            foreach (ModuleInfo m in ModulesFactory.Instance.proccess_queue)
            {
                // Stopping at the analyser leaves the sentence exactly as the analyser would
                // receive it.
                if (m.obj is SyntaxAnalysator) break;
                ((IMStrProcessor)m.obj).ProcessString(s, 0, 0);
            }
            return s;
        }

        // Правила в XML-виде TFormId, загруженные так же, как их загружает модуль.
        static TMStr Work(string text, string groups)
        {
            TMStr s = Prepare(text);
            string fn = Path.GetTempFileName();
            // The rule groups are wrapped in a TFormId root so TFormId.Load reads them as it reads
            // the rule files.
            File.WriteAllText(fn, "<TFormId><groups>" + groups + "</groups></TFormId>");
            TFormId f = new TFormId();
            f.Load(fn);
            // The temporary file is removed right after loading, because the rules are already
            // held in f.
            File.Delete(fn);
            f.Work(ref s, false);
            return s;
        }

        static string Group(string mask, string words, string links = "", string segment = "")
        {
            return "<group><gname>test</gname><gmask>" + mask + "</gmask><words>" + words + "</words><links>" + links + "</links>" + segment + "</group>";
        }

        static string Pos(string tag, bool start, int value)
        {
            return "<" + tag + "><start>" + (start ? "true" : "false") + "</start><value>" + value + "</value></" + tag + ">";
        }

        static string Word(int pos, string types, string prms)
        {
            // Word positions are always counted from the start of the match; params are left out
            // when prms is empty.
            return "<word>" + Pos("pos", true, pos) + types + (prms == "" ? "" : "<params><param>" + prms + "</param></params>") + "</word>";
        }

        static string Prm(string how, string v = null)
        {
            // The v element is written only when a value is given, as with "delete", which takes
            // none.
            return "<s_param><how>" + how + "</how>" + (v == null ? "" : "<v>" + v + "</v>") + "</s_param>";
        }

        [Fact]
        public void Translate_ArticlesDeleted()
        {
            string ru = Translate("The boy reads a big book.");
            Assert.DoesNotContain("этот", ru);
            Assert.DoesNotContain("один", ru);
            Assert.Contains("Мальчик читает большую книгу.", ru);
        }

        [Fact]
        public void Translate_ArticleADeleted_NextWordCapitalised()
        {
            // In the all-caps sentence the output stays all caps even though the first word is
            // dropped.
            Assert.Equal("Мальчик читает книгу.", Translate("A boy reads a book."));
            Assert.Equal("БОЛЬШАЯ СОБАКА ЧИТАЕТ КНИГУ.", Translate("A BIG DOG READS A BOOK."));
        }

        [Fact]
        public void Translate_LinkedWordsJoined()
        {
            // "at" and "home" are joined into the single word "дома".
            Assert.Equal("Они работают дома.", Translate("They work at home."));
        }

        [Fact]
        public void Translate_DictionaryPhraseJoinedAndDeclined()
        {
            // "white paper" becomes one phrase, and its adjective takes the accusative of the
            // noun, "белую книгу".
            Assert.Equal("Мальчик читает белую книгу.", Translate("The boy reads a white paper."));
        }

        [Fact]
        public void PhraseWithOtherOrMissingNextWord_NotJoined()
        {
            TMStr s = Prepare("The white book.");
            // "white" followed by "book" instead of "paper" is not joined.
            Assert.Equal("white", s[1].mod);
            Assert.Equal("book", s[2].mod);
            // With no word after "white", it keeps its own place at index 2.
            Assert.Equal("white", Prepare("It is white")[2].mod);
        }

        [Fact]
        public void CapitalisedUnknownSecondWord_TakenAsName()
        {
            // "Zorbo" is unknown and capitalised mid-sentence, so it is typed as a noun.
            Assert.Equal(etype.noun, Prepare("Big Zorbo works.")[1].trans[0].type);
        }

        [Fact]
        public void Translate_VariantWithoutSentenceRuleDropped()
        {
            // like: глагол "любить" или предлог "как"; правило предложения узнаёт только глагол.
            string ru = Translate("The cat likes the boy.");
            Assert.Contains("любит мальчика", ru);
            Assert.DoesNotContain("как", ru);
        }

        [Fact]
        public void Translate_VerbNounAfterPronounTakenAsVerb()
        {
            Assert.Equal("Он работает.", Translate("He works."));
        }

        [Fact]
        public void Translate_WillDeletedAndVerbInFuture()
        {
            Assert.Equal("Она будет работать.", Translate("She will work."));
        }

        [Fact]
        public void Translate_AdjectiveTakesAnimacyOfItsNoun()
        {
            // Одушевлённое "собаки": винительный падеж прилагательного как родительный.
            Assert.Equal("Она любит больших собак.", Translate("She likes big dogs."));
        }

        [Fact]
        public void LinkedWordsAbsent_VariantRemoved()
        {
            // "at" followed by "work" instead of "home" is kept as a word, but its linked
            // translation is removed, leaving no variants.
            TMStr s = Prepare("They work at work.");
            Assert.Equal("at", s[2].orig);
            Assert.Equal(0, s[2].trans.Count);
        }

        [Fact]
        public void StepOne_CopiesOnlySecondStageParamsToRules()
        {
            // cat: "кошка" (ж. р.) и "кот" (м. р.); first_word первого слова идёт на второй этап, род слова - нет.
            TMStr s = Prepare("Cats like the boy.");
            // Only the first analysis step runs here, before any rules.
            new SyntaxAnalysator().ProcessString(s, 0, 0);
            // The order of the two translations is not fixed, so "кот" is picked by its text.
            TtrnsWord kot = s[0].trans[0].wrd == "кот" ? s[0].trans[0] : s[0].trans[1];
            Assert.Equal("кот", kot.wrd);
            Assert.Equal(erod.man, kot.prm.rod.value);
            Assert.True(kot.prm.find(eparam.first_word));
        }

        [Fact]
        public void Rule_InsertsWordTranslatedAtLoad()
        {
            // The rule inserts after match position 1, so "he" lands at 2 with its translation
            // "он" and "reads" moves to 3.
            TMStr s = Work("The boy reads a book.", Group("nv", Word(1, "", Prm("insert_wrd", "he"))));
            Assert.Equal("boy", s[1].orig);
            Assert.Equal("he", s[2].mod);
            Assert.Equal("он", s[2].trans[0].wrd);
            Assert.True(s[2].prm.find(eparam.inserted));
            Assert.Equal("reads", s[3].orig);
        }

        [Fact]
        public void Rule_ChangesWordKeepingItsParams()
        {
            TMStr s = Work("He works at home.", Group("p", Word(0, "", Prm("change_wrd", "she"))));
            Assert.Equal("she", s[0].mod);
            Assert.Equal("она", s[0].trans[0].wrd);
            // The changed word keeps the capital parameter of the original first word.
            Assert.Equal(ecapital.capital, s[0].prm.capital.value);
        }

        [Fact]
        public void Rule_CopiesCaseGenderNumber_CaseReplayedAfterLaterChange()
        {
            string pos1 = "<TPos><start>true</start><value>1</value></TPos>";
            TMStr s = Work("They read big books.", Group("an",
                Word(0, "", Prm("copyPadeg", pos1) + Prm("copyRod", pos1) + Prm("copyMnog", pos1))
                + Word(1, "", Prm("padeg", "p_vin"))));
            Assert.Equal("big", s[2].orig);
            // Word 0 copies from word 1 before word 1's case is set to accusative, yet ends with
            // p_vin, so the copied case is replayed after the later change; gender and plural come
            // from "books".
            Assert.Equal(epadeg.p_vin, s[2].prm.padeg.value);
            Assert.Equal(erod.woman, s[2].prm.rod.value);
            Assert.True(s[2].prm.find(eparam.mnog));
        }

        [Fact]
        public void Rule_SetsTypesAndLinksWords()
        {
            TMStr s = Work("They work at home.", Group("p3",
                Word(1, "<types><main_type>verb</main_type></types>", ""),
                "<link>" + Pos("from", true, 0) + Pos("to", false, 0) + "</link>"));
            Assert.Equal(etype.verb, s[1].type.main_type);
            Assert.False(s[1].type.find(etype.noun));
            Assert.Equal("работать", s[1].trans[0].wrd);
            // Forcing the verb type leaves only the verb translation.
            Assert.Equal(1, s[1].trans.Count);
            Assert.Equal(1, s.links.Count);
            Assert.Equal(0, s.links[0].from);
            Assert.Equal(1, s.links[0].to);
        }

        const string Pos1 = "<TPos><start>true</start><value>1</value></TPos>";

        [Fact]
        public void Rule_WordDeletedBeforeOrAtStartOfRecordedMatch_MatchNotReapplied()
        {
            // Перестановка "big book" не повторяется после удаления "a" перед ней или в её начале.
            TMStr s = Work("He reads a big book.", Group("[an][an]", Word(0, "", Prm("swap", Pos1)))
                + Group("t", Word(0, "", Prm("delete"))));
            // "big book" swapped gives "book big"; after "a" is deleted, "book" sits at 2, and a
            // second swap would have restored "big".
            Assert.Equal("book", s[2].orig);
            string back1 = "<TPos><start>false</start><value>1</value></TPos>";
            // The same swap anchored from the end of a match that begins at the deleted "a" must
            // not be reapplied either.
            s = Work("He reads a big book.", Group("t?[an][an]", "<word>" + Pos("pos", false, 0) + "<params><param>" + Prm("swap", back1) + "</param></params></word>")
                + Group("t", Word(0, "", Prm("delete"))));
            Assert.Equal("book", s[2].orig);
        }

        [Fact]
        public void Rule_FirstRecordedMatchDropped_NextOneStillShifted()
        {
            // Запись правила "t" (первая в списке) пропадает вместе с "a", запись перестановки за ней сдвигается.
            TMStr s = Work("He reads a big book.", Group("t", "")
                + Group("[an][an]", Word(0, "", Prm("swap", Pos1)))
                + Group("[t]", Word(0, "", Prm("delete"))));
            // Swapping still happens exactly once although the earlier record for "a" was dropped.
            Assert.Equal("book", s[2].orig);
        }

        [Fact]
        public void Segment_MainWordFromEndAfterDeletion()
        {
            TMStr s = Work("He reads a big book.", Group("tan", Word(0, "", Prm("delete")), "",
                "<is_segment>true</is_segment><segment>" + Pos("main_word", false, 0) + "</segment>"));
            // With "a" deleted, the segment's main word counted from the end is "book", so the
            // segment word is a feminine noun.
            Assert.Equal(etype.noun, s[2].type.main_type);
            Assert.Equal(erod.woman, s[2].prm.rod.value);
        }

        [Fact]
        public void Segment_WithDeletion_LaterRecordedMatchShiftedByMergedWords()
        {
            // Перестановка "boy reads" записана до сегмента "a big book" и не повторяется после него.
            TMStr s = Work("He reads a big book and the boy reads.", Group("[nv][nv]", Word(0, "", Prm("swap", Pos1)))
                + Group("tan", Word(0, "", Prm("delete")), "",
                "<is_segment>true</is_segment><segment>" + Pos("main_word", true, 0) + "</segment>"));
            // "a big book" merges into one word, so the swapped "reads boy" shifts from 7–8 to 5–6
            // and is not swapped back.
            Assert.Equal("reads", s[5].orig);
            Assert.Equal("boy", s[6].orig);
        }

        static TMStr ThreeWords()
        {
            return new TMStr(new System.Collections.Generic.List<TMWord> { new TMWord("a"), new TMWord("b"), new TMWord("c") });
        }

        [Fact]
        public void SegmentAfterInsertedWord_GetsItsOwnLuid()
        {
            TMStr s = ThreeWords();
            // Position 3 is past the last word, so "d" is appended.
            s.InsertWord(3, new TMWord("d"));
            s.CreateSegment("g", "nn", new TMWord("g"), 0, 1, new TPos(true, 0));
            // The segment word must not share a luid with the inserted word.
            Assert.NotEqual(s.words[3].luid, s.seg[0].word.luid);
        }

        [Fact]
        public void NestedSegment_TargetStringKeepsItsLuid()
        {
            TMStr s = ThreeWords();
            // g1 spans words 1–2, then g2 spans 0–1, which now includes g1's segment word.
            s.CreateSegment("g1", "nn", new TMWord("g1"), 1, 2, new TPos(true, 0));
            s.CreateSegment("g2", "nn", new TMWord("g2"), 0, 1, new TPos(true, 0));
            // In TRStr, the second word luid of the outer segment is the inner segment word's
            // luid.
            Assert.Equal(s.seg[0].word.luid, new TRStr(s).segments[1].word_luids[1]);
        }

        [Fact]
        public void Rule_LowerCaseTypeLetterDoesNotMatchCombinationLetter()
        {
            // like: глагол и предлог, буква маски 'B'; 'b' - другая часть речи.
            TMStr s = Work("They like home.", Group("b", Word(0, "", Prm("delete"))));
            // "like" survives because the lower-case letter does not match its verb-or-preposition
            // combination.
            Assert.Equal("like", s[1].orig);
        }
    }
}
