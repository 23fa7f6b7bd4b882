/*
 * Declines pronouns from the base.pronouns template table. Each form sits in a slot made of the
 * case value plus an offset for gender or plural, and a word with no template comes back
 * unchanged.
 */
namespace RenvaLor
{
    public class PronounSkloner
    {
        public TemplateManager pns;

        public PronounSkloner()
        {
            pns = new TemplateManager(GlobalParams.db_path + "base.pronouns",24);
        }


        public string SklonPronoun(string s, epadeg padeg, erod rod, bool is_mnog, int template)
        {
            if (template == -1) template = pns.find(s);
            if (template != -1)
            {
                int add = 0;
                // Plural always takes offset 18 and ignores gender, while masculine keeps 0. For
                // example, a feminine word with case value 2 reads slot 8.
                if (is_mnog) add = 18;
                else
                {
                    switch (rod)
                    {
                        case erod.woman: add = 6; break;
                        case erod.thing: add = 12; break;
                    }
                }
                return pns.Sklon(s, template, (int)padeg + add);
            }
            return s;
        }
    }
}
