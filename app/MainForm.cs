/*
 * Main translator window, with English text in one pane and its read-only Russian translation in
 * the other. A Translate click copies the English text into the TextTranslator and runs it on a
 * BackgroundWorker. ShowResult then shows the translator's output as RTF and writes the
 * translator's text back into the English pane. One ITextModel is shared by the translator, the
 * GUI modules and the mouse handlers, which store the clicked word positions in it. Module items
 * are placed once in the menus at start-up. Dynamic items in the word menu are rebuilt each time
 * it opens, and clicking one of them retranslates from the already parsed model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace RenvaLor
{
    /// <summary>
    /// Главное окно переводчика: английский текст слева, русский перевод справа.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip mainMenu;
        private System.Windows.Forms.ToolStripMenuItem fileMenu;
        private System.Windows.Forms.ToolStripMenuItem openItem;
        private System.Windows.Forms.ToolStripMenuItem saveItem;
        private System.Windows.Forms.ToolStripMenuItem exitItem;
        private System.Windows.Forms.ToolStripMenuItem translateMenu;
        private System.Windows.Forms.ToolStripMenuItem translateItem;
        private System.Windows.Forms.ToolStripMenuItem clearItem;
        private System.Windows.Forms.ToolStripMenuItem serviceMenu;
        private System.Windows.Forms.ToolStripMenuItem modulesItem;
        private System.Windows.Forms.ToolStripMenuItem logItem;
        private System.Windows.Forms.ToolStripMenuItem dbEditItem;
        private System.Windows.Forms.SplitContainer split;
        private System.Windows.Forms.RichTextBox engBox;
        private System.Windows.Forms.RichTextBox rusBox;
        private System.Windows.Forms.ContextMenuStrip wordMenu;
        private System.Windows.Forms.StatusStrip status;
        private System.Windows.Forms.ToolStripProgressBar progress;
        private System.ComponentModel.BackgroundWorker worker;

        /// <summary>
        /// Created on first use and reused, so each later open only refreshes and shows it.
        /// </summary>
        private LogViewForm logForm;
        /// <summary>
        /// The constructor creates this model and hands it to the translator. Module menus and
        /// mouse selections read and write the same instance.
        /// </summary>
        private ITextModel model;
        private TextTranslator translator;
        // Пункты модулей, которые пересоздаются при каждом открытии контекстного меню.
        private List<ToolStripItem> dinamic_items = new List<ToolStripItem>();

        /// <summary>
        /// Standard designer disposal: components owns the context menu, so it is disposed with the
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.fileMenu = new System.Windows.Forms.ToolStripMenuItem("Файл");
            this.openItem = new System.Windows.Forms.ToolStripMenuItem("Открыть...", null, new EventHandler(this.openItem_Click));
            this.saveItem = new System.Windows.Forms.ToolStripMenuItem("Сохранить...", null, new EventHandler(this.saveItem_Click));
            this.exitItem = new System.Windows.Forms.ToolStripMenuItem("Выход", null, new EventHandler(this.exitItem_Click));
            this.translateMenu = new System.Windows.Forms.ToolStripMenuItem("Перевод");
            this.translateItem = new System.Windows.Forms.ToolStripMenuItem("Перевести", null, new EventHandler(this.translateItem_Click));
            this.clearItem = new System.Windows.Forms.ToolStripMenuItem("Очистить", null, new EventHandler(this.clearItem_Click));
            this.serviceMenu = new System.Windows.Forms.ToolStripMenuItem("Сервис");
            this.modulesItem = new System.Windows.Forms.ToolStripMenuItem("Модули", null, new EventHandler(this.modulesItem_Click));
            this.logItem = new System.Windows.Forms.ToolStripMenuItem("Отладочная информация", null, new EventHandler(this.logItem_Click));
            this.dbEditItem = new System.Windows.Forms.ToolStripMenuItem("Редактор словаря", null, new EventHandler(this.dbEditItem_Click));
            this.split = new System.Windows.Forms.SplitContainer();
            this.engBox = new System.Windows.Forms.RichTextBox();
            this.rusBox = new System.Windows.Forms.RichTextBox();
            this.wordMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.status = new System.Windows.Forms.StatusStrip();
            this.progress = new System.Windows.Forms.ToolStripProgressBar();
            this.worker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.translateItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.fileMenu.DropDownItems.AddRange(new ToolStripItem[] { this.openItem, this.saveItem, new ToolStripSeparator(), this.exitItem });
            this.translateMenu.DropDownItems.AddRange(new ToolStripItem[] { this.translateItem, this.clearItem });
            this.serviceMenu.DropDownItems.AddRange(new ToolStripItem[] { this.dbEditItem, this.modulesItem, this.logItem });
            this.mainMenu.Items.AddRange(new ToolStripItem[] { this.fileMenu, this.translateMenu, this.serviceMenu });
            this.mainMenu.Name = "mainMenu";
            // 
            // engBox, rusBox
            // 
            this.engBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.engBox.Font = new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.engBox.HideSelection = false;
            this.engBox.Name = "engBox";
            this.engBox.ContextMenuStrip = this.wordMenu;
            this.engBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.engBox_MouseDown);
            this.engBox.TextChanged += new System.EventHandler(this.engBox_TextChanged);
            this.rusBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rusBox.Font = this.engBox.Font;
            this.rusBox.HideSelection = false;
            this.rusBox.Name = "rusBox";
            this.rusBox.ReadOnly = true;
            this.rusBox.BackColor = System.Drawing.SystemColors.Window;
            this.rusBox.ContextMenuStrip = this.wordMenu;
            this.rusBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.rusBox_MouseDown);
            // 
            // split
            // 
            this.split.Dock = System.Windows.Forms.DockStyle.Fill;
            this.split.Name = "split";
            this.split.Panel1.Controls.Add(this.engBox);
            this.split.Panel2.Controls.Add(this.rusBox);
            this.split.Size = new System.Drawing.Size(800, 454);
            this.split.SplitterDistance = 400;
            // 
            // wordMenu
            // 
            this.wordMenu.Name = "wordMenu";
            this.wordMenu.Opening += new System.ComponentModel.CancelEventHandler(this.wordMenu_Opening);
            this.wordMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.wordMenu_Closed);
            // 
            // status
            // 
            this.status.Items.Add(this.progress);
            this.status.Name = "status";
            // 
            // worker
            // 
            this.worker.WorkerReportsProgress = true;
            this.worker.WorkerSupportsCancellation = true;
            this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
            this.worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.worker_ProgressChanged);
            this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this.split);
            this.Controls.Add(this.status);
            this.Controls.Add(this.mainMenu);
            this.MainMenuStrip = this.mainMenu;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RenvaLor - англо-русский переводчик";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public MainForm()
        {
            InitializeComponent();
            // InitializeComponent must run before InjectModules, because InjectModules adds items
            // to mainMenu and wordMenu.
            model = new TextModel();
            translator = new TextTranslator(model);
            InjectModules();
        }

        /// <summary>
        /// Размещает пункты GUI-модулей: в главном меню и в контекстном меню слова.
        /// </summary>
        private void InjectModules()
        {
            // Each module says where its item goes: the main menu, the static word menu, or the
            // dynamic word menu (which is handled in wordMenu_Opening).
            foreach (TInject ti in ModulesFactory.Instance.gui_modules)
            {
                if (ti.where == einject.MainMenu)
                {
                    // ti.menus is a path of menu captions walked from the top level downward. For
                    // example, with {"Сервис", "X"} the existing Сервис menu is found, an X
                    // submenu is created under it, and the item is added to X's drop-down.
                    ToolStripItemCollection items = mainMenu.Items;
                    foreach (string name in ti.menus)
                    {
                        ToolStripMenuItem menu = null;
                        // The loop does not break, so the last item with that caption wins. If
                        // that item is not a ToolStripMenuItem, a new menu with the caption is
                        // created.
                        foreach (ToolStripItem item in items)
                            if (item.Text == name) menu = item as ToolStripMenuItem;
                        if (menu == null)
                        {
                            menu = new ToolStripMenuItem(name);
                            items.Add(menu);
                        }
                        items = menu.DropDownItems;
                    }
                    List<ToolStripItem> added = Framed(ti, ti.new_menu_item);
                    // At the top, the framed items go to indices 0, 1, 2 in turn, so the
                    // separators keep their order around the item. Otherwise they are appended at
                    // the end.
                    for (int i = 0; i < added.Count; i++)
                        if (ti.position == emenupos.top) items.Insert(i, added[i]);
                        else items.Add(added[i]);
                }
                else if (ti.where == einject.StaticContextMenu)
                    wordMenu.Items.AddRange(Framed(ti, ti.new_menu_item).ToArray());
            }
        }

        // Пункт модуля с разделителями, которые он просит до и после себя.
        private static List<ToolStripItem> Framed(TInject ti, ToolStripItem item)
        {
            // For example, with splitter_before true and splitter_after false, this returns
            // [separator, item].
            List<ToolStripItem> items = new List<ToolStripItem>();
            if (ti.splitter_before) items.Add(new ToolStripSeparator());
            items.Add(item);
            if (ti.splitter_after) items.Add(new ToolStripSeparator());
            return items;
        }

        private void wordMenu_Opening(object sender, CancelEventArgs e)
        {
            // Only the previous dynamic items are removed; static module items stay in the menu
            // for the whole session.
            foreach (ToolStripItem item in dinamic_items)
                wordMenu.Items.Remove(item);
            dinamic_items.Clear();
            // SourceControl is the box that was right-clicked. It tells each module whether the
            // English or the Russian word is the one in play.
            bool eng_active = wordMenu.SourceControl == engBox;
            foreach (TInject ti in ModulesFactory.Instance.gui_modules)
            {
                if (ti.where != einject.DinamicContextMenu) continue;
                // A module that returns null offers nothing for this word.
                ToolStripItem item = ti.obj.ReInitMenu(model, eng_active);
                if (item != null) dinamic_items.AddRange(Framed(ti, item));
            }
            wordMenu.Items.AddRange(dinamic_items.ToArray());
            // With no items at all, the menu does not open as an empty box.
            e.Cancel = wordMenu.Items.Count == 0;
        }

        // Выбор в меню модуля (блокировка, предпочтительный перевод) меняет перевод: переводим заново,
        // когда обработчик выбранного пункта уже отработал.
        private void wordMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Without a parsed model there is no translation to redo.
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked && model.text_parced)
                BeginInvoke(new MethodInvoker(Retranslate));
        }

        private void Retranslate()
        {
            // Reuses the existing parse, so only the translation is redone. The call runs
            // synchronously on the UI thread, with no worker to report progress or cancellation.
            translator.reparse = false;
            translator.TranslateText(null, null);
            ShowResult();
        }

        // Слово выбирается при нажатии кнопки мыши, до открытия контекстного меню; позиции в модели считаются с 1.
        private void engBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (!model.text_parced) return;
            // The current selection goes in by ref, and whatever GetEngWordPos leaves in it
            // becomes the stored selection.
            SelectedWord sel = model.pos_en;
            model.tpos.GetEngWordPos(model, engBox.GetCharIndexFromPosition(e.Location) + 1, ref sel);
            model.pos_en = sel;
        }

        private void rusBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (!model.text_parced) return;
            SelectedWord sel = model.pos_ru;
            model.tpos.GetRusWordPos(model, rusBox.GetCharIndexFromPosition(e.Location) + 1, ref sel);
            model.pos_ru = sel;
        }

        private void translateItem_Click(object sender, EventArgs e)
        {
            // A second click during translation is ignored; RunWorkerAsync throws while the worker
            // is busy.
            if (worker.IsBusy) return;
            // The text is read here on the UI thread, because the worker thread must not touch
            // controls.
            translator.txt = engBox.Text;
            translator.reparse = true;
            worker.RunWorkerAsync();
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. The worker and its event args let the translator report
            // progress and see a cancellation request.
            translator.TranslateText(worker, e);
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The progress bar's default maximum is 100, and a larger Value throws, so reported
            // values are clamped.
            progress.Value = Math.Min(100, e.ProgressPercentage);
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            progress.Value = 0;
            // On an error the previous panes are left unchanged.
            if (e.Error != null)
            {
                System.Diagnostics.Debug.WriteLine(e.Error.ToString());
                MessageBox.Show(e.Error.Message, "Ошибка перевода", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A cancelled run or a null output also keeps the old display.
            if (!e.Cancelled && translator.output != null) ShowResult();
        }

        /// <summary>
        /// RichTextBox под Mono читает RTF только в ASCII: русские буквы передаются байтами кодовой страницы 1251.
        /// </summary>
        public static string Rtf1251(string rtf)
        {
            StringBuilder ascii = new StringBuilder();
            // Each character is encoded to a code page 1251 byte. Bytes below 128 pass through as
            // is, and others become an RTF hex escape: byte 233 becomes \'e9.
            foreach (byte b in Encoding.GetEncoding(1251).GetBytes(rtf))
                if (b < 128) ascii.Append((char)b);
                else ascii.Append("\\'" + b.ToString("x2"));
            return ascii.ToString();
        }

        private void ShowResult()
        {
            // Setting engBox.Text raises TextChanged, which marks the text as changed after
            // parsing. The flag is reset only after that, so a freshly shown result does not count
            // as edited.
            rusBox.Rtf = Rtf1251(translator.output.ToString());
            engBox.Text = translator.txt;
            model.after_parce_text_changed = false;
        }

        // Правка английского текста после разбора: модули не предлагают выбор по устаревшему переводу.
        private void engBox_TextChanged(object sender, EventArgs e)
        {
            // Before any parse there is no translation to go stale, so the flag is only set once
            // parsing has happened.
            if (model.text_parced) model.after_parce_text_changed = true;
        }

        private void clearItem_Click(object sender, EventArgs e)
        {
            // Model, English pane and translation pane are cleared together, so no word positions
            // are left pointing into removed text.
            model.Clear();
            engBox.Clear();
            rusBox.Clear();
        }

        private void openItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = GlobalParams.OpenFDEditorFilter;
            if (dlg.ShowDialog(this) != DialogResult.OK) return;
            OpenFile(dlg.FileName, dlg.FilterIndex);
        }

        /// <summary>
        /// Открывает проект (.ert) с его переводом или исходный текст (.txt, .rtf); index - номер фильтра OpenFDEditorFilter.
        /// </summary>
        public void OpenFile(string filename, int index)
        {
            // Filter 1 is a saved project. If it holds no parsed text, the method returns with
            // only the translation pane cleared.
            if (index == 1)
            {
                model.Load(filename);
                rusBox.Clear();
                if (!model.text_parced) return;
                // The translation is rebuilt from the loaded model, and the English text is
                // recreated from the model too, so both panes match the project.
                translator.ConvertText();
                translator.txt = model.ReCreateEngText().ToString();
                ShowResult();
                return;
            }
            // Any other filter loads a raw text, which has not been parsed yet, so the old model
            // is dropped. Filter 3 reads the file as RTF, and everything else as plain text.
            model.Clear();
            rusBox.Clear();
            if (index == 3) engBox.LoadFile(filename, RichTextBoxStreamType.RichText);
            else engBox.Text = File.ReadAllText(filename);
        }

        private void saveItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = GlobalParams.SaveFDEditorFilter;
            if (dlg.ShowDialog(this) != DialogResult.OK) return;
            SaveFile(dlg.FileName, dlg.FilterIndex);
        }

        /// <summary>
        /// Сохраняет по номеру фильтра SaveFDEditorFilter: проект, исходный текст (txt, rtf) или перевод (txt, rtf).
        /// </summary>
        public void SaveFile(string filename, int index)
        {
            // Filter indices outside 1 to 5 save nothing. The translation filters 4 and 5 also
            // save nothing until the text has been parsed.
            switch (index)
            {
                case 1:
                    model.Save(filename);
                    break;
                case 2:
                    File.WriteAllText(filename, engBox.Text);
                    break;
                case 3:
                    engBox.SaveFile(filename, RichTextBoxStreamType.RichText);
                    break;
                case 4:
                    if (model.text_parced)
                    {
                        File.WriteAllText(filename, ModulesFactory.GetModule<ITextGenerator>().ConvertText(model, etextmode.text).ToString());
                        // Генерация текста переписала позиции слов перевода; возвращаем позиции показанного RTF.
                        translator.ConvertText();
                    }
                    break;
                case 5:
                    if (model.text_parced)
                        File.WriteAllText(filename, ModulesFactory.GetModule<ITextGenerator>().ConvertText(model, etextmode.rtf).ToString(), Encoding.GetEncoding(1251));
                    break;
            }
        }

        private void modulesItem_Click(object sender, EventArgs e)
        {
            // The modules dialog is modal. The dictionary editor opened below is modeless, and a
            // new one is created on each click.
            new ModulesInfoForm().ShowDialog(this);
        }

        private void logItem_Click(object sender, EventArgs e)
        {
            if (logForm == null) logForm = new LogViewForm();
            logForm.UpdateContent();
            logForm.Show(this);
        }

        private void dbEditItem_Click(object sender, EventArgs e)
        {
            new BaseEditor2().Show(this);
        }

        private void exitItem_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
