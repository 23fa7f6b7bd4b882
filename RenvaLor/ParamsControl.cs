/*
 * Lets a user view and edit a TwrdParam collection. The left list, prmView, shows each held
 * parameter with its value. The right list, prmsList, offers the parameter kinds that ERTNames
 * allows for the current where_edit, and descrL shows the description of the kind selected there.
 * Adding opens a ParamsForm dialog for the chosen kind and stores its result, deleting removes the
 * selected row's kind, and after each change ReInit rebuilds prmView from _prms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RenvaLor
{
	public class ParamsControl : UserControl
	{
		private System.Windows.Forms.ListView prmView;
		private System.Windows.Forms.Button del_prm;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button add_prm;
		private System.Windows.Forms.ListView prmsList;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Label descrL;

		/// <summary>
		/// Stays null until prms is set, so ReInit checks for null before reading it.
		/// </summary>
		TwrdParam _prms;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
		public TwrdParam prms
		{
			get
			{
				return _prms;
			}
			set
			{
				if (value == null)
					_prms = new TwrdParam();
				else
					_prms = value;
				// Rebuild the rows so the view matches the newly assigned collection.
				ReInit();
			}
		}
		bool _can_modify = true;

		public bool can_modify
		{
			get
			{
				return _can_modify;
			}
			set
			{
				_can_modify = value;
				// Only the two buttons are switched; both lists stay selectable.
				if (!_can_modify)
				{
					add_prm.Enabled = false;
					del_prm.Enabled = false;
				}
				else
				{
					add_prm.Enabled = true;
					del_prm.Enabled = true;
				}
			}
		}

		eprog _where_edit;

		public eprog where_edit
		{
		    get { return _where_edit; }
		    set
		    {
		        _where_edit = value;
                // where_edit decides which kinds are offered, so only prmsList is rebuilt and
                // prmView is left alone.
                InitParamsList();
		    }
		}

        public ParamsControl()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
            // Runs with the default where_edit until a caller assigns one.
            InitParamsList();
			ReInit();
		}

        void InitParamsList()
        {
            prmsList.Items.Clear();
			// Walks the integers 0 to count-1 as eparam values, so a kind is reached only if the
			// enum's values run from 0 without gaps.
			int prmamount = System.Enum.GetNames(typeof(eparam)).Length;
            for (int i = 0; i < prmamount; i++)
            {
                if (ERTNames.IsShowParamInEditor(where_edit, (eparam)i))
                {
                    prmsList.Items.Add(ERTNames.GetParamName((eparam)i));
                    // The kind is kept in Tag because filtering makes a row's index differ from
                    // its enum value; the handlers read the kind back from here.
                    prmsList.Items[prmsList.Items.Count - 1].Tag = (eparam)i;
                }
            }
        }

        private void InitializeComponent()
        {
            this.add_prm = new System.Windows.Forms.Button();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.del_prm = new System.Windows.Forms.Button();
            this.prmView = new System.Windows.Forms.ListView();
            this.prmsList = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.descrL = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // add_prm
            // 
            this.add_prm.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.add_prm.Location = new System.Drawing.Point(422, 195);
            this.add_prm.Name = "add_prm";
            this.add_prm.Size = new System.Drawing.Size(126, 23);
            this.add_prm.TabIndex = 1;
            this.add_prm.Text = "Добавить параметр";
            this.add_prm.Click += new System.EventHandler(this.Add_prmClick);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Значение";
            this.columnHeader2.Width = 130;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Параметр";
            this.columnHeader1.Width = 152;
            // 
            // del_prm
            // 
            this.del_prm.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.del_prm.Location = new System.Drawing.Point(3, 195);
            this.del_prm.Name = "del_prm";
            this.del_prm.Size = new System.Drawing.Size(126, 23);
            this.del_prm.TabIndex = 2;
            this.del_prm.Text = "Удалить параметр";
            this.del_prm.Click += new System.EventHandler(this.Del_prmClick);
            // 
            // prmView
            // 
            this.prmView.AutoArrange = false;
            this.prmView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.prmView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.prmView.FullRowSelect = true;
            this.prmView.GridLines = true;
            this.prmView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.prmView.HideSelection = false;
            this.prmView.Location = new System.Drawing.Point(2, 2);
            this.prmView.MultiSelect = false;
            this.prmView.Name = "prmView";
            this.prmView.Size = new System.Drawing.Size(309, 187);
            this.prmView.TabIndex = 0;
            this.prmView.UseCompatibleStateImageBehavior = false;
            this.prmView.View = System.Windows.Forms.View.Details;
            // 
            // prmsList
            // 
            this.prmsList.AutoArrange = false;
            this.prmsList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.prmsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3});
            this.prmsList.FullRowSelect = true;
            this.prmsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.prmsList.HideSelection = false;
            this.prmsList.Location = new System.Drawing.Point(317, 2);
            this.prmsList.MultiSelect = false;
            this.prmsList.Name = "prmsList";
            this.prmsList.Size = new System.Drawing.Size(231, 187);
            this.prmsList.TabIndex = 3;
            this.prmsList.UseCompatibleStateImageBehavior = false;
            this.prmsList.View = System.Windows.Forms.View.Details;
            this.prmsList.SelectedIndexChanged += new System.EventHandler(this.prmsList_SelectedIndexChanged);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Width = 214;
            // 
            // descrL
            // 
            this.descrL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.descrL.Location = new System.Drawing.Point(3, 221);
            this.descrL.Name = "descrL";
            this.descrL.Size = new System.Drawing.Size(545, 69);
            this.descrL.TabIndex = 4;
            // 
            // ParamsControl
            // 
            this.Controls.Add(this.descrL);
            this.Controls.Add(this.prmsList);
            this.Controls.Add(this.del_prm);
            this.Controls.Add(this.add_prm);
            this.Controls.Add(this.prmView);
            this.Name = "ParamsControl";
            this.Size = new System.Drawing.Size(551, 296);
            this.ResumeLayout(false);
        }

        public void ReInit()
        {
			ReInit(false);
        }

		/// <summary>
		/// Clears and refills prmView in collection order, so row i always shows _prms[i], which
		/// Del_prmClick relies on.
		/// </summary>
		void ReInit(bool intern)
		{
            //обновляем список параметров выбранной темплейты
            prmView.Items.Clear();
			if (_prms != null)
			{
				for (int i = 0; i < _prms.Count; i++)
				{
					AddParam(prms[i]);
				}
			}
		}

		void AddParam(Param prm)
		{
				prmView.Items.Add(ERTNames.GetParamName(prm.param));
				// Kinds without a case show the name with an empty value column.
				switch (prm.param)
				{
						// The kind decides which ComplexParam<T> to cast to, so a Param whose kind
						// is capitalization must be a ComplexParam<ecapital>, and so on.
						case eparam.capitalization: prmView.Items[prmView.Items.Count - 1].SubItems.Add(ERTNames.GetEnumName<ecapital>((prm as ComplexParam<ecapital>).value)); break;
						case eparam.rod: prmView.Items[prmView.Items.Count - 1].SubItems.Add(ERTNames.GetEnumName<erod>((prm as ComplexParam<erod>).value)); break;
						case eparam.padeg: prmView.Items[prmView.Items.Count - 1].SubItems.Add(ERTNames.GetEnumName<epadeg>((prm as ComplexParam<epadeg>).value)); break;
						case eparam.time: prmView.Items[prmView.Items.Count - 1].SubItems.Add(ERTNames.GetEnumName<etime>((prm as ComplexParam<etime>).value)); break;
						case eparam.time_en: prmView.Items[prmView.Items.Count - 1].SubItems.Add((prm as ComplexParam<etime_en>).value.ToString()); break;
						case eparam.degree: prmView.Items[prmView.Items.Count - 1].SubItems.Add(ERTNames.GetEnumName<edegr>((prm as ComplexParam<edegr>).value)); break;
						case eparam.del_type:
						case eparam.is_type:
						case eparam.is_oneoftype:
								// Type-list kinds join the type names with commas and no spaces,
								// so two types give "A,B" and an empty list gives an empty value.
								string r = "";
								for (int i = 0; i < (prm as ComplexParam<TwrdType>).value.Count; i++)
								{
										r += ERTNames.GetEnumName<etype>((prm as ComplexParam<TwrdType>).value[i]);
										if (i < (prm as ComplexParam<TwrdType>).value.Count - 1)
											r += ",";
								}
								prmView.Items[prmView.Items.Count - 1].SubItems.Add(r);
								break;
						case eparam.del_param:
						case eparam.paramsAndList:
						case eparam.paramsOrList:
						case eparam.dontcopy_params:
								// Nested parameter lists are shown through TwrdParam.ToString.
								prmView.Items[prmView.Items.Count - 1].SubItems.Add((prm as ComplexParam<TwrdParam>).value.ToString());
								break;
						case eparam.insert_wrd:
						case eparam.change_wrd:
						case eparam.cust_param:
						case eparam.orig_word:
								prmView.Items[prmView.Items.Count - 1].SubItems.Add((prm as ComplexParam<string>).value);
								break;
						case eparam.copyMnog:
						case eparam.copyPadeg:
						case eparam.copyRod:
						case eparam.swap:
								prmView.Items[prmView.Items.Count - 1].SubItems.Add((prm as ComplexParam<TPos>).value.ToString());
								break;
						case eparam.conj: 
								prmView.Items[prmView.Items.Count - 1].SubItems.Add((prm as ComplexParam<econj>).value.ToString()); 
								break;
				}
		}

        void Add_prmClick(object sender, EventArgs e)
        {
            // With nothing chosen in the offer list, no dialog opens.
            if (prmsList.SelectedIndices.Count == 0)
                return;
            if (prmsList.SelectedIndices[0] == -1)
                return;
            ParamsForm pf = new ParamsForm();
            pf.which_param = (eparam) prmsList.Items[prmsList.SelectedIndices[0]].Tag;
            // which_param must be set before ReInit so that the form builds itself for that kind.
            pf.ReInit();
            pf.ShowDialog();
            // A dialog closed without a result leaves the collection unchanged; the form is
            // disposed either way.
            if (pf.is_return)
            {
                _prms.add(pf.ret_prm);
                ReInit(true);
            }
            pf.Dispose();
        }

        void Del_prmClick(object sender, EventArgs e)
        {
            if (prmView.Items.Count == 0 || prmView.SelectedIndices.Count == 0)
                return;
            // The selected row picks the Param by position, but del receives that Param's kind,
            // not its index.
            _prms.del(_prms[prmView.SelectedIndices[0]].param);
            ReInit(true);
        }

        void prmsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndexChanged also fires when the selection is cleared, so the description is
            // emptied then.
            if (prmsList.Items.Count == 0 || prmsList.SelectedIndices.Count == 0)
            {
                descrL.Text = "";
                return;
            }
            descrL.Text = ERTNames.GetParamDescr((eparam) prmsList.Items[prmsList.SelectedIndices[0]].Tag);
        }
    }
}
