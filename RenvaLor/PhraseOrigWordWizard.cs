using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenvaLor
{
    /// <summary>
    /// One text box with OK and Cancel; on OK the trimmed lower-case text, passed through Read, is
    /// left in entered_word, and an empty word keeps the dialog open.
    /// </summary>
    public abstract class WordWizardForm : Form
    {
        private Label label1;
        private TextBox wordTB;
        private Button okBut;
        private Button cancelBut;

        public string entered_word;

        protected WordWizardForm(string caption, string ok, string title, string word)
        {
            InitializeComponent();
            this.label1.Text = caption;
            this.okBut.Text = ok;
            this.Text = title;
            wordTB.Text = word;
        }

        protected virtual string Read(string text)
        {
            return text;
        }

        /// <summary>Runs on OK with entered_word set, before the dialog closes.</summary>
        protected virtual void Accept()
        {
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.wordTB = new TextBox();
            this.okBut = new Button();
            this.cancelBut = new Button();
            this.SuspendLayout();
            this.label1.Location = new Point(8, 8);
            this.label1.Size = new Size(272, 16);
            this.wordTB.BorderStyle = BorderStyle.FixedSingle;
            this.wordTB.Location = new Point(8, 28);
            this.wordTB.Name = "wordTB";
            this.wordTB.Size = new Size(272, 20);
            this.okBut.FlatStyle = FlatStyle.Flat;
            this.okBut.Location = new Point(124, 60);
            this.okBut.Name = "okBut";
            this.okBut.Click += new EventHandler(this.okBut_Click);
            this.cancelBut.DialogResult = DialogResult.Cancel;
            this.cancelBut.FlatStyle = FlatStyle.Flat;
            this.cancelBut.Location = new Point(205, 60);
            this.cancelBut.Name = "cancelBut";
            this.cancelBut.Text = "Отмена";
            this.AcceptButton = this.okBut;
            this.CancelButton = this.cancelBut;
            this.ClientSize = new Size(288, 92);
            this.Controls.AddRange(new Control[] { this.label1, this.wordTB, this.okBut, this.cancelBut });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        private void okBut_Click(object sender, EventArgs e)
        {
            // The translator compares these words with the lower-case form of the text's words.
            entered_word = Read(wordTB.Text.Trim().ToLower());
            if (entered_word.Length == 0)
                return;
            Accept();
            this.DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// Asks for an English word (the original form of a phrase word, or linked words separated by
    /// spaces); on OK the lower-case text is left in entered_word.
    /// </summary>
    public class PhraseOrigWordWizard : WordWizardForm
    {
        public PhraseOrigWordWizard(string word)
            : base("Английское слово (слова):", "OK", "Английское слово", word)
        {
        }
    }
}
