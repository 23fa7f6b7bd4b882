/*
 * Keeps a list of translation blocks and strips blocked variants from parsed words. Each block
 * forbids one translation variant id for the whole text, a paragraph, a sentence or a single word.
 * ReInitMenu looks up the selected word's variants and builds a submenu per variant, with one item
 * per scope; each item's Tag holds a TransBlock, and clicking the item toggles that block in
 * blockslist. ProcessString then runs BlockTranslations on a sentence, which asks is_blocked about
 * every variant of every word and rebuilds the word's type list from the variants that remain.
 * Blocks compare by value, so a freshly built Tag matches a stored block.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RenvaLor
{
/// <summary>
/// Holds blocks in insertion order, and Add does not prevent duplicates. Count is marked XmlIgnore,
/// so when XmlSerializer is used only the public blocks field carries the data.
/// </summary>
public class TransBlockerList
{
	public List<TransBlock> blocks = new List<TransBlock>();

	public TransBlockerList() { }

	public void Add(TransBlock blk)
	{
		blocks.Add(blk);
	}

	/// <summary>
	/// Removes only the first block equal by value through TransBlock's == operator, so a block
	/// added twice is still present once afterwards.
	/// </summary>
	public void Del(TransBlock blk)
	{
		for(int i = 0; i < Count; i++)
		{
			if(blocks[i] == blk)
			{
				blocks.RemoveAt(i);
				return;
			}
		}
	}


	public List<TransBlock> GetAllBlocks(int paragraph, int sentence)
	{
		int i;
		List<TransBlock> ret = new List<TransBlock>();
		for(i = 0; i < blocks.Count; i++)
		{
			TransBlock blk = blocks[i];
			// Selects sentence-level and word-level blocks for this position, paragraph blocks of
			// this paragraph and every text block.
			if((blk.par == paragraph && (blk.sent == sentence || blk.block_type == eblock.paragraph)) || blk.block_type == eblock.text)
			{
				ret.Add(blk);
			}
		}
		// Callers get null instead of an empty list and must check for it.
		if(ret.Count == 0)
		{
			ret = null;
		}
		return ret;
	}

	/// <summary>
	/// Each block type checks only its own scope fields. For example, a paragraph block for
	/// paragraph 3 blocks the id in every sentence and word of paragraph 3, whatever its sent and
	/// word fields hold.
	/// </summary>
	public bool is_blocked(int paragraph, int sentence, int word, TTranslationId id)
	{
		for(int i = 0; i < blocks.Count; i++)
		{
			TransBlock blk = blocks[i];
			switch(blk.block_type)
			{
				case eblock.text:
					if(blk.id == id)
					{
						return true;
					}
					break;
				case eblock.paragraph:
					if(blk.par == paragraph && blk.id == id)
					{
						return true;
					}
					break;
				case eblock.sentence:
					if(blk.par == paragraph && blk.sent == sentence && blk.id == id)
					{
						return true;
					}
					break;
				// The word field is compared with the luid the caller passes; BlockTranslations
				// passes the word's luid, and ReInitMenu records the same luid.
				case eblock.word:
					if(blk.par == paragraph && blk.sent == sentence && blk.word == word && blk.id == id)
					{
						return true;
					}
					break;
			}
		}
		return false;
	}

	[XmlIgnore]
	public int Count { get { return blocks.Count; } }
	public TransBlock this[int ind] { get { return blocks[ind]; } }

	/// <summary>
	/// Uses value equality, so a new TransBlock with the same type, id, par, sent and word counts
	/// as set; mode is not compared.
	/// </summary>
	public bool IsSetBlock(TransBlock ttb)
	{
		for(int i = 0; i < Count; i++)
		{
			if(this[i] == ttb)
			{
				return true;
			}
		}
		return false;
	}

	public void Clear()
	{
		blocks.Clear();
	}

	public void delByType(eblock delblock)
	{
		for(int i = 0; i < Count; i++)
		{
			if(this[i].block_type == delblock)
			{
				// The i-- keeps the index on the element that shifted into slot i; without it, two
				// adjacent matches at 2 and 3 would leave the second one in place.
				blocks.RemoveAt(i);
				i--;
			}
		}
	}
}

/// <summary>
/// Constructors set only the fields their scope uses and leave the rest at 0, and equality still
/// compares those zeros.
/// </summary>
public class TransBlock
{
	public eblock block_type;
	public ebmode mode;
	public int par;
	public int sent;
	/// <summary>
	/// Holds the word's luid, and is only set for word blocks.
	/// </summary>
	public int word; // sword luid
	public TTranslationId id;

	/// <summary>
	/// Leaves every field at its default; XmlSerializer needs a public parameterless constructor.
	/// </summary>
	public TransBlock()
	{
	}

	public TransBlock(TTranslationId id)
	{
		block_type = eblock.text;
		this.id = id;
	}

	public TransBlock(int paragraph, TTranslationId id)
	{
		block_type = eblock.paragraph;
		par = paragraph;
		this.id = id;
	}

	public TransBlock(int paragraph, int sentence, TTranslationId id)
	{
		block_type = eblock.sentence;
		par = paragraph;
		sent = sentence;
		this.id = id;
	}

	public TransBlock(int paragraph, int sentence, int word_luid, TTranslationId id)
	{
		block_type = eblock.word;
		par = paragraph;
		sent = sentence;
		word = word_luid;
		this.id = id;
	}
	
	public static bool operator ==(TransBlock rhs1, TransBlock rhs2)
	{
		// Catches two nulls and the same instance; the object casts on the next line keep the null
		// checks from calling this operator again.
		if(Object.ReferenceEquals(rhs1, rhs2)) return true;
		if((object)rhs1==null || (object)rhs2==null) return false;
		return(rhs1.block_type == rhs2.block_type &&
			   rhs1.id == rhs2.id &&
			   rhs1.par == rhs2.par &&
			   rhs1.sent == rhs2.sent &&
			   rhs1.word == rhs2.word);
	}

	public override bool Equals(Object o)
	{
		return this == (TransBlock)o;
	}

	public override int GetHashCode()
	{
		return(
			word.GetHashCode() + 
			sent.GetHashCode() +
			par.GetHashCode() +
			mode.GetHashCode() +
			id.GetHashCode() +
			block_type.GetHashCode()
			);
	}
	
	public static bool operator !=(TransBlock rhs1, TransBlock rhs2)
	{
		return !(rhs1 == rhs2);
	}
}



/// <summary>
/// The menu item is created once here and reused, and ReInitMenu replaces its drop-down items on
/// each call.
/// </summary>
public class TransBlocker : ISaveable, ILoadable, IMStrProcessor, IGUIModule
{
	public TransBlockerList blockslist = new TransBlockerList();
	private ToolStripMenuItem blockMenu;

	public TransBlocker()
	{
		this.blockMenu = new ToolStripMenuItem();
		this.blockMenu.Name = "blockMenu";
		this.blockMenu.Size = new System.Drawing.Size(203, 22);
		this.blockMenu.Text = "Блокировка переводов";
	}

	public void Load(string filename)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	public void Save(string filename)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	/// <summary>
	/// The debug dump runs only when at least one variant was removed.
	/// </summary>
	public void ProcessString(TMStr s, int par, int sent)
	{
		if(BlockTranslations(s, par, sent))
		{
			DebugFuncs.TMStrSimpleOut(s, "------------------ После применения блокировок -----------------");
		}
	}

	public bool BlockTranslations(TMStr s, int par, int snt)
	{
		int w, ind;
		TMWord wrd;
		bool removed;
		bool ret = false;
		for(w = 0; w < s.Count; w++)
		{
			// Segments are skipped; only words carry translation variants.
			if(s.str[w].is_segment == false) // if word
			{
				wrd = s[w];
				removed = false;
				for(ind = 0; ind < wrd.trans.Count; ind++)
				{
					if(blockslist.is_blocked(par, snt, wrd.luid, wrd.trans[ind].id))
					{
						removed = true;
						ret = true;
						wrd.trans.trans.RemoveAt(ind);
						// Steps back so the variant shifted into this slot is checked. With
						// variants A, B, C and B blocked, ind 1 removes B, goes back to 0, then
						// advances to 1 and checks C.
						ind--;
					}
				}
				if(removed)
				{
					// The type list is rebuilt from the surviving variants only when something was
					// removed. The method returns true if any word lost a variant.
					wrd.type.Clear();

					for(ind = 0; ind < wrd.trans.Count; ind++)
					{
						wrd.type.add(wrd.trans[ind].type);
						wrd.prm.add(wrd.trans[ind].prm);
					}
				}
			}
		}
		return ret;
	}

	public void OnTextClear()
	{
		// A new list is made so positions blocked in the old text do not apply to the new one.
		blockslist = new TransBlockerList();
	}

	public TInject GetInjection()
	{
		// Asks for a place at the top of the dynamic context menu, with separators before and
		// after; the item itself comes from ReInitMenu.
		TInject ret = new TInject();
		ret.where = einject.DinamicContextMenu;
		ret.position = emenupos.top;
		ret.splitter_after = true;
		ret.splitter_before = true;
		ret.menus = null;
		ret.new_menu_item = null;
		return ret;
	}
	
	public ToolStripItem ReInitMenu(ITextModel tp, bool eng_active)
	{
		TMWord tw = null;
		#region Проверка
		if(tp == null) return null;
		if(tp.text_parced == false) return null;
		if(tp.after_parce_text_changed) return null;
		tw = tp.GetSelectedWord(eng_active);
		if(tw == null) return null;
		#endregion Проверка
		// The block is recorded for the sentence of the pane the word was selected in.
		SelectedWord pos = eng_active ? tp.pos_en : tp.pos_ru;

		// The lookup runs on a new word built from the selected word's orig and luid, and the
		// variants are read from that clone.
		TMWord clone_word = new TMWord(tw.orig);
		clone_word.luid = tw.luid;
		// Only an all_capital capitalisation is carried to the clone before the lookup.
		if(tw.prm.capital.value == ecapital.all_capital)
		{
			clone_word.prm.add(tw.prm.capital);
		}
		ModulesFactory.GetModule<IWordTranslator>().FindWordTrans(clone_word, true);
		ToolStripMenuItem[] menus = new ToolStripMenuItem[clone_word.trans.Count];
		
		
		// A single variant or none gives no menu.
		if(clone_word.trans.Count <= 1)
		{
			return null;
		}

		ToolStripMenuItem tsmi;

		// Each variant gets four scope items. Their Checked state comes from IsSetBlock, which
		// matches the freshly built Tag against the stored blocks by value.
		for(int v = 0; v < clone_word.trans.Count; v++)
		{
			menus[v] = new ToolStripMenuItem(clone_word.trans[v].wrd);
			menus[v].Tag = v;


			tsmi = new ToolStripMenuItem("Для всего текста");
			tsmi.Tag = new TransBlock(clone_word.trans[v].id);
			tsmi.Click += this.blockMenu_Click;
			tsmi.Checked = this.blockslist.IsSetBlock((TransBlock)tsmi.Tag);
			menus[v].DropDownItems.Add(tsmi);

			tsmi = new ToolStripMenuItem("Для текущего абзаца");
			tsmi.Tag = new TransBlock(pos.par, clone_word.trans[v].id);
			tsmi.Click += this.blockMenu_Click;
			tsmi.Checked = this.blockslist.IsSetBlock((TransBlock)tsmi.Tag);
			menus[v].DropDownItems.Add(tsmi);

			tsmi = new ToolStripMenuItem("Для текущего предложения");
			tsmi.Tag = new TransBlock(pos.par, pos.snt, clone_word.trans[v].id);
			tsmi.Click += this.blockMenu_Click;
			tsmi.Checked = this.blockslist.IsSetBlock((TransBlock)tsmi.Tag);
			menus[v].DropDownItems.Add(tsmi);

			tsmi = new ToolStripMenuItem("Для текущего слова");
			tsmi.Tag = new TransBlock(pos.par, pos.snt, clone_word.luid, clone_word.trans[v].id);
			tsmi.Click += this.blockMenu_Click;
			tsmi.Checked = this.blockslist.IsSetBlock((TransBlock)tsmi.Tag);
			menus[v].DropDownItems.Add(tsmi);

		}

		// Old items are cleared first so the previous word's variants do not stay in the menu.
		blockMenu.DropDownItems.Clear();
		blockMenu.DropDownItems.AddRange(menus);
		return blockMenu;
	}

	/// <summary>
	/// Toggles the block: the Tag is removed if an equal block is stored, otherwise the Tag
	/// instance itself is added. The check mark is updated to match.
	/// </summary>
	void blockMenu_Click(object sender, EventArgs e)
	{
		if(this.blockslist.IsSetBlock((TransBlock)((ToolStripMenuItem)sender).Tag))
		{
			this.blockslist.Del((TransBlock)((ToolStripMenuItem)sender).Tag);
			((ToolStripMenuItem)sender).Checked = false;
		}
		else
		{
			this.blockslist.Add((TransBlock)((ToolStripMenuItem)sender).Tag);
			((ToolStripMenuItem)sender).Checked = true;
		}
	}

}
}
