/*
 * Collects the 26 verb forms in five columns laid out in the index order described above.
 * Gender/number captions stand on the left, and person captions stand between the past columns and
 * the present column. Button2Click copies the boxes into templ and cuts each imperfective-future
 * form down to its last word. After confirmation it stores templ through tman.AddTemplate, keeps
 * the returned index in template_ind and closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenvaLor
{
	/// <summary>
	/// Dialog collecting the 26 verb forms in the order of the verb table: past 0-3, perfective
	/// past 4-7, present 8-13, future 14-19, perfective future 20-25. The forms are added to the
	/// template base whole, because the verb decliner reads whole forms, not endings. The
	/// imperfective future is stored as the infinitive alone, as in base.verbs, because SklonVerb
	/// adds the auxiliary ("буду") itself.
	/// </summary>
	public class VerbForm : Form
	{
		private Button button3;
		private Button button2;

		private Label[] labels;
		public TextBox[] tboxs;
		public string[] templ;
		public int template_ind;

		private TemplateManager tman;

		private string[] past_names = {"Мужской род", "Женский род", "Средний род", "Множеств. число"};
		private string[] present_names = {"я", "он, она, оно", "ты", "мы", "вы", "они"};
		private string[] column_names = {"Прошедшее несов.", "Прошедшее сов.", "Настоящее время", "Будущее несов.", "Будущее сов."};

		public VerbForm(string[] padeg_txt, TemplateManager tm)
		{
			InitializeComponent();

			this.templ = new string[26];
			this.tman = tm;

			labels = new Label[15];
			tboxs = new TextBox[26];
			int i;
			// Two past columns of four boxes, then three columns of six; the person captions stand
			// between them.
			for (i = 0; i < this.tboxs.Length; i++)
			{
				// k is the column and j the row. For example, i = 5 gives column 1, row 1, and i =
				// 11 gives k = 2 + 3/6 = 2 and j = 3, the fourth present row.
				int k, j;
				if (i < 8)
				{
					k = i / 4;
					j = i % 4;
				}
				else
				{
					k = 2 + (i - 8) / 6;
					j = (i - 8) % 6;
				}
				this.tboxs[i] = new TextBox();
				this.tboxs[i].BorderStyle = BorderStyle.FixedSingle;
				// Columns are 140 pixels apart from 108. From k = 2 on, 80 more pixels open room
				// for the person captions at 392: the past columns end at 380, and the present
				// column starts at 468.
				this.tboxs[i].Left = 108 + 140 * k + (k >= 2 ? 80 : 0);
				this.tboxs[i].Top = 28 + j * 30;
				this.tboxs[i].Width = 132;
			}
			for (i = 0; i < 4; i++)
			{
				this.labels[i] = new Label();
				this.labels[i].Left = 8;
				this.labels[i].Top = 28 + i * 30;
				this.labels[i].Text = past_names[i];
				this.labels[i].Height = 32;
			}
			for (i = 0; i < 6; i++)
			{
				this.labels[i + 4] = new Label();
				this.labels[i + 4].Left = 392;
				this.labels[i + 4].Top = 28 + i * 30;
				this.labels[i + 4].Text = present_names[i];
				this.labels[i + 4].Width = 76;
				this.labels[i + 4].Height = 32;
			}
			for (i = 0; i < 5; i++)
			{
				this.labels[i + 10] = new Label();
				// Uses the same formula as the boxes so that each header sits over its column.
				this.labels[i + 10].Left = 108 + 140 * i + (i >= 2 ? 80 : 0);
				this.labels[i + 10].Top = 8;
				this.labels[i + 10].Text = column_names[i];
				this.labels[i + 10].Width = 132;
				this.labels[i + 10].Height = 20;
			}
			Controls.AddRange(this.tboxs);
			Controls.AddRange(this.labels);
		}

		private void InitializeComponent()
		{
			this.button2 = new Button();
			this.button3 = new Button();
			this.SuspendLayout();
			// 
			// button2
			// 
			this.button2.FlatStyle = FlatStyle.Flat;
			this.button2.Location = new Point(400, 224);
			this.button2.Name = "button2";
			this.button2.TabIndex = 4;
			this.button2.Text = "Готово";
			this.button2.Click += new EventHandler(this.Button2Click);
			// 
			// button3
			// 
			this.button3.DialogResult = DialogResult.Cancel;
			this.button3.FlatStyle = FlatStyle.Flat;
			this.button3.Location = new Point(512, 224);
			this.button3.Name = "button3";
			this.button3.TabIndex = 5;
			this.button3.Text = "Отмена";
			// 
			// VerbForm
			// 
			this.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(968, 256);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VerbForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Спряжение глагола";
			this.ResumeLayout(false);
		}

		private void Button2Click(object sender, EventArgs e)
		{
			for (int i = 0; i < this.tboxs.Length; i++)
			{
				this.templ[i] = this.tboxs[i].Text;
			}
			for (int i = 14; i < 20; i++)
			{
				// LastIndexOf gives -1 when there is no space, so the whole text is kept, while
				// "буду читать" becomes "читать". A trailing space leaves an empty string.
				this.templ[i] = this.templ[i].Substring(this.templ[i].LastIndexOf(' ') + 1);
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
				// After a refusal the dialog stays open with the typed forms intact.
				MessageBox.Show("Действие отменено!");
			}
		}
	}
}
