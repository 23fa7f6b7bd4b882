/*
 * Shows the program's debug log in a read-only rich text box, with known keywords in blue and
 * square brackets in red. The constructor fills a static keyword table from the names of four
 * enums plus fixed Russian phrases, then calls UpdateContent. UpdateContent reads output.txt,
 * builds RTF text, runs ReColor over it and passes the result through MainForm.Rtf1251 before
 * assigning logBox.Rtf. Closing the form only hides it, so the same instance can be shown again
 * and refreshed by calling UpdateContent.
 */
using System.Windows.Forms;
using System.Text;
using System.IO;
using System;
using System.Collections.Generic;

namespace RenvaLor
{
    public class LogViewForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RichTextBox logBox;
        /// <summary>
        /// Only the keys are read, by ReColor; every value is zero. The field is static, so each
        /// new LogViewForm rebuilds the table for all instances.
        /// </summary>
        private static Dictionary<string, int> _keywordMap;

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
            logBox = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // logBox
            // 
            logBox.BackColor = System.Drawing.SystemColors.Window;
            logBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            logBox.Dock = System.Windows.Forms.DockStyle.Fill;
            logBox.Font = new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            logBox.HideSelection = false;
            logBox.Location = new System.Drawing.Point(0, 0);
            logBox.Name = "logBox";
            logBox.ReadOnly = true;
            logBox.Size = new System.Drawing.Size(640, 273);
            logBox.TabIndex = 0;
            logBox.Text = "";
            logBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.logBox_KeyDown);
            // 
            // LogViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 273);
            this.Controls.Add(this.logBox);
            this.Name = "LogViewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Просмотр отладочной информации";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LogViewForm_FormClosing);
            this.ResumeLayout(false);

        }
        public LogViewForm()
        {
            InitializeComponent();
            
            _keywordMap = new Dictionary<string, int>();
            
            // Indexer assignment rather than Add lets a name repeat across enums, or a phrase such
            // as "части речи" appear twice, without throwing.
            foreach (string s in Enum.GetNames(typeof(erod)))
            {
                _keywordMap[s] = 0;
            }
            foreach (string s in Enum.GetNames(typeof(epadeg)))
            {
                _keywordMap[s] = 0;
            }
            foreach (string s in Enum.GetNames(typeof(etype)))
            {
                _keywordMap[s] = 0;
            }
            foreach (string s in Enum.GetNames(typeof(eparam)))
            {
                _keywordMap[s] = 0;
            }

            _keywordMap["name"] = 0;
            _keywordMap["mask"] = 0;
            _keywordMap["Маска"] = 0;
            _keywordMap["маска"] = 0;
            _keywordMap["Замена"] = 0;
            _keywordMap["падеж"] = 0;
            _keywordMap["род"] = 0;
            _keywordMap["множественное число"] = 0;
            _keywordMap["части речи"] = 0;
            _keywordMap["параметры"] = 0;

            _keywordMap["Скрываем"] = 0;
            _keywordMap["Заменяем"] = 0;
            _keywordMap["Вставляем"] = 0;
            _keywordMap["Меняем местами"] = 0;

            
            _keywordMap["часть речи"] = 0;
            _keywordMap["части речи"] = 0;
            _keywordMap["параметру"] = 0;
            _keywordMap["Связываем"] = 0;
            _keywordMap["ОТКЛЮЧЕН"] = 0;
            
            UpdateContent();
        }
                
        public void UpdateContent()
        {
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding(1251);
            // FileMode.Open throws when output.txt is missing from the current directory.
            // FileShare.ReadWrite lets the file be read while another stream still has it open for
            // writing. Disposing the reader also closes this stream.
            FileStream f = new FileStream("output.txt", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            StringBuilder sb = new StringBuilder();
            using (StreamReader s = new StreamReader(f, enc))
            {                
                string l;
                while ((l = s.ReadLine()) != null)
                {
                    sb.Append(l);
                    // Each line ends with an RTF paragraph mark, so a two-line log "a", "b"
                    // becomes "a \par b \par ".
                    sb.Append(" \\par ");
                }                
            }

            // Braces are escaped before the header is inserted, so only the log's own braces
            // become literal; escaping afterwards would break the header's groups.
            sb.Replace("{", "\\{");
            sb.Replace("}", "\\}");
            // Color table entries count from 1 after the empty first entry: index 2 is blue and
            // index 6 is red, the indices ReColor uses.
            sb.Insert(0, @"{\rtf1\ansi\ansicpg1251{\colortbl;\red0\green0\blue0;\red0\green0\blue255;\red0\green255\blue255;\red0\green255\blue0;\red255\green0\blue255;\red255\green0\blue0;\red255\green255\blue0;\red255\green255\blue255;\red45\green205\blue24;}");
            sb.Append("}");

            // Coloring runs after escaping, so the braces Colorer adds stay RTF groups.
            ReColor(sb);     
      
            logBox.Rtf = MainForm.Rtf1251(sb.ToString());
        }

        private static void ReColor(StringBuilder sb)
        {
            foreach (string s in _keywordMap.Keys)
            {
                Colorer(s, 2, sb);
            }
            Colorer("[", 6, sb);
            Colorer("]", 6, sb);
        }
        /// <summary>
        /// Every occurrence is replaced, including inside longer words: with key "род" the text
        /// "народ" becomes "на{\cf2 род}". Keys are applied in the dictionary's enumeration order,
        /// so a key found inside an already wrapped phrase gets a nested group.
        /// </summary>
        private static void Colorer(string s, int color, StringBuilder sb)
        {
            sb.Replace(s, @"{\cf" + color + " " + s + "}");
        }

        private void LogViewForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling and hiding keeps the form and its content alive; F12 in the log box calls
            // Close and also ends up here.
            e.Cancel = true;
            this.Hide();
        }

        private void logBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F12) Close();
        }

    }    

}
