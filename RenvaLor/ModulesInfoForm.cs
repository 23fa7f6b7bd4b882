/*
 * Shows a fixed-size window listing every loaded module with its DLL, file version, company and
 * description, rendered as HTML in an embedded browser. The constructor calls GenHtml once, so the
 * page reflects ModulesFactory.Instance at the moment the form is created; modules loaded later
 * appear only in a new form. GenHtml writes two tables with the same layout. One is built from the
 * modules dictionary, keyed by interface type, and the other from the gui_modules list. Each row
 * reads its metadata from the module's assembly attributes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

namespace RenvaLor
{
    public class ModulesInfoForm : System.Windows.Forms.Form
    {
        public ModulesInfoForm()
        {
            InitializeComponent();
            StringBuilder HTMLcontent = GenHtml();
            // The page is loaded straight from the string. Navigation, drag-and-drop and the
            // context menu are switched off in InitializeComponent, so the page stays a static
            // view.
            webBrowser1.DocumentText = HTMLcontent.ToString();
        }

        private StringBuilder GenHtml()
        {
            StringBuilder text = new StringBuilder();
            // The stylesheet is referenced by an absolute path under the executable's folder; if
            // it is absent the page still renders, unstyled.
            text.Append("<html><head>");
                    // Adding the cascaded style sheet
                    text.Append(@"<link href=""" +
                      System.Windows.Forms.Application.StartupPath +
                      @"\images\ertranslator.css""" +
                      @"text=""text/css"" rel=""stylesheet"" /></head><body>");
                    text.Append("</head><body>");

            // Eight nested divs frame each table for the stylesheet. They are closed by the eight
            // closing tags after the table; the counts must stay equal, or later content nests
            // inside the frame.
            text.Append(@"<div class='outer1'><div class='outer2'><div class='outer3'><div class='outer4'><div class='outer5'><div class='outer6'><div class='outer7'><div class='outer8'> ");
            text.Append("<table width='95%' border=0>");
            text.Append("<tr><td COLSPAN=5><br></td></tr>");
            text.Append("<tr><td COLSPAN=5><H4><center>Элементы алгоритма перевода</center></H4></td></tr>");
            text.Append("<tr><td COLSPAN=5><hr></td></tr>");
            text.Append("<tr>");
            // Column widths are 30, 15, 10 and 20 percent, leaving 25 percent for the description
            // column. COLSPAN=5 on the spacer rows spans all five columns.
            text.Append("<td width='30%' align=center>");
            text.Append("Интерфейс");
            text.Append("</td>");
            text.Append("<td width='15%' align=center>");
            text.Append("Dll");
            text.Append("</td>");
            text.Append("<td width='10%' align=center>");
            text.Append("Версия");
            text.Append("</td>");
            text.Append("<td width='20%' align=center>");
            text.Append("Разработчик");
            text.Append("</td>");
            text.Append("<td align=center>");
            text.Append("Описание");
            text.Append("</td>");            
            text.Append("</tr>");
            text.Append("<tr><td COLSPAN=5><hr></td></tr>");
            // Reused for every attribute lookup in both tables; each lookup overwrites it before
            // it is read.
            object[] attrs;
            // The first cell shows the key type's name from Type.ToString; the other cells come
            // from the ModuleInfo stored under that key.
            foreach (Type key in ModulesFactory.Instance.modules.Keys)
            {
                text.Append("<tr>");

                text.Append("<td>");
                text.Append(key.ToString());
                text.Append("</td>");

                ModuleInfo module=ModulesFactory.Instance.modules[key];
                text.Append("<td>");
                text.Append(module.module_dll);
                text.Append("</td>");

                // GetCustomAttributes returns an empty array, not null, when the assembly lacks
                // the attribute. The Length check therefore chooses between the value and a
                // non-breaking space that keeps the cell from collapsing.
                attrs=module.assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
                text.Append("<td align=center>");
                if (attrs.Length>0)
                {
                    text.Append(((AssemblyFileVersionAttribute)attrs[0]).Version);
                }
                else
                {
                    text.Append("&nbsp;");
                }
                text.Append("</td>");

                attrs=module.assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                text.Append("<td>");
                if (attrs.Length>0)
                {
                    text.Append(((AssemblyCompanyAttribute)attrs[0]).Company);
                }
                else
                {
                    text.Append("&nbsp;");
                }
                text.Append("</td>");

                attrs=module.assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                text.Append("<td>");
                if (attrs.Length>0)
                {
                    text.Append(((AssemblyDescriptionAttribute)attrs[0]).Description);
                }
                else
                {
                    text.Append("&nbsp;");
                }
                text.Append("</td>");
                text.Append("</tr>");
            }
            text.Append("<tr><td COLSPAN=5><br><br></td></tr>");
            text.Append("</table>");
            text.Append("</div></div></div></div></div></div></div></div>");
            text.Append("<br>");

            text.Append(@"<div class='outer1'><div class='outer2'><div class='outer3'><div class='outer4'><div class='outer5'><div class='outer6'><div class='outer7'><div class='outer8'> ");
            text.Append("<table width='95%' border=0>");
            text.Append("<tr><td COLSPAN=5><br></td></tr>");
            text.Append("<tr><td COLSPAN=5><H4><center>Элементы интерфейса пользователя</center></H4></td></tr>");
            text.Append("<tr><td COLSPAN=5><hr></td></tr>");
            text.Append("<tr>");
            text.Append("<td width='30%' align=center>");
            text.Append("Интерфейс");
            text.Append("</td>");
            text.Append("<td width='15%' align=center>");
            text.Append("Dll");
            text.Append("</td>");
            text.Append("<td width='10%' align=center>");
            text.Append("Версия");
            text.Append("</td>");
            text.Append("<td width='20%' align=center>");
            text.Append("Разработчик");
            text.Append("</td>");
            text.Append("<td align=center>");
            text.Append("Описание");
            text.Append("</td>");
            text.Append("</tr>");
            text.Append("<tr><td COLSPAN=5><hr></td></tr>");
                       
            // GUI entries come from a list rather than the dictionary, so repeated entries appear
            // as separate rows. The first cell is whatever TInject.ToString returns.
            foreach (TInject inject in ModulesFactory.Instance.gui_modules)
            {
                text.Append("<tr>");

                text.Append("<td>");
                text.Append(inject.ToString());
                text.Append("</td>");

                ModuleInfo module = inject.moduleInfo;
                text.Append("<td>");
                text.Append(module.module_dll);
                text.Append("</td>");

                // These are the same three lookups as in the first table; a column change must be
                // made in both loops to keep the rows matching the shared header layout.
                attrs = module.assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
                text.Append("<td align=center>");
                if (attrs.Length > 0)
                {
                    text.Append(((AssemblyFileVersionAttribute)attrs[0]).Version);
                }
                else
                {
                    text.Append("&nbsp;");
                }
                text.Append("</td>");

                attrs = module.assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                text.Append("<td>");
                if (attrs.Length > 0)
                {
                    text.Append(((AssemblyCompanyAttribute)attrs[0]).Company);
                }
                else
                {
                    text.Append("&nbsp;");
                }
                text.Append("</td>");

                attrs = module.assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                text.Append("<td>");
                if (attrs.Length > 0)
                {
                    text.Append(((AssemblyDescriptionAttribute)attrs[0]).Description);
                }
                else
                {
                    text.Append("&nbsp;");
                }
                text.Append("</td>");
                text.Append("</tr>");
            }
            text.Append("<tr><td COLSPAN=5><br><br></td></tr>");
            text.Append("</table>");
            text.Append("</div></div></div></div></div></div></div></div>");

            text.Append("</body></html>");
            return text;
        }

        /// <summary>
        /// base.Dispose also disposes the child controls, which releases the browser; components is
        /// disposed only when it has been set.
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
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowNavigation = false;
            this.webBrowser1.AllowWebBrowserDrop = false;
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            this.webBrowser1.Size = new System.Drawing.Size(857, 466);
            this.webBrowser1.TabIndex = 0;
            this.webBrowser1.WebBrowserShortcutsEnabled = false;
            // 
            // ModulesInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(857, 466);
            this.Controls.Add(this.webBrowser1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModulesInfoForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ModulesInfoForm";
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.WebBrowser webBrowser1;
    }
}
