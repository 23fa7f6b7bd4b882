using System.Text.RegularExpressions;

namespace RenvaLor
{
    /// <summary>
    /// Asks for a new English word or phrase. On OK it is added to the dictionary in lower case
    /// with single spaces, and the same text is left in entered_word for the editor to select.
    /// </summary>
    public class EngWordWizard : WordWizardForm
    {
        public EngWordWizard()
            : base("Английское слово или фраза:", "Далее", "Добавление английского слова", "")
        {
        }

        protected override string Read(string text)
        {
            // TOrig splits a phrase on single spaces, so runs of spaces are joined first.
            return Regex.Replace(text, @"\s+", " ");
        }

        protected override void Accept()
        {
            // An existing word is not added twice: TBasedb.add keeps the element it has.
            TBasedb.Instance.add(TBasedb.GetNewElement(new TBasedb.TOrig(entered_word)));
        }
    }
}
