/*
 * Holds a translation dictionary as a list of elements, each pairing an original word, phrase or
 * abbreviation with its translation variants, and saves or loads the whole list as XML. A single
 * static instance is loaded on first access to Instance from the configured path. Three in-memory
 * lookups are built from that instance: word to element, first phrase word to element positions,
 * and abbreviation to element. They must be rebuilt after the element list is reordered or shrunk.
 * A static edit-mode flag guards the setters of the nested types, which throw ArgumentException
 * while it is off.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Text;
using RenvaLor;

namespace RenvaLor
{
	/// <summary>
	/// Dictionary database holding the serialized element list and the lookups built from it; only
	/// the element list is written to XML.
	/// </summary>
	[Serializable]
	public class TBasedb : IDictionaryDb, IDatabase {
		/// <summary>
		/// Elements sorted by original word; the position of an element is what phrases_list
		/// stores, so any change of order needs the lookups rebuilt.
		/// </summary>
		[XmlArrayItem(Type=typeof(TElement))]
		public List <TElement> elements;
		/// <summary>
		/// Original word to element, rebuilt by CalcHash; when two elements share a word, the later
		/// one in the list wins.
		/// </summary>
		[XmlIgnore]
		[NonSerialized]
		Dictionary <string, TElement> ht = new Dictionary<string, TElement>();
		/// <summary>
		/// First word (origword) of each phrase to the positions of the elements whose phrase
		/// starts with it.
		/// </summary>
		[XmlIgnore]
		[NonSerialized]
		Dictionary <string, List <int>> phrases_list = new Dictionary<string, List <int>>();
		/// <summary>
		/// Abbreviation word to element, filled only by PrepareQuickSearchLists.
		/// </summary>
		[XmlIgnore]
		[NonSerialized]
		Dictionary <string, TElement> abbrev_inds = new Dictionary<string, TElement>();

		/// <summary>
		/// Edit mode read by the guarded setters of the nested types; setting it also pushes the
		/// new value into the is_change flags of every parameter and type object.
		/// </summary>
		[XmlIgnore]
		public static bool is_db_editor {
			get {return _is_db_editor;}
			set {
				// When no instance is loaded, or the value is unchanged, the setter does nothing,
				// not even store the flag.
				if ((instance != null) && (value != _is_db_editor)) {
					_is_db_editor = value;
					// The lookups are rebuilt before the flags are pushed, so a switch of mode
					// also refreshes phrase and abbreviation search.
					instance.PrepareQuickSearchLists();
					//инициализируем поля класса, которые защищенны от записи вне редактирования
					for (int i = 0; i < instance.elements.Count; i++) {
						for (int j = 0; j < instance.elements[i].trans.Count; j++) {
							// A phrase variant carries its parameters in phrase_params; any other
							// variant carries them in each of its words.
							if (instance.elements[i].trans[j].is_phrase) {
								instance.elements[i].trans[j].phrase_params.prm.is_change = value;
								instance.elements[i].trans[j].phrase_params.type.is_change = value;
							} else {
								for (int w = 0; w < instance.elements[i].trans[j].words.Count; w++) {
									instance.elements[i].trans[j].words[w].prm.is_change = value;
									instance.elements[i].trans[j].words[w].type.is_change = value;
								}
							}
						}							
					}
				}
			}
		}
	#region TPhraseParams
		/// <summary>
		/// Grammar type, parameters and template index for a translation that is a whole phrase;
		/// template_ind stays -1 when no template applies.
		/// </summary>
		[Serializable]
		public class TPhraseParams : ICloneable {
			public TwrdType type;
			public TwrdParam prm;
			//номер шаблона в массиве шаблонов или -1
			[XmlElement(ElementName = "ti")]
			public int template_ind = -1;
			public TPhraseParams () {
				type = new TwrdType();
				prm = new TwrdParam ();
			}
			/// <summary>
			/// MemberwiseClone gives a shallow copy, so the clone shares the same type and prm
			/// objects.
			/// </summary>
			public object Clone() {
				return this.MemberwiseClone();
			}
			static string classname = "TBasedb.TPhraseParams.";
		}
	#endregion
	#region TEngIntPhraseWord
		/// <summary>
		/// One word of an original phrase: the current form, the form it was parsed from, whether
		/// it stays unchanged, and its part of speech.
		/// </summary>
		[Serializable]
		public class TEngPhraseWord : ICloneable {
			public string word;
			public bool is_unchanged;
			public string origword;
			public etype wordtype;
			public TEngPhraseWord () {
			}
			public TEngPhraseWord (string word, bool is_unchanged, string origword, etype wordtype) {
				this.word = word;
				this.is_unchanged = is_unchanged;
				this.origword = origword;
				this.wordtype = wordtype;
			}
			public object Clone() {
				return this.MemberwiseClone();
			}
			public override string ToString () {
				return word;
			}
		}
	#endregion
	#region TEngIntPhrase
		/// <summary>
		/// Original phrase stored as an ordered word list; replacing the whole list needs edit
		/// mode, but Init adds to it without that check.
		/// </summary>
		[Serializable]
		public class TEngPhrase  : ICloneable {
			private List <TEngPhraseWord> _words;
			public List<TEngPhraseWord> words {
				get { return _words;}
				set { 
					// Only the list reference is guarded; items can still be added to the list
					// that is returned.
					if (!is_db_editor) {throw new ArgumentException (classname + "words" + ERTErrors.change_try);}
					_words = value;
				}
			}
			//метод инициализирует фразу(преобразует строку со словами разделенными пробелом в массив слов)
			public void Init (string str) {
				// Splitting on single spaces means two spaces in a row give an empty word; the
				// words are appended, so calling Init twice doubles the phrase.
				string[] arr = str.Split (' ');
				for (int i = 0; i < arr.Length; i++) {
					_words.Add (new TEngPhraseWord (arr[i], false, arr[i], etype.unknown));
				}
			}

			public TEngPhrase () {
				_words = new List <TEngPhraseWord>();
			}
			public int Count {
				get {return _words.Count;}				
			}
			public TEngPhraseWord this[ int ind ] {
				get {return _words[ind];}
			}
			/// <summary>
			/// Unlike the other Clone methods here, each word is cloned into a new list, so the
			/// copy can be edited alone.
			/// </summary>
			public  object Clone() {
				TEngPhrase t = new TEngPhrase ();
				for (int i = 0; i < _words.Count; i++) {
					t._words.Add ((TEngPhraseWord) _words[i].Clone());
				}
				return t;
			}
			/// <summary>
			/// Joins the current word forms with one space, e.g. words "take" and "off" give "take
			/// off".
			/// </summary>
			public override string ToString () {
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < _words.Count; i++) {
					sb.Append (_words[i]);
					if (i < (_words.Count - 1)) {sb.Append (' ');}
				}
				return sb.ToString();
			}
			static string classname = "TEngPhrase.";
		}
	#endregion

	#region TOrig
		/// <summary>
		/// Original entry: a single word, a phrase when it holds a space, or an abbreviation when
		/// it holds '.' or '!'.
		/// </summary>
		[Serializable]
		public class TOrig : ICloneable {
			public string word;
			public int orig_id;
			private TEngPhrase _ephrase;
			public bool is_abbrev;
			private bool _is_phrase;

			public TEngPhrase ephrase {
				get {return _ephrase;}
				set {
					if (!is_db_editor) {throw new ArgumentException (classname + "ephrase" + ERTErrors.change_try );}
					_ephrase = value;
				} 
			}
			public bool is_phrase {
				get {return _is_phrase;}
				set { 
					if (!is_db_editor) {throw new ArgumentException (classname + "is_phrase" + ERTErrors.change_try );}
					_is_phrase = value;
					// Turning phrase mode on creates an empty phrase if none exists yet, so
					// ephrase is not null for a phrase.
					if (_is_phrase && _ephrase == null) {
						_ephrase = new TEngPhrase ();												
					}	
				}
			}

			public TOrig ()	{
				this.word = "";
			}
			/// <summary>
			/// The character scan decides the kind: whichever of space or '.'/'!' comes first wins,
			/// so "e.g. x" is an abbreviation only and "a b." is a phrase only.
			/// </summary>
			public TOrig (string wrd) {
				this.word = wrd;
				for (int i = 0; i < wrd.Length; i++) {
					if (wrd[i] == ' ') {
						// Goes through the guarded setter, so building a phrase entry outside edit
						// mode throws ArgumentException.
						is_phrase = true;
						break;
					}
					if ((wrd[i] == '.') || (wrd[i] == '!')) {
						is_abbrev = true;
						break;
					}
				}
				// A phrase's words are split from the same text, each with origword equal to word.
				if (this.is_phrase) {_ephrase.Init (wrd);}
			}
			/// <summary>
			/// Shallow copy: the clone shares the same ephrase object.
			/// </summary>
			public object Clone() {
				return this.MemberwiseClone();
			}
			public override string ToString () {
				if (this._is_phrase) {
					return _ephrase.ToString ();
				}
				return word;
			}
			static string classname = "TBasedb.TOrig.";
		}
	#endregion

		//linked_words
		public class TLinkedWord : ICloneable {
			public string word;
			public string orig_word;
			public etype type = etype.unknown;
			public elwtype word_type;
			public object Clone() {
				return this.MemberwiseClone();
			}
		}
	#region TtrnsVariant
		/// <summary>
		/// One translation of an element: either a single word or a phrase of words, with optional
		/// links and linked words.
		/// </summary>
		[Serializable]
		[XmlType("variant")]
		public class TtrnsVariant : ICloneable {		
			//идентификатор перевода (положение в массиве Trans)
			public int trans_id;
			//список ссылок для этого перевода
			public List <TLink> tlinks;
			
			/// <summary>
			/// Linked words are copied into the output by GetTranslations only when is_linkedwords
			/// is true.
			/// </summary>
			public List <TLinkedWord> lwords = new List<TLinkedWord> ();
			public elwaction lwords_action = elwaction.replace_trans;
			public bool is_linkedwords = false;
			private bool _is_phrase;

			//будут ли добавочные слова в начале и в конце этой фразы
			public bool is_const_phrase = true;	

			/// <summary>
			/// As in TOrig, switching phrase mode on creates phrase_params if it is missing;
			/// switching off leaves it in place for ClearNullElements to drop.
			/// </summary>
			public bool is_phrase {
				get {return _is_phrase;}
				set { 
					if (!is_db_editor) {throw new ArgumentException (classname + "is_phrase" + ERTErrors.change_try );}
					_is_phrase = value;
					if (_is_phrase && _phrase_params == null) {
						_phrase_params = new TPhraseParams ();						
					}					
				}
			}
			//параметры для фразы(если is_phrase = false, то это свойство игнорируется)
			private TPhraseParams  _phrase_params;
			public TPhraseParams phrase_params {
				get {return _phrase_params;}
				set { 
					if (!is_db_editor) {throw new ArgumentException (classname + "phrase_params" + ERTErrors.change_try );}
					_phrase_params = value;
				}
			}
			private List <TMWord> _words;
			public List <TMWord> words {
				get {return _words;}
				set {
					if (!is_db_editor) {throw new ArgumentException (classname + "words" + ERTErrors.change_try);}
					_words = value;
				}
			}

			/// <summary>
			/// Resets every linked-word field to the value set in its declaration, without needing
			/// edit mode.
			/// </summary>
			public void DeleteLinkedWords () {
				is_linkedwords = false;
				lwords = new List <TLinkedWord> ();
				lwords_action = elwaction.replace_trans;
				is_const_phrase = true;
			}
			//добавляет ссылку в TtrnsVariant, но при том условии, что ссылка не была внего включена(сравнение ведется по уникальным id-шникам)
			//возвращает - была ли добавлена ссылка
			/// <summary>
			/// Добавляет ссылку в TtrnsVariant, но при том условии, что ссылка не была включена(сравнение ведется по уникальным id-шникам)
			/// </summary>
			/// <param name="lnk">ссылка для добавления</param>
			/// <returns>была ли добавлена ссылка</returns>
			public bool AddLink (TLink lnk) {
				if (!is_db_editor) {throw new ArgumentException (classname + "AddLink" + ERTErrors.change_try);}
				// The link list is created on the first add, so tlinks stays null for a variant
				// that never had a link.
				if (tlinks == null) {tlinks = new List <TLink> ();}
				for (int i = 0; i < tlinks.Count; i++) {
					// Duplicates are found with the == operator against each stored link; a match
					// leaves the list unchanged and returns false.
					if (tlinks[i] == lnk) {
						return false;
					}
				}
				tlinks.Add(lnk);
				return true;
			}
							
			public TtrnsVariant () {
				_words = new List <TMWord> ();
			}
			public void AddWord (TMWord word) {
				if (!is_db_editor) {throw new ArgumentException (classname + "AddWord" + ERTErrors.change_try);}
				_words.Add(word);
			}
			/// <summary>
			/// Gives "phrase=True [..]" with the words' texts placed one after another with no
			/// separator.
			/// </summary>
			public override string ToString () {
				StringBuilder sb = new StringBuilder();
				sb.Append("phrase=");sb.Append(_is_phrase);
				sb.Append(" [");
				for (int i = 0; i < _words.Count; i++) {
					sb.Append (_words[i].ToString ());
				}
				sb.Append(']');
				return sb.ToString ();
			}
			/// <summary>
			/// Shallow copy: the clone shares the words, links and linked-word lists.
			/// </summary>
			public  object Clone() {
				return this.MemberwiseClone();
			}
			static string classname = "TBasedb.TtrnsVariant.";
		}
	#endregion

	#region TTrans
		/// <summary>
		/// Ordered list of translation variants of one element, with guarded add and remove.
		/// </summary>
		[Serializable]
		public class TTrans : ICloneable {
			private List <TtrnsVariant> _variants;
			public List <TtrnsVariant> variants {
				get {return _variants;}
				set {
					if (!is_db_editor) {throw new ArgumentException (classname + "variants" + ERTErrors.change_try);}
					_variants = value;
				}
			}

			public TTrans () {
				_variants = new List <TtrnsVariant> ();
			}
			public void add (TtrnsVariant vrn) {
				if (!is_db_editor) {throw new ArgumentException (classname + "add" + ERTErrors.change_try);}
				// The id is the position the variant will take; RemoveAt does not renumber later
				// variants, so id and position can differ, which is why del_trans searches by id.
				vrn.trans_id = this.Count;
				_variants.Add (vrn);
			}
			public int Count {
				get {return _variants.Count;}				
			}
			public TtrnsVariant this[ int ind ] {
				get {return _variants[ind];}
			}
			public void RemoveAt (int ind) {
				if (!is_db_editor) {throw new ArgumentException (classname + "RemoveAt" + ERTErrors.change_try);}
				// Checked here so the message names the class and index before the list would
				// throw.
				if ((ind < 0) || (ind >= Count)) {throw new ArgumentOutOfRangeException (classname + "RemoveAt" + ERTErrors.outofbounds + " with value=" +  ind.ToString ());}
				_variants.RemoveAt (ind);
			}
			public  object Clone() {
				return this.MemberwiseClone();
			}
			public override string ToString () {
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < _variants.Count; i++) {
					sb.Append(_variants[i].ToString());
					sb.Append("   ");
				}
				return sb.ToString();
			}
			static string classname = "TBasedb.TTrans.";
		}
	#endregion

	#region TElement
		/// <summary>
		/// Dictionary entry joining an original with its translations and turning them into a
		/// TTranslation for callers.
		/// </summary>
		[XmlType("element")]
		[Serializable]
		public class TElement : ICloneable, IDictTranslation {
					
			public TOrig orig;			
			public TTrans trans;

			public TElement () {
				orig = new TOrig (); trans = new TTrans ();
			}
			/// <summary>
			/// A null list lets every type through. Otherwise a type passes only
			/// when it is in the list.
			/// </summary>
			static bool CheckAddType (etype typ, etype[] accept_types) {
				// Example: accept_types {noun} passes noun and rejects verb.
				if (accept_types == null) {return true;}
				
				for (int i = 0; i < accept_types.Length; i++) {
					if (typ == accept_types[i]) {
						return true;
					}
				}
				return false;
			}
			/// <summary>
			/// Part of speech of a variant: the phrase's main type, else the main type of its first
			/// word.
			/// </summary>
			static etype GetType (TtrnsVariant vr) {
				if (vr.is_phrase) {return vr.phrase_params.type.main_type;}
				return vr.words[0].type.main_type;
			}

			/// <summary>
			/// Builds one output word per variant whose part of speech is accepted or that has
			/// linked words, each tagged with (orig_id, trans_id) so del_trans can find it later.
			/// </summary>
			public TTranslation GetTranslations (etype[] accept_types, TwrdParam prm) {
				// этот метод дает наиболее подробную интерпретацию слова,используя все варианты
				TTranslation tr = new TTranslation();
				TtrnsVariant vr;
				//id части речи слова
				etype wtyp;
				for (int i = 0; i < trans.Count; i++) {
					vr = trans[i];
					wtyp = GetType (vr);
					if (CheckAddType (wtyp, accept_types) || vr.is_linkedwords) {						
						//если перевод - фраза
						if (vr.is_phrase) {
							// A phrase starts with empty text; the text is filled from the copied
							// phrase words once they are in place.
							tr.add (new TtrnsWord ("", vr.phrase_params.type.main_type, (TwrdParam)vr.phrase_params.prm.Clone(), true, vr.phrase_params.template_ind, new TTranslationId(orig.orig_id, vr.trans_id)));
							TtrnsWord wrd = tr[ tr.Count - 1 ];
							wrd.tphrase = new TTransPhrase();;
							wrd.tphrase.words = new List <TMWord>(vr.words.Count);
							//копируем слова перевода  TMWord
							for (int j = 0; j < vr.words.Count; j++) {
								// Words and links are cloned, so changing the result does not
								// change the stored variant.
								wrd.tphrase.words.Add((TMWord)vr.words[j].Clone());
							}
							//копируем ссылки перевода TLink
							wrd.tphrase.tlinks = new List<TLink>();
							if (vr.tlinks != null)
							for (int j = 0; j < vr.tlinks.Count; j++) {
								wrd.tphrase.tlinks.Add((TLink)vr.tlinks[j].Clone());
							}
							//"вставляем" значения в TtrnsWord
							wrd.wrd = wrd.tphrase.ToString();
						}else {
							// A single-word variant uses the orig of its first word and a clone of
							// that word's parameters.
							tr.add (new TtrnsWord (vr.words[0].orig, vr.words[0].type.main_type , (TwrdParam)vr.words[0].prm.Clone (), false, vr.words[0].template_ind, new TTranslationId(orig.orig_id, vr.trans_id)));						
						}
						//если связные слова
						if (vr.is_linkedwords) {
							// The item just added is the last one, so linked words attach to the
							// translation of this variant.
							TtrnsWord wrd = tr[ tr.Count - 1 ];
							wrd.is_linkedwords = true;
							wrd.linked_words.action = vr.lwords_action;
							for (int j = 0; j < vr.lwords.Count; j++) {
								TtrnsLinkedWord tlw = new TtrnsLinkedWord ();
								//копируем слово
								tlw.word = vr.lwords[j].word;
								//копируем orig_word
								tlw.orig_word = vr.lwords[j].orig_word;
								//копируем часть речи
								tlw.type = vr.lwords[j].type;
								//копируем тип связанного слова
								tlw.word_type = vr.lwords[j].word_type;
								//добавляем связанное слово в вывод
								wrd.linked_words.Add (tlw);
							}					
						}						
						//копируем параметры переданные для слова с помощью prm
						if (prm != null) {
							// Caller parameters are added to each output word's own cloned
							// parameters.
							tr[ tr.Count - 1 ].prm.add (prm);
						}
							
					}
				}
				return tr;
			}
		
			public void DelTrans( int trans_num ) {
				// Removes straight from the list, so no edit-mode check applies and trans_id
				// values are not renumbered.
				trans.variants.RemoveAt (trans_num);
			}

			public object Clone() {
				return this.MemberwiseClone();
			}
			public override string ToString () {
				StringBuilder sb = new StringBuilder();
				sb.Append (orig.ToString());
				sb.Append ("|-");
				sb.Append (trans.ToString());
				return sb.ToString();
			}
		}//end of TElement
	#endregion
		//конструктор для класса TDatabase::TElement
		public static TElement GetNewElement (TOrig org) {
			// Creates an element for the original but does not add it to the database.
			TElement el = new TElement ();
			el.orig = org;
			// The id is one past the largest id in use, so it stays unique after a delete.
			el.orig.orig_id = 0;
			for (int i = 0; i < TBasedb.Instance.Count; i++)
				el.orig.orig_id = Math.Max (el.orig.orig_id, TBasedb.Instance[i].orig.orig_id + 1);
			return el;
		}

		/// <summary>
		/// Merges into an existing element with the same original word, or appends a new one, then
		/// re-sorts and rebuilds the lookups.
		/// </summary>
		public void add(TElement elm) {
			int ind = -1;
			// Lookup goes through ht, so it needs the word index to be current.
			TElement sr = (TElement) Find (elm.orig.word);
			if (sr != null) {
				ind = 0;
				for (; ind<elm.trans.Count;ind++) {
					// Each variant is appended through the guarded add, which needs edit mode and
					// gives it a trans_id equal to its new position in the existing element.
					sr.trans.add (elm.trans.variants[ind]);
				}					
			}
			else	{
				elements.Add (elm);
			}
			// Sorting changes positions, so the word and phrase lookups must be rebuilt
			// afterwards.
			Sort();
			CalcHash ();
			PrepareQuickSearchLists ();
		}
		
		/// <summary>
		/// Rebuilds the word lookup from scratch over the current elements.
		/// </summary>
		private void CalcHash () {
			ht.Clear();
			//делаем хеш-индекс слов для быстрого поиска
			for (int i = 0; i < this.Count; i++)
				ht[ this[i].orig.word ] = this[i];
		}
		
		/// <summary>
		/// Removing shifts the positions stored in phrases_list, so both lookups are rebuilt.
		/// </summary>
		public void del (int ind) {
			elements.RemoveAt(ind);
			CalcHash ();
			PrepareQuickSearchLists ();
		}

		public TElement this[ int ind ] {
			get {return elements[ind];}
		}

		/// <summary>
		/// The loaded singleton; volatile so a value written under the lock is seen by other
		/// threads.
		/// </summary>
		[XmlIgnore]
		[NonSerialized]
		static volatile TBasedb instance=null;		

		//read file .xml
		private static void LoadDb (string dbXmlFile) {
			// Reading assigns the guarded properties, so edit mode is on meanwhile and then set
			// back as it was.
			bool mode = _is_db_editor;
			// Deserializing sets the guarded properties, which would throw outside edit mode.
			_is_db_editor = true;
			XmlSerializer xs = new XmlSerializer( typeof( TBasedb ));
			using (TextReader temp_reader = new StreamReader( dbXmlFile ))
				instance = (TBasedb) xs.Deserialize(temp_reader);
			// Restored through the property, so a restore to off also rebuilds the phrase and
			// abbreviation lookups and pushes the is_change flags.
			is_db_editor = mode;
		}

		/// <summary>
		/// Writes the element list as XML, replacing any file at the path.
		/// </summary>
		public void SaveDb(string fn) {
			XmlSerializer xs = new XmlSerializer( typeof( TBasedb ));
			using (TextWriter temp_wr = new StreamWriter( fn ))
				xs.Serialize(temp_wr, this);
		}	
		//здесь хранится хеш-списки индекса слов и списки начинающихся со слова фраз (для быстрого поиска)
		private void PrepareQuickSearchLists () {
			// New maps are built and then swapped in, and indices are read from the static
			// instance, not from this object.
			phrases_list = new Dictionary <string, List <int> >();
			Dictionary <string, TElement> ht_abbrev = new Dictionary<string, TElement>();
			//скоростная оптимизация фраз для каждого сопоставляемого слова
			for (int i = 0; i < instance.Count; i++) {
				//каждое слово-список первых слов из фраз словаря
				if (instance[i].orig.is_phrase && (instance[i].orig.ephrase.words.Count >= 1)) {
					List <int> phrase_inds;
					// Example: "take off" at index 4 and "take part" at 5 give
					// phrases_list["take"] = [4, 5].
					if (phrases_list.TryGetValue (instance[i].orig.ephrase.words[0].origword, out phrase_inds)) {
						phrases_list[instance[i].orig.ephrase.words[0].origword].Add (i);
					}else {
						phrase_inds = new List <int>();
						phrase_inds.Add (i);
						phrases_list[instance[i].orig.ephrase.words[0].origword] = phrase_inds;
					}
				}
				// Abbreviations are keyed by their full original word; a repeated word keeps the
				// later element.
				if (instance[i].orig.is_abbrev) {
					ht_abbrev[instance[i].orig.word] = instance[i];
				}
			}
			abbrev_inds = ht_abbrev;
		}	

		/// <summary>
		/// Returns the origword arrays of all phrases whose first word is w, in element order, or
		/// null when none starts with it.
		/// </summary>
		public List <string[]> GetPhrasesStartedFromWord (string w) {
			TElement tel;
			List <int> ind;
			if (!phrases_list.TryGetValue (w, out ind)) {return null;}
			
			List <string[]> res = new List<string[]>();
			string[] str;
			// Example: for "take" with the lists above, the result is {"take","off"} and
			// {"take","part"}.
			for (int i = 0; i < ind.Count; i++) {
				tel = instance[ ind[i] ];
				TEngPhrase ephr = tel.orig.ephrase;
				str = new string[ephr.words.Count];				
				for (int j = 0; j < ephr.Count; j++) {
					str[j] = ephr.words[j].origword;
				}
				res.Add (str);
			}
			return res;
		}
		/// <summary>
		/// Removes the first variant whose trans_id matches within the first element whose orig_id
		/// matches; null or an unmatched id changes nothing.
		/// </summary>
		public void del_trans (TTranslationId tid) {
			if (tid == null) {return;}
			for (int i = 0; i < Count; i++) {
				if (this[i].orig.orig_id == tid.orig) {					
					for (int j = 0; j < this[i].trans.Count; j++) {
						if (this[i].trans[j].trans_id == tid.trans) {
							// Goes to the list directly, so this works outside edit mode.
							this[i].trans.variants.RemoveAt (j);
							return;
						}
					}					
				}
			}
		}
		/// <summary>
		/// Orders elements by original word with the culture-sensitive string.CompareTo.
		/// </summary>
		private class comp: IComparer<TElement> 
		{
			public int Compare ( TElement x, TElement y ) {
				if (x.orig.word == y.orig.word) {return 0;}
				return x.orig.word.CompareTo (y.orig.word);
			}
		}		
		/// <summary>
		/// Sorts the whole element list, then rebuilds both lookups.
		/// </summary>
		private void Sort() {
			//сортируем массив элементов по возрастанию (смотри компарер)
			comp cm = new comp ();
			elements.Sort (0, elements.Count, cm);
			CalcHash ();
			PrepareQuickSearchLists ();
		}
#region IDictionaryDb implementaion
		public string Name { get { return "Dictionary"; } }

		/// <summary>
		/// The file name is not used: the singleton comes from the configured path, and edit mode
		/// is switched off before returning it.
		/// </summary>
		public object Load (string fn) {
			TBasedb db = Instance;
			is_db_editor = false;
			return db;
		}
		public void Save (string fn) {Instance.SaveDb (fn);}

		/// <summary>
		/// Loads the database on first access under lockFlag, then builds only the word lookup; the
		/// setter ignores its value and drops the instance, so the next read loads again.
		/// </summary>
		[XmlIgnore]
		public static TBasedb Instance {
			get {
				lock(lockFlag) {
					if (instance==null) {
						LoadDb (GlobalParams.db_path + GlobalParams.database);
						instance.CalcHash ();
					}
				}
				return instance;
			}
			set {instance = null;}
		}
		
		[XmlIgnore]
		public int Count {get{return elements.Count;}}
		
		/// <summary>
		/// Exact match on the original word; returns null when absent.
		/// </summary>
		public IDictTranslation Find (String w) {
			TElement te;
			if (ht.TryGetValue (w, out te)) {return te;}
			return null;
		}
		/// <summary>
		/// Works only after PrepareQuickSearchLists has run, as abbrev_inds starts empty.
		/// </summary>
		public IDictTranslation FindAbbrev (String w) {
			TElement te;
			if (abbrev_inds.TryGetValue (w, out te)) {return te;}
			return null;
		}
		/// <summary>
		/// Lock used by the Instance getter around the load.
		/// </summary>
		[NonSerialized]
		[XmlIgnore]
		static object lockFlag = new object ();

		//удаляет защиту для открытой базы данных, создавать любые элементы в базе можно только при снятой защите(более надежно), потом выставлять обратно
		[NonSerialized]
		[XmlIgnore]
		static bool _is_db_editor = true;
		/// <summary>
		/// Drops phrase_params from variants that are not phrases, using the loaded instance
		/// directly.
		/// </summary>
		public static void ClearNullElements () {
			//для того чтобы обнулить дополнительные данные, которые были выделены при инициализации с защитой от записи
			bool mode = is_db_editor;
			// Needed because the phrase_params setter throws outside edit mode; the previous mode
			// is put back afterwards.
			is_db_editor = true;
			for (int i = 0; i < instance.Count; i++) {
				for (int j = 0; j < instance[i].trans.Count; j++) {
					if (!instance[i].trans[j].is_phrase) {
						instance[i].trans[j].phrase_params = null;
					}
				}
			}
			is_db_editor = mode;
		}
#endregion
	}
}
