using System.Text;

namespace RenvaLor
{
    public sealed partial class TFormId
    {
        public partial class TGroup
        {
            /// <summary>
            /// Sets the types of each word entry on its matched word; the word's params and
            /// translations are then narrowed to them. Entries without types leave the word as is.
            /// </summary>
            public void ApplyTypes(TMStr s, int start, int end, bool debug, StringBuilder debug_strs)
            {
                for (int i = 0; i < words.Count; i++)
                {
                    if (words[i].type.main_type == etype.unknown) continue;
                    int temp = GetNumFromPos(words[i].pos, start, end);
                    TMWord w = s[temp];
                    w.type = (TwrdType)words[i].type.Clone();
                    w.prm.KeepParamsByType(w.type);
                    w.trans.check(w.type, w.prm, false);

                    if (debug)
                    {
                        debug_strs.Append("Устанавливаем части речи [");
                        debug_strs.Append(w.type.ToString());
                        debug_strs.Append("] на слово [");
                        debug_strs.Append(temp);
                        debug_strs.Append(", ");
                        debug_strs.Append(w.mod);
                        debug_strs.Append("]\n");
                    }
                }
            }
        }
    }
}
