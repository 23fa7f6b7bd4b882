/*
 * Checks how the Declenser module, taken from the loaded module set, declines and conjugates
 * Russian words. Each test builds TMWord objects with a part of speech, a template line and
 * grammatical parameters, runs them through the Declenser and compares the word forms it writes
 * back. Decline puts the words in one TRStr, runs ProcessRStringVariant and reads each word's
 * first translation. Conjugate first links a subject to a verb in a TMStr and runs
 * ProcessVariantString, so the verb takes the subject's person, number and gender, and then
 * declines the verb.
 */
using System.Collections.Generic;
using System.Linq;
using RenvaLor;
using Xunit;

namespace RenvaLor.Tests
{
    /// <summary>
    /// Склонение и спряжение модулем Declenser, загруженным из modules.cfg, по шаблонам bases/base.*.
    /// Строки шаблонов: nouns 1 работа, 4 дом; adjs 0 -ый; nums 1 два; pronouns 3 мой; verbs 1 быть, 2 работать.
    /// </summary>
    public class DeclensionTests
    {
        /// <summary>
        /// Modules.Load reuses the set already loaded from modules.cfg. The Declenser is then found
        /// among the loaded modules by its class, so every test works with the same instance.
        /// </summary>
        static Declenser Declenser()
        {
            Modules.Load();
            return ModulesFactory.FindModuleByClass<Declenser>();
        }

        /// <summary>
        /// The word's only translation is its own Russian text. ti selects the template line in the
        /// bases files, for example 1 for работа and 4 for дом. The ending test passes -1, where no
        /// line is given.
        /// </summary>
        static TMWord Word(string rus, etype type, int ti)
        {
            TMWord w = new TMWord(rus);
            w.type.add(type);
            w.trans.add(new TtrnsWord(rus, type, new TwrdParam(), false, ti, null));
            return w;
        }

        /// <summary>
        /// The three trailing arguments are all 0. The Declenser rewrites each word's first
        /// translation in place, so the TMWord objects passed in are changed, and the result is
        /// read back from them in input order.
        /// </summary>
        static string[] Decline(params TMWord[] words)
        {
            TRStr s = new TRStr();
            s.words = new List<TMWord>(words);
            Declenser().ProcessRStringVariant(s, 0, 0, 0);
            return words.Select(w => w.trans[0].wrd).ToArray();
        }

        // Подлежащее и сказуемое связаны ссылкой, как их связывает синтаксический анализ.
        static string Conjugate(TMWord subj, etime time, params eparam[] prms)
        {
            TMWord verb = Word("работать", etype.verb, 2);
            verb.prm.add(time);
            foreach (eparam p in prms) verb.prm.add(p);
            TMStr s = new TMStr(new List<TMWord> { subj, verb });
            // The link runs from word 0, the subject, to word 1, the verb, using the same indices
            // as the word list.
            s.links.add(0, 1, false, false);
            // This pass over the English-side string must run before Decline, because the
            // agreement it sets on the verb is what Decline then turns into a Russian form.
            Declenser().ProcessVariantString(s, 0, 0, 0);
            return Decline(verb)[0];
        }

        /// <summary>
        /// The pronoun gets no translation, so only its English text (he, she, they, i, we) tells
        /// the tests' subjects apart.
        /// </summary>
        static TMWord Pronoun(string en)
        {
            TMWord w = new TMWord(en);
            w.type.add(etype.pronoun);
            return w;
        }

        [Fact]
        public void Declenser_IsLoadedForBothQueues_AndDeclinesEachWordType()
        {
            Declenser d = Declenser();
            // The same object must appear in both the English-variant queue and the
            // Russian-variant queue, so one instance serves both passes.
            Assert.Contains(ModulesFactory.Instance.evar_proccess_queue, m => m.obj == d);
            Assert.Contains(ModulesFactory.Instance.rvar_proccess_queue, m => m.obj == d);

            TMWord noun = Word("работа", etype.noun, 1); noun.prm.add(epadeg.p_rod); noun.prm.add(eparam.mnog);
            TMWord adj = Word("новый", etype.adjective, 0); adj.prm.add(epadeg.p_vin); adj.prm.add(erod.woman);
            TMWord num = Word("два", etype.numeral, 1); num.prm.add(erod.woman);
            TMWord pron = Word("мой", etype.pronoun, 3); pron.prm.add(epadeg.p_pad); pron.prm.add(erod.thing);
            TMWord verb = Word("работать", etype.verb, 2); verb.prm.add(econj.ec_they);
            TMWord kept = Word("дом", etype.noun, 4); kept.prm.add(epadeg.p_tvor); kept.prm.add(eparam.unchanged);

            // Worked forms: работа in the genitive plural gives работ; новый in the accusative
            // feminine gives новую; feminine два gives две; мой with p_pad and thing gives моём;
            // ec_they gives работают; and unchanged keeps дом even though the instrumental case is
            // set.
            Assert.Equal(new[] { "работ", "новую", "две", "моём", "работают", "дом" }, Decline(noun, adj, num, pron, verb, kept));
        }

        [Fact]
        public void Verb_AgreesWithSubject_InPersonNumberAndTense()
        {
            // Present with he gives работает, past with they gives the plural работали, and past
            // with she gives the feminine работала. Future with she gives the compound будет
            // работать, and present with i gives работаю.
            Assert.Equal("работает", Conjugate(Pronoun("he"), etime.present));
            Assert.Equal("работали", Conjugate(Pronoun("they"), etime.past));
            Assert.Equal("работала", Conjugate(Pronoun("she"), etime.past));
            Assert.Equal("будет работать", Conjugate(Pronoun("she"), etime.future));
            Assert.Equal("работаю", Conjugate(Pronoun("i"), etime.present));

            // A plural noun subject behaves like they, so the past tense is работали.
            TMWord nouns = Word("дом", etype.noun, 4); nouns.prm.add(eparam.mnog);
            Assert.Equal("работали", Conjugate(nouns, etime.past));
        }

        [Fact]
        public void Verb_AfterCustomPronoun_TakesGenderOnlyInThePast()
        {
            // The subject's only gender comes from the masculine Джон translation. The present
            // form carries no gender (работает), while the past takes the masculine form работал.
            TMWord john = Pronoun("john");
            john.prm.add(eparam.custom_pronoun);
            john.trans.add(new TtrnsWord("Джон", etype.pronoun, new TwrdParam(erod.man), false, 0, null));

            Assert.Equal("работает", Conjugate(john, etime.present));
            Assert.Equal("работал", Conjugate(john, etime.past));
        }

        [Fact]
        public void Verb_NegationAndAspect()
        {
            // negate puts не before the whole form, including the future auxiliary. sov gives the
            // prefixed по- form, whose future is a single word (поработаем). infinitive with
            // etime.none gives the bare infinitive.
            Assert.Equal("не буду работать", Conjugate(Pronoun("i"), etime.future, eparam.negate));
            Assert.Equal("поработаем", Conjugate(Pronoun("we"), etime.future, eparam.sov));
            Assert.Equal("не поработали", Conjugate(Pronoun("they"), etime.past, eparam.sov, eparam.negate));
            Assert.Equal("поработать", Conjugate(Pronoun("i"), etime.none, eparam.sov, eparam.infinitive));
            Assert.Equal("не работать", Conjugate(Pronoun("i"), etime.none, eparam.negate, eparam.infinitive));
        }

        [Fact]
        public void Adjective_AccusativeByAnimacy_AndDegrees()
        {
            // Masculine accusative depends on soul: without it the form matches the nominative
            // новый, with it the form matches the genitive нового.
            TMWord thing = Word("новый", etype.adjective, 0); thing.prm.add(epadeg.p_vin); thing.prm.add(erod.man);
            TMWord soul = Word("новый", etype.adjective, 0); soul.prm.add(epadeg.p_vin); soul.prm.add(erod.man); soul.prm.add(eparam.soul);
            TMWord things = Word("новый", etype.adjective, 0); things.prm.add(epadeg.p_vin); things.prm.add(eparam.mnog);
            TMWord exc = Word("новый", etype.adjective, 0); exc.prm.add(erod.woman); exc.prm.add(edegr.ed_exc);
            TMWord comp = Word("новый", etype.adjective, 0); comp.prm.add(edegr.ed_comp);

            // Plural accusative gives новые. ed_exc puts самая before the feminine form, and
            // ed_comp puts более before the base form.
            Assert.Equal(new[] { "новый", "нового", "новые", "самая новая", "более новый" }, Decline(thing, soul, things, exc, comp));
        }

        [Fact]
        public void WordsWithoutTemplate_FindTheirTemplateByEnding()
        {
            // With -1 and no template line, the feminine dative моей and the form школе for p_pad
            // come from the template found by each word's ending.
            TMWord pron = Word("мой", etype.pronoun, -1); pron.prm.add(epadeg.p_dat); pron.prm.add(erod.woman);
            TMWord noun = Word("школа", etype.noun, -1); noun.prm.add(epadeg.p_pad);

            Assert.Equal(new[] { "моей", "школе" }, Decline(pron, noun));
        }

        [Fact]
        public void Phrase_DeclinesItsWordsByTheOuterCaseAndItsLinks()
        {
            TMWord adj = Word("новый", etype.adjective, 0);
            TMWord noun = Word("работа", etype.noun, 1);
            // Only the noun carries gender and dep_main. The adjective has no case or gender of
            // its own, and the expected новой shows it takes both through the 0->1 link and the
            // phrase's outer case.
            noun.template_ind = 1; noun.prm.add(erod.woman); noun.prm.add(eparam.dep_main);
            adj.template_ind = 0;
            TTransPhrase ph = new TTransPhrase();
            ph.words = new List<TMWord> { adj, noun };
            ph.tlinks = new List<TLink> { new TLink(0, 1, false, false) };

            TMWord w = new TMWord("new job");
            w.prm.add(epadeg.p_dat);
            // The phrase translation has no text of its own. The phrase words are declined by the
            // dative set on the outer word and joined into that translation's wrd, giving новой
            // работе.
            TtrnsWord t = new TtrnsWord(null, etype.phrase, new TwrdParam(), true, -1, null);
            t.tphrase = ph;
            w.trans.add(t);

            Assert.Equal("новой работе", Decline(w)[0]);
        }
    }
}
