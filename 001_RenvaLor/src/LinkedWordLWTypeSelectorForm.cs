using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenvaLor
{
    /// <summary>
    /// Picks the kind of a linked word; on OK the choice is left in new_lwtype.
    /// </summary>
    public class LinkedWordLWTypeSelectorForm : Form
    {
        private Label label1;
        private ComboBox typeCB;
        private Button okBut;
        private Button cancelBut;

        public elwtype new_lwtype;

        public LinkedWordLWTypeSelectorForm(elwtype t)
        {
            InitializeComponent();
            // The combo is filled in enum order, so the index is the elwtype value.
            typeCB.Items.AddRange(ERTNames.GetAllEnumNames<elwtype>());
            typeCB.SelectedIndex = (int)t;
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.typeCB = new ComboBox();
            this.okBut = new Button();
            this.cancelBut = new Button();
            this.SuspendLayout();
            this.label1.Location = new Point(8, 8);
            this.label1.Size = new Size(232, 16);
            this.label1.Text = "Вид связанного слова:";
            this.typeCB.DropDownStyle = ComboBoxStyle.DropDownList;
            this.typeCB.FlatStyle = FlatStyle.Flat;
            this.typeCB.Location = new Point(8, 28);
            this.typeCB.Name = "typeCB";
            this.typeCB.Size = new Size(232, 21);
            this.okBut.FlatStyle = FlatStyle.Flat;
            this.okBut.Location = new Point(84, 60);
            this.okBut.Name = "okBut";
            this.okBut.Text = "OK";
            this.okBut.Click += new EventHandler(this.okBut_Click);
            this.cancelBut.DialogResult = DialogResult.Cancel;
            this.cancelBut.FlatStyle = FlatStyle.Flat;
            this.cancelBut.Location = new Point(165, 60);
            this.cancelBut.Name = "cancelBut";
            this.cancelBut.Text = "Отмена";
            this.AcceptButton = this.okBut;
            this.CancelButton = this.cancelBut;
            this.ClientSize = new Size(248, 92);
            this.Controls.AddRange(new Control[] { this.label1, this.typeCB, this.okBut, this.cancelBut });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Выбор вида слова";
            this.ResumeLayout(false);
        }

        private void okBut_Click(object sender, EventArgs e)
        {
            new_lwtype = (elwtype)typeCB.SelectedIndex;
            this.DialogResult = DialogResult.OK;
        }
    }
}
