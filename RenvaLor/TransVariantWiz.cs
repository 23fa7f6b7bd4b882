/*
 * Takes a translation typed by the user, normalises its spacing and appends one new variant to the
 * given element's trans collection. The constructor fills the part-of-speech combo and gives
 * paramsC a fresh TwrdParam. okBut_Click reads both back and uses the word count to choose between
 * a word variant and a phrase variant.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace RenvaLor
{
    /// <summary>
    /// Adds a translation variant to the element it was given. One Russian word gives a word
    /// variant; several words give a phrase variant whose part of speech and parameters are the
    /// phrase's own, with no links yet.
    /// </summary>
    public class TransVariantWiz : Form
    {
        private Label label1;
        private Label label2;
        private TextBox transTB;
        private ComboBox typeCB;
        private ParamsControl paramsC;
        private Button okBut;
        private Button cancelBut;

        TBasedb.TElement element;

        public TransVariantWiz(TBasedb.TElement el)
        {
            InitializeComponent();
            element = el;
            // The combo is filled in enum order, so the index is the etype value.
            typeCB.Items.AddRange(ERTNames.GetAllEnumNames<etype>());
            typeCB.SelectedIndex = (int)etype.noun;
            paramsC.where_edit = eprog.dbedit;
            paramsC.prms = new TwrdParam();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.transTB = new TextBox();
            this.typeCB = new ComboBox();
            this.paramsC = new ParamsControl();
            this.okBut = new Button();
            this.cancelBut = new Button();
            this.SuspendLayout();
            this.label1.Location = new Point(8, 8);
            this.label1.Size = new Size(272, 16);
            this.label1.Text = "Перевод:";
            this.label2.Location = new Point(292, 8);
            this.label2.Size = new Size(200, 16);
            this.label2.Text = "Часть речи:";
            this.transTB.BorderStyle = BorderStyle.FixedSingle;
            this.transTB.Location = new Point(8, 28);
            this.transTB.Name = "transTB";
            this.transTB.Size = new Size(272, 20);
            this.typeCB.DropDownStyle = ComboBoxStyle.DropDownList;
            this.typeCB.FlatStyle = FlatStyle.Flat;
            this.typeCB.Location = new Point(292, 27);
            this.typeCB.Name = "typeCB";
            this.typeCB.Size = new Size(200, 21);
            this.paramsC.Location = new Point(4, 58);
            this.paramsC.Name = "paramsC";
            this.okBut.FlatStyle = FlatStyle.Flat;
            this.okBut.Location = new Point(394, 360);
            this.okBut.Name = "okBut";
            this.okBut.Text = "Добавить";
            this.okBut.Click += new EventHandler(this.okBut_Click);
            this.cancelBut.DialogResult = DialogResult.Cancel;
            this.cancelBut.FlatStyle = FlatStyle.Flat;
            this.cancelBut.Location = new Point(475, 360);
            this.cancelBut.Name = "cancelBut";
            this.cancelBut.Text = "Отмена";
            this.CancelButton = this.cancelBut;
            this.ClientSize = new Size(559, 392);
            this.Controls.AddRange(new Control[] { this.label1, this.label2, this.transTB, this.typeCB, this.paramsC, this.okBut, this.cancelBut });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Добавление перевода";
            this.ResumeLayout(false);
        }

        private void okBut_Click(object sender, EventArgs e)
        {
            // Trimming and collapsing whitespace runs to one space means Split(' ') below never
            // yields empty entries. For example, "  a   b " becomes "a b", which gives two words.
            string text = Regex.Replace(transTB.Text.Trim(), @"\s+", " ");
            // Empty or whitespace-only input leaves the dialog open with nothing added and no
            // DialogResult set.
            if (text.Length == 0)
                return;
            string[] words = text.Split(' ');
            TBasedb.TtrnsVariant vr = new TBasedb.TtrnsVariant();
            if (words.Length == 1)
            {
                TMWord w = new TMWord(text);
                // Casting the combo index back to etype depends on the enum-order fill done in the
                // constructor.
                w.type.main_type = (etype)typeCB.SelectedIndex;
                w.prm = paramsC.prms;
                vr.AddWord(w);
            }
            else
            {
                vr.is_phrase = true;
                vr.phrase_params.type.main_type = (etype)typeCB.SelectedIndex;
                vr.phrase_params.prm = paramsC.prms;
                // Each word gets a bare TMWord; the type and parameters chosen in the dialog go
                // only to phrase_params.
                for (int i = 0; i < words.Length; i++)
                    vr.AddWord(new TMWord(words[i]));
                vr.tlinks = new List<TLink>();
            }
            element.trans.add(vr);
            // Set only after the add, so a result of OK means the variant is already in
            // element.trans.
            this.DialogResult = DialogResult.OK;
        }
    }
}
