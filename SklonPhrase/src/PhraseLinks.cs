/*
 * Modal dialog that lets the user pick a source word and a target word from one phrase. On Add it
 * returns them as a TLink in link with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenvaLor
{
	public class PhraseLinks : Form
	{
		private Label label1;
		private Button button1;
		private ListBox listBox2;
		private Button button2;
		private ListBox listBox1;
		private Label label2;

		public TLink link;

		public PhraseLinks(TTransPhrase ph)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Both lists receive the words in the same order, so a list index equals the word's
			// index in ph.words, and that index is what the TLink stores.
			for (int a = 0; a < ph.words.Count; a++)
			{
				this.listBox1.Items.Add(ph.words[a].orig);
				this.listBox2.Items.Add(ph.words[a].orig);
			}
		}

		private void InitializeComponent()
		{
			this.label2 = new Label();
			this.listBox1 = new ListBox();
			this.button2 = new Button();
			this.listBox2 = new ListBox();
			this.button1 = new Button();
			this.label1 = new Label();
			this.SuspendLayout();
			// 
			// label2
			// 
			this.label2.BorderStyle = BorderStyle.FixedSingle;
			this.label2.Location = new Point(152, 8);
			this.label2.Name = "label2";
			this.label2.Size = new Size(136, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "К слову...";
			// 
			// listBox1
			// 
			this.listBox1.BorderStyle = BorderStyle.FixedSingle;
			this.listBox1.Location = new Point(8, 32);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new Size(136, 132);
			this.listBox1.TabIndex = 2;
			// 
			// button2
			// 
			this.button2.DialogResult = DialogResult.Cancel;
			this.button2.FlatStyle = FlatStyle.Flat;
			this.button2.Location = new Point(152, 176);
			this.button2.Name = "button2";
			this.button2.TabIndex = 5;
			this.button2.Text = "Отмена";
			// 
			// listBox2
			// 
			this.listBox2.BorderStyle = BorderStyle.FixedSingle;
			this.listBox2.Location = new Point(152, 32);
			this.listBox2.Name = "listBox2";
			this.listBox2.Size = new Size(136, 132);
			this.listBox2.TabIndex = 3;
			// 
			// button1
			// 
			this.button1.FlatStyle = FlatStyle.Flat;
			this.button1.Location = new Point(69, 176);
			this.button1.Name = "button1";
			this.button1.TabIndex = 4;
			this.button1.Text = "Добавить";
			this.button1.Click += new EventHandler(this.Button1Click);
			// 
			// label1
			// 
			this.label1.BorderStyle = BorderStyle.FixedSingle;
			this.label1.Location = new Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new Size(136, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "От слова...";
			// 
			// PhraseLinks
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new Size(296, 205);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.listBox2);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PhraseLinks";
			this.ShowInTaskbar = false;
			this.Text = "Добавление связи";
			this.ResumeLayout(false);

		}

		private void Button1Click(object sender, EventArgs e)
		{
			// Also true when nothing is picked in either list, since both indices are then -1.
			if (this.listBox1.SelectedIndex == this.listBox2.SelectedIndex)
			{
				MessageBox.Show("Слово не может быть связано само с собой!", "Ошибка!",
				                MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}
			// When only one list has a selection, the click is ignored silently and the dialog
			// stays open.
			if (this.listBox1.SelectedIndex == -1 || this.listBox2.SelectedIndex == -1) return;
			this.link = new TLink(this.listBox1.SelectedIndex, this.listBox2.SelectedIndex, false, false);
			this.DialogResult = DialogResult.OK;
		}
	}
}
