/*
 * A fixed dialog wraps a ParamsControl that starts from an empty TwrdParam. OK copies the
 * control's set into prm and closes, while Cancel closes with prm as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenvaLor
{
    /// <summary>
    /// Collects parameters in a ParamsControl for the editor given in where_edit; on OK the
    /// collected set is left in prm.
    /// </summary>
    public class ParamsAdd : Form
    {
        private ParamsControl paramsC;
        private Button okBut;
        private Button cancelBut;

        public TwrdParam prm;

        public eprog where_edit
        {
            get { return paramsC.where_edit; }
            set { paramsC.where_edit = value; }
        }

        public ParamsAdd()
        {
            InitializeComponent();
            // Seeded after InitializeComponent, because that call is what creates paramsC.
            paramsC.prms = new TwrdParam();
        }

        private void InitializeComponent()
        {
            this.paramsC = new ParamsControl();
            this.okBut = new Button();
            this.cancelBut = new Button();
            this.SuspendLayout();
            this.paramsC.Location = new Point(4, 4);
            this.paramsC.Name = "paramsC";
            this.okBut.FlatStyle = FlatStyle.Flat;
            this.okBut.Location = new Point(394, 306);
            this.okBut.Name = "okBut";
            this.okBut.Text = "OK";
            this.okBut.Click += new EventHandler(this.okBut_Click);
            this.cancelBut.DialogResult = DialogResult.Cancel;
            this.cancelBut.FlatStyle = FlatStyle.Flat;
            this.cancelBut.Location = new Point(475, 306);
            this.cancelBut.Name = "cancelBut";
            this.cancelBut.Text = "Отмена";
            this.CancelButton = this.cancelBut;
            this.ClientSize = new Size(559, 337);
            this.Controls.AddRange(new Control[] { this.paramsC, this.okBut, this.cancelBut });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Добавление параметров";
            this.ResumeLayout(false);
        }

        private void okBut_Click(object sender, EventArgs e)
        {
            prm = paramsC.prms;
            this.DialogResult = DialogResult.OK;
        }
    }
}
