/*
 * Edits declension templates for the translation entries held in the shared TBasedb database, one
 * part of speech at a time. GetElems copies every variant whose type matches cb1 into the phrases
 * list and records where it came from in ind. MRedraw, MRedraw2 and MRedraw3 then fill the entry
 * list, the detail rows and the forms table from the selected copy, with forms produced by the
 * Declenser module. Template candidates come from fullfind into templs and are stepped through
 * with the trackbar. Edits change only the copies until MoveDataBack writes template indices and
 * links back, which happens on a type change and before saving.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace RenvaLor
{
	/// <summary>
	/// Main window and program entry point. Every handler works on the entry selected in listBox1
	/// and, for word-level actions, on the detail row selected in listBox2.
	/// </summary>
	public class SklonPhrase : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Working copies, one per matching database variant. They are kept in the same order as
		/// listBox1 items and as ind, so one index serves all three.
		/// </summary>
		private List<TMWord> phrases = new List<TMWord>();
		/// <summary>
		/// Pairs of {entry index, variant index} into bse. ind[i] tells MoveDataBack where
		/// phrases[i] came from.
		/// </summary>
		private List<int[]> ind = new List<int[]>();
		/// <summary>
		/// Candidate template indices from the last fullfind lookup. trackBar1.Value is used as an
		/// index into this list.
		/// </summary>
		private List<int> templs = new List<int>();
		/// <summary>
		/// Word for which templs was last computed. A new lookup runs only when a different word
		/// without a template is shown.
		/// </summary>
		private string curr_word = "";
		
		/// <summary>
		/// Row captions for the past-tense columns of the verb table. There are only four past
		/// forms, so rows 4 and 5 have empty captions.
		/// </summary>
		private string[] past_names = {"Мужской род (я, ты, он)",
									  "Женский род (она)",
									  "Средний род (оно)",
									  "Множеств. число (они)",
									  "",
									  "" };
		/// <summary>
		/// Person captions for the present and future columns. Their order matches the econj order
		/// used for slots 8-13 and 14-19 in GetSklonVerb.
		/// </summary>
		private string[] present_names = {"я", "он, она, оно", "ты", "мы", "вы", "они" };
		/// <summary>
		/// Case captions passed to the template editing dialogs, one per epadeg value from p_im
		/// to p_pad.
		/// </summary>
		private static string[] padeg_txt =  {  "Именительный (кто/что)",
												"Родительный   (нет кого/чего)", 
												"Дательный (кому/чему)",
												"Винительный (кого/что)", 
												"Творительный (кем/чем)",
												"Предложный       (о ком /чем)"
											 };
		
		
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.Label infinLabel;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button skl_free;
		private System.Windows.Forms.ListBox listBox2;
		private TrackBar trackBar1;
		private ListBox listBox1;
		private Button button3;
		private Button button2;
		private Button button1;
		private Button button7;
		private Button button6;
		private Button button5;
		private Button button4;
		private TextBox textBox1;
		private ComboBox cb1;
		private ListBox linksBox;
		private Label label2;
		private Label label1;
		private CheckBox checkBox1;
		private TextBox infinBox;
		private StatusBar statusBar1;
		
		/// <summary>
		/// Declension module looked up by class. All form generation, template managers and
		/// perfective-form storage go through it.
		/// </summary>
		private Declenser sklon;
		/// <summary>
		/// Shared database singleton that GetElems reads from and MoveDataBack and Button4Click
		/// write to.
		/// </summary>
		private TBasedb bse;
		/// <summary>
		/// Index of the selected listBox2 row. Rows 4 and up map to word selt-4, and row 1 requests
		/// forms for the whole phrase.
		/// </summary>
		private int selt;
		/// <summary>
		/// Layout last built in listView1. The Print methods compare against it to decide whether
		/// to rebuild the columns, and then overwrite it.
		/// </summary>
		private etype curr_type;
		/// <summary>
		/// Italic variant of listBox1's font, used by ListBox1DrawItem for phrase entries.
		/// </summary>
		private Font italic_fnt;
		private Button button8;


		/// <summary>
		/// Order matters here. Controls must exist before anything touches them, and the modules
		/// must be loaded before FindModuleByClass can return the Declenser. cb1 must be filled
		/// before GetElems, which filters by cb1.SelectedIndex.
		/// </summary>
		public SklonPhrase()
		{			
			InitializeComponent();
			ModulesFactory.Instance.LoadConfig();		//загрузка конфигов
			ModulesFactory.Instance.LoadModules();		//загрузка модулей
			bse = TBasedb.Instance;
			sklon = ModulesFactory.FindModuleByClass<Declenser>();			
			// The selected index of cb1 is cast straight back to etype elsewhere, so each name's
			// position in the list must equal its enum value. The next line relies on the same
			// when it picks the noun entry by (int)etype.noun.
			cb1.Items.AddRange(ERTNames.GetAllEnumNames<etype>());
			cb1.Text = (string)cb1.Items[(int)etype.noun];
			GetElems();
			MRedraw();
			// Switches keyboard input to Russian, since words are typed and searched in Russian.
			InputLanguage.CurrentInputLanguage = InputLanguage.FromCulture(new System.Globalization.CultureInfo("ru-RU"));
			// Built from listBox1's font after InitializeComponent, so the italic style matches
			// the list's size and face.
			italic_fnt = new Font(listBox1.Font, FontStyle.Italic);
		}



		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			Application.Run(new SklonPhrase());
		}

		/// <summary>
		/// Creates, positions and wires every control. listBox1 and listBox2 are owner-drawn, so
		/// their text and colours come only from ListBox1DrawItem and ListBox2DrawItem. trackBar1
		/// starts disabled with Maximum 1 until SklonInfo sets its range.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SklonPhrase));
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.infinBox = new System.Windows.Forms.TextBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.linksBox = new System.Windows.Forms.ListBox();
			this.cb1 = new System.Windows.Forms.ComboBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button4 = new System.Windows.Forms.Button();
			this.button5 = new System.Windows.Forms.Button();
			this.button6 = new System.Windows.Forms.Button();
			this.button7 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.listBox2 = new System.Windows.Forms.ListBox();
			this.skl_free = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.infinLabel = new System.Windows.Forms.Label();
			this.listView1 = new System.Windows.Forms.ListView();
			this.button8 = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			this.SuspendLayout();
			//statusBar1
			this.statusBar1.Location = new System.Drawing.Point(0, 507);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(786, 20);
			this.statusBar1.SizingGrip = false;
			this.statusBar1.TabIndex = 12;
			//infinBox
			this.infinBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.infinBox.Location = new System.Drawing.Point(584, 364);
			this.infinBox.Name = "infinBox";
			this.infinBox.Size = new System.Drawing.Size(120, 20);
			this.infinBox.TabIndex = 20;
			//checkBox1
			this.checkBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.checkBox1.Location = new System.Drawing.Point(168, 193);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(56, 22);
			this.checkBox1.TabIndex = 15;
			this.checkBox1.Text = "checkBox1";
			this.checkBox1.Visible = false;
			//label1
			this.label1.Location = new System.Drawing.Point(168, 223);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(176, 30);
			this.label1.TabIndex = 8;
			this.label1.Text = "Выберите шаблон";
			//label2
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label2.Location = new System.Drawing.Point(552, 7);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(224, 171);
			this.label2.TabIndex = 16;
			this.label2.Text = resources.GetString("label2.Text");
			//linksBox
			this.linksBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.linksBox.FormattingEnabled = true;
			this.linksBox.Location = new System.Drawing.Point(168, 364);
			this.linksBox.Name = "linksBox";
			this.linksBox.Size = new System.Drawing.Size(200, 93);
			this.linksBox.TabIndex = 18;
			//cb1
			this.cb1.FormattingEnabled = true;
			this.cb1.Location = new System.Drawing.Point(8, 416);
			this.cb1.Name = "cb1";
			this.cb1.Size = new System.Drawing.Size(152, 21);
			this.cb1.TabIndex = 1;
			this.cb1.SelectedIndexChanged += new System.EventHandler(this.Cb1SelectedIndexChanged);
			//textBox1
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBox1.Location = new System.Drawing.Point(8, 444);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(152, 20);
			this.textBox1.TabIndex = 25;
			this.textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox1KeyPress);
			//button4
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button4.Location = new System.Drawing.Point(640, 438);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(136, 22);
			this.button4.TabIndex = 14;
			this.button4.Text = "Сохранить";
			this.button4.Click += new System.EventHandler(this.Button4Click);
			//button5
			this.button5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button5.Location = new System.Drawing.Point(232, 193);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(112, 21);
			this.button5.TabIndex = 21;
			this.button5.Text = "Принять текущее";
			this.button5.Click += new System.EventHandler(this.Button5Click);
			//button6
			this.button6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button6.Location = new System.Drawing.Point(704, 364);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(72, 19);
			this.button6.TabIndex = 22;
			this.button6.Text = "Изменить";
			this.button6.Click += new System.EventHandler(this.Button6Click);
			//button7
			this.button7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button7.Location = new System.Drawing.Point(376, 409);
			this.button7.Name = "button7";
			this.button7.Size = new System.Drawing.Size(104, 29);
			this.button7.TabIndex = 23;
			this.button7.Text = "Удалить связь";
			this.button7.Click += new System.EventHandler(this.Button7Click);
			//button1
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(352, 193);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(144, 22);
			this.button1.TabIndex = 4;
			this.button1.Text = "Определить склонение";
			this.toolTip1.SetToolTip(this.button1, "Найти такое же слово в базе данных");
			this.button1.Click += new System.EventHandler(this.Button1Click);
			//button2
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.Location = new System.Drawing.Point(504, 193);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(136, 21);
			this.button2.TabIndex = 10;
			this.button2.Text = "Изменить склонение";
			this.toolTip1.SetToolTip(this.button2, "Изменить склонение текущего слова");
			this.button2.Click += new System.EventHandler(this.Button2Click);
			//button3
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button3.Location = new System.Drawing.Point(376, 364);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(104, 37);
			this.button3.TabIndex = 13;
			this.button3.Text = "Добавить связь между словами";
			this.button3.Click += new System.EventHandler(this.Button3Click);
			//listBox1
			this.listBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listBox1.FormattingEnabled = true;
			this.listBox1.Location = new System.Drawing.Point(8, 7);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(152, 392);
			this.listBox1.TabIndex = 0;
			this.listBox1.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ListBox1DrawItem);
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.ListBox1SelectedIndexChanged);
			//trackBar1
			this.trackBar1.AutoSize = false;
			this.trackBar1.Enabled = false;
			this.trackBar1.LargeChange = 1;
			this.trackBar1.Location = new System.Drawing.Point(344, 223);
			this.trackBar1.Maximum = 1;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(352, 22);
			this.trackBar1.TabIndex = 7;
			this.trackBar1.Scroll += new System.EventHandler(this.TrackBar1Scroll);
			//listBox2
			this.listBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listBox2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listBox2.FormattingEnabled = true;
			this.listBox2.HorizontalExtent = 2000;
			this.listBox2.HorizontalScrollbar = true;
			this.listBox2.Location = new System.Drawing.Point(168, 7);
			this.listBox2.Name = "listBox2";
			this.listBox2.Size = new System.Drawing.Size(376, 171);
			this.listBox2.TabIndex = 3;
			this.listBox2.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ListBox2DrawItem);
			this.listBox2.SelectedIndexChanged += new System.EventHandler(this.ListBox2SelectedIndexChanged);
			//skl_free
			this.skl_free.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.skl_free.Location = new System.Drawing.Point(648, 193);
			this.skl_free.Name = "skl_free";
			this.skl_free.Size = new System.Drawing.Size(128, 21);
			this.skl_free.TabIndex = 17;
			this.skl_free.Text = "Сбросить склонение";
			this.skl_free.Click += new System.EventHandler(this.Skl_freeClick);
			//infinLabel
			this.infinLabel.Location = new System.Drawing.Point(488, 364);
			this.infinLabel.Name = "infinLabel";
			this.infinLabel.Size = new System.Drawing.Size(96, 30);
			this.infinLabel.TabIndex = 19;
			this.infinLabel.Text = "Совершенный вид инфинитива";
			//listView1
			this.listView1.AutoArrange = false;
			this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(168, 253);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(608, 104);
			this.listView1.TabIndex = 11;
			this.listView1.View = System.Windows.Forms.View.Details;
			//button8
			this.button8.Location = new System.Drawing.Point(8, 478);
			this.button8.Name = "button8";
			this.button8.Size = new System.Drawing.Size(75, 23);
			this.button8.TabIndex = 26;
			this.button8.Text = "Save List";
			this.button8.Click += new System.EventHandler(this.button8_Click);
			//SklonPhrase
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(786, 527);
			this.Controls.Add(this.button8);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.button7);
			this.Controls.Add(this.button6);
			this.Controls.Add(this.button5);
			this.Controls.Add(this.infinBox);
			this.Controls.Add(this.infinLabel);
			this.Controls.Add(this.linksBox);
			this.Controls.Add(this.skl_free);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.button4);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.trackBar1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.listBox2);
			this.Controls.Add(this.cb1);
			this.Controls.Add(this.listBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "SklonPhrase";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Склонение фраз";
			this.Load += new System.EventHandler(this.SklonPhraseLoad);
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		

		/// <summary>
		/// Rebuilds phrases and ind from the database. It scans every variant of every entry and
		/// keeps those whose type set contains the type selected in cb1. Each kept entry gets
		/// exactly one added translation, which the rest of the form reads as trans[0]. Phrase
		/// variants are deep-copied word by word and link by link. Plain variants copy only their
		/// first word, so edits stay off the database until MoveDataBack.
		/// </summary>
		private void GetElems()
		{
			// Both lists are cleared together so they stay parallel. A skipped variant also skips
			// the ind.Add at the end of the loop body.
			phrases.Clear();
			ind.Clear();
			for(int i = 0; i < bse.Count; i++) {
				for(int j = 0; j < bse[i].trans.Count; j++) {
					TMWord t;
					TBasedb.TtrnsVariant tv;
					TtrnsWord tmp_tw;
					if(bse[i].trans[j].is_phrase) {
						tv = bse[i].trans[j];
						// For a phrase, the type filter uses phrase_params.type, not the types of
						// the individual words.
						if(!tv.phrase_params.type.find((etype)cb1.SelectedIndex)) {
							continue;
						}
						t = new TMWord();
						t.mod = bse[i].orig.word;
						tmp_tw = new TtrnsWord();
						tmp_tw.is_phrase = true;
						tmp_tw.tphrase = new TTransPhrase();
						tmp_tw.tphrase.words = new List<TMWord>();
						tmp_tw.tphrase.tlinks = new List<TLink>();
						for(int k = 0; k < tv.words.Count; k++) {
							// Words are cloned in database order. MoveDataBack copies template
							// indices back by the same position j, so this order must match
							// tv.words.
							tmp_tw.tphrase.words.Add((TMWord)tv.words[k].Clone());
						}
						// The database may hold no link list. The copy still gets an empty list,
						// so later code can read tlinks.Count without a null check.
						if(tv.tlinks != null)
						for(int k = 0; k < tv.tlinks.Count; k++) {
							tmp_tw.tphrase.tlinks.Add((TLink)tv.tlinks[k].Clone());
						}
						// This phrase-level type chooses the branch in MRedraw3 when the whole
						// phrase (row 1) is selected.
						tmp_tw.type = tv.phrase_params.type.main_type;
						t.trans.add(tmp_tw);
						// The phrase's text form becomes the entry's caption in listBox1 and the
						// "Перевод" row in listBox2.
						t.orig = tmp_tw.tphrase.ToString();
						phrases.Add(t);
					}
					else {
						// Only words[0] of a plain variant is checked and copied.
						if(!bse[i].trans[j].words[0].type.find((etype)cb1.SelectedIndex)) {
							continue;
						}
						t = new TMWord();
						t.mod = bse[i].orig.word;
						t.orig = bse[i].trans[j].words[0].orig;
						// The word's parameters are cloned, so edits to the copy's prm do not
						// reach the database. Only template_ind is written back later.
						t.trans.add(new TtrnsWord(bse[i].trans[j].words[0].orig, 
													    bse[i].trans[j].words[0].type.main_type,
													    (TwrdParam)bse[i].trans[j].words[0].prm.Clone(),
													    false, 
													    bse[i].trans[j].words[0].template_ind, 
													    null) );
						phrases.Add(t);
					}
					// Records the source position for every kept variant, phrase or plain, right
					// after its copy is added.
					ind.Add(new int[]{i , j});
				}
			}
		}

		/// <summary>
		/// Lists every copy's caption in phrases order, so listBox1.SelectedIndex indexes phrases
		/// directly.
		/// </summary>
		private void MRedraw()
		{
			listBox1.Items.Clear();
			listBox1.BeginUpdate();
			for(int i = 0; i < phrases.Count; i++) {
				listBox1.Items.Add(phrases[i].orig);
			}
			listBox1.EndUpdate();
		}
		
		/// <summary>
		/// Joins the human names of the parameters with ", ". For example, two parameters give "A,
		/// B", and an empty set gives an empty string.
		/// </summary>
		private string ToTextForm(TwrdParam prm)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for(int i = 0; i < prm.Count; i++) {
				sb.Append(ERTNames.GetParamHumanString(prm[i]));
				if(i < prm.Count - 1) {
					sb.Append(", ");
				}
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// Builds the detail rows for the selected entry. Rows 0-3 are fixed headers, and each row
		/// from 4 on is one word (or the single plain word), so word index = row - 4. It also
		/// refills linksBox with one "from -&gt; to" line per link, in tlinks order, which
		/// Button7Click relies on.
		/// </summary>
		private void MRedraw2()
		{
			listBox2.Items.Clear();
			if(listBox1.SelectedIndex == -1) return;
			if(listBox1.Items.Count == 0) return;
			TMWord tmp = phrases[listBox1.SelectedIndex];
			listBox2.Items.Add("Оригинальное слово: " + tmp.mod);
			listBox2.Items.Add("Перевод: " + tmp.orig);
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// Cleared for plain entries too, so links from a previously shown phrase do not
			// remain.
			linksBox.Items.Clear();
			if(tmp.trans[0].is_phrase) {
				listBox2.Items.Add("Фраза: Да");
				listBox2.Items.Add("Слова фразы: " + tmp.trans[0].tphrase.words.Count + " шт.");
				for(int i = 0; i < tmp.trans[0].tphrase.words.Count; i++) {
					sb.Length = 0;
					// Prefix marks: "(+)" means a template is set, "(Н)" means no template but the
					// word has unchanged, "( )" means neither.
					if(tmp.trans[0].tphrase.words[i].template_ind != -1) {
						sb.Append("(+) ");
					}
					else {
						if(tmp.trans[0].tphrase.words[i].prm.find(eparam.unchanged)) {
							sb.Append("(Н) ");
						}
						else {
							sb.Append("( ) ");
						}					
					}
					sb.Append(tmp.trans[0].tphrase.words[i].orig);
					sb.Append(", ");
					sb.Append(ERTNames.GetEnumName<etype>(tmp.trans[0].tphrase.words[i].type.main_type));
					sb.Append(", ");
					sb.Append(ToTextForm(tmp.trans[0].tphrase.words[i].prm));
					// When ToTextForm returns nothing, the line ends in ", ". Those two characters
					// are cut, so "дом, X, " becomes "дом, X".
					if(sb.Length > 2 && sb[sb.Length-2] == ',') sb.Remove(sb.Length-2, 2);
					listBox2.Items.Add(sb.ToString());
				}
				for(int i = 0; i < tmp.trans[0].tphrase.tlinks.Count; i++) {
					sb.Length = 0;
					sb.Append(tmp.trans[0].tphrase.words[tmp.trans[0].tphrase.tlinks[i].from].orig);
					sb.Append(" -> ");
					sb.Append(tmp.trans[0].tphrase.words[tmp.trans[0].tphrase.tlinks[i].to].orig);
					linksBox.Items.Add(sb.ToString());
				}
			}
			else {
				listBox2.Items.Add("Фраза: Нет");
				listBox2.Items.Add("Один из вариантов перевода:");
				// Plain entries use "(+)" or "()" only; the unchanged mark is checked only for
				// phrase words.
				if(tmp.trans[0].template_ind != -1) {
					sb.Append("(+) ");
				}
				else {
					sb.Append("() ");
				}
				sb.Append(tmp.trans[0].wrd);
				sb.Append(", ");
				sb.Append(ERTNames.GetEnumName<etype>(tmp.trans[0].type));
				sb.Append(", ");
				sb.Append(ToTextForm(tmp.trans[0].prm));
				if(sb.Length > 2 && sb[sb.Length-2] == ',') sb.Remove(sb.Length-2, 2);
				listBox2.Items.Add(sb.ToString());
			}
		}
		
		/// <summary>
		/// Fills listView1 with the forms for the selected detail row. Rows 4 and up show one
		/// word's forms using its stored template or the current trackbar candidate. Row 1 declines
		/// the whole phrase through phraseSklon. Any other row, or a type with no case below,
		/// leaves the table as it was.
		/// </summary>
		private void MRedraw3()
		{
			if(listBox1.SelectedIndex == -1) return;
			TMWord tmp = phrases[listBox1.SelectedIndex];
			int t;
			string[] skl = null;
			// The infinitive controls are disabled and emptied on every redraw. Only the verb
			// branch turns them back on.
			infinLabel.Enabled = false;
			infinBox.Enabled = false;
			infinBox.Text = "";
			button6.Enabled = false;
			// Because selt >= 4 is handled here and selt == 1 below, the two branches never both
			// run.
			if(selt >= 4) {
				etype cur_type;
				if(tmp.trans[0].is_phrase) {
					// Inside a phrase, the word's own main type decides the table. For a plain
					// entry, the translation's type is used.
					cur_type = tmp.trans[0].tphrase.words[selt-4].type.main_type;
				}
				else {
					cur_type = tmp.trans[0].type;
				}
				// Each Find method also updates templs, the trackbar and label1 as a side effect,
				// through the GetSklon methods.
				switch(cur_type) {
					case etype.noun:
						skl = FindNounSklons(tmp,selt-4);
						PrintNounSklons(skl);
					break;
					case etype.pronoun:
						skl = FindProNounSklons(tmp,selt-4);
						PrintProNounSklons(skl);
					break;					
					case etype.adjective:
						skl = FindAdjSklons(tmp,selt-4);
						PrintAdjSklons(skl);
					break;
					case etype.numeral:
						skl = FindNumSklons(tmp,selt-4);
						PrintNumSklons(skl);
					break;
					case etype.verb:
						skl = FindVerbSklons(tmp,selt-4);
						PrintVerbSklons(skl);
						infinLabel.Enabled = true;
						infinBox.Enabled = true;
						button6.Enabled = true;
						if(tmp.trans[0].is_phrase) {
							infinBox.Text = sklon.verbSklon.ToSovForm(tmp.trans[0].tphrase.words[selt-4].orig);
						}
						else {
							infinBox.Text = sklon.verbSklon.ToSovForm(tmp.trans[0].wrd);
						}
					break;
				}
			}
			// Whole-phrase forms are built only when every word either has a template or carries
			// unchanged. Otherwise the method returns without changing the table.
			if(selt == 1) {
				if(tmp.trans[0].is_phrase) {
					for(t = 0; t < tmp.trans[0].tphrase.words.Count; t++) {
						if(tmp.trans[0].tphrase.words[t].template_ind == -1) {
							if(!tmp.trans[0].tphrase.words[t].prm.find(eparam.unchanged)) {
								return;
							}
						}
					}
					// Switches on the phrase-level type set in GetElems, not on the types of
					// individual words.
					switch(tmp.trans[0].type) {
						case etype.noun:
							// Noun layout has 12 slots: singular cases at 0-5 and plural at 6-11.
							// Every SklonPhrase call gets a fresh clone, so the stored phrase
							// object itself is never passed to the declenser.
							skl = new string[12];
							for(epadeg i = epadeg.p_im; i <= epadeg.p_pad; i++) {
								TTransPhrase tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
								TwrdParam prm = new TwrdParam(i);
								skl[(int)i] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
								// The same parameter object is reused with mnog added for the
								// plural. For example, the first case fills slot 0, then slot 6.
								prm.add(eparam.mnog);
								tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
								skl[(int)i+6] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							}
							PrintNounSklons(skl);
						break;
						case etype.adjective:
							// Adjective layout has 24 slots: masculine, feminine and neuter cases
							// at 0-17, and plural at 18-23 with erod.unknown. All slots use the
							// normal degree. For example, i = 6 follows the reset at curr == 6 and
							// writes the first case of the second gender.
							skl = new string[24];
							erod rod = erod.man;
							int curr = 0;
							for(int i = 0; i < 18; i++) {
								TTransPhrase tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
								TwrdParam prm = new TwrdParam((epadeg)curr);
								prm.add(rod);
								prm.add(edegr.ed_normal);
								skl[i] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
								curr++;
								// After each block of six, curr goes back to 0 and the gender
								// moves to the next erod value. This relies on man and the two
								// values after it being consecutive.
								if(curr == 6 || curr == 12) {
									rod++;
									curr = 0;
								}							
							}
							// The plural block is indexed by case + 18, so the first case lands in
							// slot 18.
							for(epadeg i = epadeg.p_im; i <= epadeg.p_pad; i++) {
								TTransPhrase tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
								TwrdParam prm = new TwrdParam(i);
								prm.add(erod.unknown);
								prm.add(edegr.ed_normal);								
								prm.add(eparam.mnog);
								skl[(int)i+18] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							}
							PrintAdjSklons(skl);						
						break;
						case etype.numeral:
							// Numerals use the same 24-slot layout as adjectives but without a
							// degree parameter.
							skl = new string[24];
							rod = erod.man;
							curr = 0;
							for(int i = 0; i < 18; i++) {
								TTransPhrase tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
								TwrdParam prm = new TwrdParam((epadeg)curr);
								prm.add(rod);
								skl[i] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
								curr++;
								if(curr == 6 || curr == 12) {
									rod++;
									curr = 0;
								}							
							}
							for(epadeg i = epadeg.p_im; i <= epadeg.p_pad; i++) {
								TTransPhrase tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
								TwrdParam prm = new TwrdParam(i);
								prm.add(erod.unknown);
								prm.add(eparam.mnog);
								skl[(int)i+18] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							}					
							PrintNumSklons(skl);						
						break;
						case etype.pronoun:
							// For each case, four slots are filled: masculine at i, feminine at
							// i+6, neuter at i+12, and masculine with mnog at i+18 as the plural
							// column.
							skl = new string[24];
							for(epadeg i = epadeg.p_im; i <= epadeg.p_pad; i++) {
								TTransPhrase tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
								TwrdParam prm = new TwrdParam(i);
								prm.add(erod.man);
								skl[(int)i] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
								tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
								prm = new TwrdParam(i);
								prm.add(erod.woman);
								skl[(int)i+6] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
								tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
								prm = new TwrdParam(i);
								prm.add(erod.thing);
								skl[(int)i+12] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
								tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
								prm = new TwrdParam(i);
								prm.add(erod.man);
								prm.add(eparam.mnog);
								skl[(int)i+18] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							}
							PrintProNounSklons(skl);
						break;
						case etype.verb: {
							// Verb layout has 26 slots. Slots 0-3 are past and 4-7 are past with
							// sov. Slots 8-13 are present, 14-19 are future, and 20-25 are future
							// with sov. This is the same order as GetSklonVerb, so PrintVerbSklons
							// serves both.
							skl = new string[26];
							TTransPhrase tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							TwrdParam prm = new TwrdParam(econj.ec_i_he_past);
							prm.add(etime.past);
							skl[0] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_she_past);
							prm.add(etime.past);
							skl[1] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_it_past);
							prm.add(etime.past);
							skl[2] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_we_they_past);
							prm.add(etime.past);
							skl[3] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_i_he_past);
							prm.add(etime.past);
							prm.add(eparam.sov);
							skl[4] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_she_past);
							prm.add(etime.past);
							prm.add(eparam.sov);
							skl[5] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_it_past);
							prm.add(etime.past);
							prm.add(eparam.sov);
							skl[6] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_we_they_past);
							prm.add(etime.past);
							prm.add(eparam.sov);
							skl[7] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_i);
							prm.add(etime.present);
							skl[8] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_he_she_it);
							prm.add(etime.present);
							skl[9] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_you);
							prm.add(etime.present);
							skl[10] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_we);
							prm.add(etime.present);
							skl[11] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_you_mnog);
							prm.add(etime.present);
							skl[12] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_they);
							prm.add(etime.present);
							skl[13] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_i);
							prm.add(etime.future);
							skl[14] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_he_she_it);
							prm.add(etime.future);
							skl[15] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_you);
							prm.add(etime.future);
							skl[16] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_we);
							prm.add(etime.future);
							skl[17] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_you_mnog);
							prm.add(etime.future);
							skl[18] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_they);
							prm.add(etime.future);
							skl[19] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_i);
							prm.add(etime.future);
							prm.add(eparam.sov);
							skl[20] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_he_she_it);
							prm.add(etime.future);
							prm.add(eparam.sov);
							skl[21] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_you);
							prm.add(etime.future);
							prm.add(eparam.sov);
							skl[22] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_we);
							prm.add(etime.future);
							prm.add(eparam.sov);
							skl[23] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_you_mnog);
							prm.add(etime.future);
							prm.add(eparam.sov);
							skl[24] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							tmp_phr = (TTransPhrase)tmp.trans[0].tphrase.Clone();
							prm = new TwrdParam(econj.ec_they);
							prm.add(etime.future);
							prm.add(eparam.sov);
							skl[25] = sklon.phraseSklon.SklonPhrase(tmp_phr, prm);
							PrintVerbSklons(skl);					
						}
						break;
					}
				}
			}
				
		}

		/// <summary>
		/// Shows six rows of the 26-slot verb layout. Row i holds past_names[i], the past form
		/// skl[i], the past sov form skl[i+4], a person caption, the present form skl[i+8], the
		/// caption again, the future form skl[i+14] and the future sov form skl[i+20]. For example,
		/// row 2 reads slots 2, 6, 10, 16 and 22.
		/// </summary>
		private void PrintVerbSklons(string[] skl)
		{
			listView1.Items.Clear();
			// Columns are rebuilt only when the previous table was not a verb table. Items are
			// cleared every time.
			if(curr_type != etype.verb) {
				listView1.Columns.Clear();
				listView1.Columns.Add("Наименование",143,HorizontalAlignment.Left);
				listView1.Columns.Add("Прошедшее несов.",133,HorizontalAlignment.Left);
				listView1.Columns.Add("Прошедшее сов.",133,HorizontalAlignment.Left);
				
				listView1.Columns.Add("Наименование",83,HorizontalAlignment.Left);
				listView1.Columns.Add("Настоящее время",143,HorizontalAlignment.Left);
				listView1.Columns.Add("Наименование",83,HorizontalAlignment.Left);
				listView1.Columns.Add("Будущее несов.",143,HorizontalAlignment.Left);
				listView1.Columns.Add("Будущее сов.",143,HorizontalAlignment.Left);
			}
			int curr = 0;
			for(int i = 0; i < 6; i++) {
				// Only four past forms exist, so rows 4 and 5 get empty past cells while their
				// present and future cells are still filled.
				if(curr < 4) {
					listView1.Items.Add(past_names[i]).SubItems.Add(skl[curr]);
					listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[curr+4]);			
				}
				else {
					listView1.Items.Add(past_names[i]).SubItems.Add("");
					listView1.Items[listView1.Items.Count-1].SubItems.Add("");
				}
				listView1.Items[listView1.Items.Count-1].SubItems.Add(present_names[i]);
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[curr+4+4]);			
				listView1.Items[listView1.Items.Count-1].SubItems.Add(present_names[i]);
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[curr+4+4+6]);			
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[curr+4+4+6+6]);			
				curr++;
			}
			curr_type = etype.verb;
		}
		
		/// <summary>
		/// One row per case name from GetAllEnumNames&lt;epadeg&gt;. The four form columns read
		/// skl[i], skl[i+6], skl[i+12] and skl[i+18], so skl needs at least 24 entries.
		/// </summary>
		private void PrintAdjSklons(string[] skl)
		{
			listView1.Items.Clear();
			if(curr_type != etype.pronoun || curr_type != etype.adjective) {
				listView1.Columns.Clear();
				listView1.Columns.Add("Падеж",100,HorizontalAlignment.Left);
				listView1.Columns.Add("Мужской род",123,HorizontalAlignment.Left);
				listView1.Columns.Add("Женский род",123,HorizontalAlignment.Left);
				listView1.Columns.Add("Средний род",123,HorizontalAlignment.Left);
				listView1.Columns.Add("Множественное число",133,HorizontalAlignment.Left);
			}
			string[] phr = ERTNames.GetAllEnumNames<epadeg>();
			for(int i = 0; i < phr.Length; i++) {
				listView1.Items.Add(phr[i]).SubItems.Add(skl[i]);
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[i+6]);
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[i+12]);
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[i+18]);
			}
			// Records the layout as adjective, the same shape as the numeral and pronoun tables.
			curr_type = etype.adjective;
		}
		
		/// <summary>
		/// Same table as adjectives and pronouns, filled from the 24-slot numeral layout.
		/// </summary>
		private void PrintNumSklons(string[] skl)
		{
			listView1.Items.Clear();
			if(curr_type != etype.pronoun || curr_type != etype.adjective || curr_type != etype.numeral) {
				listView1.Columns.Clear();
				listView1.Columns.Add("Падеж",100,HorizontalAlignment.Left);
				listView1.Columns.Add("Мужской род",123,HorizontalAlignment.Left);
				listView1.Columns.Add("Женский род",123,HorizontalAlignment.Left);
				listView1.Columns.Add("Средний род",123,HorizontalAlignment.Left);
				listView1.Columns.Add("Множественное число",133,HorizontalAlignment.Left);
			}
			string[] phr = ERTNames.GetAllEnumNames<epadeg>();
			for(int i = 0; i < phr.Length; i++) {
				listView1.Items.Add(phr[i]).SubItems.Add(skl[i]);
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[i+6]);
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[i+12]);
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[i+18]);
			}
			// Numerals record the adjective layout because their table has the same columns.
			curr_type = etype.adjective;
		}		
		
		private void PrintProNounSklons(string[] skl)
		{
			listView1.Items.Clear();
			if(curr_type != etype.pronoun || curr_type != etype.adjective) {
				listView1.Columns.Clear();
				listView1.Columns.Add("Падеж",100,HorizontalAlignment.Left);
				listView1.Columns.Add("Мужской род",123,HorizontalAlignment.Left);
				listView1.Columns.Add("Женский род",123,HorizontalAlignment.Left);
				listView1.Columns.Add("Средний род",123,HorizontalAlignment.Left);
				listView1.Columns.Add("Множественное число",133,HorizontalAlignment.Left);
			}
			string[] phr = ERTNames.GetAllEnumNames<epadeg>();
			for(int i = 0; i < phr.Length; i++) {
				listView1.Items.Add(phr[i]).SubItems.Add(skl[i]);
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[i+6]);
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[i+12]);
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[i+18]);
			}
			curr_type = etype.pronoun;
		}
		
		
		/// <summary>
		/// Two form columns: singular skl[i] and plural skl[i+6], so skl needs at least 12 entries.
		/// </summary>
		private void PrintNounSklons(string[] skl)
		{
			listView1.Items.Clear();
			if(curr_type != etype.noun) {	
				listView1.Columns.Clear();				
				listView1.Columns.Add("Падеж",123,HorizontalAlignment.Left);
				listView1.Columns.Add("Единственное число",143,HorizontalAlignment.Left);
				listView1.Columns.Add("Множественное число",143,HorizontalAlignment.Left);
			}
			string[] phr = ERTNames.GetAllEnumNames<epadeg>();
			for(int i = 0; i < phr.Length; i++) {
				listView1.Items.Add(phr[i]).SubItems.Add(skl[i]);
				listView1.Items[listView1.Items.Count-1].SubItems.Add(skl[i+6]);
			}
			curr_type = etype.noun;
		}
		
		/// <summary>
		/// Gives the text and stored template index of the word to decline. For a plain entry, selt
		/// is ignored and the single translation is used. For a phrase, selt is the word index (row
		/// - 4 from the callers).
		/// </summary>
		private void DetectSklonParams(TMWord tmp, int selt, out string wrd, out int ti)
		{
			if(!tmp.trans[0].is_phrase) {
				wrd = tmp.trans[0].wrd;
				ti = tmp.trans[0].template_ind;
				return;
			}
			else {
				wrd = tmp.trans[0].tphrase.words[selt].orig;
				ti = tmp.trans[0].tphrase.words[selt].template_ind;
				return;				
			}					
		}
		
		/// <summary>
		/// Chooses the template for a noun. A stored template is used as is and marks the word as
		/// declined. Otherwise, a word other than curr_word passes -1, so GetSklonNoun runs a fresh
		/// lookup. The same word uses the candidate under the trackbar, or -1 if there are none.
		/// For example, with templs = [12, 40] and trackbar value 1, template 40 is used.
		/// </summary>
		private string[] FindNounSklons(TMWord tmp, int selt)
		{
			string wrd;
			int ti;
			string[] skl_by;
			DetectSklonParams(tmp, selt, out wrd, out ti);
			// -1 means the word has no template of its own yet.
			if(ti == -1) {
				if(curr_word != wrd) {
					skl_by = GetSklonNoun(wrd, -1, false);				
				}
				else {
					// The same word with no candidates passes -1 without triggering a new lookup,
					// because curr_word already matches.
					if(templs.Count == 0) {
						skl_by = GetSklonNoun(wrd, -1, false);
					}
					else {
						// The candidate index depends on trackBar1.Value staying within templs.
						// SklonInfo sets Maximum to templs.Count - 1 when it enables the bar.
						skl_by = GetSklonNoun(wrd, templs[trackBar1.Value], false);
					}
				}
			}
			else {
				// Passing true makes SklonInfo disable the trackbar and report that the declension
				// is known.
				skl_by = GetSklonNoun(wrd, ti, true);
			}
			return skl_by;
		}
		
		/// <summary>
		/// Same template choice as FindNounSklons, applied to pronoun lookups.
		/// </summary>
		private string[] FindProNounSklons(TMWord tmp, int selt)
		{
			string wrd;
			int ti;
			string[] skl_by;
			DetectSklonParams(tmp, selt, out wrd, out ti);
			if(ti == -1) {
				if(curr_word != wrd) {
					skl_by = GetSklonProNoun(wrd, -1, false);
				}
				else {
					if(templs.Count == 0) {
						skl_by = GetSklonProNoun(wrd, -1, false);
					}
					else {
						skl_by = GetSklonProNoun(wrd, templs[trackBar1.Value], false);
					}
				}
			}
			else {
				skl_by = GetSklonProNoun(wrd, ti, true);
			}
			return skl_by;			
		}
		
		/// <summary>
		/// Same template choice as FindNounSklons, applied to adjective lookups.
		/// </summary>
		private string[] FindAdjSklons(TMWord tmp, int selt)
		{
			string wrd;
			int ti;
			string[] skl_by;
			DetectSklonParams(tmp, selt, out wrd, out ti);
			if(ti == -1) {
				if(curr_word != wrd) {
					skl_by = GetSklonAdj(wrd, -1, false);
				}
				else {
					if(templs.Count == 0) {
						skl_by = GetSklonAdj(wrd, -1, false);
					}
					else {
						skl_by = GetSklonAdj(wrd, templs[trackBar1.Value], false);
					}
				}
			}
			else {
				skl_by = GetSklonAdj(wrd, ti, true);
			}
			return skl_by;			
		}
		
		/// <summary>
		/// Same template choice as FindNounSklons, applied to numeral lookups.
		/// </summary>
		private string[] FindNumSklons(TMWord tmp, int selt)
		{
			string wrd;
			int ti;
			string[] skl_by;
			DetectSklonParams(tmp, selt, out wrd, out ti);
			if(ti == -1) {
				if(curr_word != wrd) {
					skl_by = GetSklonNum(wrd, -1, false);
				}
				else {
					if(templs.Count == 0) {
						skl_by = GetSklonNum(wrd, -1, false);
					}
					else {
						skl_by = GetSklonNum(wrd, templs[trackBar1.Value], false);
					}
				}
			}
			else {
				skl_by = GetSklonNum(wrd, ti, true);
			}
			return skl_by;			
		}
		
		/// <summary>
		/// Verbs get no trackbar choice: the stored template index, possibly -1, goes straight to
		/// GetSklonVerb.
		/// </summary>
		private string[] FindVerbSklons(TMWord tmp, int selt)
		{
			string wrd;
			int ti;
			string[] skl_by;
			DetectSklonParams(tmp, selt, out wrd, out ti);
			// With ti == -1 and a new word, GetSklonVerb refreshes templs but does not call
			// SklonInfo, so the trackbar stays disabled for verbs.
			skl_by = GetSklonVerb(wrd, ti);
			return skl_by;			
		}
		
		/// <summary>
		/// Updates the trackbar and caption. The trackbar is reset to 0 and re-ranged only when it
		/// goes from disabled to enabled, so a redraw after a scroll keeps the chosen candidate. A
		/// lookup for a new word disables it first, so the new candidates set the range.
		/// </summary>
		private void SklonInfo(bool skloned)
		{
			if(!skloned) {
				// Count - 1 == -1 means templs is empty.
				if(templs.Count - 1 == -1) {
					trackBar1.Enabled = false;
					trackBar1.Maximum = 0;
					label1.Text = "Не найдено шаблонов";
				}
				// Runs only on the disabled-to-enabled transition. The first candidate is
				// selected, and the bar covers indices 0 to Count - 1.
				if(!trackBar1.Enabled && templs.Count-1 != -1) {
					trackBar1.Enabled = true;
					trackBar1.Maximum = templs.Count - 1;
					trackBar1.Value = 0;
					label1.Text = "Выберите шаблон из " + templs.Count + " вариантов:";
				}
			}
			else {
				// A stored template makes candidates irrelevant, so the bar is turned off and left
				// with whatever range it had.
				if(trackBar1.Enabled) {
					trackBar1.Enabled = false;
				}
				label1.Text = "Склонение известно!";
			}
		}
		
		/// <summary>
		/// Fills 12 noun forms. A lookup runs only for an untemplated word that differs from
		/// curr_word. It replaces templs and disables the bar, so SklonInfo re-ranges it for the
		/// new candidates.
		/// </summary>
		private string[] GetSklonNoun(string w, int ti, bool skloned)
		{
			// A word with a stored template never replaces templs or curr_word.
			if(ti == -1 && w != curr_word) {
				templs = sklon.nounSklon.nouns.fullfind(w);
				trackBar1.Enabled = false;
				curr_word = w;
			}
			SklonInfo(skloned);
			string[] str = new string[12];
			// The two calls differ only in the boolean, filling slot i and slot i+6.
			// PrintNounSklons shows these as singular and plural.
			for(epadeg i = epadeg.p_im; i <= epadeg.p_pad; i++) {
				str[(int)i] = sklon.nounSklon.SklonNoun(w, i, false, ti);
				str[(int)i+6] = sklon.nounSklon.SklonNoun(w, i, true, ti);
			}
			return str;
		}
		
		/// <summary>
		/// Fills 24 pronoun forms after the same lookup step as GetSklonNoun. The template index ti
		/// is used for every form.
		/// </summary>
		private string[] GetSklonProNoun(string w, int ti, bool skloned)
		{
			if(ti == -1 && w != curr_word) {
				templs = sklon.pronounSklon.pns.fullfind(w);
				trackBar1.Enabled = false;
				curr_word = w;
			}
			SklonInfo(skloned);
			string[] str = new string[24];
			// For each case: masculine, feminine and neuter singular, then masculine with the
			// boolean set at i+18, which is the plural column.
			for(epadeg i = epadeg.p_im; i <= epadeg.p_pad; i++) {
				str[(int)i] = sklon.pronounSklon.SklonPronoun(w, i, erod.man, false, ti);
				str[(int)i+6] = sklon.pronounSklon.SklonPronoun(w, i, erod.woman, false, ti);
				str[(int)i+12] = sklon.pronounSklon.SklonPronoun(w, i, erod.thing, false, ti);
				str[(int)i+18] = sklon.pronounSklon.SklonPronoun(w, i, erod.man, true, ti);
			}
			return str;
		}		
		
		/// <summary>
		/// Returns 24 forms: masculine, feminine and neuter cases at 0-17, plural at 18-23. The
		/// erod.unknown value is passed for the plural block.
		/// </summary>
		private string[] GetSklonAdj(string w, int ti, bool skloned)
		{
			if(ti == -1 && w != curr_word) {
				templs = sklon.adjSklon.adjs.fullfind(w);
				trackBar1.Enabled = false;
				curr_word = w;
			}
			SklonInfo(skloned);			
			string[] str = new string[24];
			erod rod = erod.man;
			epadeg padeg;
			int curr = 0;
			bool is_soul = false;
			for(int i = 0; i < 18; i++) {
				// In the gender loop the extra flag is true only at i == 3, which is the fourth
				// case of the masculine block. The feminine and neuter blocks always pass false.
				if(i == 3) {
					is_soul = true;
				}
				str[i] = sklon.adjSklon.SklonAdj(w, (epadeg)curr, rod, false, edegr.ed_normal, is_soul, ti);
				is_soul = false;
				curr++;
				if(curr == 6 || curr == 12) {
					rod++;
					curr = 0;
				}							
			}
			is_soul = false;
			for(padeg = epadeg.p_im; padeg <= epadeg.p_pad; padeg++) {
				// In the plural block the extra flag is set only for p_vin.
				if(padeg == epadeg.p_vin) {
					is_soul = true;
				}
				str[(int)padeg+18] = sklon.adjSklon.SklonAdj(w, padeg, erod.unknown, true, edegr.ed_normal, is_soul, ti);
				is_soul = false;
			}	
			return str;		
		}		
		
		/// <summary>
		/// Numeral forms in the same 24-slot layout and with the same flag rule as GetSklonAdj,
		/// without a degree argument.
		/// </summary>
		private string[] GetSklonNum(string w, int ti, bool skloned)
		{
			if(ti == -1 && w != curr_word) {
				templs = sklon.numSklon.nums.fullfind(w);
				trackBar1.Enabled = false;
				curr_word = w;
			}
			SklonInfo(skloned);			
			string[] str = new string[24];
			erod rod = erod.man;
			epadeg padeg;
			int curr = 0;
			bool is_soul = false;
			// rod is advanced after slots 5 and 11, so slots 0-5, 6-11 and 12-17 cover the three
			// erod values from man onward.
			for(int i = 0; i < 18; i++) {
				if(i == 3) {
					is_soul = true;
				}
				str[i] = sklon.numSklon.SklonNum(w, (epadeg)curr, rod, false, is_soul, ti);
				is_soul = false;
				curr++;
				if(curr == 6 || curr == 12) {
					rod++;
					curr = 0;
				}							
			}
			is_soul = false;
			for(padeg = epadeg.p_im; padeg <= epadeg.p_pad; padeg++) {
				if(padeg == epadeg.p_vin) {
					is_soul = true;
				}
				str[(int)padeg+18] = sklon.numSklon.SklonNum(w, padeg, erod.unknown, true, is_soul, ti);
				is_soul = false;
			}	
			return str;		
		}	
		
		/// <summary>
		/// Fills the 26-slot verb layout described for MRedraw3. A new untemplated word refreshes
		/// templs and curr_word and sets label1 directly, since SklonInfo is not called here.
		/// </summary>
		private string[] GetSklonVerb(string w, int ti)
		{
			if(ti == -1 && w != curr_word) {
				templs = sklon.verbSklon.verbs.fullfind(w);
				trackBar1.Enabled = false;
				// The label is changed only when a new lookup runs. A redraw of the same word
				// keeps the previous text.
				label1.Text = "Шаблоны отсутствуют";
				curr_word = w;
			}			
			string[] str = new string[26];
			// The first boolean is false for slots 0-3, 8-19 and true for 4-7, 20-25. These are
			// the same slots for which the whole-phrase code adds eparam.sov.
			str[0] = sklon.verbSklon.SklonVerb(w, econj.ec_i_he_past, etime.past, false, false, ti);
			str[1] = sklon.verbSklon.SklonVerb(w, econj.ec_she_past, etime.past, false, false, ti);
			str[2] = sklon.verbSklon.SklonVerb(w, econj.ec_it_past, etime.past, false, false, ti);
			str[3] = sklon.verbSklon.SklonVerb(w, econj.ec_we_they_past, etime.past, false, false, ti);
			str[4] = sklon.verbSklon.SklonVerb(w, econj.ec_i_he_past, etime.past, true, false, ti);
			str[5] = sklon.verbSklon.SklonVerb(w, econj.ec_she_past, etime.past, true, false, ti);
			str[6] = sklon.verbSklon.SklonVerb(w, econj.ec_it_past, etime.past, true, false, ti);
			str[7] = sklon.verbSklon.SklonVerb(w, econj.ec_we_they_past, etime.past, true, false, ti);
			str[8] = sklon.verbSklon.SklonVerb(w, econj.ec_i, etime.present, false, false, ti);
			str[9] = sklon.verbSklon.SklonVerb(w, econj.ec_he_she_it, etime.present, false, false, ti);
			str[10] = sklon.verbSklon.SklonVerb(w, econj.ec_you, etime.present, false, false, ti);
			str[11] = sklon.verbSklon.SklonVerb(w, econj.ec_we, etime.present, false, false, ti);
			str[12] = sklon.verbSklon.SklonVerb(w, econj.ec_you_mnog, etime.present, false, false, ti);
			str[13] = sklon.verbSklon.SklonVerb(w, econj.ec_they, etime.present, false, false, ti);
			str[14] = sklon.verbSklon.SklonVerb(w, econj.ec_i, etime.future, false, false, ti);
			str[15] = sklon.verbSklon.SklonVerb(w, econj.ec_he_she_it, etime.future, false, false, ti);
			str[16] = sklon.verbSklon.SklonVerb(w, econj.ec_you, etime.future, false, false, ti);
			str[17] = sklon.verbSklon.SklonVerb(w, econj.ec_we, etime.future, false, false, ti);
			str[18] = sklon.verbSklon.SklonVerb(w, econj.ec_you_mnog, etime.future, false, false, ti);
			str[19] = sklon.verbSklon.SklonVerb(w, econj.ec_they, etime.future, false, false, ti);
			str[20] = sklon.verbSklon.SklonVerb(w, econj.ec_i, etime.future, true, false, ti);
			str[21] = sklon.verbSklon.SklonVerb(w, econj.ec_he_she_it, etime.future, true, false, ti);
			str[22] = sklon.verbSklon.SklonVerb(w, econj.ec_you, etime.future, true, false, ti);
			str[23] = sklon.verbSklon.SklonVerb(w, econj.ec_we, etime.future, true, false, ti);
			str[24] = sklon.verbSklon.SklonVerb(w, econj.ec_you_mnog, etime.future, true, false, ti);
			str[25] = sklon.verbSklon.SklonVerb(w, econj.ec_they, etime.future, true, false, ti);
			return str;
		}

		/// <summary>
		/// Reloads the entry list for the newly selected part of speech and selects its first entry
		/// when there is one.
		/// </summary>
		private void Cb1SelectedIndexChanged(object sender, EventArgs e)
		{
			// Must run before GetElems. GetElems discards the current copies and ind, so edits not
			// yet written back would be lost.
			MoveDataBack();
			GetElems();
			MRedraw();
			if(listBox1.Items.Count != 0) {
				listBox1.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Selects a default detail row, which fires ListBox2SelectedIndexChanged and fills the
		/// forms table. Phrases go to row 1 (whole phrase), and plain entries go to row 4 (the
		/// word).
		/// </summary>
		private void ListBox1SelectedIndexChanged(object sender, EventArgs e)
		{
			MRedraw2();
			if(listBox2.Items.Count != 0) {
				// The row count check guards this access. MRedraw2 leaves listBox2 empty when no
				// entry is selected, so the index -1 is never used here.
				if(phrases[listBox1.SelectedIndex].trans[0].is_phrase) {
					listBox2.SelectedIndex = 1;
				}
				else {
					if(listBox2.Items.Count >= 4) {
						listBox2.SelectedIndex = 4;
					}
				}
			}
		}
		
		/// <summary>
		/// Colours detail rows by position: rows 0-1 red, rows 2-3 black, and every word row from 4
		/// on green.
		/// </summary>
		private void ListBox2DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if(e.Index == -1) return;
			Brush tb;
			// The row index alone picks the colour, because MRedraw2 always writes the four header
			// rows first.
			switch(e.Index) {
				case 0:
				case 1:
					tb = Brushes.Red;
					break;
				case 2:
					tb = Brushes.Black;
					break;
				case 3:
					tb = Brushes.Black;
					break;
				default:
					tb = Brushes.Green;
					break;
			}
			e.Graphics.DrawString(listBox2.Items[e.Index].ToString(),
				e.Font, tb, e.Bounds, StringFormat.GenericDefault);
     		e.DrawFocusRectangle();
		}
		
		/// <summary>
		/// Records the chosen row and redraws the forms. The word-level buttons are enabled only on
		/// rows 4 and up, since the header rows have no word.
		/// </summary>
		private void ListBox2SelectedIndexChanged(object sender, EventArgs e)
		{
			selt = listBox2.SelectedIndex;
			// Resetting to 0 makes the first candidate the one shown before MRedraw3 reads
			// trackBar1.Value.
			trackBar1.Value = 0;
			MRedraw3();
			// The Items.Count check also covers the clearing in MRedraw2, which sets the index to
			// -1.
			if(listBox2.SelectedIndex < 4 || listBox2.Items.Count == 0) {
				button1.Enabled = false;
				button2.Enabled = false;
				button5.Enabled = false;
				checkBox1.Enabled = false;
				skl_free.Enabled = false;				
			}
			else {
				button1.Enabled = true;
				button2.Enabled = true;
				button5.Enabled = true;
				checkBox1.Enabled = true;
				skl_free.Enabled = true;
			}	
		}

		/// <summary>
		/// Searches the whole database for plain variants whose first word equals the selected word
		/// and already has a template. Each match is offered in a yes/no box. Yes copies its
		/// template index into the working copy and redraws. Only plain database variants are
		/// compared, for either kind of selected entry.
		/// </summary>
		private void Button1Click(object sender, EventArgs e)
		{
			if(listBox2.Items.Count == 0) return;
			if(listBox1.SelectedIndex == -1) return;
			TMWord tmp = phrases[listBox1.SelectedIndex];
			int t = listBox2.SelectedIndex - 4;
			int t1, t2;
			bool is_found = false;
			// is_taken stops only the inner loop over one entry's variants. Later entries are
			// still scanned and can prompt again.
			for(t1 = 0; t1 < bse.Count; t1++) {
				bool is_taken = false;
				for(t2 = 0; t2 < bse[t1].trans.Count; t2++) {
					// Phrase variants in the database are skipped, so only standalone words can
					// supply a template.
					if(!bse[t1].trans[t2].is_phrase) {
						if(tmp.trans[0].is_phrase) {
							if(bse[t1].trans[t2].words[0].orig == tmp.trans[0].tphrase.words[t].orig) {
								if(bse[t1].trans[t2].words[0].template_ind != -1) {
									is_found = true;
									DialogResult dr = MessageBox.Show("Найдено :" + Environment.NewLine +
																		bse[t1].trans[t2].words[0].orig + 
																		" " +
																		bse[t1].orig.word + Environment.NewLine +
																		"Использовать это слово?",
																	 "Слово найдено!",
                                                                     MessageBoxButtons.YesNo,
                                                                     MessageBoxIcon.Exclamation,
                                                                     MessageBoxDefaultButton.Button1);
                                    switch(dr) {
                                    	case DialogResult.Yes:
                                    		// Only the working copy changes. The database itself
                                    		// is updated later by MoveDataBack.
                                    		tmp.trans[0].tphrase.words[t].template_ind = bse[t1].trans[t2].words[0].template_ind;
											// Collapses the trackbar range. The redraw then finds
											// the stored template and SklonInfo disables the bar.
											trackBar1.Maximum = 0;
											int cursel = listBox2.SelectedIndex;
											// MRedraw2 clears listBox2, so the row index is saved
											// first and restored after, keeping the same word
											// selected.
											MRedraw2();
											listBox2.SelectedIndex = cursel;
											MRedraw3();
											is_taken = true;
											break;
                                    	case DialogResult.No:
                                    		break;
                                    	case DialogResult.Ignore:
                                    		break;
                                    }
								}
							}
						}
						else {
							if(bse[t1].trans[t2].words[0].orig == tmp.trans[0].wrd && bse[t1].trans[t2].words[0].template_ind != -1) {
								is_found = true;
								DialogResult dr = MessageBox.Show("Найдено :" + Environment.NewLine +
																    bse[t1].trans[t2].words[0].orig + 
																	" " +
																	bse[t1].orig.word + Environment.NewLine +
																	"Использовать это слово?",
																 "Слово найдено!",
                                                                 MessageBoxButtons.YesNo,
                                                                 MessageBoxIcon.Exclamation,
                                                                 MessageBoxDefaultButton.Button1);
				            	switch(dr) {
                                    	case DialogResult.Yes:
                                    		tmp.trans[0].template_ind = bse[t1].trans[t2].words[0].template_ind;
											trackBar1.Maximum = 0;
											int cursel = listBox2.SelectedIndex;
											MRedraw2();
											listBox2.SelectedIndex = cursel;
											MRedraw3();
											is_taken = true;
											break;
                                    	case DialogResult.No:
                                    		break;
                                    	case DialogResult.Ignore:
                                    		break;
                                    }
   							}
						}
					}
					// Leaves this entry's variants once a match has been accepted.
					if(is_taken) break;
				}
			}
			// is_found is set on any templated match, even a declined one, so this message appears
			// only when none exists.
			if(!is_found) {
				MessageBox.Show("Не найдено ни одного слова с таким переводом в базе данных!", "Слово не найдено");
			}
		}

		/// <summary>
		/// Selecting the first entry after load starts the chain that fills the detail rows and the
		/// forms table.
		/// </summary>
		private void SklonPhraseLoad(object sender, EventArgs e)
		{
			if(listBox1.Items.Count > 0) {
				listBox1.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// The Find methods read templs[trackBar1.Value], so redrawing shows the forms for the
		/// candidate under the new position.
		/// </summary>
		private void TrackBar1Scroll(object sender, EventArgs e)
		{
			MRedraw3();
		}

		/// <summary>
		/// Opens the template editor for the selected word's part of speech, prefilled with the
		/// forms currently shown. On OK, the editor's template_ind is stored on the word, and the
		/// view is redrawn whether or not OK was pressed. Nothing happens for the header rows (selt
		/// below 4).
		/// </summary>
		private void Button2Click(object sender, EventArgs e)
		{
			if(listBox1.SelectedIndex == -1) return;
			if(listBox1.Items.Count == 0) return;
			TMWord tmp = phrases[listBox1.SelectedIndex];
			int t, cs;
			string[] skl_b = null;
			if(selt >= 4) {
				etype cur_type;
				if(tmp.trans[0].is_phrase) {
					cur_type = tmp.trans[0].tphrase.words[selt-4].type.main_type;
				}
				else {
					cur_type = tmp.trans[0].type;
				}			
				switch(cur_type) {
					case etype.noun:
						skl_b = FindNounSklons(tmp,selt-4);
						// padeg_txt supplies the case captions, and the type's template manager is
						// handed to the dialog.
						NounForm nf = new NounForm(padeg_txt, sklon.GetTemplateMan(etype.noun));
						for(t = 0; t < 6; t++) {
							nf.tboxs[t].Text = skl_b[t];
							nf.tboxs[t+6].Text = skl_b[t+6];
						}
						// On OK the word gets the dialog's template_ind; the next redraw then
						// treats the word as declined.
						if(nf.ShowDialog() == DialogResult.OK) {
							if(tmp.trans[0].is_phrase) {
								tmp.trans[0].tphrase.words[selt-4].template_ind = nf.template_ind;
							}
							else {
								tmp.trans[0].template_ind = nf.template_ind;
							}
							// Collapses the trackbar range, as in Button1Click.
							trackBar1.Maximum = 0;			
						}
						nf.Dispose();
					break;
					case etype.adjective:
						skl_b = FindAdjSklons(tmp,selt-4);
						AdjectiveForm af = new AdjectiveForm(padeg_txt, sklon.GetTemplateMan(etype.adjective));
						for(t = 0; t < 6; t++) {
							af.tboxs[t].Text = skl_b[t];
							af.tboxs[t+6].Text = skl_b[t+6];
							af.tboxs[t+12].Text = skl_b[t+12];
							af.tboxs[t+18].Text = skl_b[t+18];
						}
						if(af.ShowDialog() == DialogResult.OK) {
							if(tmp.trans[0].is_phrase) {
								tmp.trans[0].tphrase.words[selt-4].template_ind = af.template_ind;
							}
							else {
								tmp.trans[0].template_ind = af.template_ind;
							}
							trackBar1.Maximum = 0;			
						}
						af.Dispose();
					break;
					case etype.numeral:
						skl_b = FindNumSklons(tmp,selt-4);
						NumeralForm numf = new NumeralForm(padeg_txt, sklon.GetTemplateMan(etype.numeral));
						for(t = 0; t < 6; t++) {
							numf.tboxs[t].Text = skl_b[t];
							numf.tboxs[t+6].Text = skl_b[t+6];
							numf.tboxs[t+12].Text = skl_b[t+12];
							numf.tboxs[t+18].Text = skl_b[t+18];
						}
						if(numf.ShowDialog() == DialogResult.OK) {
							if(tmp.trans[0].is_phrase) {
								tmp.trans[0].tphrase.words[selt-4].template_ind = numf.template_ind;
							}
							else {
								tmp.trans[0].template_ind = numf.template_ind;
							}
							trackBar1.Maximum = 0;			
						}
						numf.Dispose();
					break;
					case etype.pronoun:
						skl_b = FindProNounSklons(tmp,selt-4);
						ProNounForm proform = new ProNounForm(padeg_txt, sklon.GetTemplateMan(etype.pronoun));
						for(t = 0; t < 6; t++) {
							proform.tboxs[t].Text = skl_b[t];
							proform.tboxs[t+6].Text = skl_b[t+6];
							proform.tboxs[t+12].Text = skl_b[t+12];
							proform.tboxs[t+18].Text = skl_b[t+18];
						}
						if(proform.ShowDialog() == DialogResult.OK) {
							if(tmp.trans[0].is_phrase) {
								tmp.trans[0].tphrase.words[selt-4].template_ind = proform.template_ind;
							}
							else {
								tmp.trans[0].template_ind = proform.template_ind;
							}
							trackBar1.Maximum = 0;			
						}
						proform.Dispose();
					break;					
					case etype.verb:
						skl_b = FindVerbSklons(tmp,selt-4);
						VerbForm vb = new VerbForm(padeg_txt, sklon.GetTemplateMan(etype.verb));
						for(t = 0; t < 4; t++) {
							vb.tboxs[t].Text = skl_b[t];
							vb.tboxs[t+4].Text = skl_b[t+4];
						}
						// Uses the number of epadeg values (six) as the number of persons per
						// tense. Boxes 8-25 get the present, future and future sov forms in
						// GetSklonVerb's order.
						for(t = 0; t < Enum.GetValues(typeof(epadeg)).Length; t++) {
							vb.tboxs[t+8].Text = skl_b[t+8];
							vb.tboxs[t+8+6].Text = skl_b[t+8+6];
							vb.tboxs[t+8+6+6].Text = skl_b[t+8+6+6];
						}
						if(vb.ShowDialog() == DialogResult.OK) {
							if(tmp.trans[0].is_phrase) {
								tmp.trans[0].tphrase.words[selt-4].template_ind = vb.template_ind;
							}
							else {
								tmp.trans[0].template_ind = vb.template_ind;
							}
							trackBar1.Maximum = 0;			
						}					
						vb.Dispose();
					break;
				}
				// Restores the row after MRedraw2 clears listBox2, so MRedraw3 shows the same
				// word.
				cs = listBox2.SelectedIndex;
				MRedraw2();
				listBox2.SelectedIndex = cs;
				MRedraw3();
			}			
		}
		
		/// <summary>
		/// Plain words are drawn blue with a template and black without one. Phrases are drawn
		/// italic: green, or red when the first untemplated word lacks unchanged. Only the first
		/// untemplated word decides the colour.
		/// </summary>
		private void ListBox1DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if(e.Index == -1) return;
			Brush tb;
			if(phrases[e.Index].trans[0].is_phrase) {
				int t;
				bool is_sk = true;
				// A templated word is skipped. The first untemplated word ends the loop either
				// way, so later words are not examined.
				for(t = 0; t < phrases[e.Index].trans[0].tphrase.words.Count; t++) {
					if(phrases[e.Index].trans[0].tphrase.words[t].template_ind == -1) {
						if(phrases[e.Index].trans[0].tphrase.words[t].prm.find(eparam.unchanged)) {
							break;
						}
						else {
							is_sk = false;
							break;
						}
					}
				}
				if(is_sk) {
					tb = Brushes.Green;
				}
				else {
					tb = Brushes.Red;
				}
				e.Graphics.DrawString(listBox1.Items[e.Index].ToString(),
					italic_fnt, tb, e.Bounds, StringFormat.GenericDefault);
			}
			else {
				if(phrases[e.Index].trans[0].template_ind == -1) {
					tb = Brushes.Black;
				}
				else {
					tb = Brushes.Blue;
				}
				e.Graphics.DrawString(listBox1.Items[e.Index].ToString(),
					e.Font, tb, e.Bounds, StringFormat.GenericDefault);
			}
     		e.DrawFocusRectangle();
		}
		
		/// <summary>
		/// Writes the editable parts of each working copy back into the database variant recorded
		/// in ind. For phrases, this is every word's template index by position and the link list;
		/// for plain entries, the first word's template index. Other fields are not written back,
		/// and phrases and ind must still be the pair built by GetElems.
		/// </summary>
		private void MoveDataBack()
		{
			//Возвращаю данные обратно
			{
				int tr1, tr2;
				for(int i = 0; i < ind.Count; i++) {
					tr1 = ind[i][0];
					tr2 = ind[i][1];
					// phrases[i] and ind[i] describe the same variant because GetElems adds to
					// both in the same step.
					TMWord tmp = phrases[i];
					TBasedb.TtrnsVariant vr = bse[tr1].trans[tr2];
					if(tmp.trans[0].is_phrase) {
						for(int j = 0; j < tmp.trans[0].tphrase.words.Count; j++) {
							// Position j in the copy matches position j in the database variant
							// because GetElems cloned words in order.
							vr.words[j].template_ind = tmp.trans[0].tphrase.words[j].template_ind;
						}
						// Assigns the list reference itself, so the database variant and the
						// working copy share one link list from here on.
						vr.tlinks = tmp.trans[0].tphrase.tlinks;
					}
					else {
						vr.words[0].template_ind = tmp.trans[0].template_ind;
					}
				}				
			}
		}
		
		
		/// <summary>
		/// Writes working copies into the database, then saves the five template sets, the stored
		/// perfective verb forms and the database to files under GlobalParams.db_path.
		/// </summary>
		private void Button4Click(object sender, EventArgs e)
		{
			// Runs first so that bse.Save writes the current template indices and links.
			MoveDataBack();
			sklon.GetTemplateMan(etype.noun).SaveTemplates(GlobalParams.db_path + "base.nouns");
			sklon.GetTemplateMan(etype.pronoun).SaveTemplates(GlobalParams.db_path + "base.pronouns");
			sklon.GetTemplateMan(etype.adjective).SaveTemplates(GlobalParams.db_path + "base.adjs");
			sklon.GetTemplateMan(etype.verb).SaveTemplates(GlobalParams.db_path + "base.verbs");
			sklon.GetTemplateMan(etype.numeral).SaveTemplates(GlobalParams.db_path + "base.nums");
			sklon.verbSklon.saveSovForms();
			// The flag is cleared only for the duration of this Save call and set to true right
			// after.
			TBasedb.is_db_editor = false;
			bse.Save(GlobalParams.db_path + GlobalParams.database);
			TBasedb.is_db_editor = true;
			MessageBox.Show("Сохранено!");
		}

		/// <summary>
		/// Removes the template from the selected word, so the next redraw falls back to the
		/// candidate lookup.
		/// </summary>
		private void Skl_freeClick(object sender, EventArgs e)
		{
			if(listBox1.SelectedIndex == -1) return;
			if(listBox1.Items.Count == 0) return;
			TMWord tmp = phrases[listBox1.SelectedIndex];
			if(selt >= 4) {
				if(tmp.trans[0].is_phrase) {
					tmp.trans[0].tphrase.words[selt-4].template_ind = -1;
				}
				else {
					tmp.trans[0].template_ind = -1;
				}
				// listBox1 colours depend on template indices, so the entry is repainted to show
				// the change.
				listBox1.Invalidate();
				int cs = listBox2.SelectedIndex;
				MRedraw2();
				listBox2.SelectedIndex = cs;
				MRedraw3();
			}									
		}

		/// <summary>
		/// Adds a link between two words of the selected phrase through the PhraseLinks dialog.
		/// Plain entries are refused with an error box.
		/// </summary>
		private void Button3Click(object sender, EventArgs e)
		{
			if(listBox1.SelectedIndex == -1) return;
			TMWord tmp = phrases[listBox1.SelectedIndex];
			if(!tmp.trans[0].is_phrase) {
				MessageBox.Show("Связи между словами можно добавить только во фразе!",
								"Ошибка!",
								MessageBoxButtons.OK,
								MessageBoxIcon.Error,
								MessageBoxDefaultButton.Button1);
				return;
			}
			PhraseLinks pl = new PhraseLinks(tmp.trans[0].tphrase);
			if(pl.ShowDialog() == DialogResult.OK) {
				bool is_add = false;
				for(int i = 0; i < tmp.trans[0].tphrase.tlinks.Count; i++) {
					// Duplicates are detected with TLink's == operator. The loop continues after a
					// match, so every matching entry shows the message.
					if(tmp.trans[0].tphrase.tlinks[i] == pl.link) {
						MessageBox.Show("Такая связь между словами уже задана!",
										"Ошибка!",
										MessageBoxButtons.OK,
										MessageBoxIcon.Error,
										MessageBoxDefaultButton.Button1);
						is_add = true;
					}
				}
				// The link is added only if no existing entry matched, but the view is redrawn in
				// both cases.
				if(!is_add) {
					tmp.trans[0].tphrase.tlinks.Add(pl.link);
				}
				int curr_sel = listBox2.SelectedIndex;
				MRedraw2();
				listBox2.SelectedIndex = curr_sel;
				MRedraw3();
			}
			pl.Dispose();
		}

		/// <summary>
		/// Stores the candidate under the trackbar as the selected word's template. It requires
		/// candidates to exist and the bar to be enabled, which rules out words that already have a
		/// template.
		/// </summary>
		private void Button5Click(object sender, EventArgs e)
		{
			if(listBox1.SelectedIndex == -1) return;
			if(listBox1.Items.Count == 0) return;
			// Returning here avoids indexing an empty templs with trackBar1.Value.
			if(templs.Count == 0) return;
			if(!trackBar1.Enabled) return;
			TMWord tmp = phrases[listBox1.SelectedIndex];
			if(tmp.trans[0].is_phrase) {
				int t = listBox2.SelectedIndex - 4;
				// Word index is row - 4, matching the detail row layout from MRedraw2.
				tmp.trans[0].tphrase.words[t].template_ind = templs[trackBar1.Value];
				trackBar1.Maximum = 0;
				int selected = listBox2.SelectedIndex;
				MRedraw2();
				listBox2.SelectedIndex = selected;
				MRedraw3();
				return;
			}
			tmp.trans[0].template_ind = templs[trackBar1.Value];
			trackBar1.Maximum = 0;
			int curr = listBox2.SelectedIndex;
			MRedraw2();
			listBox2.SelectedIndex = curr;
			MRedraw3();			
		}

		/// <summary>
		/// Stores the perfective infinitive typed in infinBox for the selected verb, then redraws
		/// so the box shows the value now returned by ToSovForm. Button4Click writes these forms
		/// with saveSovForms.
		/// </summary>
		private void Button6Click(object sender, EventArgs e)
		{
			if(listBox1.SelectedIndex == -1) return;
			if(listBox1.Items.Count == 0) return;
			if(infinBox.Text.Length == 0) return;
			TMWord tmp = phrases[listBox1.SelectedIndex];
			if(tmp.trans[0].is_phrase) {
				int t = listBox2.SelectedIndex - 4;
				// Row - 4 picks the phrase word, the same mapping MRedraw3 used when it filled
				// infinBox.
				sklon.verbSklon.SetSovForm(tmp.trans[0].tphrase.words[t].orig, infinBox.Text);
				MRedraw3();
				return;
			}
			sklon.verbSklon.SetSovForm(tmp.trans[0].wrd, infinBox.Text);
			MRedraw3();
		}

		/// <summary>
		/// Deletes the link selected in linksBox from the working copy of the phrase. Plain entries
		/// leave linksBox empty, so the guards return before tlinks is touched.
		/// </summary>
		private void Button7Click(object sender, EventArgs e)
		{
			if(listBox1.SelectedIndex == -1) return;
			if(listBox1.Items.Count == 0) return;
			if(linksBox.Items.Count == 0) return;
			if(linksBox.SelectedIndex == -1) return;
			TMWord tmp = phrases[listBox1.SelectedIndex];
			// linksBox rows are built from tlinks in order, so their indices match one to one.
			tmp.trans[0].tphrase.tlinks.RemoveAt(linksBox.SelectedIndex);
			int curr = listBox2.SelectedIndex;
			MRedraw2();
			listBox2.SelectedIndex = curr;
			MRedraw3();
		}

		/// <summary>
		/// On Enter, selects the first entry whose caption equals the typed text exactly, with case
		/// and spaces significant.
		/// </summary>
		private void TextBox1KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r') {
				if(listBox1.Items.Count != 0) {
					string nm = textBox1.Text;
					for(int i = 0; i < listBox1.Items.Count; i++) {
						// Compares against listBox1 captions, which are the entries' orig values
						// set by MRedraw.
						if(listBox1.Items[i].ToString() == nm) {
							listBox1.SelectedIndex = i;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes every listBox1 caption, one per line, to SavedList.txt in the current directory,
		/// replacing any earlier file.
		/// </summary>
		private void button8_Click(object sender, EventArgs e)
		{
			System.IO.FileStream fs = new System.IO.FileStream("SavedList.txt", System.IO.FileMode.Create,
				System.IO.FileAccess.Write, System.IO.FileShare.Read);	
			// Code page 1251 is the Windows Cyrillic encoding, used here so the Russian captions
			// are written in that single-byte form.
			System.IO.StreamWriter wru = new System.IO.StreamWriter(fs, System.Text.Encoding.GetEncoding(1251));
			for(int i = 0; i < listBox1.Items.Count; i++) {
				wru.WriteLine(listBox1.Items[i].ToString());
			}
			wru.Close();
			fs.Close();
			MessageBox.Show("List Saved");
		}
	}
}
