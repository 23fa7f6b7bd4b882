/*
 * Offers a context-menu item listing the alternative translations of the selected word in a parsed
 * text, and remembers which one the user picked for that word in that sentence. Clicking an entry
 * stores a TPrefTrans in a TPrefTransList. ProcessString later puts each stored choice first among
 * that word's translations and rebuilds the word's type and parameter data. Clearing the text
 * discards every stored choice.
 */
using System.Windows.Forms;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;

namespace RenvaLor
{
public class TransSorter:IGUIModule,IMStrProcessor
{
    /// <summary>
    /// Created once and returned on every call; ReInitMenu only replaces its drop-down entries.
    /// </summary>
    ToolStripMenuItem transMenu;

    TPrefTransList preflist = new TPrefTransList();

    public TransSorter()
    {
        transMenu = new ToolStripMenuItem();
        transMenu.Name = "blockMenu";
        transMenu.Size = new System.Drawing.Size(203, 22);
        transMenu.Text = "Перевод";
        // Bold marks an ordinary choice, and bold underlined marks the one stored as preferred for
        // this word and sentence.
        boldFont = new System.Drawing.Font(transMenu.Font, FontStyle.Bold);
        underFont = new System.Drawing.Font(transMenu.Font, FontStyle.Bold|FontStyle.Underline);
    }

    //Сбрасываем список предпочтений при сбросе всего документа
    public void OnTextClear()
    {
        preflist = new TPrefTransList();
    }

    /// <summary>
    /// Places the item at the bottom of the dynamic context menu, with separators on both sides.
    /// </summary>
    public TInject GetInjection()
    {
        TInject inj = new TInject();
        inj.where = einject.DinamicContextMenu;
        inj.position = emenupos.bottom;
        inj.splitter_after = true;
        inj.splitter_before = true;
        inj.menus = null;
        inj.new_menu_item = null;
     
       
        return inj;
    }

    /// <summary>
    /// Returns null, so no item is shown, when there is no model, the text is unparsed or edited
    /// since parsing, no word is selected, or the word has exactly one translation.
    /// </summary>
    public ToolStripItem ReInitMenu(ITextModel tp, bool eng_active)
    {
        if (tp == null)
            return null;

        if (tp.text_parced == false)
            return null;

        if (tp.after_parce_text_changed == true)
            return null;

        TMWord w;
        w = tp.GetSelectedWord(eng_active);
        if (w == null)
            return null;

        if (w.trans.Count == 1)
            return null;

        //Generate menu tree
        // The choice is recorded for the sentence of the pane the word was selected in.
        SelectedWord pos = eng_active ? tp.pos_en : tp.pos_ru;

        ToolStripMenuItem[] items = new ToolStripMenuItem[w.trans.Count];
        for (int i = 0; i < w.trans.Count; i++)
        {
            items[i] = new ToolStripMenuItem(w.trans[i].wrd);
            TPrefTrans pref;
            // Keyed by the active pane's paragraph and sentence, the word's luid and the
            // translation id; pos.rus goes into rsent.
            pref = new TPrefTrans(pos.par, pos.snt, pos.rus, w.luid,w.trans[i].id);
            items[i].Tag = pref;
            items[i].Click += new EventHandler(this.transMenu_Click);

            if (preflist.Contains(pref))
                items[i].Font = underFont;
            else
                items[i].Font = boldFont;
        }

        // Clearing first keeps the reused item from showing entries of an earlier word.
        transMenu.DropDownItems.Clear();
        transMenu.DropDownItems.AddRange(items);
        return transMenu;
    }

      Font boldFont;
      Font underFont;

    void transMenu_Click(object sender, EventArgs e)
    {
        TPrefTrans trans;
        trans = ((sender as ToolStripMenuItem).Tag as TPrefTrans);
        int k;
        // find ignores the translation id, so any earlier choice for this word in this sentence is
        // dropped.
        k = preflist.find(trans);
        if (k != -1)
        {
            preflist.RemoveAt(k);
        }


        // Underlines each entry whose id equals the clicked one's and resets the rest to bold, so
        // the open menu shows the new choice.
        for (int i = 0; i < transMenu.DropDownItems.Count;i++ )
        {
            if (((sender as ToolStripMenuItem).Tag as TPrefTrans).tid == (transMenu.DropDownItems[i].Tag as TPrefTrans).tid)
            {
                transMenu.DropDownItems[i].Font = underFont;
            }
            else
            {
                transMenu.DropDownItems[i].Font = boldFont;
            }
        }

        preflist.add(trans);

    }

    public void ProcessString(TMStr s, int par, int sent)
    {
        preflist.SortTranses(s, par, sent);
    }

}
    public class TPrefTrans
    {
        public TTranslationId tid;
        public int par;
        public int sent;
        public int rsent;
        public int luid;

        public TPrefTrans(int paragraph,int sentence, int r_sentence,int luid, TTranslationId tid) 
        {
            par = paragraph;
            sent = sentence;
            rsent = r_sentence;
            this.luid = luid;
            this.tid = tid;
        }
        public TPrefTrans() { }
    }

    /// <summary>
    /// add keeps at most one preference per paragraph, sentence and luid; a newer choice replaces
    /// the older one and moves to the end.
    /// </summary>
    public class TPrefTransList
    {
        public List<TPrefTrans> lst =new List<TPrefTrans>();
        List<TPrefTrans> tmp = new List<TPrefTrans>();

        public TPrefTransList() { }

        public void add(TPrefTrans pref)
        {
            int k;
            k = find(pref);
            if(k != -1)
            {
                lst.RemoveAt(k);
            }
            lst.Add(pref);
        }

        /// <summary>
        /// Returns the index of the first entry with the same paragraph, sentence and luid, or -1;
        /// tid and rsent are not compared.
        /// </summary>
        public int find(TPrefTrans pref)
        {
            TPrefTrans trans;
            for (int i = 0; i < lst.Count; i++)
            {
                trans = lst[i];
                if (trans.par == pref.par && trans.sent == pref.sent && trans.luid == pref.luid)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// For example, with entries for (0,2) and (1,2), calling with paragraph 1 and sentence 2
        /// sorts only by the second.
        /// </summary>
        public void SortTranses(TMStr sent, int paragraph, int sentence)
        {
            TPrefTrans trans;
            for (int i = 0; i < lst.Count; i++)
            {
                trans = lst[i];
                if (trans.par == paragraph && trans.sent == sentence)
                {
                    Sort(sent, trans);
                }
            }
        }

        //пытается сортировать переводы одного слова
        void Sort(TMStr sent, TPrefTrans t)
        {
            TMWord w;
            // A choice whose word is not found in this sentence is skipped.
            w = sent.FindWord(t.luid);
            if (w == null)
                return;
            Debug.WriteLine("++" + w.orig);
            Debug.WriteLine("+>" + w.luid);
            w.trans.SetFirst(t.tid);
            // Unless the word's type is fixed, it is rebuilt from the translations in their new
            // order.
            if (w.type.hard_type == false)
            {
                w.type.Clear();
                for (int i = 0; i < w.trans.Count; i++)
                    w.type.add(w.trans[i].type);
            }
            // Parameters are added from the last translation back to the first, so the first
            // translation's come last.
            for (int i = w.trans.Count - 1 ; i >=0 ; i--)
                w.prm.add(w.trans[i].prm);
        }

        public bool Contains(int par,int sent, int rsent, int luid, TTranslationId tid)
        {
            for (int k = 0; k < lst.Count; k++)
                if (lst[k].par == par && lst[k].sent == sent && lst[k].luid == luid && lst[k].tid == tid)
                    return true;
            return false;
        }

        /// <summary>
        /// Matches on paragraph, sentence, luid and translation id; rsent plays no part.
        /// </summary>
        public bool Contains(TPrefTrans pt)
        {
            for (int k = 0; k < lst.Count; k++)
                if (lst[k].par == pt.par && lst[k].sent == pt.sent && lst[k].luid == pt.luid && lst[k].tid == pt.tid)
                    return true;
            return false;
        }

        public void RemoveAt(int i)
        {
            lst.RemoveAt(i);
        }
    }
}
