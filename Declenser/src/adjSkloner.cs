/*
 * Declines adjectives through the base.adjs template table and puts a degree word in front: "более
 * " for comparative and the declined form of "самый" for superlative. The slot is the case value
 * plus 0, 6 or 12 by gender, or 18 for plural. For an inanimate word, a masculine or plural
 * accusative reads three slots earlier.
 */
namespace RenvaLor
{
    public class adjSkloner
    {
        public TemplateManager adjs;

        public adjSkloner()
        {
            adjs = new TemplateManager(GlobalParams.db_path + "base.adjs",24);
        }

        public string SklonAdj(string s, epadeg padeg, erod rod, bool is_mnog, edegr degr, bool is_soul, int template)
        {
            int add = 0;
            switch (rod)
            {
                case erod.man: add = 0; break;
                case erod.woman: add = 6; break;
                case erod.thing: add = 12; break;
            }

            // Plural overrides the gender offset set just above.
            if (is_mnog) add = 18;
            string mnout = "";

            if (degr == edegr.ed_comp) mnout = "более ";
            if (degr == edegr.ed_exc)
            {
                try
                {
                    // This recursion passes ed_normal and template -1, so it goes only one level
                    // deep and looks "самый" up in this same table; if it throws, the prefix
                    // becomes "---".
                    mnout = SklonAdj("самый", padeg, rod, is_mnog, edegr.ed_normal, is_soul, -1) + " ";
                }
                catch
                {
                    mnout = "---";
                    System.Diagnostics.Debug.WriteLine("hgkahfdgkjhskfghkdghkjsfdg");
                }
            }

            // If the lookup finds nothing, the final return gives back s without the degree
            // prefix.
            if (template == -1)
            {
                int ind = adjs.find(s);
                if (ind != -1)
                {
                    if (is_soul) return mnout + adjs.Sklon(s, ind, (int)padeg + add);
                    else
                    {
                        if (padeg == epadeg.p_vin)
                        {
                            if ((rod == erod.man) || (is_mnog))
                            {
                                // Example: a masculine inanimate accusative has add 0 and reads
                                // slot (int)padeg - 3, and a plural one reads (int)padeg + 15.
                                return mnout + adjs.Sklon(s, ind, (int)padeg + add - 3);
                            }
                        }
                        return mnout + adjs.Sklon(s, ind, (int)padeg + add);
                    }
                }
            }
            else
            {
                if (is_soul) return mnout + adjs.Sklon(s, template, (int)padeg + add);
                else
                {
                    if (padeg == epadeg.p_vin)
                    {
                        if ((rod == erod.man) || (is_mnog))
                        {
                            return mnout + adjs.Sklon(s, template, (int)padeg + add - 3);
                        }
                    }
                    return mnout + adjs.Sklon(s, template, (int)padeg + add);
                }
            }
            return s;
        }
    }
}
