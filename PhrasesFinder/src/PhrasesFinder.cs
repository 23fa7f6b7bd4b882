/*
 * Merges multi-word expressions in a tokenized sentence before translation. SearchPhrases first
 * collapses each dictionary phrase into its first token and translates that token again as one
 * word. SearchLinkedWords then goes through each token's translations that need particular
 * following words: it keeps or merges when they match and drops the translation when they don't.
 * Both passes edit the token list in place, so tokens after a merge move to lower indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace RenvaLor
{
    public class PhrasesFinder: IMStrProcessor
    {
        private IDictionaryDb bse = ModulesFactory.GetModule<IDictionaryDb>();
        private IWordTranslator wrd_trans = ModulesFactory.GetModule<IWordTranslator>();

        /// <summary>
        /// Order matters: phrases are joined first, so the linked-word pass sees merged phrase
        /// tokens and their fresh translations.
        /// </summary>
        public void ProcessString(TMStr s, int par, int sent)
        {
            SearchPhrases(s);
            SearchLinkedWords(s);
        }

        /// <summary>
        /// Joins the tokens of a dictionary phrase that starts at a word into that word, which then
        /// gets the phrase's translations as a single word gets them.
        /// </summary>
        private void SearchPhrases(TMStr eng)
        {
            for (int i = 0; i < eng.Count; i++)
            {
                List<string[]> phrases = bse.GetPhrasesStartedFromWord(eng[i].mod);
                if (phrases == null) continue;
                // The first word is already matched by the lookup on the token's mod form, so only
                // the remaining words are compared, and the first matching phrase in the returned
                // order wins.
                string[] phr = phrases.FirstOrDefault(p => MatchPhrase(eng, i, p));
                if (phr == null) continue;

                // Read before joining, because JoinPhraseWords deletes the phrase's last token; a
                // three-word phrase at i=2 takes the spacing of token 4.
                int spaces_after = eng[i + phr.Length - 1].text.spaces_after;
                JoinPhraseWords(eng, i, phr);
                TMWord w = eng[i];
                w.text.spaces_after = spaces_after;
                // Old translations and types are discarded so the joined token is translated from
                // scratch, then each found translation's type and prm are copied onto it.
                w.trans = new TTranslation();
                w.type.Clear();
                wrd_trans.FindWordTrans(w, true);
                for (int t = 0; t < w.trans.Count; t++)
                {
                    w.type.add(w.trans[t].type);
                    w.prm.add(w.trans[t].prm);
                }
            }
        }

        /// <summary>
        /// Checks that the tokens after position i are the phrase's following words.
        /// </summary>
        private static bool MatchPhrase(TMStr eng, int i, string[] phr)
        {
            // The count includes the first word: a three-word phrase at i needs tokens i through
            // i+2.
            if (i + phr.Length > eng.Count)
                return false;
            for (int k = 1; k < phr.Length; k++)
            {
                if (eng[i + k].mod != phr[k] && !DeclenseCompare(eng[i + k].mod, phr[k]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// For each token, the first linked-word translation whose words follow it is applied and
        /// ends the scan for that token. A linked-word translation that doesn't match is removed,
        /// and j-- keeps the index on the entry that shifts into its place.
        /// </summary>
        private void SearchLinkedWords(TMStr eng)
        {
            for (int i = 0; i < eng.Count; i++)
            {
                for (int j = 0; j < eng[i].trans.Count; j++)
                {
                    bool done = false;
                    if (eng[i].trans[j].is_linkedwords)
                    {
                        if (DetectPhrase(eng, i, eng[i].trans[j].linked_words))
                        {
                            switch (eng[i].trans[j].linked_words.action)
                            {
                                // Only the translation list changes here; the tokens stay
                                // separate.
                                case elwaction.replace_trans:
                                    eng[i].trans.RemoveExcept(j);
                                    break;
                                case elwaction.join_words:
                                    // Each pass appends the next token to token i and deletes it,
                                    // so i + 1 always points at the next unmerged word. No
                                    // separator is added: two linked words turn three tokens into
                                    // one, which keeps the spaces after the last of them.
                                    for (int k = 0; k < eng[i].trans[j].linked_words.Count; k++)
                                    {
                                        eng[i].orig += eng[i + 1].orig;
                                        eng[i].mod += eng[i + 1].mod;
                                        eng[i].text.spaces_after = eng[i + 1].text.spaces_after;
                                        eng.delete(i + 1);
                                    }

                                    // After merging, only the matched translation remains on the
                                    // token.
                                    eng[i].trans.RemoveExcept(j);
                                    break;
                            }
                            done = true;
                        }
                        else
                        {
                            eng[i].trans.RemoveAt(j);
                            j--;
                        }
                    }
                    if (done)
                        break;
                }
            }
        }

        /// <summary>
        /// Compares the linked words in order with the tokens right after i by exact mod. For i=3
        /// with two linked words, tokens 4 and 5 are checked against entries 0 and 1, and the
        /// result is false if the sentence ends first.
        /// </summary>
        private bool DetectPhrase(TMStr eng, int i, TtrnsLinkedWordList lwords)
        {
            if (i + 1 >= eng.Count)
                return false;

            for (int j = i + 1; j < i + 1 + lwords.Count; j++)
            {
                if (j >= eng.Count)
                    return false;
                if (eng[j].mod != lwords[j - i - 1].word)
                    return false;
            }
            return true;
        }

        private static bool DeclenseCompare(string decl_word, string word)
        {
            return false;
        }

        /// <summary>
        /// Deletes the phr.Length-1 tokens after i, then rebuilds token i's orig and mod as the
        /// phrase words joined by single spaces, so the token takes the dictionary spelling rather
        /// than the source text.
        /// </summary>
        private static int JoinPhraseWords(TMStr eng, int i, string[] phr)
        {
            int j;
            int jend = phr.Length - 1;
            for (j = 0; j < jend; j++)
            {
                System.Diagnostics.Debug.WriteLine("removing: " + eng[i + 1]);
                eng.delete(i + 1);
            }
            eng[i].orig = "";
            for (j = 0; j < phr.Length; j++)
            {
                if (j != 0)
                {
                    eng[i].orig += " ";
                }
                eng[i].orig += phr[j];
            }
            eng[i].mod = eng[i].orig;
            System.Diagnostics.Debug.WriteLine(eng);
            return j;
        }
    }
}
