/*
 * Checks word lookup and translation through the configured modules: base forms from IMorph,
 * translations from IWordTranslator, the lexer, the pronoun list and dictionary reloads. Orig and
 * Translate call Modules.Load first, then ask ModulesFactory for the module under test. A few
 * tests run whole texts through TextTranslator, and one adds a pronoun temporarily, removing it in
 * finally.
 */
using System.Linq;
using RenvaLor;
using Xunit;

namespace RenvaLor.Tests
{
    /// <summary>
    /// Перевод слов: IMorph (bases/base.morph), WordTranslator и TranslationsFinder из modules.cfg,
    /// словарь bases/base.bse.xml и список имён bases/base.pronouns_custom_list.
    /// </summary>
    public class TranslationTests
    {
        static string Orig(string s, out etype[] types, out TwrdParam prms, out bool found)
        {
            Modules.Load();
            return ModulesFactory.GetModule<IMorph>().GetOrigForm(s, out types, out prms, out found);
        }

        static TMWord Translate(string orig, bool capital)
        {
            Modules.Load();
            TMWord w = new TMWord(orig);
            // A capital parameter makes the word count as capitalised, which enables lookup in the
            // name list.
            if (capital) w.prm.add(ParamFactory.Get(ecapital.capital));
            ModulesFactory.GetModule<IWordTranslator>().FindWordTrans(w, true);
            return w;
        }

        [Fact]
        public void TranslateText_SentenceThroughConfiguredModules()
        {
            Modules.Load();
            TextTranslator tr = new TextTranslator(new TextModel());
            tr.textmode = etextmode.text;
            tr.txt = "John and Zorbo like big dogs.";
            tr.TranslateText(null, null);
            string ru = tr.output.ToString();
            Assert.Contains("Джон", ru);
            // The unknown name is passed through untranslated, while "John" comes from the name
            // list.
            Assert.Contains("Zorbo", ru);
            Assert.Contains("больш", ru);
            Assert.Contains("собак", ru);
            Assert.DoesNotContain("dogs", ru);
        }

        [Fact]
        public void TranslateText_BlankLineBetweenParagraphs()
        {
            Modules.Load();
            TextTranslator tr = new TextTranslator(new TextModel());
            tr.textmode = etextmode.text;
            tr.txt = "He works.\n\nShe works.";
            tr.TranslateText(null, null);
            string ru = tr.output.ToString();
            // Any number of newlines is allowed between and after the two sentences.
            Assert.Matches("^Он работает\\.\n+Она работает\\.\n*$", ru);
            // The input text itself is rewritten with a trailing newline added.
            Assert.Equal("He works.\n\nShe works.\n", tr.txt);
        }

        [Fact]
        public void Dictionary_ReloadedAfterResetOutsideEditMode()
        {
            Modules.Load();
            Assert.False(TBasedb.is_db_editor);
            TBasedb.Instance = null;
            // Reading Instance after it was set to null loads the dictionary again.
            Assert.NotNull(TBasedb.Instance.Find("cat"));
            Assert.False(TBasedb.is_db_editor);
        }

        [Fact]
        public void GetOrigForm_IrregularPast()
        {
            etype[] types; TwrdParam prms; bool found;
            // The irregular past is found with verb type and both tense parameters set.
            Assert.Equal("go", Orig("went", out types, out prms, out found));
            Assert.True(found);
            Assert.Equal(new[] { etype.verb }, types);
            Assert.Equal(etime.past, prms.time.value);
            Assert.Equal(etime_en.past_indef, prms.time_en.value);
        }

        [Fact]
        public void GetOrigForm_PluralTriesLongerEndingFirst()
        {
            etype[] types; TwrdParam prms; bool found;
            // "goes" must yield "go", not "goe"; "likes" is found and also typed as a plural noun.
            Assert.Equal("go", Orig("goes", out types, out prms, out found));
            Assert.Equal("like", Orig("likes", out types, out prms, out found));
            Assert.True(found);
            Assert.Contains(etype.noun, types);
            Assert.True(prms.find(eparam.mnog));
        }

        [Fact]
        public void GetOrigForm_RegularPastAndDoubledComparative()
        {
            etype[] types; TwrdParam prms; bool found;
            Assert.Equal("work", Orig("worked", out types, out prms, out found));
            Assert.Equal(etime.past, prms.time.value);
            // The doubled consonant is dropped from the comparative: "bigger" gives "big".
            Assert.Equal("big", Orig("bigger", out types, out prms, out found));
            Assert.True(found);
            Assert.Equal(edegr.ed_comp, prms.degree.value);
        }

        [Fact]
        public void GetOrigForm_NotFoundWhenNoKnownBaseOfRuleType()
        {
            etype[] types; TwrdParam prms; bool found;
            Assert.Equal("xyzzy", Orig("xyzzy", out types, out prms, out found));
            Assert.False(found);
            // "thing" - "ing" + "e" is "the", an article, not one of the rule's types.
            Assert.Equal("thing", Orig("thing", out types, out prms, out found));
            Assert.False(found);
        }

        [Fact]
        public void FindWordTrans_InflectedFormGetsBaseTranslations()
        {
            TMWord w = Translate("cats", false);
            Assert.Equal("cat", w.mod);
            // Both translations of the base form come back in dictionary order, and the plural
            // mark from "cats" is carried onto them.
            Assert.Equal(new[] { "кошка", "кот" }, w.trans.trans.Select(t => t.wrd).ToArray());
            Assert.True(w.trans[0].prm.find(eparam.mnog));
        }

        [Fact]
        public void FindWordTrans_CapitalisedNameFromPronounList()
        {
            TMWord w = Translate("John", true);
            Assert.Equal(1, w.trans.Count);
            Assert.Equal("Джон", w.trans[0].wrd);
            // Names from the list are marked custom_pronoun.
            Assert.True(w.trans[0].prm.find(eparam.custom_pronoun));
        }

        [Fact]
        public void FindWordTrans_UnknownWordKeptWithUnknownType()
        {
            TMWord w = Translate("Zorbo", true);
            Assert.Equal(1, w.trans.Count);
            // The unknown word becomes its own lower-case translation with type unknown.
            Assert.Equal("zorbo", w.trans[0].wrd);
            Assert.Equal(etype.unknown, w.trans[0].type);
        }

        [Fact]
        public void ParseText_NumbersJoinedByDoubleHyphen_DashStaysApart()
        {
            Modules.Load();
            string[] words = ModulesFactory.GetModule<ILexer>().ParseText("1996--1997").Select(w => w.orig).ToArray();
            // "--" is its own token rather than joining the two numbers.
            Assert.Equal(new[] { "1996", "--", "1997" }, words.Take(3).ToArray());
        }

        [Fact]
        public void FindWordTrans_CapitalisedNameAlsoInDictionary_KeepsDictionaryVariants()
        {
            Modules.Load();
            PronounDB prons = (PronounDB)ModulesFactory.GetModule<IPronounDB>();
            // The pronoun is added in memory; finally removes the last entry so the list is
            // restored.
            prons.add(new TPronoun("cat", false, prons));
            try
            {
                // The name variant comes first, followed by both dictionary translations.
                Assert.Equal(new[] { "cat", "кошка", "кот" }, Translate("Cat", true).trans.trans.Select(t => t.wrd).ToArray());
            }
            finally { prons.RemoveAt(prons.Count - 1); }
        }

        [Fact]
        public void Pronoun_MadeWithGender_GivesItsTranslation()
        {
            Modules.Load();
            // Constructed with a gender, the pronoun's translation keeps its word and carries that
            // gender.
            TtrnsWord t = new TPronoun("kitty", false, erod.woman).GetTranslations(null, new TwrdParam())[0];
            Assert.Equal("kitty", t.wrd);
            Assert.Equal(erod.woman, t.prm.rod.value);
        }
    }
}
