/*
 * Collects noun forms in 12 text boxes and turns them into a declension template. Boxes 0-5 are
 * the singular column and 6-11 the plural, with one row per case; the row captions come from
 * padeg_txt. GenTempl_ButClick copies the boxes into templ, replaces it with
 * TemplateManager.GenTemplate's result, shows that joined in templateBox and sets is_gen.
 * Button2Click requires generation, offering to run it, then asks before storing templ through
 * tman.AddTemplate. The returned index is kept in template_ind and the dialog closes with OK.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace RenvaLor
{
	/// <summary>
	/// Dialog collecting 12 noun forms, six cases singular and six plural, and turning them into a
	/// declension template.
	/// </summary>
	public class NounForm : Form
	{
		private Button button3;
		private Button button2;
		private Button genTempl_But;

		private Label[] labels;
		public TextBox[] tboxs;
		public TextBox templateBox;
		public bool is_gen;
		public string[] templ;
		public int template_ind;

		private TemplateManager tman;

		public NounForm(string[] padeg_txt, TemplateManager tm)
		{
			InitializeComponent();

			this.templ = new string[12];
			this.tman = tm;

			// Slots 0-5 are the case captions, 6 and 7 the column headers, and 8 the template
			// caption.
			labels = new Label[9];
			tboxs = new TextBox[12];
			int i, j = 0, k = 1;
			// Index = column * 6 + case: singular 0-5, plural 6-11.
			for (i = 0; i < this.tboxs.Length; i++)
			{
				this.tboxs[i] = new TextBox();
				this.tboxs[i].BorderStyle = BorderStyle.FixedSingle;
				// k starts at 1, so the singular column sits at Left 116 and the plural at 274,
				// with rows 30 pixels apart from Top 28.
				this.tboxs[i].Left = 8 + 158 * k - 50;
				this.tboxs[i].Top = 28 + j * 30;
				this.tboxs[i].Width = 150;
				j++;
				if (j >= 6)
				{
					j = 0;
					k++;
				}
			}
			for (i = 0; i < 6; i++)
			{
				this.labels[i] = new Label();
				this.labels[i].Left = 8;
				this.labels[i].Top = 28 + i * 30;
				// padeg_txt needs at least six entries or this indexing throws.
				this.labels[i].Text = padeg_txt[i];
				this.labels[i].Height = 32;
			}
			this.labels[6] = new Label();
			this.labels[6].Left = 134;
			this.labels[6].Top = 8;
			this.labels[6].Text = "Единственное число";
			this.labels[6].Width = 150;
			this.labels[6].Height = 32;
			this.labels[7] = new Label();
			this.labels[7].Left = 292;
			this.labels[7].Top = 8;
			this.labels[7].Text = "Множественное число";
			this.labels[7].Width = 150;
			this.labels[7].Height = 32;
			this.labels[8] = new Label();
			this.labels[8].Left = 8;
			this.labels[8].Top = 218;
			this.labels[8].Text = "Шаблон склонения";
			this.labels[8].Height = 32;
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
			this.button3 = new Button();
			this.SuspendLayout();
			// 
			// genTempl_But
			// 
			this.genTempl_But.FlatStyle = FlatStyle.Flat;
			this.genTempl_But.Location = new Point(288, 248);
			this.genTempl_But.Name = "genTempl_But";
			this.genTempl_But.Size = new Size(136, 23);
			this.genTempl_But.TabIndex = 3;
			this.genTempl_But.Text = "Генерация шаблона";
			this.genTempl_But.Click += new EventHandler(this.GenTempl_ButClick);
			// 
			// button2
			// 
			this.button2.FlatStyle = FlatStyle.Flat;
			this.button2.Location = new Point(120, 288);
			this.button2.Name = "button2";
			this.button2.TabIndex = 4;
			this.button2.Text = "Готово";
			this.button2.Click += new EventHandler(this.Button2Click);
			// 
			// button3
			// 
			this.button3.DialogResult = DialogResult.Cancel;
			this.button3.FlatStyle = FlatStyle.Flat;
			this.button3.Location = new Point(232, 288);
			this.button3.Name = "button3";
			this.button3.TabIndex = 5;
			this.button3.Text = "Отмена";
			// 
			// NounForm
			// 
			this.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(432, 317);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.genTempl_But);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NounForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Склонение существительного";
			this.ResumeLayout(false);
		}

		private void GenTempl_ButClick(object sender, EventArgs e)
		{
			// сбор информации
			for (int i = 0; i < this.tboxs.Length; i++)
			{
				this.templ[i] = this.tboxs[i].Text;
			}
			// templ is replaced by the returned array, so the join below follows that array's
			// length rather than 12.
			this.templ = TemplateManager.GenTemplate(etype.noun, this.templ);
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
			// is_gen is never reset in this class, so box edits made after generating are not
			// regenerated when Готово is pressed.
			this.is_gen = true;
		}

		private void Button2Click(object sender, EventArgs e)
		{
			if (!this.is_gen)
			{
				if (MessageBox.Show("Шаблон склонения для данного слова не был сгенерирован.\n" +
				                    "Произвести операцию?", "Генератор шаблонов",
				                    MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				                    MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					// Reusing the click handler fills templ and sets is_gen, so the flow goes on
					// to the add prompt.
					this.GenTempl_ButClick(sender, e);
				}
				else
				{
					// Declining generation leaves the dialog open with nothing stored.
					return;
				}
			}
			if (MessageBox.Show("Добавить полученный шаблон в базу шаблонов?", "Генератор шаблонов",
			                    MessageBoxButtons.YesNo, MessageBoxIcon.Question,
			                    MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				this.template_ind = this.tman.AddTemplate(this.templ);
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				// After a refusal the dialog stays open and templ is kept, so the user can press
				// Готово again.
				MessageBox.Show("Действие отменено!");
			}
		}
	}
}
