using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace RenvaLor
{
    /// <summary>
    /// Asks for a new English word or phrase. On OK it is added to the dictionary in lower case
    /// with single spaces, and the same text is left in entered_word for the editor to select.
    /// </summary>
    public class EngWordWizard : Form
    {
        private Label label1;
        private TextBox wordTB;
        private Button okBut;
        private Button cancelBut;

        public string entered_word;

        public EngWordWizard()
        {
            InitializeComponent();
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
            this.label1.Text = "Английское слово или фраза:";
            this.wordTB.BorderStyle = BorderStyle.FixedSingle;
            this.wordTB.Location = new Point(8, 28);
            this.wordTB.Name = "wordTB";
            this.wordTB.Size = new Size(272, 20);
            this.okBut.FlatStyle = FlatStyle.Flat;
            this.okBut.Location = new Point(124, 60);
            this.okBut.Name = "okBut";
            this.okBut.Text = "Далее";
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
            this.Text = "Добавление английского слова";
            this.ResumeLayout(false);
        }

        private void okBut_Click(object sender, EventArgs e)
        {
            // TOrig splits a phrase on single spaces, so runs of spaces are joined first.
            entered_word = Regex.Replace(wordTB.Text.Trim().ToLower(), @"\s+", " ");
            if (entered_word.Length == 0)
                return;
            // An existing word is not added twice: TBasedb.add keeps the element it has.
            TBasedb.Instance.add(TBasedb.GetNewElement(new TBasedb.TOrig(entered_word)));
            this.DialogResult = DialogResult.OK;
        }
    }
}
