/*
 * Shows a modal grid of 24 text boxes, six case rows by four columns (masculine, feminine, neuter,
 * plural), where the user types the declined forms of a word. The generate button gathers the 24
 * strings, turns them into a template through TemplateManager.GenTemplate and shows the result
 * joined by "; ". The done button first offers to generate if that has not happened yet. On
 * confirmation it stores the template through the TemplateManager given to the constructor, keeps
 * the returned index in template_ind and closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RenvaLor
{
	public class AdjectiveForm : Form
	{
		private Button button3;
		protected Label label1;
		private Button button2;
		private Button genTempl_But;

		private Label[] labels;
		/// <summary>
		/// Filled column by column: indices 0–5 are the six case rows of the first column, 6–11
		/// those of the second, and so on, so index = column * 6 + row.
		/// </summary>
		public TextBox[] tboxs;
		public TextBox templateBox;
		/// <summary>
		/// Set once a template has been generated; Button2Click reads it to decide whether to offer
		/// generation before saving.
		/// </summary>
		public bool is_gen;
		/// <summary>
		/// Holds the 24 box texts before generation, then the array the generator returns, which
		/// replaces it.
		/// </summary>
		public string[] templ;
		/// <summary>
		/// XmlSerializer writes this field under the element name "ti"; it receives the index
		/// returned by AddTemplate.
		/// </summary>
		[XmlElement(ElementName="ti")]
		public int template_ind;

		private TemplateManager tman;
		// The part of speech the template is generated for; NumeralForm sets etype.numeral.
		protected etype form_etype = etype.adjective;

		public AdjectiveForm(string[] padeg_txt, TemplateManager tm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.templ = new string[24];
			this.tman = tm;

			labels = new Label[11];
			tboxs = new TextBox[24];
			int i, j = 0, k = 1;
			for (i = 0; i < this.tboxs.Length; i++)
			{
				this.tboxs[i] = new TextBox();
				this.tboxs[i].BorderStyle = BorderStyle.FixedSingle;
				// Column k starts at 1, so boxes sit at x = 116, 274, 432 and 590, each 18 left of
				// its column header label; row j gives y = 28, 58, … 178.
				this.tboxs[i].Left = 8 + 158 * k - 50;
				this.tboxs[i].Top = 28 + j * 30;
				this.tboxs[i].Width = 150;
				j++;
				// After six rows, wrap back to the top of the next column.
				if (j >= 6)
				{
					j = 0;
					k++;
				}
			}
			// padeg_txt must hold at least six entries, one per row label, or indexing throws.
			for (i = 0; i < 6; i++)
			{
				this.labels[i] = new Label();
				this.labels[i].Left = 8;
				this.labels[i].Top = 28 + i * 30;
				// Row 3 gets an asterisk pointing to the footnote shown in label1.
				if (i == 3)//винительный падеж
				{
					this.labels[i].Text = padeg_txt[i] + " *";
				}
				else
				{
					this.labels[i].Text = padeg_txt[i];
				}
				this.labels[i].Height = 32;
			}
			this.labels[6] = new Label();
			this.labels[6].Left = 134;
			this.labels[6].Top = 8;
			this.labels[6].Text = "Мужской род";
			this.labels[6].Width = 150;
			this.labels[6].Height = 32;
			this.labels[7] = new Label();
			this.labels[7].Left = 292;
			this.labels[7].Top = 8;
			this.labels[7].Text = "Женский род";
			this.labels[7].Width = 150;
			this.labels[7].Height = 32;
			this.labels[8] = new Label();
			this.labels[8].Left = 450;
			this.labels[8].Top = 8;
			this.labels[8].Text = "Средний род";
			this.labels[8].Width = 150;
			this.labels[8].Height = 32;
			this.labels[9] = new Label();
			this.labels[9].Left = 608;
			this.labels[9].Top = 8;
			this.labels[9].Text = "Множественное число";
			this.labels[9].Width = 150;
			this.labels[9].Height = 32;
			this.labels[10] = new Label();
			this.labels[10].Left = 8;
			this.labels[10].Top = 218;
			this.labels[10].Text = "Шаблон склонения";
			this.labels[10].Height = 32;
			templateBox = new TextBox();
			templateBox.BorderStyle = BorderStyle.FixedSingle;
			templateBox.Left = 116;
			templateBox.Top = 218;
			templateBox.Width = 308;
			Controls.AddRange(this.tboxs);
			Controls.AddRange(this.labels);
			Controls.Add(templateBox);
		}

		private void InitializeComponent()
		{
			this.genTempl_But = new Button();
			this.button2 = new Button();
			this.label1 = new Label();
			this.button3 = new Button();
			this.SuspendLayout();
			// 
			// genTempl_But
			// 
			this.genTempl_But.FlatStyle = FlatStyle.Flat;
			this.genTempl_But.Location = new Point(600, 240);
			this.genTempl_But.Name = "genTempl_But";
			this.genTempl_But.Size = new Size(136, 23);
			this.genTempl_But.TabIndex = 3;
			this.genTempl_But.Text = "Генерация шаблона";
			this.genTempl_But.Click += new EventHandler(this.GenTempl_ButClick);
            // 
			// button2
			// 
			this.button2.FlatStyle = FlatStyle.Flat;
			this.button2.Location = new Point(280, 288);
			this.button2.Name = "button2";
			this.button2.Size = new Size(75, 23);
			this.button2.TabIndex = 4;
			this.button2.Text = "Готово";
			this.button2.Click += new EventHandler(this.Button2Click);
            // 
			// label1
			// 
			this.label1.Location = new Point(8, 248);
			this.label1.Name = "label1";
			this.label1.Size = new Size(592, 32);
			this.label1.TabIndex = 6;
			this.label1.Text = "(*) В винительном падеже мужского рода и множественного числа вводите склонение так, будто прилагательное связано с одушевленным существительным";
			// 
			// button3
			// 
			this.button3.DialogResult = DialogResult.Cancel;
			this.button3.FlatStyle = FlatStyle.Flat;
			this.button3.Location = new Point(392, 288);
			this.button3.Name = "button3";
			this.button3.Size = new Size(75, 23);
			this.button3.TabIndex = 5;
			this.button3.Text = "Отмена";
			// 
			// AdjectiveForm
			// 
			this.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(746, 317);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.genTempl_But);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AdjectiveForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Склонение прилагательного";
			this.ResumeLayout(false);
		}

		private void GenTempl_ButClick(object sender, EventArgs e)
		{
			// сбор информации
			for (int i = 0; i < this.tboxs.Length; i++)
			{
				// Read in tboxs order, so templ keeps the column-by-row layout described on tboxs.
				this.templ[i] = this.tboxs[i].Text;
			}
			// form_etype tells the generator which part of speech the forms belong to.
			this.templ = TemplateManager.GenTemplate(this.form_etype, this.templ);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < this.templ.Length; i++)
			{
				sb.Append(this.templ[i]);
				// The separator goes only between items, so three items give "a; b; c".
				if (i != this.templ.Length - 1)
				{
					sb.Append("; ");
				}
			}
			this.templateBox.Text = sb.ToString();
			this.is_gen = true;
		}

		private void Button2Click(object sender, EventArgs e)
		{
			// Answering No leaves the dialog open with nothing saved; Yes generates from the
			// current box texts first.
			if (!this.is_gen)
			{
				if (MessageBox.Show("Шаблон склонения для данного слова не был сгенерирован.\n" +
				                    "Произвести операцию?", "Генератор шаблонов",
				                    MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				                    MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					this.GenTempl_ButClick(sender, e);
				}
				else
				{
					return;
				}
			}
			// Only the Yes path sets DialogResult, which closes the modal form; No shows a notice
			// and keeps it open.
			if (MessageBox.Show("Добавить полученный шаблон в базу шаблонов?", "Генератор шаблонов",
			                    MessageBoxButtons.YesNo, MessageBoxIcon.Question,
			                    MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				this.template_ind = this.tman.AddTemplate(this.templ);
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBox.Show("Действие отменено!");
			}
		}
	}
}
