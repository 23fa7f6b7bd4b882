/*
 * Declines nouns from the base.nouns table, where the slot is the case value plus 6 for plural. A
 * template of -1 triggers a lookup, and a word found neither way is returned unchanged.
 */
namespace RenvaLor
{
    public class nounSkloner
    {
        public TemplateManager nouns;

        public nounSkloner()
        {
            nouns = new TemplateManager(GlobalParams.db_path + "base.nouns",12);
        }

        public string SklonNoun(string s, epadeg padeg, bool is_mnog, int template)
        {
            int add = 0;
            if (is_mnog) add = 6;

            if (template == -1)
            {
                int ind = nouns.find(s);
                if (ind != -1)
                {
                    return nouns.Sklon(s, ind, (int)padeg + add);
                }
            }
            else return nouns.Sklon(s, template, (int)padeg + add);

            return s;
        }
    }
}
