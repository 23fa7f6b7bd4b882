/*
 * Checks that a translated TextModel survives a save to an .ert file and a load into a fresh
 * instance. The first test translates two paragraphs, captures the Russian output, saves and
 * reloads. It then compares structure counts, the rebuilt English text, and the generator output
 * in text and rtf modes. The second test checks that a model never translated still loads as not
 * parsed.
 */
using System.IO;
using RenvaLor;
using Xunit;

namespace RenvaLor.Tests
{
    /// <summary>
    /// Проект .ert: TextModel.Save пишет модель сжатым XML, TextModel.Load читает её обратно.
    /// </summary>
    public class SaveLoadTests
    {
        [Fact]
        public void SaveLoad_TranslatedModelComesBackWhole()
        {
            Modules.Load();
            TextModel model = new TextModel();
            TextTranslator tr = new TextTranslator(model);
            tr.txt = "The boy reads a big book. She likes the cat.\nThey go home.\n";
            // Translating tr.txt is what fills the model, so everything saved afterwards comes
            // from this call.
            tr.TranslateText(null, null);
            ITextGenerator gen = ModulesFactory.GetModule<ITextGenerator>();
            // The Russian text is captured before the save so it can be compared with output
            // generated from the loaded model.
            string ru = gen.ConvertText(model, etextmode.text).ToString();
            model.Save("saveload.ert");

            TextModel loaded = new TextModel();
            loaded.Load("saveload.ert");

            Assert.True(loaded.text_parced);
            Assert.Equal(model.Count, loaded.Count);
            Assert.Equal(model[0].Count, loaded[0].Count);
            // Compares the rus and eng counts of one inner element, not just the outer sizes, so a
            // lossy round trip of word data fails here.
            Assert.Equal(model[0][1].rus.Count, loaded[0][1].rus.Count);
            Assert.Equal(model[0][1].eng.Count, loaded[0][1].eng.Count);
            Assert.Equal(model.ReCreateEngText().ToString(), loaded.ReCreateEngText().ToString());
            Assert.Equal(ru, gen.ConvertText(loaded, etextmode.text).ToString());
            // Both rtf outputs are generated fresh from each model rather than stored, so
            // formatting data must survive the round trip as well.
            Assert.Equal(gen.ConvertText(model, etextmode.rtf).ToString(), gen.ConvertText(loaded, etextmode.rtf).ToString());
            // Guards against a pass where both models produce the same empty or untranslated text.
            Assert.Contains("Мальчик", ru);
        }

        [Fact]
        public void SaveLoad_ModelNeverParsedLoadsAsNotParsed()
        {
            Modules.Load();
            new TextModel().Save("empty.ert");
            TextModel loaded = new TextModel();
            loaded.Load("empty.ert");
            Assert.False(loaded.text_parced);
            // A model never parsed must come back with no _pars object, not an empty one.
            Assert.Null(loaded._pars);
        }
    }
}
