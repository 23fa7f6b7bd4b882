/*
 * Both list boxes are filled with the same words of the variant. OK turns the pair of selected
 * positions into a TLink and refuses to link a word to itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenvaLor
{
    /// <summary>
    /// Picks the two words of a phrase variant that a link joins; on OK the link is left in link.
    /// </summary>
    public class PhraseLinkWizard : Form
    {
        private Label label1;
        private Label label2;
        private ListBox fromLB;
        private ListBox toLB;
        private Button okBut;
        private Button cancelBut;

        public TLink link;

        public PhraseLinkWizard(TBasedb.TtrnsVariant variant)
        {
            InitializeComponent();
            // Both lists hold the words in the variant's order, so a list index is a word index.
            for (int i = 0; i < variant.words.Count; i++)
            {
                fromLB.Items.Add(variant.words[i].orig);
                toLB.Items.Add(variant.words[i].orig);
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.fromLB = new ListBox();
            this.toLB = new ListBox();
            this.okBut = new Button();
            this.cancelBut = new Button();
            this.SuspendLayout();
            this.label1.Location = new Point(8, 8);
            this.label1.Size = new Size(136, 16);
            this.label1.Text = "От слова...";
            this.label2.Location = new Point(152, 8);
            this.label2.Size = new Size(136, 16);
            this.label2.Text = "К слову...";
            this.fromLB.BorderStyle = BorderStyle.FixedSingle;
            this.fromLB.Location = new Point(8, 28);
            this.fromLB.Name = "fromLB";
            this.fromLB.Size = new Size(136, 132);
            this.toLB.BorderStyle = BorderStyle.FixedSingle;
            this.toLB.Location = new Point(152, 28);
            this.toLB.Name = "toLB";
            this.toLB.Size = new Size(136, 132);
            this.okBut.FlatStyle = FlatStyle.Flat;
            this.okBut.Location = new Point(69, 172);
            this.okBut.Name = "okBut";
            this.okBut.Text = "Добавить";
            this.okBut.Click += new EventHandler(this.okBut_Click);
            this.cancelBut.DialogResult = DialogResult.Cancel;
            this.cancelBut.FlatStyle = FlatStyle.Flat;
            this.cancelBut.Location = new Point(152, 172);
            this.cancelBut.Name = "cancelBut";
            this.cancelBut.Text = "Отмена";
            this.AcceptButton = this.okBut;
            this.CancelButton = this.cancelBut;
            this.ClientSize = new Size(296, 204);
            this.Controls.AddRange(new Control[] { this.label1, this.label2, this.fromLB, this.toLB, this.okBut, this.cancelBut });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Добавление связи";
            this.ResumeLayout(false);
        }

        private void okBut_Click(object sender, EventArgs e)
        {
            // With either side unselected the button does nothing and the dialog stays open.
            if (fromLB.SelectedIndex == -1 || toLB.SelectedIndex == -1)
                return;
            if (fromLB.SelectedIndex == toLB.SelectedIndex)
            {
                MessageBox.Show("Слово не может быть связано само с собой!", "Ошибка!",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }
            // The link runs from the left list's word to the right list's word, by index.
            link = new TLink(fromLB.SelectedIndex, toLB.SelectedIndex, false, false);
            this.DialogResult = DialogResult.OK;
        }
    }
}
