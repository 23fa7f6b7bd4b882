/*
 * Maps a character offset in rendered translated text back to a word in the parsed text model, and
 * renders the model's translation as plain text, RTF or XML. The model is indexed as paragraph
 * tp[i], sentence tp[i][j], then translation variant rus[k] or source string snt, and each string
 * carries text_pos as a start offset and a length. TTextGenerator fills the variants' text_pos
 * while rendering: ConvertText walks the paragraphs, ConvertSentences emits every variant and
 * advances one running offset, and ConvertSentence emits the words with spacing and markup.
 * TTextPos later reads those ranges to find which string holds an offset, then sums per-word
 * lengths to find the word, and stores the result in a SelectedWord.
 */
using System;
using System.Text;
using RenvaLor;
using System.Diagnostics;

namespace RenvaLor
{
    public class TTextPos : ITextPosition
    {
        /// <summary>
        /// Returns the index of the first word whose running end reaches wpos, an offset relative
        /// to the string's start, so an offset equal to a word's end belongs to that word. Lengths
        /// 3,5,2 and wpos 6: 0+3=3 is below 6, then 3+5=8 reaches 6, so index 1 is returned. A wpos
        /// past the total length gives -1.
        /// </summary>
        public int FindEngWordAtPos(TMStr s, long wpos)
        {
            int i;
            int tmp = 0;
            int word_length;

            for (i = 0; i < s.Count; i++)
            {
                word_length = s[i].orig_text_length;
                if (tmp + word_length >= wpos)
                    return i;
                tmp += word_length;
            }
            Debug.WriteLine("TTextPos: Selected word not found! Word pos=" + wpos + " at pos [" + s.text_pos[0] + "]");

            return -1;
        }

        /// <summary>
        /// Same walk as FindEngWordAtPos, but over the translated lengths (trans_text_length),
        /// which are the lengths ConvertSentence sums into a variant's text_pos[1].
        /// </summary>
        public int FindRusWordAtPos(TRStr s, long wpos)
        {
            int i;
            int tmp = 0;
            int word_length;

            for (i = 0; i < s.Count; i++)
            {
                word_length = s[i].trans_text_length;
                if (tmp + word_length >= wpos)
                    return i;
                tmp += word_length;
            }
            Debug.WriteLine("TTextPos: Selected word not found! Word pos=" + wpos + " at pos [" + s.text_pos[0] + "]");

            return -1;
        }

        /// <summary>
        /// Scans every translation variant of every sentence in order, and the first variant whose
        /// range contains x wins. The word index is computed from x relative to that variant's
        /// start. A repeat of the current selection only clears word_changed; a new one is stored
        /// through Set.
        /// </summary>
        public void GetRusWordPos(ITextModel tp, long x, ref SelectedWord sel2)
        {
            // Before parsing the model has no ranges to search, so sel2 is left as it was.
            if (!tp.text_parced)
                return;

            int i, j, k;
            int selected_word = -1;
            for (i = 0; i < tp.Count; i++)
                for (j = 0; j < tp[i].Count; j++)
                    for (k = 0; k < tp[i][j].rus.Count; k++)
                    {
                        // The range is open at its start and closed at its end: with start 10 and
                        // length 4, x from 11 to 14 matches and x 10 does not.
                        if (tp[i][j].rus[k].text_pos[0] < x && x <= tp[i][j].rus[k].text_pos[0] + tp[i][j].rus[k].text_pos[1])
                        {
                            selected_word = FindRusWordAtPos(tp[i][j].rus[k], x - tp[i][j].rus[k].text_pos[0]);

                            if (sel2.compare_selection(i, j, k, selected_word))
                            {
                                sel2.word_changed = false;
                                return;
                            }

                            sel2.Set(i, j, k, selected_word);

                            return;
                        }

                    }

            // When nothing matched, the last sentence of the last paragraph is checked once more;
            // here Set is called even for a repeat selection, after word_changed has been cleared.
            i = tp.Count - 1;
            j = tp[i].Count - 1;
            for (k = 0; k < tp[i][j].rus.Count; k++)
            {
                if (x > tp[i][j].rus[k].text_pos[0] && x <= tp[i][j].rus[k].text_pos[0] + tp[i][j].rus[k].text_pos[1])
                {
                    selected_word = FindRusWordAtPos(tp[i][j].rus[k], x - tp[i][j].rus[k].text_pos[0]);
                    if (sel2.compare_selection(i, j, k, selected_word))
                        sel2.word_changed = false;

                    sel2.Set(i, j, k, selected_word);

                    return;
                }

            }

        }

        /// <summary>
        /// Finds the sentence by start offsets only, remembering the previous sentence in y and z;
        /// the first sentence that starts after x means the previous one holds x. Starts 0, 20, 45
        /// and x 30: the sentence at 20 is chosen and the word search gets offset 10. If x lies
        /// before the first start, y and z stay 0, and the negative offset makes FindEngWordAtPos
        /// return word 0.
        /// </summary>
        public void GetEngWordPos(ITextModel tp, long x, ref SelectedWord sel1)
        {
            if (!tp.text_parced)
                return;

            int i, j;
            int y = 0;
            int z = 0;
            int selected_word = -1;

            for (i = 0; i < tp.Count; i++)
                for (j = 0; j < tp[i].Count; j++)
                {
                    if (tp[i][j].snt.text_pos[0] > x)
                    {
                        selected_word = FindEngWordAtPos(tp[y][z].snt, x - tp[y][z].snt.text_pos[0]);

                        if (sel1.compare_selection(y, z, selected_word))
                        {
                            sel1.word_changed = false;
                            return;
                        }

                        sel1.Set(y, z, selected_word);

                        return;
                    }

                    y = i;
                    z = j;
                }

            // No sentence started after x, so y and z now name the last sentence; it is used only
            // if x lies within its end, otherwise sel1 stays unchanged.
            i = tp.Count - 1;
            j = tp[i].Count - 1;
            if (tp[i][j].snt.text_pos[0] + tp[i][j].snt.text_pos[1] >= x)
            {
                selected_word = FindEngWordAtPos(tp[y][z].snt, x - tp[y][z].snt.text_pos[0]);

                if (sel1.compare_selection(y, z, selected_word))
                    sel1.word_changed = false;

                sel1.Set(y, z, selected_word);

            }
        }
    }

    public class TTextGenerator : ITextGenerator
    {
        /// <summary>
        /// A word in XML becomes &lt;Word&gt;&lt;Type, then one of the three endings below to
        /// finish the start tag, then the text, then the closing pair.
        /// </summary>
        static String xml_word_borderL = "<Word><Type";
        static String xml_word_borderR = "</Type></Word>";
        static String xml_space_borderL = "<Word><Type Type=\" \">";
        static String xml_space_borderR = "</Type></Word>";
        static String xml_c_type = " Type=\"c\">";
        static String xml_u_type = " Type=\"u\">";
        static String xml_none_type = ">";
        static String xml_right_bracket = "<Word><Type>]</Type></Word>";
        static String xml_left_bracket = "<Word><Type>[</Type></Word>";
        static String xml_sentence_start = "<Sentence>";
        static String xml_sentence_end = "</Sentence>";
        static String xml_new_paragraph = "</Sentence></Paragraph><Paragraph>";

        /// <summary>
        /// RTF groups: \cf picks an entry of the color table written by ConvertText, where entry 0
        /// is the empty auto entry, so \cf2 is 0,0,255, \cf5 is 255,0,255 and \cf6 is 255,0,0.
        /// rtf_none_type closes one group.
        /// </summary>
        static String rtf_sentence_start = " {";
        static String rtf_sentence_end = "}";
        static String rtf_c_type = "{\\cf6 ";
        static String rtf_c2_type = "{\\cf5 ";
        static String rtf_u_type = "{\\ul ";
        static String rtf_none_type = "}";
        static String rtf_left_bracket = "{\\cf2 [}";
        static String rtf_right_bracket = "{\\cf2 ]}";
        static String rtf_new_paragraph = "\\par";

        static String text_left_bracket = "[";
        static String text_right_bracket = "]";
        static String text_new_paragraph = "\n";
        static String text_space_simbol = " ";

        /// <summary>
        /// Translation types for which CheckTemplateType reports a template, which adds the \cf5
        /// group in RTF.
        /// </summary>
        static etype[] template_types = new etype[] { etype.verb, etype.et_misc, etype.noun, etype.prep, etype.conj };

        /// <summary>
        /// Plain text mode gets no markup around words.
        /// </summary>
        static void AppendBorder(StringBuilder ss, TMWord w, etextmode textmode, bool left)
        {
            switch (textmode)
            {
                case etextmode.rtf:
                    AppendRTFBorder(ss, w, left);
                    break;
                case etextmode.xml:
                    AppendXMLBorder(ss, w, left);
                    break;
                default:
                    break;
            }
        }

        static void AppendRTFBorder(StringBuilder ss, TMWord w, bool left)
        {
            if (left)
            {
                // content has single translation or symbol
                if (w.trans.Count == 0 || w.type.find(etype.symb))
                {
                    ss.Append(rtf_c_type); // |blue
                    return;
                }

                // content has one template translation or/and many translations
                if (w.trans.Count >= 1 && w.trans[0].template_ind == -1 && CheckTemplateType(w.trans[0].type))
                    ss.Append(rtf_c2_type); // |cyan


                //content has many translations
                if (w.trans.Count > 1)
                {
                    ss.Append(rtf_u_type); // |underline
                    return;
                }


            }
            else
            {
                if (w.trans.Count == 0 || w.type.find(etype.symb))
                {
                    ss.Append(rtf_none_type);
                    return;
                }

                if (w.trans.Count >= 1 && w.trans[0].template_ind == -1 && CheckTemplateType(w.trans[0].type))
                    ss.Append(rtf_none_type);

                if (w.trans.Count > 1)
                {
                    ss.Append(rtf_none_type);
                    return;
                }

               
            }
        }

        /// <summary>
        /// The left side always opens the element and picks the type attribute: "c" for no
        /// translation or a symbol, otherwise "u" for more than one translation, otherwise none.
        /// The right side always closes it. Unlike RTF there is no template marker.
        /// </summary>
        static void AppendXMLBorder(StringBuilder ss, TMWord w, bool left)
        {
            if (left)
            {
                ss.Append(xml_word_borderL);

                if (w.trans.Count == 0 || w.type.find(etype.symb))
                {
                    ss.Append(xml_c_type);
                    return;
                }
                else if (w.trans.Count > 1)
                {
                    ss.Append(xml_u_type);
                    return;
                }
                else
                {
                    ss.Append(xml_none_type);
                    return;
                }
            }
            ss.Append(xml_word_borderR);
        }

        static bool CheckTemplateType(etype type)
        {
            for (int i = 0; i < template_types.Length; i++)
                if (template_types[i] == type)
                    return true;

            return false;
        }

        /// <summary>
        /// Only the single space character counts as text; in XML it is wrapped as its own Word
        /// element of type " ".
        /// </summary>
        static void AppendSpaceSymb(StringBuilder ss, etextmode textmode)
        {
            if (textmode == etextmode.xml)
                ss.Append(xml_space_borderL);

            ss.Append(text_space_simbol);

            if (textmode == etextmode.xml)
                ss.Append(xml_space_borderR);
            
        }

        /// <summary>
        /// add counts offset positions taken by the sentence end. Text mode writes a newline or a
        /// space without moving add. RTF writes \par and moves add only when any_sent_abzac is set.
        /// XML moves add by one in both branches.
        /// </summary>
        static void AppendEndSentSymb(StringBuilder sb, ref int add, etextmode textmode)
        {
            switch (textmode)
            {
                case etextmode.text:
                    if (GlobalParams.any_sent_abzac)
                    {
                        sb.Append(text_new_paragraph);
                    }
                    else
                    {
                        sb.Append(text_space_simbol);
                    }
                    break;
                case etextmode.rtf:
                    if (GlobalParams.any_sent_abzac)
                    {
                        sb.Append(rtf_new_paragraph);
                        add++;
                    }
                    break;
                case etextmode.xml:
                    if (GlobalParams.any_sent_abzac)
                        sb.Append(xml_new_paragraph);
                    else
                    {
                        //should be the same in word size as text one
                        sb.Append(xml_space_borderL);
                        sb.Append(xml_space_borderR);
                        sb.Append(xml_sentence_end);
                    }
                    add++;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Changes the words' spacing in place, so the model keeps these spaces after rendering.
        /// Two adjacent non-symbol words with no space between them get spaces_after 1 on the first
        /// word, so one space separates them.
        /// </summary>
        void CheckSpaces(TRStr s)
        {
            // AddSpaces
            for (int i = 0; i < s.Count; i++)
            {
                //Пробел между словами и символами не надо писать
                if (s[i].text.spaces_after == 0 && i + 1 < s.Count && s[i + 1].text.spaces_before == 0 && !s[i + 1].type.find(etype.symb) && !s[i].type.find(etype.symb))
                    s[i].text.spaces_after = 1;

                if (s[i].text.spaces_before == 0 && !s[i].type.find(etype.symb) && i - 1 >= 0 && s[i - 1].text.spaces_after == 0 && !s[i - 1].type.find(etype.symb) && !s[i].type.find(etype.symb))
                    s[i].text.spaces_before = 1;
            }
        }

        /// <summary>
        /// len is the sum of the words' trans_text_length, not the builder length, so markup and
        /// spaces are not counted. The last word's trailing spaces are not written; they are
        /// returned in end_spaces_count so the caller can place them after a closing bracket.
        /// </summary>
        public String ConvertSentence(TRStr str, out int len, out int end_spaces_count, etextmode textmode)
        {
            CheckSpaces(str);
            len = 0;
            int i, j;
            StringBuilder sb = new StringBuilder();
            end_spaces_count = 0;

            for (i = 0; i < str.Count; i++)
            {
                // Вывести пробелы слева
                for (j = 0; j < str.words[i].text.spaces_before; j++)
                    AppendSpaceSymb(sb, textmode);

                AppendBorder(sb, str.words[i], textmode, true);

                //Фикс SPR 2617 дескрипторы {>} выводятся, а {,} - нет
                if(textmode == etextmode.rtf && str.words[i].type.is_symbol)
                    if (str.words[i].orig == "}" || str.words[i].orig == "{")
                        sb.Append("\\");
                
                //Первая буква заглавная 
                if (i == 0)
                {
                    // Runs once per sentence, before the first word's text is written, so the
                    // capitalization it sets takes effect on that word.
                    SetCapitalizationOnFirstWord(str);
                }
                //Переводить слово
                str.words[i].ToRusString(sb);

                AppendBorder(sb, str.words[i], textmode, false);
                
                if (i < str.Count - 1)
                {
                    // Вывести пробелы справа
                    for (j = 0; j < str.words[i].text.spaces_after; j++)
                        AppendSpaceSymb(sb, textmode);
                    
                }
                else
                    end_spaces_count = str.words[i].text.spaces_after;
                
                len += str.words[i].trans_text_length;
            }
            return sb.ToString();
        }

        /// <summary>
        /// A first word that is a cardinal number is left alone. Otherwise it gets the capital
        /// parameter when set_first_word_capital is set and it is not already all capitals. Then
        /// the first cardinal-number word anywhere in the string is found, and if its capital value
        /// is capital, that parameter is copied onto the first word.
        /// </summary>
        void SetCapitalizationOnFirstWord(TRStr str)
        {
            if (str.Count == 0) return; //Fix SPR 2871
            //Не ставится для цифр
            if (str[0].prm.find(eparam.cardinal_num))
                return;

            //Фикс SPR:2734 
            if (str.set_first_word_capital && str[0].prm.capital.value != ecapital.all_capital)
                str[0].prm.add(ParamFactory.Get(ecapital.capital));
            
            TMWord w = null;
            for (int i = 0; i < str.Count; i++)
            {
                if (str[i].prm.find(eparam.cardinal_num))
                {
                    w = str[i];
                    break;
                }
            }
            if (w == null)
                return;
            
            ComplexParam<ecapital> pc = w.prm.capital;
            if (pc.value == ecapital.capital)
                str[0].prm.add(pc);
        }

       

        /// <summary>
        /// Renders every translation variant of one source sentence and records each variant's
        /// text_pos, the ranges GetRusWordPos searches. add is the running offset across the whole
        /// text and is advanced for brackets and separators as well as for word lengths. Trace with
        /// add 10, two variants of lengths 5 and 7, text mode: variant 0 gets start 11 and leaves
        /// add at 17; variant 1 adds 2, gets start 20 and leaves add at 29.
        /// </summary>
        public StringBuilder ConvertSentences(ISentence ersent, ref int add, etextmode textmode)
        {
            StringBuilder sb = new StringBuilder();
            
            if(textmode == etextmode.xml)
                sb.Append(xml_sentence_start);// '<Sentence>'

            int j, n;

            for (j = 0; j < ersent.rus.Count; j++)
            {
                if(j != 0)
                {
                    // Здесь конец предложения
                    switch (textmode)
                    {
                        case etextmode.rtf: 
                            sb.Append(rtf_sentence_start); // ' {'
                            break;
                    }
                    add += 2;
                }
                
                    // Рамка вокруг предложения с альтернативным переводом
                    if (ersent.rus.Count > 1)
                    {
                        switch (textmode)
                        {
                            case etextmode.text:
                                sb.Append(text_left_bracket);
                                break;
                            case etextmode.rtf:
                                sb.Append(rtf_left_bracket);
                                break;
                            case etextmode.xml:
                                sb.Append(xml_left_bracket);
                                break;
                            default: break;
                        }
                    }

                    n = 0;
                    // The sentence length goes straight into text_pos[1], and the trailing space
                    // count into n.
                    sb.Append(ConvertSentence(ersent.rus[j], out ersent.rus[j].text_pos[1], out n, textmode));


                    // Конец рамки
                    if (ersent.rus.Count > 1)
                        add++;

                    // The start is recorded after the increment for the opening bracket, so it
                    // points just past "[".
                    ersent.rus[j].text_pos[0] = add;

                    if (ersent.rus.Count > 1)
                    {
                        switch (textmode)
                        {
                            case etextmode.text:
                                sb.Append(text_right_bracket);
                                break;
                            case etextmode.rtf:
                                sb.Append(rtf_right_bracket);
                                break;
                            case etextmode.xml:
                                sb.Append(xml_right_bracket);
                                break;
                            default: break;
                        }
                    }

                    // The variant's trailing spaces go after its closing bracket and do not move
                    // add.
                    for (int i = 0; i < n; i++)
                        AppendSpaceSymb(sb, textmode);

                    if (ersent.rus.Count > 1)
                        add++;

                    add += ersent.rus[j].text_pos[1];

                    if (j != 0)
                    {
                        switch (textmode)
                        {
                            case etextmode.rtf:
                                sb.Append(rtf_sentence_end); // '}'
                                break;
                            default: break;
                        }
                        add++;
                    }
                     
                    // With hide_sents_variants only the first variant is written, but it is still
                    // bracketed when there are several.
                    if (j == 0 && GlobalParams.hide_sents_variants)
                        break;
            }

            AppendEndSentSymb(sb, ref add, textmode);

            return sb;
        }

        
        /// <summary>
        /// Writes the document header, every paragraph's sentences and a per-paragraph end marker.
        /// add starts at 0, is passed by reference so offsets run on across sentences and
        /// paragraphs, and gains one per paragraph through the loop step for the paragraph break.
        /// </summary>
        public StringBuilder ConvertText(ITextModel tp, etextmode textmode)
        {
            int i, j;
            StringBuilder sb = new StringBuilder();

            switch (textmode)
            {
                case etextmode.rtf:
                    // ansicpg1251 declares the Windows Cyrillic code page for the RTF text. The
                    // color table that follows has ten entries, indexed from 0 for the empty auto
                    // entry; the \cf indices used for words refer to it.
                    sb.Append("{\\rtf1\\ansi\\ansicpg1251");
                    sb.Append("{\\colortbl;\\red0\\green0\\blue0;\\red0\\green0\\blue255;\\red0\\green255\\blue255;");
                    sb.Append("\\red0\\green255\\blue0;\\red255\\green0\\blue255;\\red255\\green0\\blue0;\\red255\\green255\\blue0;\\red255\\green255\\blue255;\\red45\\green205\\blue24;}");
                    break;
                case etextmode.xml:
                    sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                    sb.Append("<Text>");
                    break;
            }
            int add = 0;
            for (i = 0; i < tp.Count; i++, add++)
            {
                switch (textmode)
                {
                    case etextmode.xml:
                        sb.Append("<Paragraph>");
                        break;
                }

                for (j = 0; j < tp[i].Count; j++)
                    sb.Append(ConvertSentences(tp[i][j], ref add, textmode));

                switch (textmode)
                {
                    case etextmode.text:
                        sb.Append("\n");
                        break;
                    case etextmode.rtf:
                        sb.Append("\\par ");
                        break;
                    case etextmode.xml:
                        sb.Append("</Paragraph>");
                        break;
                }
            }
            switch (textmode)
            {
                case etextmode.rtf:
                    sb.Append("}");
                    break;
                case etextmode.xml:
                    //Fix SPR 2978
                    sb.Append("</Text>");
                    break;
            }
            return sb;
        }
    }
}
