namespace RenvaLor {
    partial class BaseEditor2 {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseEditor2));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.infoWB = new System.Windows.Forms.WebBrowser();
            this.ewordsLB = new System.Windows.Forms.ListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.colorCombo = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.addEWordBut = new System.Windows.Forms.Button();
            this.findTB = new System.Windows.Forms.TextBox();
            this.findBut = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.infoWB, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.ewordsLB, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(787, 479);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // infoWB
            // 
            this.infoWB.AllowWebBrowserDrop = false;
            this.infoWB.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.infoWB.IsWebBrowserContextMenuEnabled = false;
            this.infoWB.Location = new System.Drawing.Point(183, 46);
            this.infoWB.MinimumSize = new System.Drawing.Size(20, 19);
            this.infoWB.Name = "infoWB";
            this.tableLayoutPanel1.SetRowSpan(this.infoWB, 2);
            this.infoWB.Size = new System.Drawing.Size(601, 430);
            this.infoWB.TabIndex = 1;
            this.infoWB.WebBrowserShortcutsEnabled = false;
            // 
            // ewordsLB
            // 
            this.ewordsLB.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ewordsLB.BackColor = System.Drawing.SystemColors.Window;
            this.ewordsLB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ewordsLB.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ewordsLB.FormattingEnabled = true;
            this.ewordsLB.Location = new System.Drawing.Point(3, 46);
            this.ewordsLB.Name = "ewordsLB";
            this.tableLayoutPanel1.SetRowSpan(this.ewordsLB, 2);
            this.ewordsLB.Size = new System.Drawing.Size(174, 418);
            this.ewordsLB.TabIndex = 2;
            this.ewordsLB.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ewordsLB_DrawItem);
            this.ewordsLB.SelectedIndexChanged += new System.EventHandler(this.ewordsLB_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.colorCombo);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.addEWordBut);
            this.panel1.Controls.Add(this.findTB);
            this.panel1.Controls.Add(this.findBut);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(781, 37);
            this.panel1.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(529, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 30);
            this.label1.TabIndex = 6;
            this.label1.Text = "Выделять цветом:";
            // 
            // colorCombo
            // 
            this.colorCombo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colorCombo.FormattingEnabled = true;
            this.colorCombo.Location = new System.Drawing.Point(598, 8);
            this.colorCombo.Name = "colorCombo";
            this.colorCombo.Size = new System.Drawing.Size(174, 21);
            this.colorCombo.TabIndex = 5;
            this.colorCombo.SelectedIndexChanged += new System.EventHandler(this.colorCombo_SelectedIndexChanged);
            // 
            // button1
            // 
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(434, 7);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "Сохранить";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // addEWordBut
            // 
            this.addEWordBut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addEWordBut.Location = new System.Drawing.Point(261, 7);
            this.addEWordBut.Name = "addEWordBut";
            this.addEWordBut.Size = new System.Drawing.Size(167, 23);
            this.addEWordBut.TabIndex = 2;
            this.addEWordBut.Text = "Добавить английское слово";
            this.addEWordBut.UseVisualStyleBackColor = true;
            this.addEWordBut.Click += new System.EventHandler(this.addEWordBut_Click);
            // 
            // findTB
            // 
            this.findTB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.findTB.Location = new System.Drawing.Point(0, 9);
            this.findTB.Name = "findTB";
            this.findTB.Size = new System.Drawing.Size(174, 20);
            this.findTB.TabIndex = 1;
            this.findTB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.findTB_KeyDown);
            // 
            // findBut
            // 
            this.findBut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.findBut.Location = new System.Drawing.Point(180, 7);
            this.findBut.Name = "findBut";
            this.findBut.Size = new System.Drawing.Size(75, 23);
            this.findBut.TabIndex = 0;
            this.findBut.Text = "Найти";
            this.findBut.UseVisualStyleBackColor = true;
            this.findBut.Click += new System.EventHandler(this.findBut_Click);
            // 
            // BaseEditor2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(787, 479);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "BaseEditor2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Редактор словаря";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.BaseEditor2_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.WebBrowser infoWB;
        private System.Windows.Forms.ListBox ewordsLB;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox findTB;
        private System.Windows.Forms.Button findBut;
        private System.Windows.Forms.Button addEWordBut;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox colorCombo;
    }
}
