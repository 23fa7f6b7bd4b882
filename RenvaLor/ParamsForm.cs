/*
 * All value editors sit at the same spot under the name label. ReInit and okBut_Click group the
 * parameter kinds the same way, so the control ReInit shows is the one okBut_Click reads to pick
 * the ParamFactory.Get overload. Enum kinds use the combo, word-valued kinds the text box,
 * position kinds the checkbox and number, type kinds the TypesControl, and list kinds the nested
 * ParamsControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenvaLor
{
    /// <summary>
    /// Builds one parameter of the kind in which_param, through ParamFactory: a plain one, an
    /// enum value, a string, a position, a set of types or a nested set of parameters. Call
    /// ReInit after setting which_param; on OK is_return is true and the parameter is in ret_prm.
    /// </summary>
    public class ParamsForm : Form
    {
        private Label nameL;
        private ComboBox valueCB;
        private TextBox valueTB;
        private CheckBox startCB;
        private NumericUpDown posNUD;
        private TypesControl typesC;
        private ParamsControl paramsC;
        private Button okBut;
        private Button cancelBut;

        public eparam which_param;
        public bool is_return;
        public Param ret_prm;

        public ParamsForm()
        {
            InitializeComponent();
            // The nested parameter list is opened for eprog.any rather than for one particular
            // program.
            paramsC.where_edit = eprog.any;
        }

        private void InitializeComponent()
        {
            this.nameL = new Label();
            this.valueCB = new ComboBox();
            this.valueTB = new TextBox();
            this.startCB = new CheckBox();
            this.posNUD = new NumericUpDown();
            this.typesC = new TypesControl();
            this.paramsC = new ParamsControl();
            this.okBut = new Button();
            this.cancelBut = new Button();
            this.SuspendLayout();
            this.nameL.Location = new Point(8, 8);
            this.nameL.Size = new Size(280, 16);
            this.valueCB.DropDownStyle = ComboBoxStyle.DropDownList;
            this.valueCB.FlatStyle = FlatStyle.Flat;
            this.valueCB.Location = new Point(8, 28);
            this.valueCB.Name = "valueCB";
            this.valueCB.Size = new Size(280, 21);
            this.valueTB.BorderStyle = BorderStyle.FixedSingle;
            this.valueTB.Location = new Point(8, 28);
            this.valueTB.Name = "valueTB";
            this.valueTB.Size = new Size(280, 20);
            this.startCB.FlatStyle = FlatStyle.Flat;
            this.startCB.Location = new Point(8, 28);
            this.startCB.Name = "startCB";
            this.startCB.Size = new Size(140, 20);
            this.startCB.Text = "От начала";
            this.posNUD.BorderStyle = BorderStyle.FixedSingle;
            this.posNUD.Location = new Point(156, 28);
            this.posNUD.Name = "posNUD";
            this.posNUD.Size = new Size(60, 20);
            this.typesC.Location = new Point(8, 28);
            this.typesC.Name = "typesC";
            this.paramsC.Location = new Point(8, 28);
            this.paramsC.Name = "paramsC";
            this.okBut.FlatStyle = FlatStyle.Flat;
            this.okBut.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okBut.Location = new Point(132, 60);
            this.okBut.Name = "okBut";
            this.okBut.Text = "OK";
            this.okBut.Click += new EventHandler(this.okBut_Click);
            this.cancelBut.DialogResult = DialogResult.Cancel;
            this.cancelBut.FlatStyle = FlatStyle.Flat;
            this.cancelBut.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelBut.Location = new Point(213, 60);
            this.cancelBut.Name = "cancelBut";
            this.cancelBut.Text = "Отмена";
            this.CancelButton = this.cancelBut;
            this.ClientSize = new Size(296, 92);
            this.Controls.AddRange(new Control[] { this.nameL, this.valueCB, this.valueTB, this.startCB, this.posNUD, this.typesC, this.paramsC, this.okBut, this.cancelBut });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Параметр";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows only the control that the kind's value needs and sizes the form to it.
        /// </summary>
        public void ReInit()
        {
            // Reset here, so a form reused for another parameter reports false until OK is pressed
            // again.
            is_return = false;
            nameL.Text = ERTNames.GetParamName(which_param);
            // The editors overlap at the same place, so every one is hidden before the chosen one
            // is shown.
            valueCB.Visible = valueTB.Visible = startCB.Visible = posNUD.Visible = typesC.Visible = paramsC.Visible = false;
            // Base size; only the type and list kinds enlarge it.
            ClientSize = new Size(296, 92);
            switch (which_param)
            {
                case eparam.capitalization: FillValues(typeof(ecapital)); break;
                case eparam.padeg: FillValues(typeof(epadeg)); break;
                case eparam.rod: FillValues(typeof(erod)); break;
                case eparam.time: FillValues(typeof(etime)); break;
                case eparam.time_en: FillValues(typeof(etime_en)); break;
                case eparam.degree: FillValues(typeof(edegr)); break;
                case eparam.conj: FillValues(typeof(econj)); break;
                case eparam.insert_wrd:
                case eparam.change_wrd:
                case eparam.cust_param:
                case eparam.orig_word:
                    valueTB.Text = "";
                    valueTB.Visible = true;
                    break;
                case eparam.copyMnog:
                case eparam.copyPadeg:
                case eparam.copyRod:
                case eparam.swap:
                    // Defaults: counted from the start, position 0.
                    startCB.Checked = true;
                    posNUD.Value = 0;
                    startCB.Visible = posNUD.Visible = true;
                    break;
                case eparam.del_type:
                case eparam.is_type:
                case eparam.is_oneoftype:
                    // A fresh empty set on each call, so choices from an earlier use do not carry
                    // over.
                    typesC.types = new TwrdType();
                    typesC.Visible = true;
                    ClientSize = new Size(296, 292);
                    break;
                case eparam.del_param:
                case eparam.paramsAndList:
                case eparam.paramsOrList:
                case eparam.dontcopy_params:
                    paramsC.prms = new TwrdParam();
                    paramsC.Visible = true;
                    ClientSize = new Size(567, 364);
                    break;
            }
        }

        void FillValues(Type t)
        {
            // etime_en and econj carry no EnumName, so their member names are shown as they are.
            valueCB.Items.Clear();
            // GetNames returns the names in ascending value order. The index mapping in
            // okBut_Click therefore holds only while the members are numbered 0, 1, 2 and so on
            // without gaps.
            foreach (string n in Enum.GetNames(t))
            {
                object[] attrs = t.GetField(n).GetCustomAttributes(typeof(EnumNameAttribute), false);
                valueCB.Items.Add(attrs.Length > 0 ? ((EnumNameAttribute)attrs[0]).name : n);
            }
            // An enum with no members would throw here, since index 0 must exist.
            valueCB.SelectedIndex = 0;
            valueCB.Visible = true;
        }

        private void okBut_Click(object sender, EventArgs e)
        {
            // The combo holds the members in enum order, so its index is the value.
            switch (which_param)
            {
                case eparam.capitalization: ret_prm = ParamFactory.Get((ecapital)valueCB.SelectedIndex); break;
                case eparam.padeg: ret_prm = ParamFactory.Get((epadeg)valueCB.SelectedIndex); break;
                case eparam.rod: ret_prm = ParamFactory.Get((erod)valueCB.SelectedIndex); break;
                case eparam.time: ret_prm = ParamFactory.Get((etime)valueCB.SelectedIndex); break;
                case eparam.time_en: ret_prm = ParamFactory.Get((etime_en)valueCB.SelectedIndex); break;
                case eparam.degree: ret_prm = ParamFactory.Get((edegr)valueCB.SelectedIndex); break;
                case eparam.conj: ret_prm = ParamFactory.Get((econj)valueCB.SelectedIndex); break;
                case eparam.insert_wrd:
                case eparam.change_wrd:
                case eparam.cust_param:
                case eparam.orig_word:
                    // The text is trimmed, and an empty value is passed on as it is.
                    ret_prm = ParamFactory.Get(which_param, valueTB.Text.Trim());
                    break;
                case eparam.copyMnog:
                case eparam.copyPadeg:
                case eparam.copyRod:
                case eparam.swap:
                    // The position is the up-down value truncated to int, and the checkbox says
                    // whether it counts from the start.
                    ret_prm = ParamFactory.Get(which_param, new TPos(startCB.Checked, (int)posNUD.Value));
                    break;
                case eparam.del_type:
                case eparam.is_type:
                case eparam.is_oneoftype:
                    ret_prm = ParamFactory.Get(which_param, typesC.types);
                    break;
                case eparam.del_param:
                case eparam.paramsAndList:
                case eparam.paramsOrList:
                case eparam.dontcopy_params:
                    ret_prm = ParamFactory.Get(which_param, paramsC.prms);
                    break;
                // Any kind not listed, such as ing_form, gets a parameter with no value, which
                // matches ReInit showing no editor for it.
                default:
                    ret_prm = ParamFactory.Get(which_param);
                    break;
            }
            is_return = true;
            // Setting DialogResult closes the modal dialog.
            this.DialogResult = DialogResult.OK;
        }
    }
}
