using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenvaLor
{
    /// <summary>
    /// Picks one value of an enum from its names listed in enum order; on OK the chosen index goes
    /// to Choose, which leaves it in the subclass's field.
    /// </summary>
    public abstract class EnumSelectorForm : Form
    {
        private Label label1;
        private ComboBox typeCB;
        private Button okBut;
        private Button cancelBut;

        protected EnumSelectorForm(string caption, string title, string[] names, int selected)
        {
            InitializeComponent();
            this.label1.Text = caption;
            this.Text = title;
            // The combo is filled in enum order, so the index is the enum value.
            typeCB.Items.AddRange(names);
            typeCB.SelectedIndex = selected;
        }

        protected abstract void Choose(int index);

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.typeCB = new ComboBox();
            this.okBut = new Button();
            this.cancelBut = new Button();
            this.SuspendLayout();
            this.label1.Location = new Point(8, 8);
            this.label1.Size = new Size(232, 16);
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
            this.ResumeLayout(false);
        }

        private void okBut_Click(object sender, EventArgs e)
        {
            Choose(typeCB.SelectedIndex);
            this.DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// Picks one part of speech; on OK the choice is left in type.
    /// </summary>
    public class OneEtypeSelectorForm : EnumSelectorForm
    {
        public etype type;

        public OneEtypeSelectorForm(etype t)
            : base("Часть речи:", "Выбор части речи", ERTNames.GetAllEnumNames<etype>(), (int)t)
        {
        }

        protected override void Choose(int index)
        {
            type = (etype)index;
        }
    }
}
