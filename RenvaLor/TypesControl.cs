/*
 * Edits a TwrdType list of etype values. typesBox offers every etype name, typesLB shows the types
 * held, and the buttons add the combo's choice or remove the list's selection. A checkbox switches
 * the collection into hard-type mode, in which adding replaces main_type instead of appending.
 * ReInit refreshes both lists from _types after each change, and onlyOneType together with
 * can_modify decides whether the checkbox can be used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RenvaLor
{
    public partial class TypesControl : UserControl
    {
        private System.Windows.Forms.CheckBox edTypeCB;
        private System.Windows.Forms.ComboBox typesBox;
        private System.Windows.Forms.Button add_but;
        private System.Windows.Forms.Button del_but;
        private System.Windows.Forms.ListBox typesLB;

        /// <summary>
        /// True only while ReInit writes edTypeCB.Checked, so the handler can skip that change.
        /// </summary>
        bool updating;

        TwrdType _types;

        public TwrdType types
        {
            get { return _types; }
            set
            {
                if (value == null)
                    _types = new TwrdType();
                else
                    _types = value;
                ReInit();
            }
        }

        bool _can_modify = true;

        public bool can_modify
        {
            get { return _can_modify; }
            set
            {
                _can_modify = value;
                if (!_can_modify)
                {
                    add_but.Enabled = false;
                    del_but.Enabled = false;
                    edTypeCB.Enabled = false;
                }
                else
                {
                    add_but.Enabled = true;
                    del_but.Enabled = true;
                    // The checkbox comes back only when onlyOneType is off.
                    edTypeCB.Enabled = !_onlyOneType;
                }
            }
        }

        bool _onlyOneType = false;

        public bool onlyOneType
        {
            get { return _onlyOneType; }
            set
            {
                _onlyOneType = value;
                // For example, onlyOneType false with can_modify true enables it; either flag
                // alone can disable it.
                edTypeCB.Enabled = !value && _can_modify;
            }
        }

        public TypesControl()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
            ReInit();
        }

        private void InitializeComponent()
        {
            this.typesLB = new System.Windows.Forms.ListBox();
            this.del_but = new System.Windows.Forms.Button();
            this.add_but = new System.Windows.Forms.Button();
            this.typesBox = new System.Windows.Forms.ComboBox();
            this.edTypeCB = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // typesLB
            // 
            this.typesLB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.typesLB.Location = new System.Drawing.Point(3, 2);
            this.typesLB.Name = "typesLB";
            this.typesLB.Size = new System.Drawing.Size(167, 132);
            this.typesLB.TabIndex = 0;
            // 
            // del_but
            // 
            this.del_but.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.del_but.Location = new System.Drawing.Point(95, 192);
            this.del_but.Name = "del_but";
            this.del_but.Size = new System.Drawing.Size(75, 23);
            this.del_but.TabIndex = 3;
            this.del_but.Text = "Удалить";
            this.del_but.Click += new System.EventHandler(this.Del_butClick);
            // 
            // add_but
            // 
            this.add_but.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.add_but.Location = new System.Drawing.Point(3, 192);
            this.add_but.Name = "add_but";
            this.add_but.Size = new System.Drawing.Size(75, 23);
            this.add_but.TabIndex = 2;
            this.add_but.Text = "Добавить";
            this.add_but.Click += new System.EventHandler(this.Add_butClick);
            // 
            // typesBox
            // 
            this.typesBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.typesBox.Location = new System.Drawing.Point(3, 160);
            this.typesBox.Name = "typesBox";
            this.typesBox.Size = new System.Drawing.Size(167, 21);
            this.typesBox.TabIndex = 1;
            // 
            // edTypeCB
            // 
            this.edTypeCB.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.edTypeCB.Location = new System.Drawing.Point(32, 138);
            this.edTypeCB.Name = "edTypeCB";
            this.edTypeCB.Size = new System.Drawing.Size(120, 16);
            this.edTypeCB.TabIndex = 4;
            this.edTypeCB.Text = "Единственный тип";
            this.edTypeCB.CheckedChanged += new System.EventHandler(this.EdTypeCBCheckedChanged);
            // 
            // TypesControl
            // 
            this.Controls.Add(this.edTypeCB);
            this.Controls.Add(this.del_but);
            this.Controls.Add(this.add_but);
            this.Controls.Add(this.typesBox);
            this.Controls.Add(this.typesLB);
            this.Name = "TypesControl";
            this.Size = new System.Drawing.Size(176, 224);
            this.ResumeLayout(false);

        }

        public void ReInit()
        {
            ReInit(false);
        }

        void ReInit(bool intern)
        {
            string[] names = ERTNames.GetAllEnumNames<etype>();
            // The combo is refilled only when its count differs, so internal refreshes keep the
            // user's selection.
            if (typesBox.Items.Count != names.Length)
            {
                typesBox.Items.Clear();
                typesBox.Items.AddRange(names);
            }
            // An outside refresh resets the combo to the first name; internal ones keep the
            // current choice.
            if (!intern)
                typesBox.SelectedIndex = 0;
            typesLB.Items.Clear();
            if (_types != null)
            {
                for (int i = 0; i < types.Count; i++)
                {
                    // Combo indices and etype values are used interchangeably here and in
                    // Add_butClick, so GetAllEnumNames must list the names in enum order starting
                    // at 0.
                    typesLB.Items.Add(names[(int) _types[i]]);
                }
                updating = true;
                edTypeCB.Checked = _types.hard_type;
                updating = false;
            }
        }
        void Add_butClick(object sender, EventArgs e)
        {
            if (typesBox.SelectedIndex == -1 || typesBox.Items.Count == 0)
                return;
            if (_types.hard_type)
            {
                // In hard-type mode, adding replaces the single main_type instead of growing the
                // list.
                _types.main_type = (etype)typesBox.SelectedIndex;
            }
            else _types.add((etype)typesBox.SelectedIndex);
            ReInit(true);
        }

        void Del_butClick(object sender, EventArgs e)
        {
            if (typesLB.SelectedIndex == -1 || typesLB.Items.Count == 0)
                return;
            // typesLB is filled in collection order, so its index addresses _types directly.
            _types.del(types[typesLB.SelectedIndex]);
            ReInit(true);
        }

        void EdTypeCBCheckedChanged(object sender, EventArgs e)
        {
            // Loading the checkbox in ReInit is not a user's change.
            if (updating)
                return;
            // A fixed type keeps only main_type; clearing the flag leaves the types as they are.
            if (edTypeCB.Checked)
                _types.set_hard_type(_types.main_type);
            else
                _types.remove_hard_flag();
            // Redraw the list to show the types after the mode change, keeping the combo's
            // selection.
            ReInit(true);
        }
    }
}
