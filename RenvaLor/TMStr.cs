/*
 * Holds a sentence as a word list plus a position list, str, whose entries point either into words
 * or into seg, a list of segments that each group a run of positions under one word of their own.
 * Links between entries are kept in TstrLink as from/to indices; forwardlink marks the from end
 * and backlink the to end as a segment index, as GetWordByLink reads them. CreateSegment cuts a
 * range out of str into a new TSegment and leaves one segment entry in its place, while delete
 * removes one entry and renumbers indices in str, in every segment and in the links. TRStr
 * flattens a TMStr into a plain word list, expanding segments recursively, skipping hidden entries
 * and turning link and segment references into luids. TMStr.Clone copies words, positions and
 * segments deeply and re-points each segment at the new copy.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics;

namespace RenvaLor
{
	/// <summary>
	/// List of TLink where both add overloads skip a link that List.Contains already finds, so what
	/// counts as a duplicate is decided by TLink's equality.
	/// </summary>
	public class TstrLink : ICloneable
	{
		public List<TLink> links;

		public int Count
		{
			get
			{
				return links.Count;
			}
		}
		
		public object Clone()
		{
			// Sized to the current count, and each link is cloned, so changing the copy's links
			// leaves the original's untouched.
			TstrLink l = new TstrLink(links.Count);
			for (int i = 0; i < links.Count; i++)
				l.links.Add((TLink)links[i].Clone());
			return l;
		}
		public TstrLink()
		{
			links = new List<TLink>();
		}
		public TstrLink(int count)
		{
			links = new List<TLink>(count);
		}
		public void add(int from, int to, bool back, bool forw)
		{
			// A fresh TLink is built only to compare; it is stored only when no equal link is
			// present.
			TLink l = new TLink(from, to, back, forw);
			if (!links.Contains(l))
				links.Add(l);
		}
        public void add(TLink lnk)
        {
            if (!links.Contains(lnk))
                links.Add(lnk);
        }
        public void del(int from, int to, bool back, bool forw)
        {
            // Removes the first link equal to the freshly built one; nothing happens when none
            // matches.
            TLink l = new TLink(from, to, back, forw);
            links.Remove(l);
        }
        public void del(TLink lnk)
        {
            links.Remove(lnk);
        }
        public void RemoveAt(int ind)
        {
            links.RemoveAt(ind);
        }
		public TLink this[int ind]
		{
			get
			{
				// Checked here so the exception message carries the class name instead of coming
				// straight from List.
				if (ind < 0 || ind >= links.Count)
					throw new ArgumentOutOfRangeException(classname + "this[]" + ERTErrors.outofbounds);
				return links[ind];
			}
		}
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			// Links are joined with "; " and no separator follows the last one.
			for (int i = 0; i < links.Count; i++)
			{
				sb.Append(links[i].ToString());
				if (i != links.Count - 1)
					sb.Append("; ");
			}

			return sb.ToString();
		}
		private static string classname = "TstrLink.";
	}
	
    /// <summary>
    /// ind indexes the parent's words when is_segment is false and the parent's seg list when it is
    /// true.
    /// </summary>
    public class TIndInfo:ICloneable
    { public int ind;
      public bool is_segment;
	  
		public TIndInfo()
		{
		}
		public TIndInfo(int k)
        { ind = k;
        }

        public object Clone()
        {
            TIndInfo indi = new TIndInfo();
            indi.ind = ind;
            indi.is_segment = is_segment;
            return indi;
        }

		public override string ToString()
		{
            StringBuilder sb = new StringBuilder();

            sb.Append("(");
            sb.Append(ind);
            sb.Append(")");

            if (is_segment)
                sb.Append(", segment");

			return sb.ToString();
		}
    }

    /// <summary>
    /// A group of positions taken out of a TMStr; str holds those entries, word is the segment's
    /// own word, and main_wrd is the word chosen from the group by main_wrd_pos.
    /// </summary>
    public class TSegment : ICloneable
    {
		[XmlIgnore]
		public TMStr main_str;
        public List<TIndInfo> str;
        public TMWord word;
		[XmlIgnore]
		public TMWord main_wrd;
        public TPos main_wrd_pos;
		public String SegmentName;
		public String SegmentMask;
		[XmlIgnore]
		private static string classname = "TSegment.";

		// Written in place of level: its setter needs main_str, which is not saved.
		[XmlElement("level")]
		public int _level;

		[XmlIgnore]
		public int level
		{
			get
			{
				return _level;
			}
			// Each child segment entry gets its level raised by one through this same setter, so
			// the increase cascades down. Example: G is nested in C, so creating C set G to 1;
			// creating S over C then sets S to 0, C to 1 and G to 2. main_str must be set, or
			// child lookups fail.
			set
			{
                _level = value;

				for (int i = 0; i < str.Count; i++)
					if (str[i].is_segment)
						main_str.seg[str[i].ind].level += 1;
			}
		}

		public TSegment()
		{
		}

		/// <summary>
		/// main_wrd stays null until SetMainWord runs; str_inds becomes the segment's list without
		/// being copied.
		/// </summary>
		public TSegment(TMStr main_str, List<TIndInfo> str_inds)
		{
			word = new TMWord();
			main_wrd = null;
            this.main_str = main_str;
			str = str_inds;
			main_wrd_pos = new TPos();
		}

		/// <summary>
		/// A nested segment entry yields that segment's word; a plain entry yields the parent's
		/// word at that index.
		/// </summary>
		public TMWord this[int ind]
		{
			get
			{
				if (str[ind].is_segment)
					return main_str.seg[str[ind].ind].word;
				return main_str.words[str[ind].ind];
			}
		}

        public int Count
        {
            get
            {
                return str.Count;
            }
        }

		/// <summary>
		/// Nested segments are printed recursively with their level in brackets.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < Count; i++)
			{
				if (str[i].is_segment)
				{
					sb.Append(this[i].orig);
					sb.Append("[level=");
					sb.Append(main_str.seg[str[i].ind].level.ToString());
					sb.Append(": ");
					sb.Append(main_str.seg[str[i].ind].ToString());
					sb.Append("] ");
				}
				else
					sb.Append(this[i].orig);
				if (i != Count - 1)
					sb.Append(", ");
			}

			return sb.ToString();
		}

        public void SetMainWord()
        {
            // The position is worked out from main_wrd_pos, given the last valid index of this
            // segment's entries; anything outside str throws.
            int main_pos = main_wrd_pos.GetNumFromPos(str.Count - 1);

            if (main_pos < 0 || main_pos >= str.Count)
                throw new ArgumentOutOfRangeException(classname + "SetMainWord" + ERTErrors.outofbounds + " - главное слово находится за границей массива слов");

            // When the chosen entry is itself a segment, its main_wrd is taken, so the choice
            // follows down to a real word once the nested segment has been resolved.
            if (str[main_pos].is_segment)
                main_wrd = main_str.seg[str[main_pos].ind].main_wrd;
            else
                main_wrd = main_str.words[str[main_pos].ind];
        }

        /// <summary>
        /// main_str and main_wrd are left unset here; TMStr.Clone assigns main_str and then calls
        /// SetMainWord.
        /// </summary>
        public object Clone()
        {
            TSegment seg = new TSegment();
            seg.SegmentName = SegmentName;
            seg.SegmentMask = SegmentMask;
            seg.word = (TMWord)word.Clone();
            seg.main_wrd_pos = (TPos)main_wrd_pos.Clone();
            seg.str = new List<TIndInfo>(str.Count);
            for (int i = 0; i < str.Count; i++)
                seg.str.Add((TIndInfo)str[i].Clone());

            return seg;
        }

    }
	
	public class TMStr : ICloneable
    {
		public bool set_first_word_capital;
		public List<TMWord> words;
        public TstrLink links;
		/// <summary>
		/// Reading order of the sentence; each entry points into words or seg, and the indexer
		/// resolves it.
		/// </summary>
		public List<TIndInfo> str;
		public List<TSegment> seg;

		/// <summary>
		/// Highest luid handed out so far; next_luid raises it before returning.
		/// </summary>
		public int last_luid;
		public int Count
		{
			get
			{
				return str.Count;
			}
		}

        /// <summary>
        /// Luids become the word indices. Example: with 3 words the luids are 0, 1 and 2, last_luid
        /// is 3, and the next next_luid read returns 4.
        /// </summary>
        public void SetLuids()
        {
            for (int i = 0; i < words.Count; i++)
                words[i].luid = i;

            last_luid = words.Count;
        }

        public int[] text_pos = new int[2];

        /// <summary>
        /// Chooses whether the indexer returns a segment's own word or its main_wrd for segment
        /// entries.
        /// </summary>
        [XmlIgnore]
        public bool use_virtual_wrd_segment = true;

		public TMStr()
		{
            words = new List<TMWord>();
			str = new List<TIndInfo>();
			links = new TstrLink();
			seg = new List<TSegment>();
		}
        /// <summary>
        /// Every word gets its own entry in str in the same order, the first word is marked
        /// first_word, and luids are set to the word indices.
        /// </summary>
        public TMStr(List<TMWord> tmw)
        {
			words = tmw;
            if (words.Count > 0)
                words[0].prm.add(eparam.first_word);
            str = new List<TIndInfo>();
            links = new TstrLink();
            seg = new List<TSegment>();
            for (int i = 0; i < words.Count; i++)
                str.Add(new TIndInfo(i));
            SetLuids();

        }

		public TMWord this[int ind]
		{
			get
			{
				if (str[ind].is_segment)
				{
                    if (use_virtual_wrd_segment)
                        return seg[str[ind].ind].word;
                    else
                        return seg[str[ind].ind].main_wrd;
				}
				return words[str[ind].ind];
			}
		}

		/// <summary>
		/// Reading this property changes state: every read consumes one luid.
		/// </summary>
		[XmlIgnore]
		public int next_luid
		{
			get
			{
				last_luid++;
				return last_luid;
			}
		}
		/// <summary>
		/// Only words is searched, so segment words are not found; null when no luid matches.
		/// </summary>
		public TMWord FindWord(int word_luid)
		{
			for (int i = 0; i < words.Count; i++)
				if (words[i].luid == word_luid)
					return words[i];
			return null;
		}
		public void RememberTransCount()
		{
			for (int i = 0; i < words.Count; i++)
				words[i].RememberTransCount();
		}

        /// <summary>
        /// Shared buffer reused by MakeString on each call.
        /// </summary>
        private StringBuilder tmp_sb = new StringBuilder();
		public void delete(int ind)
		{
			if (ind < 0 || ind >= str.Count)
				throw new ArgumentOutOfRangeException(classname + "delete()" + ERTErrors.outofbounds);

            // index is the entry's slot in words or seg, which is what other entries and the links
            // refer to.
            int index = str[ind].ind;
            TTextPosition tp = this[ind].text;
            TMWord wrd;
            // When the removed entry had trailing spaces and its left neighbour had none, the
            // neighbour takes them together with the sentence_end and paragraph marks, so the
            // break is not lost.
            if (ind - 1 >= 0)
            {
                wrd = this[ind - 1];
                if (tp.spaces_after != 0 && wrd.text.spaces_after == 0)
                {
                    wrd.text.spaces_after = tp.spaces_after;
                    wrd.text.sentence_end = tp.sentence_end;
                    wrd.text.paragraph = tp.paragraph;
                }
            }
            if (ind + 1 < Count)
            {
                wrd = this[ind + 1];
                // Likewise the right neighbour takes the removed entry's leading spaces when it
                // has none of its own.
                if (tp.spaces_before != 0 && wrd.text.spaces_before == 0)
                    wrd.text.spaces_before = tp.spaces_before;

            }
            bool isseg = str[ind].is_segment;
            // Each link is either dropped or has its indices above index lowered by one;
            // RemoveLink steps i back so the link that slides into slot i is still visited.
            for (int i = 0; i < links.Count; i++)
            {
                TLink l = links[i];
                if (l.backlink && l.from == index)
                    RemoveLink(ref i);
                else if (l.forwardlink && l.to == index)
                    RemoveLink(ref i);
                else
                    if ((l.from == index || l.to == index) && !l.backlink && !l.forwardlink) 
                            RemoveLink(ref i);
                else if (l.backlink && l.from > index)
                    l.from--;
                else if (l.forwardlink && l.to > index)
                    l.to--;
                else
                {
                    if (l.to > index)
                        l.to--;
                    if (l.from > index)
                        l.from--;
                }
            }
            // Only entries of the same kind as the removed one are renumbered, since words and seg
            // are separate lists. Example: deleting word 2 turns a word entry 5 into 4, while a
            // segment entry 5 stays 5.
            if (!isseg)
            {
                for (int i = 0; i < str.Count; i++)
                    if (str[i].ind > index && !str[i].is_segment)
                        str[i].ind -= 1;

                for (int j = 0; j < seg.Count; j++)
                    for (int i = 0; i < seg[j].str.Count; i++)
                        if (seg[j].str[i].ind > index && !seg[j].str[i].is_segment)
                            seg[j].str[i].ind -= 1;

            }
            else
            {
                for (int i = 0; i < str.Count; i++)
                    if (str[i].ind > index && str[i].is_segment)
                        str[i].ind -= 1;

                for (int j = 0; j < seg.Count; j++)
                    for (int i = 0; i < seg[j].str.Count; i++)
                        if (seg[j].str[i].ind > index && seg[j].str[i].is_segment)
                            seg[j].str[i].ind -= 1;
            }

            // The backing item is removed after renumbering, by its list index, while the str
            // entry is removed by its position.
            if (!isseg)
				words.RemoveAt(index);
            str.RemoveAt(ind);
			if (isseg)
				seg.RemoveAt(index);
		}
        private void RemoveLink(ref int i)
        {
            links.RemoveAt(i);
            i--;
        }

        /// <summary>
        /// Position entries are swapped; for two plain words the text data is swapped back as well,
        /// so spacing stays with the position and not with the word.
        /// </summary>
        public void SwapIndexes(int ind1, int ind2)
        {
            TIndInfo tmp = str[ind1];
            str[ind1] = str[ind2];
            str[ind2] = tmp;
            // When either entry is a segment, the method stops here and the text data stays with
            // the words.
            if (str[ind1].is_segment || str[ind2].is_segment) return;
            TTextPosition tmp2 = words[str[ind1].ind].text;
            words[str[ind1].ind].text = words[str[ind2].ind].text;
            words[str[ind2].ind].text = tmp2;
        }

        /// <summary>
        /// The word object is replaced in its words slot with a new luid; the str entry is
        /// unchanged, so whatever pointed at that slot now refers to the new word.
        /// </summary>
        public void ChangeWord(int pos, TMWord wrd)
        {
            wrd.luid = next_luid;
            words[str[pos].ind] = wrd;
        }
        /// <summary>
        /// The copy is appended to the end of words, so afterwards word order in words no longer
        /// follows reading order in str; only str gives positions. Copy and translations are tagged
        /// inserted.
        /// </summary>
        public void InsertWord(int pos, TMWord wrd)
        {
            // A copy is stored, so the caller's word is not changed by the tags or the luid.
            TMWord nw = (TMWord)wrd.Clone();
            nw.prm.add(eparam.inserted);
            for (int i = 0; i < nw.trans.Count; i++)
                nw.trans[i].prm.add(eparam.inserted);
            nw.luid = next_luid;
            words.Add(nw);
            TIndInfo ti = new TIndInfo();
            ti.is_segment = false;
            ti.ind = words.Count - 1;
            // Later positions move right by one; the new word sits at the last words index, so the
            // existing indices into words are left as they were.
            str.Insert(pos, ti);
        }

        /// <summary>
        /// Cuts the inclusive range from..to out of str and returns it; for example from 2 to 4
        /// removes three entries.
        /// </summary>
        private List<TIndInfo> MoveInds(int from, int to)
        {
            if (from < 0 || from > to || from >= str.Count || to < 0 || to >= str.Count)
                throw new ArgumentOutOfRangeException(classname + "MoveInds" + ERTErrors.outofbounds);
            List<TIndInfo> indi = new List<TIndInfo>(to - from);

            indi = str.GetRange(from, to - from + 1);
            str.RemoveRange(from, to - from + 1);

            return indi;
        }

		public void CreateSegment(String SegmentName, String SegmentMask,
            TMWord wrd, int from, int to, TPos main_wrd_pos)
		{
			// MoveInds runs first, so the new segment owns the entries and str has already shrunk
			// by the range length.
			TSegment s = new TSegment(this, MoveInds(from, to));
			s.SegmentName = SegmentName;
			s.SegmentMask = SegmentMask;
			s.main_wrd_pos = main_wrd_pos;
			// The main word is resolved from the moved entries before the segment's own word is
			// assigned.
			s.SetMainWord();
			s.word = wrd;
			// The segment word gets a fresh luid, which TRStr later uses to refer to the segment.
			s.word.luid = next_luid;
			seg.Add(s);
            // The new entry takes position from and points at the last slot in seg. Example: str
            // of 6, from 1 to 3, leaves 3 entries and then 4, with the segment entry at position
            // 1.
            str.Insert(from, new TIndInfo());
            str[from].is_segment = true;
            str[from].ind = seg.Count - 1;
			// Set last, because the setter needs str and main_str in place and pushes nested
			// levels down.
			s.level = 0;
		}

        public void check(bool check_passive)
        {
            // Every word and segment word is checked, including ones that no str entry refers to.
            for (int i = 0; i < words.Count; i++)
                words[i].trans.check(words[i].type, words[i].prm, check_passive);
            for (int i = 0; i < seg.Count; i++)
                seg[i].word.trans.check(seg[i].word.type, 
                    seg[i].word.prm, check_passive);
        }

        /// <summary>
        /// One character per position, taken from the word the indexer returns, so segment entries
        /// depend on use_virtual_wrd_segment.
        /// </summary>
        public string MakeString()
        {
            tmp_sb.Length = 0;
            for (int i = 0; i < str.Count; i++)
                tmp_sb.Append(this[i].type.ToChar());
            return tmp_sb.ToString();
        }

		/// <summary>
		/// Lists the positions first and then the link table, resolving each link end through
		/// GetWordByLink.
		/// </summary>
		public override string ToString()
		{
            StringBuilder sb = new StringBuilder();

			for (int i = 0; i < Count; i++)
			{
				if (str[i].is_segment)
				{
					sb.Append(seg[str[i].ind].SegmentName);
					sb.Append("[level=");
					sb.Append(seg[str[i].ind].level);
					sb.Append(": ");
					sb.Append(seg[str[i].ind].ToString());
					sb.Append("]");
				}
				else
					sb.Append(this[i].orig);
				if (i != Count - 1)
					sb.Append(", ");
			}

			sb.Append("\n\nТаблица связей (от слова -> к слову):\n");
            int lnk = 0;
            bool is_segm = false;
			TMWord w;

			for (int i = 0; i < links.Count; i++)
			{
                w = GetWordByLink(links[i], true, out lnk, out is_segm);
                sb.Append(w.orig);
                if (is_segm)
                {
                    sb.Append("[level=");
                    sb.Append(seg[lnk].level);
                    sb.Append(": ");
                    sb.Append(seg[lnk].ToString());
                    sb.Append("]\n");
                }
                else
                    sb.Append("\n");
                sb.Append("\t-> ");

                w = GetWordByLink(links[i], false, out lnk, out is_segm);
                sb.Append(w.orig);
                if (is_segm)
                {
                    sb.Append("[level=");
                    sb.Append(seg[lnk].level);
                    sb.Append(": ");
                    sb.Append(seg[lnk].ToString());
                    sb.Append("]\n");
                }
                else
                    sb.Append("\n");
                sb.Append("\n");
			}
			return sb.ToString();
		}

        /// <summary>
        /// The start end reads from with forwardlink as its segment flag; the other end reads to
        /// with backlink. p receives the raw index into seg or words.
        /// </summary>
        public TMWord GetWordByLink(TLink lnk, bool start, out int p, out bool segm)
        {
            int ind;
            if (!start)
                ind = lnk.to;
            else
                ind = lnk.from;
            p = ind;
            bool segment;
            if (!start)
                segment = lnk.backlink;
            else
                segment = lnk.forwardlink;
            segm = segment;
            if (segment)
                return seg[p].word;
            else
                return words[p];
        }

        public object Clone()
        {
            // The default constructor's lists are replaced at once; links keeps its fresh empty
            // TstrLink when the source has none.
            TMStr s = new TMStr();
            s.words = new List<TMWord>();
            s.seg = new List<TSegment>();
            s.str = new List<TIndInfo>();

            s.use_virtual_wrd_segment = use_virtual_wrd_segment;
            s.set_first_word_capital = set_first_word_capital;
            s.last_luid = last_luid;
            if (words != null)
                for (int i = 0; i < words.Count; i++)
                    s.words.Add((TMWord)words[i].Clone());
            if (str != null)
                for (int i = 0; i < str.Count; i++)
                    s.str.Add((TIndInfo)str[i].Clone());
            if (seg != null)
                for (int i = 0; i < seg.Count; i++)
                {
                    TSegment ts = (TSegment)seg[i].Clone();
                    // Each clone is pointed at the new copy before SetMainWord, so main_wrd refers
                    // to copied words. Segment i may read the main_wrd of a nested segment, which
                    // must already be in s.seg; CreateSegment appends a parent only after its
                    // children exist, so children sit at lower indices.
                    ts.main_str = s;
                    ts.SetMainWord();
                    s.seg.Add(ts);
                }
            if (links != null)
                s.links = (TstrLink)links.Clone();

            return s;
        }

        /// <summary>
        /// idx[i] gives the type allowed at position i; each position's translations are cut down
        /// to that type, using main_wrd for segment entries. An idx longer than str throws.
        /// </summary>
        public TMStr MyClone(etype[] idx)
        {
            //если по единице структуры хранится массив индексов разрешенных
            //типов то:
            TMStr s = (TMStr)Clone();
            for (int i = 0; i < idx.Length; i++)
                if (s.str[i].is_segment)
                    s.seg[s.str[i].ind].main_wrd.trans.RemoveExceptType(idx[i]);
                else
                    s[i].trans.RemoveExceptType(idx[i]);

            return s;
        }
		[XmlIgnore]
		private static string classname = "TMStr_v2.";
	}
    public class TRStr
    {
        /// <summary>
        /// A segment described by luids: its own word's luid and, for each of its entries, the luid
        /// of the word or nested segment word, with is_segment telling which.
        /// </summary>
        public class TRusSegment
        {
            public int luid;
            public int[] word_luids;
            public bool[] is_segment;

            public TRusSegment() { }
        }
		public int[] text_pos = new int[4];
        public bool set_first_word_capital;
        public List<TMWord> words;
        public TstrLink links;
        public TRusSegment[] segments;
        public string id_str;

        public int Count
        {
            get
            {
                return words.Count;
            }
        }

        public TMWord this[int ind]
        {
            get
            {
                return words[ind];
            }
        }
        public TRStr()
        { }
        public TRStr(TMStr s)
        {
            set_first_word_capital = s.set_first_word_capital;
            words = new List<TMWord>();
            segments = new TRusSegment[s.seg.Count];
            int i = 0;
            // Segment indices are turned into luids so the result no longer depends on the
            // source's list order.
            for (; i < s.seg.Count; i++)
            {
                TRusSegment seg = new TRusSegment();
                TSegment oldseg = s.seg[i];
                seg.luid = oldseg.word.luid;
                seg.word_luids = new int[oldseg.str.Count];
                seg.is_segment = new bool[oldseg.str.Count];
                for (int j = 0; j < oldseg.str.Count; j++)
                {
                    seg.is_segment[j] = oldseg.str[j].is_segment;
                    seg.word_luids[j] = oldseg.str[j].is_segment ? s.seg[oldseg.str[j].ind].word.luid : s.words[oldseg.str[j].ind].luid;
                }
                segments[i] = seg;
            }
            links = new TstrLink(s.links.Count);
            // Each link end is looked up in seg or words by the same flags GetWordByLink uses, and
            // the index is replaced by that word's luid.
            for (i = 0; i < s.links.Count; i++)
            {
                TLink nl = new TLink();
                nl.forwardlink = s.links[i].forwardlink;
                nl.backlink = s.links[i].backlink;
                if (nl.forwardlink)
                    nl.from = s.seg[s.links[i].from].word.luid;
                else
                    nl.from = s.words[s.links[i].from].luid;
                if (nl.backlink)
                    nl.to = s.seg[s.links[i].to].word.luid;
                else
                    nl.to = s.words[s.links[i].to].luid;
                links.add(nl);
            }
            words.Capacity = s.words.Count;
            // Walks positions in reading order; segment entries are expanded into their words in
            // place.
            for (i = 0; i < s.Count; i++)
            {
                // Entries flagged hidden are left out of the output.
                if (s[i].prm.find(eparam.hidden))
                    continue;
                // Words inside segments are added as the same objects, while top-level words are
                // cloned.
                if (s.str[i].is_segment)
                    CreateSegmentRus(s.seg[s.str[i].ind], words);
                else
                {
                    TMWord nw = (TMWord)s[i].Clone();
                    // For prepositions every translation also receives the word's time parameter.
                    if (nw.type.main_type == etype.prep)
                        for (int j = 0; j < nw.trans.Count; j++)
                            nw.trans[j].prm.add(nw.prm.time);
                    words.Add(nw);
                }
            }
        }

        /// <summary>
        /// Recurses through nested segments through main_str, skipping hidden entries at every
        /// depth.
        /// </summary>
        private void CreateSegmentRus(TSegment seg, List<TMWord> wrd)
        {
            int srccount = seg.str.Count;
            for (int i = 0; i < srccount; i++)
            {
				if (seg[i].prm.find(eparam.hidden))
					continue;
                if (seg.str[i].is_segment)
                    CreateSegmentRus(seg.main_str.seg[seg.str[i].ind], wrd);
                else
                    wrd.Add(seg[i]);
            }
        }
        public TMWord FindWord(int word_luid)
        {
            for (int i = 0; i < words.Count; i++)
                if (words[i].luid == word_luid)
                    return words[i];
            return null;
        }

        /// <summary>
        /// For each word only the first noun or participle1 translation is compared; on a rod
        /// mismatch the word's luid and that translation's rod are recorded. Returns true when
        /// nothing was recorded; both lists are cleared first.
        /// </summary>
        public bool CheckRod(List<int> luids, List<erod> rods)
        {
            luids.Clear();
            rods.Clear();

            bool retval = true;
            for (int i = 0; i < words.Count; i++)
                for (int j = 0; j < words[i].trans.Count; j++)
                    if (words[i].trans[j].type == etype.noun || words[i].trans[j].type == etype.participle1)
                    {
                        if (words[i].trans[j].prm.rod == words[i].prm.rod)
                            break;
                        luids.Add(words[i].luid);
                        rods.Add(words[i].trans[j].prm.rod.value);
                        retval = false;
                        break;
                    }
            return retval;
        }

        public void CreateIDString()
        {
            // One character per word, from its main type.
            StringBuilder sb = new StringBuilder(words.Count);
            for (int i = 0; i < words.Count; i++)
                sb.Append(TwrdType.GetTypeChar(words[i].type.main_type));
            id_str = sb.ToString();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Each word's translations are followed by ", ", the last one included.
            for (int i = 0; i < words.Count; i++)
            {
                sb.Append(words[i].trans.ToString());
                sb.Append(", ");
            }
            return sb.ToString();
        }

	}

	public class DebugFuncs
	{
		/// <summary>
		/// Prints nothing unless write_debug is on.
		/// </summary>
		public static void TMStrSimpleOut(TMStr s, string text)
		{
			if (GlobalParams.write_debug)
			{
				Debug.WriteLine(text);
				bool hwtvOldValue = GlobalParams.hide_wtrans_variants;

				// Turned off while the words are printed and set back to its earlier value
				// afterwards.
				GlobalParams.hide_wtrans_variants = false;
				for (int i = 0; i < s.Count; i++)
					Debug.WriteLine("[" + i + "] " + s[i].ToString());
				GlobalParams.hide_wtrans_variants = hwtvOldValue;
			}
		}
	}
}
