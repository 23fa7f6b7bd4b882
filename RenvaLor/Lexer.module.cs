/*
 * Turns raw text into a list of TMWord tokens. ParseText splits the text into runs of letters and
 * digits and single-character separators, then runs fixed passes over the shared words list. The
 * passes join punctuation runs, apostrophe forms, ampersand and hyphen compounds, numbers and
 * dictionary abbreviations, fold space tokens into counts, grade capitalisation and mark sentence
 * ends. The order matters: the joining passes test for literal space tokens, so they must run
 * before StickSpaceWords removes them, and SetCapitals must fill capital before SearchSentences
 * reads it. The static bse dictionary used by the abbreviation lookups is set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RenvaLor
{
   public class Lexer:ILexer
   {
      /// <summary>
      /// Holds the tokens of the latest ParseText call and is replaced on each call; it is null
      /// until ParseText runs, and Count and the indexer read it directly.
      /// </summary>
      public List<TSimpleWord> words;

      /// <summary>
      /// Static, so every Lexer shares it, and each constructor call reassigns it with the module
      /// from the factory.
      /// </summary>
      static IDictionaryDb bse;

      public long Count { get { return words.Count; } }

      /// <summary>
      /// Converts the current tokens in list order, one TMWord per TSimpleWord, so the result lines
      /// up index for index with the indexer.
      /// </summary>
      public List<TMWord> GetTMWordList()
      {
         List<TMWord> res = new List<TMWord>(words.Count + 1);

         for (int i = 0; i < words.Count; i++)
         {
            res.Add(words[i].ConvertToTMWord());
         }

         return res;
      }

      public List<TMWord> ParseText(string s)
      {
         // Dropping carriage returns turns "\r\n" into a lone "\n", which SplitWords emits as one
         // paragraph token rather than as a separator plus a paragraph.
         s = s.Replace("\r", "");

         // StickSpaceWords builds a new list, so its result is assigned back to words; the other
         // passes edit the list in place.
         words = SplitWords(s);
         UpdateWords(ref words);
         CheckAbbreviations(words);
         words = StickSpaceWords(words);
         ConvertSpaceWords(words);
         SetCapitals(words);
         SearchSentences(words);

         PrintDebug();

         return GetTMWordList();
      }

      /// <summary>
      /// Writes each token's ToString form to the debug output, and only when the global debug flag
      /// is set.
      /// </summary>
      public void PrintDebug()
      {
        if (GlobalParams.write_debug == false) return;

        for (int i = 0; i < Count; i++)
        {
          System.Diagnostics.Debug.WriteLine(this[i]);
        }
      }

      public Lexer()
      {
         bse = ModulesFactory.GetModule<IDictionaryDb>();
      }

      public TSimpleWord this[int ind] { get { return words[ind]; } }

      /// <summary>
      /// Separator tokens keep whatever capital value they already have; words, contractions,
      /// abbreviations and paragraph tokens are all graded.
      /// </summary>
      static void SetCapitals(List<TSimpleWord> words)
      {
         for (int i = 0; i < words.Count; i++)
         {
            if (words[i].type != eswtype.separator)
               words[i].capital = GetCapitalType(words[i].word);
         }
      }

      /// <summary>
      /// "I" or "A" alone counts as a capitalised word. Otherwise: one upper letter at the start with
      /// lowercase after gives UPPER, e.g. "Paris". Only upper letters gives ALL_UPPER, e.g.
      /// "NATO". Any other mix gives MIX. No upper letters, or an empty string, gives NO.
      /// </summary>
      static ecapital GetCapitalType(string s)
      {
         // Without this check a lone "I" or "A" has one upper letter and no lower ones, so it
         // would be graded all_capital.
         if (s == "I" || s == "A") return ecapital.capital;

         int upper_cnt = 0;
         int lower_cnt = 0;
         for (int i = 0; i < s.Length; i++)
         {
            // Digits and punctuation add to neither count. For example, "A1" gives upper 1 and
            // lower 0, so it is graded all_capital.
            if (char.IsUpper(s[i])) upper_cnt++;
            else
               if (char.IsLetter(s[i])) lower_cnt++;
         }

         // "Paris" has upper 1 and lower 4 with an upper first letter, giving capital; "iPhone"
         // has upper 1 and a lower first letter, giving mixed.
         if (upper_cnt == 1 && lower_cnt != 0)
         {
            if (s.Length > 0 && char.IsUpper(s[0])) return ecapital.capital;
            else return ecapital.mixed;
         }

         if (upper_cnt > 0 && lower_cnt == 0) return ecapital.all_capital;

         if (upper_cnt != 0 && lower_cnt != 0) return ecapital.mixed;

         return ecapital.plain;
      }

      /// <summary>
      /// Runs after StickSpaceWords, so the token after a separator is the next real token, never a
      /// space.
      /// </summary>
      static void SearchSentences(List<TSimpleWord> words)
      {
         for (int i = 0; i < words.Count; i++)
         {
            if (words[i].type == eswtype.separator)
            {
               if (words[i].word.StartsWith(".") || words[i].word.StartsWith("?") || words[i].word.StartsWith("!"))
               {
                  //проверка на одно тире
                  if (CheckQuote(words, i + 1)) continue;

                  // A full stop, question or exclamation run followed by a capitalised or
                  // all-capital token ends the sentence right there. If the run is the last token,
                  // it falls through to the else branch below and is marked too.
                  if (i + 1 < words.Count)
                     if (words[i + 1].capital == ecapital.capital || words[i + 1].capital == ecapital.all_capital)
                     { words[i].sentence_end = true; continue; }

                  // In text like `"Go." he said`, the "." has no spaces after it and the closing
                  // quote does, so the quote is marked as the sentence end instead of the stop.
                  if (i + 1 < words.Count && words[i + 1].word == TSimpleWord.quote && words[i + 1].spaces_after > 0 && words[i].spaces_after == 0)
                     words[i + 1].sentence_end = true;
                  else
                     words[i].sentence_end = true;
               }
            }

            // An abbreviation followed by a capitalised word ends the sentence, unless the
            // dictionary flagged it as needing a following word.
            if (i + 1 < words.Count && words[i].type == eswtype.abbrev)
               if (words[i + 1].capital == ecapital.capital || words[i + 1].capital == ecapital.all_capital)
                  if (words[i].need_add_word == false)
                     words[i].sentence_end = true;

            // The token before a line break always ends a sentence.
            if (words[i].type == eswtype.abzac)
            {
               if (i - 1 >= 0) words[i - 1].sentence_end = true;
            }
         }

         // Guarantees that a non-empty list ends with a paragraph token and that the token before
         // it ends a sentence. An empty list is left empty.
         if (words.Count != 0)
            if (words[words.Count - 1].type != eswtype.abzac)
            {
               words[words.Count - 1].sentence_end = true;

               words.Add(new TSimpleWord("\n", eswtype.abzac));
            }
      }

      /// <summary>
      /// Returns true only for a quote separator directly followed by a "--" separator, as in `!"
      /// --`. The "--" is built by UpdateWords.
      /// </summary>
      static bool CheckQuote(List<TSimpleWord> words, int p)
      {
         //-- идет после END_SENTENCE
         if (p >= words.Count) return false;

         if (words[p].type == eswtype.separator)
            if (words[p].word == TSimpleWord.quote)
            {
               p++;
               if (p >= words.Count) return false;

               if (words[p].type == eswtype.separator)
                  if (words[p].word == "--")
                     return true;

               return false;
            }

         return false;
      }

      /// <summary>
      /// Looks up the lowercased word plus its trailing mark, so "Mr" with "." is looked up as
      /// "mr.". need_add_word is false when no entry is found.
      /// </summary>
      static bool is_abbr(string s, string end, out bool need_add_word)
      {
         IDictTranslation te = bse.FindAbbrev(s.ToLower() + end);
         bool b = te != null;

         if (b) need_add_word = find_Need_add_word_param(te); else need_add_word = false;

         return b;
      }

      static bool is_abbr(string s, out bool need_add_word)
      {
         IDictTranslation te = bse.FindAbbrev(s.ToLower());
         bool b = te != null;

         if (b) need_add_word = find_Need_add_word_param(te); else need_add_word = false;

         return b;
      }

      /// <summary>
      /// True if any translation of the entry carries the not_single_abbrev parameter.
      /// </summary>
      static bool find_Need_add_word_param(IDictTranslation te)
      {
         var tmp = te.GetTranslations(null, null);
         for (int j = 0; j < tmp.Count; j++)
         {
            if (tmp[j].prm.find(eparam.not_single_abbrev)) return true;
         }
         return false;
      }

      /// <summary>
      /// Starts at 1 because each check looks back at the token before the current one.
      /// </summary>
      static void CheckAbbreviations(List<TSimpleWord> words)
      {
         int i;
         bool need_add_word = false;

         for (i = 1; i < words.Count; i++)
         {
            if (words[i].word == "." || words[i].word == "!")
            {
               if (is_abbr(words[i - 1].word, words[i].word, out need_add_word))
               {
                  // Steps back to the word, merges the mark into it and removes the mark. The
                  // loop's increment then lands on the token that followed the mark, so nothing is
                  // skipped.
                  i--;
                  words[i].word += words[i + 1].word;
                  words[i].type = eswtype.abbrev;
                  words[i].need_add_word = need_add_word;
                  need_add_word = false;
                  words.RemoveAt(i + 1);
               }
            }
            else
               if (words[i].word == TSimpleWord.amp && words[i - 1].word == ".")
               {
                  if (i - 2 >= 0 && words[i - 2].type == eswtype.word)
                  {
                     if (i + 1 < words.Count && words[i + 1].type == eswtype.word)
                     {
                        if (i + 2 < words.Count && words[i + 2].word == ".")
                        {
                           string s;

                           // For "R" "." "&" "D" "." this builds "R.&D.", which is looked up as
                           // "r.&d.". If the first "R." is itself a dictionary abbreviation, it
                           // was already merged and this branch does not match.
                           s = words[i - 2].word + words[i - 1].word + words[i].word + words[i + 1].word + words[i + 2].word;

                           if (is_abbr(s, out need_add_word))
                           {
                              words[i - 2].word = s;
                              words[i - 2].type = eswtype.abbrev;
                              words[i - 2].need_add_word = need_add_word;
                              need_add_word = false;
                              // Removes the four tokens after the first word: ".", "&", the second
                              // word and the closing ".".
                              words.RemoveRange(i - 1, 4);
                           }
                        }
                     }
                  }
               }
         }
      }

      /// <summary>
      /// Every suffix in sokr has one or two characters, so longer words are rejected before the
      /// list is searched.
      /// </summary>
      static bool is_sokr(string s)
      {
         //длина sokr = 1 или 2
         if (s.Length > 2) return false;

         for (int i = 0; i < sokr.Length; i++)
            if (sokr[i] == s.ToLower()) return true;

         return false;
      }

      /// <summary>
      /// i is stepped back after each merge, so the token at startpos keeps growing until the next
      /// token is not among symbols. For example, "?" "!" "?" becomes "?!?" and returns 2.
      /// </summary>
      static int AppendAnySymb(List<TSimpleWord> words, int startpos, string symbols)
      {
         //s идет как основной символ -> добавляем повторы
         int cnt = 0;
         for (int i = startpos; i < words.Count; i++)
         {
            if (i + 1 < words.Count && symbols.IndexOf(words[i + 1].word) != -1)
            {
               words[i].word += words[i + 1].word;
               words.RemoveAt(i + 1);
               cnt++;
               i--;
            }
            else
               return cnt;
         }

         return cnt;
      }

      /// <summary>
      /// Only separator tokens start a join. When a join steps i back, the later checks in the same
      /// pass look at the merged token.
      /// </summary>
      static void UpdateWords(ref List<TSimpleWord> words)
      {
         for (int i = 0; i < words.Count; i++)
         {
            if (words[i].type == eswtype.separator)
            {
               // A "." run absorbs only further dots, while "?" or "!" absorbs any mix of "?", "!"
               // and ".". Since words[i] then holds the whole run, the later equality checks no
               // longer match it.
               if (words[i].word == ".")
                  AppendAnySymb(words, i, ".");

               if (words[i].word == "?")
                  AppendAnySymb(words, i, "?!.");

               if (words[i].word == "!")
                  AppendAnySymb(words, i, "?!.");

               //сокеращения
               if (words[i].word == "'")
               {
                  // Apostrophe handling depends on whether a token follows and whether the
                  // neighbours are spaces or line breaks. An apostrophe with spaces on both sides
                  // stays a separate separator.
                  if (i + 1 < words.Count)
                  {
                     if (words[i + 1].word != TSimpleWord.space)
                     {
                        // Joins a contraction suffix, such as "'t" in "don't", when it is followed
                        // by a space, line break, quote, one of . , ! ? : ; or nothing. It also
                        // joins any token starting with a digit. "'t" becomes a sokr token and
                        // stays apart from "don".
                        if ((is_sokr(words[i + 1].word) && (i + 2 < words.Count && " \n\".,!?:;".IndexOf(words[i + 2].word) != -1 || i + 2 >= words.Count)) || (words[i + 1].word.Length > 0 && char.IsNumber(words[i + 1].word[0])))
                        {
                           words[i].word += words[i + 1].word;

                           if (words[i + 1].word.Length > 0 && char.IsNumber(words[i + 1].word[0]))
                              words[i].type = eswtype.word;
                           else
                              words[i].type = eswtype.sokr;

                           words.RemoveAt(i + 1);

                           //9'95
                           if (i - 1 >= 0 && char.IsNumber(words[i - 1].word[0]))
                           {
                              // After a digit-led join, a number before the apostrophe absorbs it
                              // too, so "9" "'" "95" becomes the single word "9'95".
                              i--;
                              words[i].word += words[i + 1].word;
                              words[i].type = eswtype.word;

                              words.RemoveAt(i + 1);
                           }

                        }
                        else
                           if (i - 1 >= 0)
                           {
                              // An apostrophe inside a word attaches to the left token and then
                              // takes the right one, so "O" "'" "Brien" becomes "O'Brien" and
                              // keeps the left token's type.
                              if (words[i - 1].word != TSimpleWord.space && words[i - 1].word != "\n")
                              {
                                 i--;
                                 words[i].word += words[i + 1].word;
                                 words.RemoveAt(i + 1);

                                 if (i + 1 < words.Count && words[i + 1].word != TSimpleWord.space && words[i + 1].word != "\n")
                                 {
                                    words[i].word += words[i + 1].word;
                                    words.RemoveAt(i + 1);
                                 }
                              }
                              else
                                 if (i + 1 < words.Count && words[i + 1].word != TSimpleWord.space && words[i + 1].word != "\n")
                                 {
                                    // After a space or line break the apostrophe starts a word, so
                                    // "'tis" becomes one word token.
                                    words[i].word += words[i + 1].word;
                                    words[i].type = eswtype.word;

                                    words.RemoveAt(i + 1);
                                 }
                           }
                           else
                              if (i + 1 < words.Count && words[i + 1].word != TSimpleWord.space && words[i + 1].word != "\n")
                              {
                                 // An apostrophe at the very start of the list joins the token
                                 // after it.
                                 words[i].word += words[i + 1].word;
                                 words[i].type = eswtype.word;

                                 words.RemoveAt(i + 1);
                              }
                     }
                     else
                        if (i - 1 >= 0 && (words[i - 1].word != TSimpleWord.space && words[i - 1].word != "\n"))
                        {
                           // When a space follows, the apostrophe closes the word before it, so
                           // "dogs" "'" becomes "dogs'".
                           i--;
                           words[i].word += words[i + 1].word;
                           words[i].type = eswtype.word;

                           words.RemoveAt(i + 1);
                        }

                  }
                  else
                     if (i - 1 >= 0)
                     {
                        // A trailing apostrophe at the end of the list attaches to the word before
                        // it, if that is not a space or line break.
                        if (words[i - 1].word != TSimpleWord.space && words[i - 1].word != "\n")
                        {
                           i--;
                           words[i].word += words[i + 1].word;
                           words[i].type = eswtype.word;

                           words.RemoveAt(i + 1);
                        }
                     }

               }

               // "AT" "&" "T" becomes "AT&T" when neither neighbour is a separator or paragraph
               // token; i moves back onto the merged token.
               if (words[i].word == TSimpleWord.amp && i - 1 >= 0 && words[i - 1].type != eswtype.separator && words[i - 1].type != eswtype.abzac && 
                  i + 1 < words.Count && words[i + 1].type != eswtype.separator && words[i + 1].type != eswtype.abzac)
               {
                  i--;
                  words[i].word += TSimpleWord.amp + words[i + 2].word;
                  words.RemoveRange(i + 1, 2);
               }

               //тире
               AppendIf(words, ref i, "-");

               // Two hyphens in a row merge into "--". A lone hyphen with a space on each side is
               // also rewritten as "--", so later passes see a dash.
               if (i < words.Count && words[i].word == "-")
               {
                  //96--97
                  if (i + 1 < words.Count && words[i + 1].word == "-")
                  {
                     words[i].word += words[i + 1].word;
                     words.RemoveAt(i + 1);
                  }
                  //-
                  if (i - 1 >= 0 && i + 1 < words.Count && words[i - 1].word == TSimpleWord.space && words[i + 1].word == TSimpleWord.space)
                     words[i].word = "--";
               }

               //ll76-ly2
               if (i < words.Count && words[i].word.EndsWith("-") && words[i].word != "--" && i + 1 < words.Count && words[i + 1].type == eswtype.word)
               {
                  // Catches a hyphen that AppendIf left alone because the token before it was not
                  // a word. For example, " -5" gives "-5".
                  words[i].word += words[i + 1].word;
                  words.RemoveAt(i + 1);
               }

               //чиселки
               AppendIf(words, ref i, ".");
               // The "." join above turns "3" "." "14" into "3.14"; this one turns "1" "," "000"
               // into "1,000".
               AppendIf(words, ref i, ",");
            }
         }
      }

      /// <summary>
      /// Moves a paragraph token's spacing onto the token after it.
      /// </summary>
      static void ConvertSpaceWords(List<TSimpleWord> words)
      {
         for (int i = 0; i < words.Count; i++)
         {
            if (words[i].type == eswtype.abzac)
            {
               if (i + 1 < words.Count)
               {
                  // This overwrites the next token's spaces_before. Then the paragraph's own
                  // spaces_before is added, so 2 before and 3 after give the next token 5.
                  words[i + 1].spaces_before = words[i].spaces_after;

                  words[i].spaces_after = 0;
                  words[i + 1].spaces_before += words[i].spaces_before;

                  // A paragraph token that had spaces before it is dropped once its count has been
                  // moved on. StickSpaceWords gives spaces_before only to the first kept token, so
                  // this happens only when the text opens with spaces and then a line break.
                  if (words[i].spaces_before != 0)
                     words.RemoveAt(i);
               }
            }
         }
      }

      /// <summary>
      /// Builds a new list without space tokens and records each space as a count on a neighbouring
      /// kept token. The kept TSimpleWord objects are reused, not copied.
      /// </summary>
      static List<TSimpleWord> StickSpaceWords(List<TSimpleWord> words)
      {
         List<TSimpleWord> res = new List<TSimpleWord>(words.Count);

         int cnt = 0;
         for (int i = 0; i < words.Count; i++)
         {
            if (words[i].type == eswtype.separator)
            {
               if (words[i].word != TSimpleWord.space)
               {
                  if (cnt != 0)
                  {
                     words[i].spaces_before = cnt;
                     cnt = 0;
                  }

                  res.Add(words[i]);
               }
               else
               {
                  // Spaces before the first kept token are counted in cnt; every later space adds
                  // to spaces_after of the previous kept token. So "  Hi  there" gives "Hi" with 2
                  // before and 2 after.
                  if (res.Count - 1 < 0) cnt++;
                  else
                     res[res.Count - 1].spaces_after++;
               }
            }
            else
            {

               if (cnt != 0)
               {
                  words[i].spaces_before = cnt;
                  cnt = 0;
               }
               res.Add(words[i]);
            }
         }

         return res;
      }

      /// <summary>
      /// Joins s with its neighbours only when both are word tokens, as in "well" "-" "known"
      /// becoming "well-known". i then points at the merged token.
      /// </summary>
      static void AppendIf(List<TSimpleWord> words, ref int i, string s)
      {
         if (i >= words.Count) return;
         
         if (words[i].word == s)
            if (i - 1 >= 0 && i + 1 < words.Count)
               if (words[i - 1].type == eswtype.word && words[i + 1].type == eswtype.word)
               {
                  i--;
                  words[i].word += s;
                  words[i].word += words[i + 2].word;

                  words.RemoveRange(i + 1, 2);
               }
      }

      /// <summary>
      /// Any character that is not a letter or digit becomes its own one-character token, including
      /// spaces and punctuation.
      /// </summary>
      static bool is_sep(char c)
      {
         return !char.IsLetterOrDigit(c);
      }

      /// <summary>
      /// Example: "Hi, you\n" gives "Hi", ",", " ", "you" and a paragraph token for "\n". An empty
      /// string gives an empty list.
      /// </summary>
      static List<TSimpleWord> SplitWords(string s)
      {
         List<TSimpleWord> res = new List<TSimpleWord>(s.Length);
         TSimpleWord tmp;

         int ind = 0;
         int difind;
         for (int i = 0; i < s.Length; i++)
         {
            if (is_sep(s[i]))
            {
               difind = i - ind;

               if (difind != 0)
               {
                  tmp = new TSimpleWord(s.Substring(ind, difind));
                  res.Add(tmp);
               }

               if (s[i] == '\n')
                  tmp = new TSimpleWord(s.Substring(i, 1), eswtype.abzac);
               else
                  tmp = new TSimpleWord(s.Substring(i, 1), eswtype.separator);

               res.Add(tmp);
               // Same as i + 1: the next run starts just past this separator.
               ind = difind + ind + 1;
            }
         }

         // Emits the run of letters or digits that ends the text, if any.
         if (ind != s.Length)
         {
            difind = s.Length - ind;
            tmp = new TSimpleWord(s.Substring(ind, difind));
            res.Add(tmp);
         }

         return res;
      }

      static string space = TSimpleWord.space;
      static string quote = TSimpleWord.quote;
      static string amp = TSimpleWord.amp;

      /// <summary>
      /// Contraction suffixes that is_sokr compares against the lowercased token after an
      /// apostrophe.
      /// </summary>
      static string[] sokr = { "s", "ll", "d", "ve", "re", "m", "t" };
   }

   /// <summary>
   /// One token as the lexer passes see it. It carries its text, kind, capital grade, spacing
   /// counts and sentence flags until ConvertToTMWord maps it to the output type.
   /// </summary>
   public class TSimpleWord
   {
      public static string space = " ";
      public static string quote = "\"";
      public static string amp = "&";

      public string word;
      public eswtype type;
      /// <summary>
      /// Filled by StickSpaceWords and ConvertSpaceWords from the space tokens that were removed.
      /// </summary>
      public int spaces_after;
      public int spaces_before;
      public ecapital capital;
      public bool sentence_end;
      /// <summary>
      /// Set from the dictionary's not_single_abbrev parameter, and keeps SearchSentences from
      /// ending a sentence after this abbreviation.
      /// </summary>
      public bool need_add_word;

      public TSimpleWord(string s)
      {
         word = s;
         type = eswtype.word;
      }

      /// <summary>
      /// Used for separator and paragraph tokens; the one-argument form always makes a word token.
      /// </summary>
      public TSimpleWord(string s, eswtype type)
      {
         if (s == " ") word = space;
         if (s == "&") word = amp;
         if (s == "\"") word = quote;

         word = s;

         this.type = type;
      }

      /// <summary>
      /// Debug form. "Paris" with one trailing space prints as "Paris[word, spaces_after=1,
      /// capital]". Zero counts, plain capitalisation and false flags are left out.
      /// </summary>
      public override string ToString()
      {
         StringBuilder sb = new StringBuilder();

         sb.Append(word == "\n" ? "<new_line>" : word);
         sb.Append("[");
         sb.Append(type);
         sb.Append(spaces_before == 0 ? "" : ", spaces_before=" + spaces_before);
         sb.Append(spaces_after == 0 ? "" : ", spaces_after=" + spaces_after);
         sb.Append(capital == ecapital.plain ? "" : ", " + capital);
         sb.Append(sentence_end ? ", sentence_end" : "");
         sb.Append(need_add_word ? ", need_add_word" : "");
         sb.Append("]");

         return sb.ToString();
      }

      public TMWord ConvertToTMWord()
      {
         TMWord tmp = new TMWord();

         tmp.template_ind = -1;

         tmp.orig = this.word;
         // orig keeps the original case and mod holds the lowercased form.
         tmp.mod = this.word.ToLower();

         // Word and contraction tokens get none of these marks.
         switch (type)
         {
            case eswtype.separator: tmp.set_symb(); break;
            case eswtype.abzac: tmp.text.paragraph = true; break;
            case eswtype.abbrev: tmp.prm.add(ParamFactory.Get(eparam.abbrev)); break;
         }

         // The capital grade becomes a parameter only when it differs from plain.
         if (capital != ecapital.plain)
            tmp.prm.add(ParamFactory.Get(capital));

         //копируем важные параметры
         tmp.text.spaces_before = this.spaces_before;
         tmp.text.spaces_after = this.spaces_after;
         tmp.text.sentence_end = this.sentence_end;

         return tmp;
      }
   }

}
