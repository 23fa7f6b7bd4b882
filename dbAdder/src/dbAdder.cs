/*
 * Lets a form act as a pluggable GUI module that adds a context-menu item which opens the form as
 * a modal dialog. GetInjection supplies the initial item, with separators before and after it.
 * ReInitMenu rebuilds the item for the current selection and labels it with the selected word's
 * orig text. Both items send their clicks to MenuClick.
 */
using System;
using System.Windows.Forms;

namespace RenvaLor
{
    public partial class dbAdder : Form, IGUIModule
    {
        public dbAdder()
        {
            InitializeComponent();
        }

        public void OnTextClear() {}

        public TInject GetInjection()
        {
            TInject result = new TInject();
            result.where = einject.DinamicContextMenu;
            result.position = emenupos.bottom;
            result.splitter_after = true;
            result.splitter_before = true;
            result.menus = null;
            ToolStripItem menu = new ToolStripMenuItem("Добавить перевод");
            menu.Click += new EventHandler(MenuClick);
            result.new_menu_item = menu;
            return result;
        }

        public void MenuClick(Object sender, EventArgs e)
        {
            // ShowDialog blocks the menu's click handler until this form is closed.
            ShowDialog();
        }

        public ToolStripItem ReInitMenu(ITextModel tp, bool eng_active)
        {
            TMWord word = tp.GetSelectedWord(eng_active);
            if (word == null) return null;

            // A fresh item is built on each call, so its label always matches the current
            // selection.
            ToolStripItem menu = new ToolStripMenuItem("Добавить перевод: " + word.orig.ToString());
            menu.Click += new EventHandler(MenuClick);

            return menu;
        }
    }
}
