/*
 * Holds a set of pattern rules loaded from XML and applies them to a sentence (TMStr) in repeated
 * passes until a full pass applies nothing. Each rule first rewrites a one-letter-per-word mask of
 * the sentence through its change list, then matches its regular expression against that mask.
 * Every accepted match has types, params and links applied to the words it covers, and words
 * marked eparam.delete are removed; segment rules also merge the match into one new word. Matched
 * ranges are kept in the static founds list, which deletions and merges keep in step through
 * CorrectFounds, so that a rule is not reapplied to the same range. Agreement copies go into an
 * operation cache that is replayed once the passes end, and Load must run before Work because it
 * compiles each rule's regex and prepares inserted words.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace RenvaLor
{
    /// <summary>
    /// Класс, отвечающий за поиск схем и применение правил
    /// </summary>
    public sealed partial class TFormId
    {
        #region TOpCache
        /// <summary>
        /// Records agreement copies made while rules run, so they can be replayed once all passes
        /// have finished. Only eparam.copyPadeg, eparam.copyRod and eparam.copyMnog are kept. Entries follow their words through
        /// replacement and deletion.
        /// </summary>
        public class TOpCache
        {
            /// <summary>
            /// One recorded copy: the source word, the target word and which of the three copy
            /// kinds to replay. The words are held by reference but matched by luid, so either end
            /// can later be swapped for a replacement word.
            /// </summary>
            private class Operation
            {
                /// <summary>
                /// Word whose current value is read when the copy is replayed.
                /// </summary>
                public TMWord from;
                /// <summary>
                /// Word that receives the value on replay.
                /// </summary>
                public TMWord to;
                public eparam operation;

                public Operation(TMWord from, TMWord to, eparam operation)
                {
                    this.from = from;
                    this.to = to;
                    this.operation = operation;
                }

                /// <summary>
                /// True when either end has the given luid; FindAndDel uses this to drop every
                /// operation that touches a deleted word.
                /// </summary>
                public bool Contains(int luid)
                {
                    if (from.luid == luid) return true;
                    if (to.luid == luid) return true;
                    else return false;
                }

                /// <summary>
                /// Puts w2 in place of each end whose luid equals w1's; both ends change when an
                /// operation copies from a word onto itself.
                /// </summary>
                public void FindAndReplace(TMWord w1, TMWord w2)
                {
                    if (w1.luid == from.luid) from = w2;
                    if (w1.luid == to.luid) to = w2;
                }
            } // class Operation

            /// <summary>
            /// Operations in the order ApplyParams recorded them; Work clears the list at the start
            /// of each call.
            /// </summary>
            private List<Operation> actions = new List<Operation>();

            public void Clear()
            {
                actions.Clear();
            }

            /// <summary>
            /// Stores one copy for later replay. Any kind other than the three copy kinds is
            /// dropped, with a message in debug_strs when debug is set, so the list only ever holds
            /// kinds ProccessOperations handles.
            /// </summary>
            public void Add(eparam prm, TMWord from, TMWord to, bool debug, StringBuilder debug_strs)
            {
                if (prm != eparam.copyPadeg && prm != eparam.copyRod && prm != eparam.copyMnog)
                {
                    if (debug)
                    {
                        debug_strs.Append("*****************");
                        debug_strs.Append("***" + "Невозможно запомнить операцию копирования параметра - операция [" + prm + "] не поддерживается!");
                        debug_strs.Append("*****************");
                    }
                    return;
                }
                actions.Add(new Operation(from, to, prm));
            }

            /// <summary>
            /// Replays the copies from the newest back to the oldest. Case and gender are read from
            /// the source word as it is at replay time, so the target picks up values set on the
            /// source by rules that ran after the copy was first made. eparam.copyMnog adds the
            /// plural flag without checking the source, because ApplyParams only records it when
            /// the source already had that flag.
            /// </summary>
            public void ProccessOperations()
            {
                for (int i = actions.Count - 1; i >= 0; i--)
                {
                    switch (actions[i].operation)
                    {
                        case eparam.copyPadeg:
                            actions[i].to.prm.add(actions[i].from.prm.padeg);
                            break;
                        case eparam.copyRod:
                            actions[i].to.prm.add(actions[i].from.prm.rod);
                            break;
                        case eparam.copyMnog:
                            actions[i].to.prm.add(eparam.mnog);
                            break;
                    } //switch
                }
            }

            /// <summary>
            /// Points every recorded operation at w2 instead of any word with w1's luid;
            /// ApplyParams calls this before a word is replaced, so a later replay reaches the word
            /// that is actually in the sentence.
            /// </summary>
            public void FindAndReplace(TMWord w1, TMWord w2)
            {
                for (int i = 0; i < actions.Count; i++) actions[i].FindAndReplace(w1, w2);
            }

            /// <summary>
            /// Removes each operation that has the luid at either end. After RemoveAt the index
            /// steps back so the entry that slid into slot i is also checked; with three operations
            /// where the first two touch the luid, both are removed and the third stays.
            /// </summary>
            public void FindAndDel(int luid)
            {
                for (int i = 0; i < actions.Count; i++) if (actions[i].Contains(luid))
                    {
                        actions.RemoveAt(i);
                        i--;
                    } // if
            } // FindAndDel
        } // class TOpCache
        #endregion

        #region TFoundData
        /// <summary>
        /// A range one rule has matched, in mask positions.
        /// </summary>
        public class TFoundData
        {
            /// <summary>
            /// Inclusive bounds: end is the match index plus its length minus one, so a match at
            /// index 2 of length 3 is stored as 2..4.
            /// </summary>
            public int start;
            public int end;
            /// <summary>
            /// Rule that produced the range; WorkWGroup compares its gmask and gtype when deciding
            /// whether a new match may be applied.
            /// </summary>
            public TGroup sub_group;

            public TFoundData(int s, int e, TGroup sg)
            {
                start = s;
                end = e;
                sub_group = sg;
            }
        }
        #endregion

        #region TChangeInfo
        /// <summary>
        /// One mask-rewriting entry of a rule: how picks the test run on each word, prm, type or
        /// wrd give what it tests against, and the first character of chr is the letter written
        /// into the mask on a match.
        /// </summary>
        [XmlType("change")]
        public class TChangeInfo : ICloneable
        {
            /// <summary>
            /// leave has no test, so ApplyChanges never changes a letter for it; the others test
            /// params, part of speech, the start of the text, the end of the text or the whole
            /// text.
            /// </summary>
            public enum echange { leave, by_param, by_type, by_word_start, by_word_end, by_full_word }

            [XmlElement("how")]
            public echange how;
            [XmlElement("params")]
            public TwrdParam prm;
            [XmlElement("types")]
            public TwrdType type;

            /// <summary>
            /// Text compared by the by_word_start, by_word_end and by_full_word tests; it is
            /// checked against the word's mod and, for segment positions, also against the segment
            /// name.
            /// </summary>
            public string wrd;
            /// <summary>
            /// Only the first character is ever written into the mask.
            /// </summary>
            public string chr;

            /// <summary>
            /// A new entry has an empty test set, empty text and the letter &amp;, with how set to
            /// leave, so it changes nothing until configured.
            /// </summary>
            public TChangeInfo()
            {
                prm = new TwrdParam();
                type = new TwrdType();
                wrd = "";
                chr = "&";
                how = echange.leave;
            }

            /// <summary>
            /// Builds a short description for display; for example by_word_end with wrd "ing" and
            /// chr "V" gives "...ing -&gt; V". For leave only " -&gt; " and the letter are written.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();

                switch (how)
                {
                    case echange.by_full_word:
                        sb.Append(wrd);
                        break;
                    case echange.by_word_start:
                        sb.Append(wrd);
                        sb.Append("...");
                        break;
                    case echange.by_word_end:
                        sb.Append("...");
                        sb.Append(wrd);
                        break;
                    case echange.by_param:
                        sb.Append("by_prm = ");
                        // Empty brackets are stripped from the param list text so a param without
                        // a value prints as its bare name.
                        sb.Append(prm.ToString().Replace("()", ""));
                        sb.Append("  ");
                        break;
                    case echange.by_type:
                        sb.Append("by_type =");
                        sb.Append(type.ToString());
                        sb.Append("  ");
                        break;
                    default:
                        break;
                }

                sb.Append(" -> ");
                sb.Append(chr);

                return sb.ToString();
            }

            #region ICloneable Members

            /// <summary>
            /// Copies the entry with its own param and type lists, so edits to the clone's tests do
            /// not reach the original.
            /// </summary>
            public object Clone()
            {
                TChangeInfo ci = new TChangeInfo();
                ci.chr = chr;
                ci.how = how;
                ci.prm = (TwrdParam)prm.Clone();
                ci.type = (TwrdType)type.Clone();
                ci.wrd = wrd;

                return ci;
            }

            #endregion
        }
        #endregion

        #region TWordInfo
        /// <summary>
        /// One word-level action of a rule. pos locates the word inside a match; prm is merged into
        /// that word by ApplyParams and may also carry control codes that copy, delete, insert,
        /// replace or swap words.
        /// </summary>
        [XmlType("word")]
        public class TWordInfo : ICloneable
        {
            /// <summary>
            /// Position counted from the start or the end of the match, resolved by GetNumFromPos.
            /// </summary>
            public TPos pos;
            [XmlElement("types")]
            public TwrdType type;
            [XmlElement("params")]
            public TwrdParam prm;
            /// <summary>
            /// Word prepared by Load for entries carrying eparam.insert_wrd or eparam.change_wrd;
            /// it is not written to XML and is rebuilt on every Load.
            /// </summary>
            [XmlIgnore]
            public TMWord insertion;

            public TWordInfo()
            {
                pos = new TPos();
                type = new TwrdType();
                prm = new TwrdParam();
            }

            #region ICloneable Members

            /// <summary>
            /// The prepared insertion word is cloned when there is one.
            /// </summary>
            public object Clone()
            {
                TWordInfo wi = new TWordInfo();
                if (insertion != null) wi.insertion = (TMWord)insertion.Clone();
                wi.pos = pos;
                wi.prm = prm;
                wi.type = type;
                return wi;
            }
            #endregion
        } // class TWordInfo
        #endregion

        #region TLinkInfo
        /// <summary>
        /// A link a rule creates between two words of a match; both ends are positions resolved
        /// against the match bounds.
        /// </summary>
        [XmlType("link")]
        public class TLinkInfo : ICloneable
        {
            [XmlElement(typeof(TPos))]
            public TPos from;
            [XmlElement(typeof(TPos))]
            public TPos to;

            public TLinkInfo()
            {
                from = new TPos();
                to = new TPos();
            }
            public TLinkInfo(TPos f, TPos t)
            {
                from = f;
                to = t;
            }

            /// <summary>
            /// Joins the two positions with a semicolon, for example "a;b".
            /// </summary>
            public override string ToString()
            {
                return from.ToString() + ";" + to.ToString();
            }

            #region ICloneable Members

            /// <summary>
            /// Each end is copied through its own Clone method.
            /// </summary>
            public object Clone()
            {
                TLinkInfo li = new TLinkInfo();
                li.from = (TPos)from.Clone();
                li.to = (TPos)to.Clone();
                return li;
            }
            #endregion
        } // class TLinkInfo
        #endregion

        #region TSegmentInfo
        /// <summary>
        /// Settings for the word a segment rule creates from its match.
        /// </summary>
        [XmlType("segment")]
        public class TSegmentInfo : ICloneable
        {
            /// <summary>
            /// Position of the word that supplies the new word's params, and its types when
            /// types_from_main_word is set.
            /// </summary>
            [XmlElement(typeof(TPos))]
            public TPos main_word;
            public bool add_params;  // скопировать параметры главного слова
            public bool types_from_main_word; // скопировать типы главного слова
            /// <summary>
            /// Added to the main word's params when add_params is set; ignored otherwise.
            /// </summary>
            [XmlElement("params")]
            public TwrdParam prm;
            /// <summary>
            /// Used instead of the main word's types when types_from_main_word is off.
            /// </summary>
            [XmlElement("types")]
            public TwrdType type;

            /// <summary>
            /// Both copy flags start on, so by default the new word takes the main word's types,
            /// its params and prm as well.
            /// </summary>
            public TSegmentInfo()
            {
                main_word = new TPos();
                add_params = true;
                types_from_main_word = true;
                prm = new TwrdParam();
                type = new TwrdType();
            }

            #region ICloneable Members

            /// <summary>
            /// Copies the position and both lists through their own Clone methods, together with
            /// both flags.
            /// </summary>
            public object Clone()
            {
                TSegmentInfo si = new TSegmentInfo();
                si.add_params = add_params;
                si.main_word = (TPos)main_word.Clone();
                si.prm = (TwrdParam)prm.Clone();
                si.type = (TwrdType)type.Clone();
                si.types_from_main_word = types_from_main_word;

                return si;
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Rules in the order Work runs them; Load replaces the list and Sort orders it by
        /// priority.
        /// </summary>
        [XmlArrayItem(Type = typeof(TGroup))]
        public List<TGroup> groups;
        [NonSerialized]
        [XmlIgnore]
        private TOpCache op_cache = new TOpCache();

        [XmlIgnore]
        private static List<TFoundData> founds;

        [XmlIgnore]
        public bool is_ID_Sent_applyed;

        #region TGroup
        [XmlType("group")]
        public partial class TGroup : ICloneable
        {
            /// <summary>
            /// Statement end for text output: a semicolon then a newline.
            /// </summary>
            [XmlIgnore]
            private static string new_line = ";" + Environment.NewLine;
            /// <summary>
            /// Bare newline placed around block headers.
            /// </summary>
            private static string new_line2 = Environment.NewLine;
            /// <summary>
            /// Four-space indent for lines inside blocks.
            /// </summary>
            private static string otstup = "    ";

            #region Mat_indexes

            /// <summary>
            /// Start and length of one regex match, copied out of the MatchCollection so WorkWGroup
            /// can shift them when deletions move later words left.
            /// </summary>
            private struct mat_indexes
            {
                public int Index;
                public int Length;
            }
            #endregion

            /// <summary>
            /// Ordering key; Sort puts lower values first.
            /// </summary>
            public int priority;
            /// <summary>
            /// Minimum number of sentence positions the rule needs; shorter sentences are skipped
            /// before any matching. -1 turns the check off.
            /// </summary>
            public int realmasklen = -1;
            /// <summary>
            /// Rule name; a segment rule also uses it as the text of the word it creates.
            /// </summary>
            public string gname;
            /// <summary>
            /// Rule class; gc_IdSent rules may not overlap each other and set is_ID_Sent_applyed
            /// when they apply.
            /// </summary>
            public eGrpClass gtype;
            public string gcomment;
            /// <summary>
            /// A disabled rule returns false from both workers before touching the sentence.
            /// </summary>
            public bool enabled;
            /// <summary>
            /// Regular expression matched against the rewritten mask; Load compiles it into
            /// group_regex. Two rules with the same gmask count as the same rule in the repeat
            /// check of WorkWGroup.
            /// </summary>
            public string gmask;
            /// <summary>
            /// With debug also on, the collected trace is written out even when the rule did not
            /// apply.
            /// </summary>
            public bool debugging;
            [XmlArrayItem(Type = typeof(TChangeInfo))]
            public List<TChangeInfo> changes;
            [XmlArrayItem(Type = typeof(TWordInfo))]
            public List<TWordInfo> words;
            [XmlArrayItem(Type = typeof(TLinkInfo))]
            public List<TLinkInfo> links;
            /// <summary>
            /// Chooses WorkWSegmentGroup instead of WorkWGroup in Work.
            /// </summary>
            public bool is_segment;
            public TSegmentInfo segment;
            [XmlIgnore]
            public Regex group_regex;

            /// <summary>
            /// A new rule is enabled, has priority 0, unknown class and empty lists, and is not a
            /// segment rule; realmasklen keeps its field default of -1.
            /// </summary>
            public TGroup()
            {
                links = new List<TLinkInfo>();
                words = new List<TWordInfo>();
                changes = new List<TChangeInfo>();
                is_segment = false;
                segment = new TSegmentInfo();
                priority = 0;
                gname = "";
                gtype = eGrpClass.gc_unknown;
                gcomment = "";
                gmask = "";
                enabled = true;
            }

            /// <summary>
            /// Turns a rule position into a mask index: counted forward from the match start when
            /// pos.start is set, otherwise back from the inclusive end. With start 3 and end 7,
            /// value 1 gives 4 from the start and 6 from the end.
            /// </summary>
            public static int GetNumFromPos(TPos pos, int start, int end)
            {
                if (pos.start) return start + pos.value; else return end - pos.value;
            }

            /// <summary>
            /// Writes the change letter into chgs[j] when the condition holds and reports whether
            /// it did.
            /// </summary>
            private static bool checkParamChg(bool condition, TChangeInfo chi, int j, int k, char[] chgs, bool debug, StringBuilder debug_strs)
            {
                if (condition)
                {
                    chgs[j] = chi.chr[0];
                    return true;
                }
                else return false;
            }

            /// <summary>
            /// Checks whether a word has one rule parameter. Enumerated parameters compare their
            /// values. eparam.cust_param looks up a custom parameter. eparam.is_oneoftype needs any one of the listed types and
            /// eparam.is_type needs all of them. eparam.paramsAndList and eparam.paramsOrList always pass. Anything else only checks that the
            /// parameter is present.
            /// </summary>
            private static bool is_param(TwrdParam where, Param what, TwrdType typ)
            {
                bool Ok;
                int i;
                // Enumerated params cast what to their ComplexParam type, so what.param has to
                // agree with the concrete class of what.
                switch (what.param)
                {
                    case eparam.padeg:
                        return where.padeg.value == ((ComplexParam<epadeg>)what).value;
                    case eparam.rod:
                        return where.rod.value == ((ComplexParam<erod>)what).value;
                    case eparam.time:
                        return where.time.value == ((ComplexParam<etime>)what).value;
                    case eparam.conj:
                        return where.conj.value == ((ComplexParam<econj>)what).value;
                    case eparam.degree:
                        return where.degree.value == ((ComplexParam<edegr>)what).value;
                    case eparam.time_en:
                        return where.time_en.value == ((ComplexParam<etime_en>)what).value;
                    case eparam.cust_param:
                        // A custom param is matched by its string value among the word's custom
                        // params.
                        return where.find_cust_param(((ComplexParam<string>)what).value);
                    case eparam.is_oneoftype:
                        Ok = false;
                        // An empty type list gives false for eparam.is_oneoftype and true for eparam.is_type.
                        for (i = 0; i < ((ComplexParam<TwrdType>)what).value.Count; i++)
                            if (typ.find(((ComplexParam<TwrdType>)what).value[i]))
                            {
                                Ok = true;
                                break;
                            } //if
                        return Ok;
                    case eparam.is_type:
                        Ok = true;
                        for (i = 0; i < ((ComplexParam<TwrdType>)what).value.Count; i++)
                            if (!typ.find(((ComplexParam<TwrdType>)what).value[i]))
                            {
                                Ok = false;
                                break;
                            } // if
                        return Ok;
                    case eparam.paramsAndList:
                        return true;
                    case eparam.paramsOrList:
                        return true;
                    default:
                        break;
                }
                // Params not listed above only need to be present on the word; their value is not
                // compared.
                return where.find(what.param);
            }

            /// <summary>
            /// Appends one trace line for a param rewrite: the param, the word's position, text and
            /// params, and the new letter.
            /// </summary>
            private void ChgParamDebugOut(string param, int word_pos, TMWord word, char chr, StringBuilder debug_strs)
            {
                debug_strs.Append("Замена по параметру: [");
                debug_strs.Append(param);
                debug_strs.Append("] для слова [");
                debug_strs.Append(word_pos.ToString());
                debug_strs.Append(", ");
                debug_strs.Append(word.mod);
                debug_strs.Append("{");
                debug_strs.Append(word.prm.ToString());
                debug_strs.Append("}");
                debug_strs.Append("]");
                debug_strs.Append(" -> [");
                debug_strs.Append(chr);
                debug_strs.Append("];\n");
            }

            #region Применение свойств
            /// <summary>
            /// Rewrites str_mask one letter per word. For each word j every change is tried from
            /// the last entry back to the first; the first one that matches writes its letter into
            /// position j and ends the search for that word, so a later entry in changes wins over
            /// an earlier one. Words no change matches keep their letter. With changes [by_type
            /// noun -&gt; N, by_full_word "the" -&gt; D], the word "the" gets D even if it is also
            /// tagged as a noun.
            /// </summary>
            public void ApplyChanges(TMStr s, ref string str_mask, bool debug, StringBuilder debug_strs)
            {
                int i, j, k, l;
                char[] mask;

                TMWord w;
                TChangeInfo chi; // ChangeInfo

                TwrdParam prm;
                bool Ok;
                bool done;

                // mask is indexed by word position, so str_mask needs a character for every
                // position of s.
                mask = str_mask.ToCharArray();

                for (j = 0; j < s.Count; j++)
                {
                    w = s[j];
                    done = false;
                    // Reverse order gives later entries precedence; done breaks out as soon as one
                    // change fits.
                    for (i = changes.Count - 1; i >= 0; i--)
                    {
                        chi = changes[i];

                        switch (chi.how)
                        {
                            case TChangeInfo.echange.by_param: // замена по параметру

                                // The params are tried in order and the first one that matches
                                // sets the letter, so a by_param change matches when any one of
                                // them matches.
                                for (k = 0; k < chi.prm.Count; k++)
                                {
                                    switch (chi.prm[k].param)
                                    {
                                        // eparam.paramsOrList entries are skipped in this check.
                                        case eparam.paramsOrList:
                                            continue;
                                        case eparam.orig_word:
                                            // eparam.orig_word compares the whole word text w.mod
                                            // with the value, not a param stored on the word.
                                            if (w.mod == ((ComplexParam<string>)chi.prm[k]).value)
                                            {
                                                if (debug) ChgParamDebugOut(chi.prm[k].param.ToString(), j, w, chi.chr[0], debug_strs);
                                                mask[j] = chi.chr[0];
                                                done = true;
                                            }
                                            break;
                                        // eparam.paramsAndList holds a list of sub-parameters. All of them must
                                        // match (eparam.orig_word compares the word text) before the mask
                                        // letter is replaced. An empty list matches every word.
                                        case eparam.paramsAndList:
                                            prm = ((ComplexParam<TwrdParam>)chi.prm[k]).value;
                                            Ok = true;
                                            if (debug) debug_strs.Append("Проверка подпараметров на сопадение:\n");
                                            for (l = 0; l < prm.Count; l++)
                                            {
                                                // Ok is reset for each sub-parameter, and the loop
                                                // stops at the first one that fails with Ok still
                                                // false.
                                                Ok = false;
                                                if (prm[l].param == eparam.orig_word)
                                                {
                                                    if (w.mod == ((ComplexParam<string>)prm[l]).value)
                                                    {
                                                        Ok = true;
                                                        if (debug)
                                                        {
                                                            debug_strs.Append("param found: ");
                                                            debug_strs.Append(prm[l].ToString());
                                                            debug_strs.Append('\n');
                                                        } // if debug
                                                    } // if
                                                }
                                                else if (is_param(w.prm, prm[l], w.type))
                                                {
                                                    Ok = true;
                                                    if (debug)
                                                    {
                                                        debug_strs.Append("param found: ");
                                                        debug_strs.Append(prm[l].ToString());
                                                        debug_strs.Append('\n');
                                                    } // if debug
                                                } // if else
                                                if (!Ok) break;
                                            } // for l
                                            // A failed eparam.paramsAndList only skips to the next parameter of the
                                            // same change; it does not reject the whole change.
                                            if (!Ok) continue;

                                            if (debug)
                                            {
                                                debug_strs.Append("Все совпало. ");
                                                ChgParamDebugOut(prm.ToString(), j, w, chi.chr[0], debug_strs);
                                            } // debug
                                            // Leaves the inner switch; done then ends the loop
                                            // over this change's params.
                                            mask[j] = chi.chr[0];
                                            done = true;
                                            break;
                                        default:
                                            // Any other param is tested with is_param against the
                                            // word's params and types.
                                            if (checkParamChg(is_param(w.prm, chi.prm[k], w.type), chi, j, k, mask, debug, debug_strs))
                                            {
                                                if (debug) ChgParamDebugOut(chi.prm[k].ToString(), j, w, chi.chr[0], debug_strs);
                                                done = true;
                                            } // if
                                            break;
                                    }
                                    // Once a param has matched, the rest of this change's params
                                    // are skipped.
                                    if (done) break;
                                } // for k
                                break;

                            case TChangeInfo.echange.by_type:
                                // Any one of the listed parts of speech is enough to rewrite the
                                // letter.
                                for (k = 0; k < chi.type.Count; k++)
                                    if (w.type.find(chi.type[k]))
                                    {
                                        mask[j] = chi.chr[0];  // замена буквы в маске
                                        if (debug)
                                        {
                                            debug_strs.Append("Замена по части речи: [");
                                            debug_strs.Append(chi.type[k]);
                                            debug_strs.Append("] для слова [");
                                            debug_strs.Append(j.ToString());
                                            debug_strs.Append(", ");
                                            debug_strs.Append(w.mod);
                                            debug_strs.Append(" {");
                                            debug_strs.Append(w.type.ToString());
                                            debug_strs.Append("}] -> [");
                                            debug_strs.Append(chi.chr[0]);
                                            debug_strs.Append("];\n");
                                        }
                                        done = true;
                                        break;
                                    } // if
                                break;
                            case TChangeInfo.echange.by_word_start:
                                // For a segment position the prefix may match either the word text
                                // or the segment name, found through the position's index into
                                // s.seg.
                                if (s.str[j].is_segment)
                                {
                                    if ((w.mod.StartsWith(chi.wrd)) || (s.seg[s.str[j].ind].SegmentName.StartsWith(chi.wrd)))
                                    {
                                        mask[j] = chi.chr[0];  // замена буквы в маске
                                        if (debug)
                                        {
                                            debug_strs.Append("Замена по началу слова (сегмент): [");
                                            debug_strs.Append(chi.wrd);
                                            debug_strs.Append("] для слова [");
                                            debug_strs.Append(j.ToString());
                                            debug_strs.Append(", ");
                                            debug_strs.Append(w.mod);
                                            debug_strs.Append(" {");
                                            debug_strs.Append(s.seg[s.str[j].ind].SegmentName);
                                            debug_strs.Append("}] ");
                                            debug_strs.Append(chi.wrd);
                                            debug_strs.Append(" -> [");
                                            debug_strs.Append(chi.chr[0]);
                                            debug_strs.Append("];\n");
                                        }
                                        done = true;
                                        // This break leaves the switch; done then ends the search
                                        // over the changes for this word.
                                        break;
                                    }
                                }
                                else
                                {
                                    if (w.mod.StartsWith(chi.wrd))
                                    {
                                        mask[j] = chi.chr[0];  // замена буквы в маске
                                        if (debug)
                                        {
                                            debug_strs.Append("Замена по началу слова: [");
                                            debug_strs.Append(chi.wrd);
                                            debug_strs.Append("] для слова [");
                                            debug_strs.Append(j.ToString());
                                            debug_strs.Append(", ");
                                            debug_strs.Append(w.mod);
                                            debug_strs.Append("] ");
                                            debug_strs.Append(chi.wrd);
                                            debug_strs.Append(" -> [");
                                            debug_strs.Append(chi.chr[0]);
                                            debug_strs.Append("];\n");
                                        }
                                        done = true;
                                        break;
                                    }
                                }
                                break;
                            // Same as by_word_start but tests the end of the text; for a segment
                            // the name is tested too.
                            case TChangeInfo.echange.by_word_end:
                                if (s.str[j].is_segment)
                                {
                                    if ((w.mod.EndsWith(chi.wrd)) || (s.seg[s.str[j].ind].SegmentName.EndsWith(chi.wrd)))
                                    {
                                        mask[j] = chi.chr[0];  // замена буквы в маске
                                        if (debug)
                                        {
                                            debug_strs.Append("Замена по окончанию слова (сегмент): [");
                                            debug_strs.Append(chi.wrd);
                                            debug_strs.Append("] для слова [");
                                            debug_strs.Append(j.ToString());
                                            debug_strs.Append(", ");
                                            debug_strs.Append(w.mod);
                                            debug_strs.Append(" {");
                                            debug_strs.Append(s.seg[s.str[j].ind].SegmentName);
                                            debug_strs.Append("}] ");
                                            debug_strs.Append(chi.wrd);
                                            debug_strs.Append(" -> [");
                                            debug_strs.Append(chi.chr[0]);
                                            debug_strs.Append("];\n");
                                        }
                                        done = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (w.mod.EndsWith(chi.wrd))
                                    {
                                        mask[j] = chi.chr[0];  // замена буквы в маске
                                        if (debug)
                                        {
                                            debug_strs.Append("Замена по окончанию слова: [");
                                            debug_strs.Append(chi.wrd);
                                            debug_strs.Append("] для слова [");
                                            debug_strs.Append(j.ToString());
                                            debug_strs.Append(", ");
                                            debug_strs.Append(w.mod);
                                            debug_strs.Append("] ");
                                            debug_strs.Append(chi.wrd);
                                            debug_strs.Append(" -> [");
                                            debug_strs.Append(chi.chr[0]);
                                            debug_strs.Append("];\n");
                                        }
                                        done = true;
                                        break;
                                    }
                                }
                                break;
                            // Exact equality with wrd, again accepting the segment name at segment
                            // positions.
                            case TChangeInfo.echange.by_full_word:
                                if (s.str[j].is_segment)
                                {
                                    if ((w.mod == chi.wrd) || (s.seg[s.str[j].ind].SegmentName == chi.wrd))
                                    {
                                        mask[j] = chi.chr[0];  // замена буквы в маске
                                        if (debug)
                                        {
                                            debug_strs.Append("Замена по всему слову (сегмент): [");
                                            debug_strs.Append(chi.wrd);
                                            debug_strs.Append("] для слова [");
                                            debug_strs.Append(j.ToString());
                                            debug_strs.Append(", ");
                                            debug_strs.Append(w.mod);
                                            debug_strs.Append(" {");
                                            debug_strs.Append(s.seg[s.str[j].ind].SegmentName);
                                            debug_strs.Append("}] ");
                                            debug_strs.Append(chi.wrd);
                                            debug_strs.Append(" -> [");
                                            debug_strs.Append(chi.chr[0]);
                                            debug_strs.Append("];\n");
                                        }
                                        done = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (w.mod == chi.wrd)
                                    {
                                        mask[j] = chi.chr[0];  // замена буквы в маске
                                        if (debug)
                                        {
                                            debug_strs.Append("Замена по всему слову: [");
                                            debug_strs.Append(chi.wrd);
                                            debug_strs.Append("] для слова [");
                                            debug_strs.Append(j.ToString());
                                            debug_strs.Append(", ");
                                            debug_strs.Append(w.mod);
                                            debug_strs.Append("] ");
                                            debug_strs.Append(chi.wrd);
                                            debug_strs.Append(" -> [");
                                            debug_strs.Append(chi.chr[0]);
                                            debug_strs.Append("];\n");
                                        }
                                        done = true;
                                        break;
                                    }
                                }
                                break;
                        } // switch
                        // Stops at the first change that matched this word.
                        if (done) break;
                    }
                } // for j

                // Each worker passes its own copy of the mask, so these rewrites last only for the
                // current rule; Work's s_mask stays as built by MakeString.
                str_mask = new string(mask);
            } // ApplyChanges

            /// <summary>
            /// Applies each word entry of the rule to the match between start and end, both
            /// inclusive mask positions. The entry's params are merged into the word first; then
            /// each param is scanned for control codes that copy case, gender or plural from
            /// another word, remove params or types, or replace, insert or swap words. Copies take
            /// effect at once and are also recorded in op_cache so Work can repeat them at the end.
            /// Every position is resolved against the same start and end.
            /// </summary>
            public void ApplyParams(TMStr s, int start, int end, TOpCache op_cache, bool debug, StringBuilder debug_strs)
            {
                TWordInfo prmword;
                TMWord w, tw;
                int i, j, t;
                int temp;
                TPos p_temp;
                for (i = 0; i < words.Count; i++)
                {
                    prmword = words[i];
                    // Position of the target word inside the current match.
                    temp = GetNumFromPos(prmword.pos, start, end);
                    w = s[temp];
                    // All of the entry's params are added to the word, including the control codes
                    // handled below. eparam.delete, for example, stays on the word so the caller can find
                    // and delete it.
                    w.prm.add(prmword.prm);

                    // Walks the entry's params after the merge; codes with no branch below only
                    // add trace text.
                    for (j = 0; j < prmword.prm.Count; j++)
                    {
                        switch (prmword.prm[j].param)
                        {
                            case eparam.copyPadeg: // падеж другого слова
                                // The copy source is another position of the same match, stored as
                                // the param's value.
                                p_temp = ((ComplexParam<TPos>)prmword.prm[j]).value;
                                t = GetNumFromPos(p_temp, start, end);
                                if (debug)
                                {
                                    debug_strs.Append("Копируем падеж со слова [");
                                    debug_strs.Append(t);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(s[t].mod);
                                    debug_strs.Append(" {");
                                    debug_strs.Append(s[t].prm.padeg.ToString());
                                    debug_strs.Append("}] на слово [");
                                    debug_strs.Append(temp);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(w.mod);
                                    debug_strs.Append(" {");
                                    debug_strs.Append(w.prm.padeg.ToString());
                                    debug_strs.Append("}]\n");
                                }
                                // The source's current case is added now; the recorded operation
                                // adds it again after all passes, when the source may have
                                // changed.
                                w.prm.add(s[t].prm.padeg);

                                // Recorded under the source and target words, so deleting or
                                // replacing either later updates or drops the entry.
                                op_cache.Add(prmword.prm[j].param, s[t], w, debug, debug_strs);
                                break;

                            case eparam.copyRod: // род другого слова
                                p_temp = ((ComplexParam<TPos>)prmword.prm[j]).value;
                                t = GetNumFromPos(p_temp, start, end);
                                if (debug)
                                {
                                    debug_strs.Append("Копируем род со слова [");
                                    debug_strs.Append(t);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(s[t].mod);
                                    debug_strs.Append(" {");
                                    debug_strs.Append(s[t].prm.rod.ToString());
                                    debug_strs.Append("}] на слово [");
                                    debug_strs.Append(temp);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(w.mod);
                                    debug_strs.Append(" {");
                                    debug_strs.Append(w.prm.rod.ToString());
                                    debug_strs.Append("}]\n");
                                }
                                // ставим параметр "род согласуется в предложении" единственному слову
                                w.prm.add(ParamFactory.Get(s[t].luid)); // параметр "Род согласуется"
                                // Gender is taken from the source word as it is at this moment.
                                w.prm.add(s[t].prm.rod);

                                op_cache.Add(prmword.prm[j].param, s[t], w, debug, debug_strs);
                                break;

                            case eparam.copyMnog: // множ число другого слова
                                p_temp = ((ComplexParam<TPos>)prmword.prm[j]).value;
                                t = GetNumFromPos(p_temp, start, end);

                                // A source word without eparam.mnog copies nothing and records nothing.
                                if (!s[t].prm.find(eparam.mnog)) continue;


                                if (debug)
                                {
                                    debug_strs.Append("Копируем множественное число со слова [");
                                    debug_strs.Append(t);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(s[t].mod);
                                    debug_strs.Append(" {");
                                    debug_strs.Append(s[t].prm.find(eparam.mnog).ToString());
                                    debug_strs.Append("}] на слово [");
                                    debug_strs.Append(temp);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(w.mod);
                                    debug_strs.Append(" {");
                                    debug_strs.Append(w.prm.find(eparam.mnog).ToString());
                                    debug_strs.Append("}]\n");
                                }
                                // Only the plural flag itself is added; the source's other params
                                // are not copied.
                                w.prm.add(eparam.mnog);

                                op_cache.Add(prmword.prm[j].param, s[t], w, debug, debug_strs);
                                break;

                            case eparam.padeg:
                                if (debug)
                                {
                                    debug_strs.Append("Устанавливаем падеж [");
                                    debug_strs.Append(prmword.prm.padeg.value.ToString());
                                    debug_strs.Append("] на слово [");
                                    debug_strs.Append(temp);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(w.mod);
                                    debug_strs.Append("]\n");
                                }
                                // The case value was already merged with the entry's other params;
                                // this branch only writes the trace.
                                break;

                            case eparam.hidden:
                                if (debug)
                                {
                                    debug_strs.Append("Скрываем слово [");
                                    debug_strs.Append(temp);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(w.mod);
                                    debug_strs.Append("]\n");
                                }
                                // The hidden flag was likewise merged above; only the trace is
                                // written here.
                                break;

                            case eparam.del_param:
                                // Removes from the word the params listed inside the del_param
                                // value.
                                w.prm.del(((ComplexParam<TwrdParam>)prmword.prm[j]).value);
                                if (debug)
                                {
                                    debug_strs.Append("Удаляем параметры [");
                                    debug_strs.Append(((ComplexParam<TwrdParam>)prmword.prm[j]).value.ToString());
                                    debug_strs.Append("] у слова [");
                                    debug_strs.Append(temp);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(w.mod);
                                    debug_strs.Append("]\n");
                                }
                                break;

                            case eparam.del_type:
                                // KeepParamsByType and trans.check are called right after the
                                // removal, so they work from the word's reduced type set.
                                w.type.del(((ComplexParam<TwrdType>)prmword.prm[j]).value);
                                w.prm.KeepParamsByType(w.type);
                                w.trans.check(w.type, w.prm, false);

                                if (debug)
                                {
                                    debug_strs.Append("Удаляем части речи [");
                                    debug_strs.Append(((ComplexParam<TwrdType>)prmword.prm[j]).value.ToString());
                                    debug_strs.Append("] у слова [");
                                    debug_strs.Append(temp);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(w.mod);
                                    debug_strs.Append("]\n");
                                }
                                break;

                            case eparam.change_wrd:
                                // A fresh copy of the prepared word receives a copy of the old
                                // word's params before it takes the old word's place.
                                tw = (TMWord)prmword.insertion.Clone();
                                tw.prm.add((TwrdParam)w.prm.Clone());
                                // op_cache is redirected before ChangeWord so recorded copies that
                                // named the old word now reach its replacement.
                                op_cache.FindAndReplace(w, tw);
                                s.ChangeWord(temp, tw);
                                if (debug)
                                {
                                    debug_strs.Append("Заменяем слово [");
                                    debug_strs.Append(temp);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(w.mod);
                                    debug_strs.Append("] на слово [");
                                    debug_strs.Append(s.words[s.str[temp].ind].mod);
                                    debug_strs.Append("]\n");
                                }
                                break;

                            case eparam.insert_wrd:
                                // InsertWord puts a clone of the shared template into the sentence,
                                // so the rule's word stays as it was loaded.
                                tw = prmword.insertion;
                                // The prepared word is inserted at the target position of the
                                // match.
                                s.InsertWord(temp, tw);
                                if (debug)
                                {
                                    debug_strs.Append("Вставляем слово [");
                                    debug_strs.Append(temp);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(s[temp].mod);
                                    debug_strs.Append("]\n");
                                }
                                break;

                            case eparam.swap:
                                p_temp = ((ComplexParam<TPos>)prmword.prm[j]).value;
                                // The second position of the swap is resolved with the same match
                                // bounds as the first.
                                t = GetNumFromPos(p_temp, start, end);

                                // Exchanges the two positions through s.SwapIndexes.
                                s.SwapIndexes(temp, t);

                                if (debug)
                                {
                                    debug_strs.Append("Меняем местами слово [");
                                    debug_strs.Append(temp);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(s[temp].mod);
                                    debug_strs.Append("] на слово [");
                                    debug_strs.Append(t);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(s[t].mod);
                                    debug_strs.Append("]\n");
                                }
                                break;

                            default:
                                if (debug)
                                {
                                    debug_strs.Append("Устанавливаем параметр [");
                                    debug_strs.Append(prmword.prm[j].ToString());
                                    debug_strs.Append("]: на слово [");
                                    debug_strs.Append(temp);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(s[temp].mod);
                                    debug_strs.Append(" {");
                                    debug_strs.Append(s[temp].prm.ToString());
                                    debug_strs.Append("}]\n");
                                }
                                break;
                        } // switch
                    }
                }
            } // ApplyParams

            #region GetRealWordIndex
            /// <summary>
            /// Maps a mask position to its index in s.words or, for a segment position, in s.seg,
            /// through the position's entry in s.str.
            /// </summary>
            public static int GetRealWordIndex(TMStr s, int pos)
            {
                return s.str[pos].ind;
            }
            #endregion
            /// <summary>
            /// Adds each rule link to s.links. Both ends are first resolved to mask positions and
            /// their segment flags are read from s.str there; only then are the positions turned
            /// into real word indexes, because is_segment is looked up by mask position. The stored
            /// link therefore holds word or segment indexes plus the two flags, not mask positions.
            /// </summary>
            public void ApplyLinks(TMStr s, int start, int end, bool debug, StringBuilder debug_strs)
            {
                bool to_segment = false, from_segment = false;
                int temp, temp2;

                for (int i = 0; i < links.Count; i++)
                {
                    // Flags are reset for every link so one link's segment ends do not carry over
                    // to the next.
                    to_segment = false;
                    from_segment = false;
                    temp = GetNumFromPos(links[i].from, start, end);
                    temp2 = GetNumFromPos(links[i].to, start, end);
                    if (debug)
                    {
                        debug_strs.Append("Связываем слово [");
                        debug_strs.Append(temp);
                        debug_strs.Append(", ");
                        debug_strs.Append(s[temp].mod);
                        debug_strs.Append("] со словом [");
                        debug_strs.Append(temp2);
                        debug_strs.Append(", ");
                        debug_strs.Append(s[temp2].mod);
                        debug_strs.Append("]");
                    }
                    if (s.str[temp2].is_segment)
                    {
                        if (debug) debug_strs.Append(", ведет на сегмент");
                        to_segment = true;
                    }
                    if (s.str[temp].is_segment)
                    {
                        if (debug) debug_strs.Append("], ведет с сегмента");
                        from_segment = true;
                    }

                    if (debug)
                    {
                        debug_strs.Append(";\n");
                    }

                    // Conversion happens after the flag checks above, which still need the mask
                    // positions.
                    temp = GetRealWordIndex(s, temp);
                    temp2 = GetRealWordIndex(s, temp2);


                    s.links.add(temp, temp2, to_segment, from_segment);
                }
            }
            #endregion

            #region Work Segment Group
            /// <summary>
            /// Applies a segment rule at its first regex match only. It sets types, params and
            /// links, deletes words marked eparam.delete, then merges the rest of the match into one word
            /// named gname. Returns true if a segment was created.
            /// </summary>
            public bool WorkWSegmentGroup(ref TMStr s, List<TFoundData> founds, TOpCache op_cache, string str_mask, ref bool is_ID_Sent_applyed, bool debug, StringBuilder debug_strs)
            {
                // Skips rules that need more positions than the sentence has; -1 means no minimum.
                if ((s.Count < realmasklen) && (realmasklen != -1)) return false;

                if (!enabled)
                {
                    if (debug) System.Diagnostics.Debug.Write("Скрипт ОТКЛЮЧЕН! Название: ");
                    if (debug) System.Diagnostics.Debug.Write(gname);
                    if (debug) System.Diagnostics.Debug.Write("\n\n");
                    return false;
                }

                if (debugging) System.Diagnostics.Debug.WriteLine("--------------------------Отладка\n");

                int i;
                string s_mask;

                s_mask = str_mask;
                // debug_strs is emptied for each rule, so it only holds this rule's trace.
                debug_strs.Length = 0;

                if (debug)
                {
                    debug_strs.Append("Применение правила (сегмент): name = [");
                    debug_strs.Append(gname);
                    debug_strs.Append("]  mask = [");
                    debug_strs.Append(gmask);
                    debug_strs.Append("]\n");

                    debug_strs.Append("Вид правила: [");
                    debug_strs.Append(gtype);
                    debug_strs.Append("]\n");
                }

                // str_mask is this method's own copy; the rewrites do not reach Work's mask.
                ApplyChanges(s, ref str_mask, debug, debug_strs);

                if (debug)
                {
                    debug_strs.Append("Маска предложения: [");
                    debug_strs.Append(s_mask);
                    debug_strs.Append("]. Новая маска: [");
                    debug_strs.Append(str_mask);
                    debug_strs.Append("]\n");
                }

                bool res = false;

                // Only the first match is used; Work calls this again, with a rebuilt mask, as
                // long as it returns true.
                Match m = group_regex.Match(str_mask);

                if (m.Success)
                {
                    // The bounds passed on are inclusive: Index 2 and Length 4 give positions
                    // 2..5.
                    ApplyTypes(s, m.Index, m.Index + m.Length - 1, debug, debug_strs);
                    ApplyParams(s, m.Index, m.Index + m.Length - 1, op_cache, debug, debug_strs);
                    ApplyLinks(s, m.Index, m.Index + m.Length - 1, debug, debug_strs);

                    // One past the last position of the match; it shrinks with each deletion below
                    // so the merge covers only the words left.
                    int real_len = m.Index + m.Length;
                    // Deleting word i moves the next word into slot i, so i steps back and the
                    // match end moves in by one. Each deletion also drops op_cache entries for the
                    // word and shifts the shared founds list.
                    for (i = m.Index; i < real_len; i++)
                        if (s[i].prm.find(eparam.delete))
                        {
                            if (debug)
                            {
                                debug_strs.Append("Удаляем слово: [");
                                debug_strs.Append(i);
                                debug_strs.Append(", ");
                                debug_strs.Append(s[i].orig);
                                debug_strs.Append("]\n");
                            }

                            // Copies involving the deleted word can no longer be replayed, so they
                            // are removed first.
                            op_cache.FindAndDel(s[i].luid);

                            if ((s[i].prm.find(eparam.first_word)))
                                if (s[i].prm.capital.value == ecapital.capital)
                                    // изменили пометочку на 1 сто слово!
                                    s.set_first_word_capital = true;
                            s.delete(i);
                            TFormId.CorrectFounds(i, 1);
                            i--;
                            real_len--;
                        }

                    // New word named after the rule; it stands for the whole remaining match.
                    TMWord created = new TMWord(gname);

                    if (segment.types_from_main_word)
                    {
                        // main_word is resolved against the match bounds left after the deletions,
                        // as the segment itself resolves it.
                        int temp = GetNumFromPos(segment.main_word, m.Index, real_len - 1);
                        // Types come from the main word found inside the shrunk match.
                        created.type.add(s[temp].type);
                    }
                    else created.type.add(segment.type);

                    // Params always come from the main word; add_params only decides whether
                    // segment.prm is added on top.
                    if (segment.add_params)
                    {
                        int temp = GetNumFromPos(segment.main_word, m.Index, real_len - 1);
                        created.prm.add(s[temp].prm);
                        created.prm.add(segment.prm);
                    }
                    else
                    {
                        int temp = GetNumFromPos(segment.main_word, m.Index, real_len - 1);
                        created.prm.add(s[temp].prm);
                    }

                    if (debug)
                    {
                        debug_strs.Append("Создаем новый сегмент: name = [");
                        debug_strs.Append(gname);
                        debug_strs.Append("]\n");
                    }

                    // Merges positions m.Index..real_len-1 into the created word; the rule's mask
                    // and main_word position are passed along.
                    s.CreateSegment(gname, gmask, created, m.Index, real_len - 1, segment.main_word);

                    debug_strs.Append("-----\n");
                    debug_strs.Append(s.ToString());
                    debug_strs.Append("-----\n");

                    {
                        // Matches inside the merged range m.Index..real_len-1 are dropped and later
                        // ones shift by the number of merged words less one. k steps back on
                        // removal, so the match that moves into slot k is checked next. Deletions
                        // made above have already been applied to founds by CorrectFounds.
                        for (int k = 0; k < founds.Count; k++)
                            if ((founds[k].start >= m.Index) && (founds[k].end <= real_len - 1))
                            {
                                founds.RemoveAt(k);
                                k--;
                            }
                            else
                            {
                                // For example with m.Index 2 and real_len 6, four words become
                                // one, so a match at 7..9 moves to 4..6, while one at 3..4 has
                                // already been dropped above.
                                if (founds[k].start > real_len - 1)
                                {
                                    founds[k].start -= real_len - m.Index - 1;
                                    founds[k].end -= real_len - m.Index - 1;
                                }
                            }
                    }

                    res = true;
                    // gc_IdSent rules report their use back to Work through the ref flag.
                    if (gtype == eGrpClass.gc_IdSent)
                        is_ID_Sent_applyed = true;
                }

                if (debug)
                {
                    // The trace is printed only when the rule applied, or always when its
                    // debugging flag is set.
                    if ((res) || (debugging))
                        System.Diagnostics.Debug.Write(debug_strs.ToString());
                }

                return res;
            }
            #endregion
            #region WorkGroup
            /// <summary>
            /// Applies an ordinary rule at every match of its regex in one call. Matches are copied
            /// into mi, then each is checked against founds and, if accepted, recorded there, given
            /// types, params and links, and cleared of words marked eparam.delete. Returns true if
            /// at least one match was applied. Recording a match before its deletions lets
            /// CorrectFounds shrink that entry along with the others.
            /// </summary>
            public bool WorkWGroup(ref TMStr s, List<TFoundData> founds, TOpCache op_cache, string str_mask, ref bool is_ID_Sent_applyed, bool debug, StringBuilder debug_strs)
            {
                if ((s.Count < realmasklen) && (realmasklen != -1)) return false;

                if (!enabled)
                {
                    if (debug) System.Diagnostics.Debug.Write("Скрипт ОТКЛЮЧЕН! Название: ");
                    if (debug) System.Diagnostics.Debug.Write(gname);
                    if (debug) System.Diagnostics.Debug.Write("\n\n");
                    return false;
                }

                int i, j;
                bool res = false, ok;

                string s_mask;

                if (debugging) if (debug) System.Diagnostics.Debug.WriteLine("-------------------------Отладка\n");

                s_mask = str_mask;
                debug_strs.Length = 0;

                if (debug)
                {
                    debug_strs.Append("Применение правила: name = [");
                    debug_strs.Append(gname);
                    debug_strs.Append("]  mask = [");
                    debug_strs.Append(gmask);
                    debug_strs.Append("]\n");

                    debug_strs.Append("Вид правила: [");
                    debug_strs.Append(gtype);
                    debug_strs.Append("]\n");
                }

                // The rewritten mask is local to this call, as in the segment worker.
                ApplyChanges(s, ref str_mask, debug, debug_strs);

                if (debug)
                {
                    debug_strs.Append("Маска предложения: [");
                    debug_strs.Append(s_mask);
                    debug_strs.Append("]. Новая маска: [");
                    debug_strs.Append(str_mask);
                    debug_strs.Append("]\n");
                }

                // Matches returns non-overlapping matches from left to right, all taken from the
                // mask as it stood before any of them was applied.
                MatchCollection m = group_regex.Matches(str_mask);

                if (debugging)
                    if (debug)
                    {
                        for (i = 0; i < s.Count; i++)
                        {
                            debug_strs.Append(s[i].ToString());
                            debug_strs.Append('\n');
                        }

                        debug_strs.Append("-------------------------конец отладки\n");
                    } // if

                // No match leaves the sentence unchanged and reports nothing applied.
                if (m.Count == 0)
                {
                    if (debugging)
                        if (debug) System.Diagnostics.Debug.WriteLine(debug_strs.ToString());
                    return false;
                }

                // Plain copies of the match positions; unlike Match objects they can be shifted as
                // words are deleted.
                mat_indexes[] mi = new mat_indexes[m.Count];

                for (i = 0; i < m.Count; i++)
                {
                    mi[i].Index = m[i].Index;
                    mi[i].Length = m[i].Length;
                } //for

                for (i = 0; i < m.Count; i++)
                {
                    // Проверяем на повторное применение схем
                    ok = true;
                    {
                        // A match is skipped when a rule with the same gmask already covers
                        // exactly the same range, whether found earlier in this pass or in an
                        // earlier pass of the same Work call.
                        for (j = 0; j < founds.Count; j++)
                            if (
                                (founds[j].sub_group.gmask == gmask)  // исключаем применение одной схемы на одни и те же слова
                                &&
                                (founds[j].start == mi[i].Index)
                                &&
                                (founds[j].end == (mi[i].Index + mi[i].Length - 1))
                            )
                            {
                                ok = false;
                                break;
                            } //if
                    }

                    if ((ok)
                        &&
                        (gtype == eGrpClass.gc_IdSent)
                    )
                    {
                        // A gc_IdSent match is skipped when an earlier gc_IdSent range contains
                        // its first or last position; a recorded range 2..5 blocks a match 4..7,
                        // since 4 lies inside it.
                        for (j = 0; j < founds.Count; j++)
                            if (founds[j].sub_group.gtype == gtype)
                            {
                                if (
                                    (
                                        (founds[j].start <= mi[i].Index)
                                        &&
                                        (founds[j].end >= mi[i].Index)
                                    )
                                    ||
                                    (
                                        (founds[j].start <= (mi[i].Index + mi[i].Length - 1))
                                        &&
                                        (founds[j].end >= (mi[i].Index + mi[i].Length - 1))
                                    )
                                )
                                {
                                    ok = false;
                                    break;
                                }
                            }
                    }

                    if (ok)
                    {
                        // Recorded before anything is applied so the deletions below shift this
                        // entry too.
                        TFoundData fd = new TFoundData(mi[i].Index, mi[i].Index + mi[i].Length - 1, this);
                        founds.Add(fd);

                        ApplyTypes(s, mi[i].Index, mi[i].Index + mi[i].Length - 1, debug, debug_strs);
                        ApplyParams(s, mi[i].Index, mi[i].Index + mi[i].Length - 1, op_cache, debug, debug_strs);
                        ApplyLinks(s, mi[i].Index, mi[i].Index + mi[i].Length - 1, debug, debug_strs);

                        int iRealLength = mi[i].Index + mi[i].Length;

                        // iRealLength shrinks and j steps back on each deletion, as in the segment
                        // worker, so the word that slides into slot j is checked as well.
                        for (j = mi[i].Index; j < iRealLength; j++)
                            if (s[j].prm.find(eparam.delete))
                            {
                                if (debug)
                                {
                                    debug_strs.Append("Удаляем слово: [");
                                    debug_strs.Append(j);
                                    debug_strs.Append(", ");
                                    debug_strs.Append(s[j].orig);
                                    debug_strs.Append("]\n");
                                }

                                debug_strs.Append(s.MakeString() + "\n");
                                op_cache.FindAndDel(s[j].luid);

                                // Deleting a capitalised first word passes its capital on through
                                // set_first_word_capital.
                                if (s[j].prm.find(eparam.first_word))
                                    if (s[j].prm.capital.value == ecapital.capital)
                                        s.set_first_word_capital = true;

                                s.delete(j);

                                debug_strs.Append(s.MakeString() + "\n");
                                TFormId.CorrectFounds(j, 1);
                                j--;
                                iRealLength--;

                                //  Також перекоригувати mask[].Index
                                if ((i + 1) < m.Count)
                                {
                                    // Later matches move one place left for each deleted word:
                                    // with matches at 1..3 and 6..8, deleting word 2 moves the
                                    // second to 5..7, as its length is kept.
                                    for (int ss = i + 1; ss < m.Count; ss++)
                                        mi[ss].Index--;
                                } // if
                            } // if

                        debug_strs.Append("-----\n");
                        debug_strs.Append(s.ToString());
                        debug_strs.Append("-----\n");
                        res = true;
                        // gc_IdSent rules report their use back to Work through the ref flag.
                        if (gtype == eGrpClass.gc_IdSent) is_ID_Sent_applyed = true;
                    }
                }

                if (debug)
                {
                    if ((res) || (debugging))
                        System.Diagnostics.Debug.Write(debug_strs.ToString());
                }

                return res;
            }
            #endregion

            #region ICloneable Members

            /// <summary>
            /// Copies the change, link and word lists entry by entry through their Clone methods,
            /// and the segment settings too; group_regex is shared, not rebuilt.
            /// </summary>
            public object Clone()
            {
                TGroup g = new TGroup();
                g.changes = new List<TChangeInfo>();
                for (int i = 0; i < changes.Count; i++)
                    g.changes.Add((TChangeInfo)changes[i].Clone());
                g.gcomment = gcomment;
                g.debugging = debugging;
                g.enabled = enabled;
                g.gmask = gmask;
                g.gname = gname;
                g.group_regex = group_regex;
                g.gtype = gtype;
                g.is_segment = is_segment;
                g.links = new List<TLinkInfo>();
                for (int i = 0; i < links.Count; i++)
                    g.links.Add((TLinkInfo)links[i].Clone());
                g.priority = priority;
                g.realmasklen = realmasklen;
                g.segment = (TSegmentInfo)segment.Clone();
                g.words = new List<TWordInfo>();
                for (int i = 0; i < words.Count; i++)
                    g.words.Add((TWordInfo)words[i].Clone());
                return g;
            }
            #endregion

            #region ToString methods
            /// <summary>
            /// Writes the rule as text: header statements each ending in a semicolon and newline,
            /// then a changes block that is always present, and apply, links and segment blocks
            /// only when they have content.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("rule \"" + gname + "\"" + new_line);
                sb.Append("enabled " + enabled + new_line);
                sb.Append("debugging " + debugging + new_line);
                if (gcomment.Length != 0) sb.Append("comment \"" + gcomment + "\"" + new_line);
                sb.Append("type " + gtype + new_line);
                sb.Append("priority " + priority + new_line);
                sb.Append("mask \"" + gmask + "\"" + new_line);
                sb.Append("masklen " + realmasklen + new_line);
                // is_segment is written only when set.
                if (is_segment) sb.Append("is_segment " + is_segment + new_line);

                sb.Append(new_line2 + "changes {" + new_line2);
                sb.Append(ToChangesString());
                sb.Append("}" + new_line2);

                if (words.Count != 0)
                {
                    sb.Append(new_line2 + "apply {" + new_line2);
                    sb.Append(ToWordsString());
                    sb.Append("}" + new_line2);
                }

                if (links.Count != 0)
                {
                    sb.Append(new_line2 + "links {" + new_line2);
                    sb.Append(ToLinksString());
                    sb.Append("}" + new_line2);
                }

                if (is_segment)
                {
                    sb.Append(new_line2 + "segment {" + new_line2);
                    sb.Append(ToSegmentString());
                    sb.Append("}" + new_line2);
                }

                return sb.ToString();
            }

            /// <summary>
            /// Wraps text in an RTF group that selects colour 2 of the colour table.
            /// </summary>
            private static string Colorer(string s)
            {
                return @"{\cf2 " + s + "}";
            }

            /// <summary>
            /// Lists main_word and the two copy flags, each indented once.
            /// </summary>
            private string ToSegmentString()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(otstup);
                sb.Append("main_word [" + segment.main_word + "]" + new_line);
                sb.Append(otstup);
                sb.Append("copy_types " + segment.types_from_main_word + new_line);
                sb.Append(otstup);
                sb.Append("copy_params " + segment.add_params + new_line);
                return sb.ToString();
            }

            /// <summary>
            /// One indented line per link, showing both positions.
            /// </summary>
            private string ToLinksString()
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < links.Count; i++)
                {
                    TLinkInfo li = links[i];
                    sb.Append(otstup);
                    sb.Append("from [");
                    sb.Append(li.from);
                    sb.Append("] to [");
                    sb.Append(li.to);
                    sb.Append("]");
                    sb.Append(new_line);
                }
                return sb.ToString();
            }

            /// <summary>
            /// Each word line is followed by its types only when main_type is known and by its
            /// params only when any are set, both indented twice.
            /// </summary>
            private string ToWordsString()
            {
                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < words.Count; i++)
                {
                    TWordInfo wi = words[i];
                    sb.Append(otstup);
                    sb.Append("word [");
                    sb.Append(wi.pos);
                    sb.Append("]:");
                    sb.Append(new_line2);
                    if (wi.type.main_type != etype.unknown)
                    {
                        sb.Append(otstup);
                        sb.Append(otstup);
                        sb.Append("types [");
                        sb.Append(wi.type);
                        sb.Append("]");
                        sb.Append(new_line);
                    }
                    if (wi.prm.Count != 0)
                    {
                        sb.Append(otstup);
                        sb.Append(otstup);
                        sb.Append("params [");
                        sb.Append(wi.prm);
                        sb.Append("]");
                        sb.Append(new_line);
                    }
                    sb.Append(new_line2);
                }
                return sb.ToString();
            }

            /// <summary>
            /// Writes each change as its kind, its test in brackets and the target letter. by_type
            /// shows only the main_type of the type list; leave writes no test.
            /// </summary>
            private string ToChangesString()
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < changes.Count; i++)
                {
                    TChangeInfo chi = changes[i];
                    sb.Append(otstup);
                    sb.Append(chi.how.ToString() + " ");
                    switch (chi.how)
                    {
                        case TChangeInfo.echange.by_param:
                            sb.Append("[" + chi.prm.ToString() + "]");
                            break;
                        case TChangeInfo.echange.by_type:
                            sb.Append("[" + chi.type.main_type.ToString() + "]");
                            break;
                        case TChangeInfo.echange.by_word_start:
                        case TChangeInfo.echange.by_word_end:
                        case TChangeInfo.echange.by_full_word:
                            sb.Append("[\"" + chi.wrd + "\"]");
                            break;
                    }
                    sb.Append(" to [" + chi.chr + "]" + new_line);
                }
                return sb.ToString();
            }
            #endregion
        } // class TGroup
        #endregion

        /// <summary>
        /// Also clears the static founds list, which every instance shares.
        /// </summary>
        public TFormId()
        {
            groups = new List<TGroup>();
            founds = new List<TFoundData>();
        }

        #region Работа с CorrectFounds

        /// <summary>
        /// Adjusts every recorded range after len words were removed at mask position st. Ranges
        /// wholly after st move left by len; a range running across st, or starting at st, loses
        /// len from its end; a range ending at st loses one position when len is 1. A range left
        /// with start past end is removed. With st 3 and len 1: 5..8 becomes 4..7, 2..6 becomes
        /// 2..5, 1..3 becomes 1..2 and 3..3 is removed.
        /// </summary>
        public static void CorrectFounds(int st, int len) // корректировка сдвигов между соотнесениями в маске и ссылками
        {
            bool removed;

            for (int i = 0; i < founds.Count; i++)
            {
                removed = false;
                // Both ends past st: the whole range slides left.
                if ((founds[i].start > st) && (founds[i].end > st))
                {
                    founds[i].start -= len;
                    founds[i].end -= len;
                }
                else if ((founds[i].start < st) && (founds[i].end > st))
                {
                    founds[i].end -= len;

                    if (founds[i].start > founds[i].end)
                    {
                        founds.RemoveAt(i);
                        removed = true;
                        // After a removal the scan steps back, so the match that moved into slot i
                        // is the next one checked.
                        i--;
                    } // if
                } //if
                else if ((!removed) && (founds[i].end == st))
                {
                    // Only a single-word removal is handled for a range ending at st; other
                    // lengths only print a message and leave the range as it is.
                    if (len == 1)
                    {
                        founds[i].end -= 1;

                        if (founds[i].start > founds[i].end)
                        {
                            founds.RemoveAt(i);
                            removed = true;
                            i--;
                        } // if
                    }
                    else
                        System.Diagnostics.Debug.WriteLine(
                            "Ошибка! Удаляется " + len.ToString()
                            + " символов с конца участка!"
                            );
                }
                // A match that begins exactly at st keeps its start and loses len from its end,
                // like a match straddling st.
                else if ((!removed) && (founds[i].start == st))
                {
                    founds[i].end -= len;
                    if (founds[i].start > founds[i].end)
                    {
                        founds.RemoveAt(i);
                        removed = true;
                        i--;
                    } //if
                }
            } // for
        }
        #endregion

        #region Работа с Xml файлом
        /// <summary>
        /// Number of loaded rules.
        /// </summary>
        public int Count
        {
            get { return groups.Count; }
        }

        /// <summary>
        /// Rule at the given place in the current order.
        /// </summary>
        public TGroup this[int ind]
        {
            get { return groups[ind]; }
        }

        /// <summary>
        /// Reads rules from an XML file written by Save and prepares them for Work. Each gmask is
        /// compiled with Compiled, Singleline and CultureInvariant, and for every word entry that
        /// inserts or replaces a word a TMWord is built from the param's text and filled from the
        /// translator module. Only the groups list is taken from the deserialized object.
        /// </summary>
        public void Load(string fname)
        {
            XmlSerializer formIdSer = new XmlSerializer(typeof(TFormId));
            groups = null;
            using (TextReader rdr = new StreamReader(fname))
                groups = ((TFormId)formIdSer.Deserialize(rdr)).groups;

            // The translator module is obtained once and reused for every prepared word.
            IWordTranslator ERTrans = ModulesFactory.GetModule<IWordTranslator>();

            for (int i = 0; i < groups.Count; i++)
            {
                groups[i].group_regex = new Regex(groups[i].gmask, RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

                for (int j = 0; j < groups[i].words.Count; j++)
                {
                    if ((groups[i].words[j].prm.find(eparam.insert_wrd)) || (groups[i].words[j].prm.find(eparam.change_wrd)))
                    {
                        TMWord insertion;
                        // An entry that carries both codes takes its word from insert_word.
                        if (groups[i].words[j].prm.find(eparam.insert_wrd))
                            insertion = new TMWord(groups[i].words[j].prm.insert_word.value);
                        else
                            insertion = new TMWord(groups[i].words[j].prm.change_word.value);
                        // The word text is copied into mod before the lookup.
                        insertion.mod = insertion.orig;
                        ERTrans.FindWordTrans(insertion, true);
                        // Types and params of every translation found are merged into the word, so
                        // the prepared word carries all of them.
                        for (int k = 0; k < insertion.trans.Count; k++)
                        {
                            insertion.type.add(insertion.trans[k].type);
                            insertion.prm.add(insertion.trans[k].prm);
                        }
                        groups[i].words[j].insertion = insertion;
                    }
                }
            }
        }

        /// <summary>
        /// Orders rules by priority, lower first; equal priorities compare as equal.
        /// </summary>
        private class comp : IComparer<TGroup>
        {

            #region IComparer<TGroup> Members

            public int Compare(TGroup x, TGroup y)
            {
                if (x.priority > y.priority) return 1;
                if (x.priority < y.priority) return -1;
                return 0;
            }
            #endregion
        }

        /// <summary>
        /// List.Sort is not stable, so rules of equal priority may change their relative order.
        /// </summary>
        public void Sort()
        {
            comp c = new comp();
            groups.Sort(c);
        }

        /// <summary>
        /// Writes the whole object with XmlSerializer; fields marked XmlIgnore, such as the
        /// compiled regex and the prepared words, are left out.
        /// </summary>
        public void Save(string fn)
        {
            XmlSerializer formIdSer = new XmlSerializer(typeof(TFormId));
            TextWriter wrtr = new StreamWriter(fn);
            formIdSer.Serialize(wrtr, this);
            wrtr.Close();
        }
        #endregion

        #region Работа схем -> Work!

        /// <summary>
        /// Runs all rules on the sentence until a full pass applies none. Within a pass rules run
        /// in list order: an ordinary rule runs once, a segment rule repeats until it stops
        /// matching. After every success the mask is rebuilt from the sentence, since words have
        /// been changed, deleted or merged. When the passes end, the recorded copies are replayed
        /// so agreement reflects the final words.
        /// </summary>
        public void Work(ref TMStr s, bool debug)
        {
            int i, len = groups.Count;
            bool applied = false;

            // Copies from an earlier sentence must not carry over into this one.
            op_cache.Clear();

            bool is_OneWorked; // хоть одно применилось?
            StringBuilder sb = new StringBuilder(1000);
            StringBuilder debug_strs = new StringBuilder();
            is_ID_Sent_applyed = false;
            TGroup g;

            // One mask letter per sentence position, handed to every rule until one applies.
            string s_mask = s.MakeString();
            // Ranges from an earlier sentence would block or shift matches in this one.
            founds.Clear();

            do
            {
                if (debug)
                    System.Diagnostics.Debug.WriteLine(
                    "-=================PASS STARTED=================-");

                // Reset per pass; any rule that applies keeps the loop going for another pass.
                is_OneWorked = false;

                for (i = 0; i < len; i++)
                {
                    g = groups[i];

                    if (!g.is_segment)
                    {
                        // The founds passed here is the same static list that CorrectFounds
                        // adjusts.
                        applied = g.WorkWGroup(ref s, founds, op_cache, s_mask, ref is_ID_Sent_applyed, debug, debug_strs);
                        if (applied)
                        {
                            if (debug)
                            {
                                sb.Append("Применено правило: name = [");
                                sb.Append(g.gname);
                                sb.Append("] mask = [");
                                sb.Append(g.gmask);
                                sb.Append("]\n");
                            }
                            if (debug) System.Diagnostics.Debug.WriteLine("Готово!\n");
                            is_OneWorked = true;
                            // The sentence has changed, so later rules in this pass match against
                            // the new mask.
                            s_mask = s.MakeString();
                            // In test mode the name of each applied rule is logged to test_out.
                            if (GlobalParams.rules_test_mode) GlobalParams.test_out.Append(g.gname + '\n');
                        }
                    }
                    else do
                        {
                            // A segment rule uses only its first match, so it is called again
                            // until it finds nothing more.
                            applied = g.WorkWSegmentGroup(ref s, founds, op_cache, s_mask, ref is_ID_Sent_applyed, debug, debug_strs);
                            if (applied)
                            {
                                if (debug)
                                {
                                    sb.Append("Применено правило (сегмент): name = [");
                                    sb.Append(g.gname);
                                    sb.Append("] mask = [");
                                    sb.Append(g.gmask);
                                    sb.Append("]\n");
                                }
                                if (debug) System.Diagnostics.Debug.WriteLine("Готово!\n");
                                is_OneWorked = true;
                                s_mask = s.MakeString();
                                if (GlobalParams.rules_test_mode) GlobalParams.test_out.Append(g.gname + '\n');
                            }
                        }
                        while (applied);
                }
            } // do
            while (is_OneWorked);

            // Replay waits until all passes finish so the copies use the sentence's final words.
            op_cache.ProccessOperations();

            // The list of applied rules is written only in debug mode, as sb is only filled then.
            if (debug) System.Diagnostics.Debug.WriteLine("Список примененных правил:");
            if (debug) System.Diagnostics.Debug.WriteLine(sb.ToString());
        }

        #endregion
    } // class TFormId
}
