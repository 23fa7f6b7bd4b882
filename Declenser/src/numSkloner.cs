/*
 * Declines numerals from base.nums with the same slot scheme as adjectives: the case value plus 0,
 * 6 or 12 by gender, or 18 for any plural. The accusative of an inanimate masculine or plural word
 * reads three slots earlier. A given template skips the lookup; otherwise an unmatched word is
 * returned unchanged.
 */
namespace RenvaLor
{
    public class numSkloner
    {
        public TemplateManager nums;

        public numSkloner()
        {
            nums = new TemplateManager(GlobalParams.db_path + "base.nums",24);
        }

        
        public string SklonNum(string s, epadeg padeg, erod rod, bool is_mnog, bool is_soul, int template)
        {
            int add = 0;
            switch (rod)
            {
                case erod.man: add = 0; break;
                case erod.woman: add = 6; break;
                case erod.thing: add = 12; break;
            }

            // Plural replaces the gender offset, so a feminine plural reads the same slots as a
            // masculine plural.
            if (is_mnog) add = 18;

            if (template == -1)
            {
                int ind = nums.find(s);
                if (ind != -1)
                {
                    if (is_soul) return nums.Sklon(s, ind, (int)padeg + add);
                    else
                    {
                        if (padeg == epadeg.p_vin)
                        {
                            if ((rod == erod.man) || (is_mnog))
                            {
                                // Example: a plural inanimate accusative reads slot (int)padeg +
                                // 18 - 3, that is (int)padeg + 15.
                                return nums.Sklon(s, ind, (int)padeg + add - 3);
                            }
                        }
                        return nums.Sklon(s, ind, (int)padeg + add);
                    }
                }
            }
            else
            {
                if (is_soul) return nums.Sklon(s, template, (int)padeg + add);
                else
                {
                    if (padeg == epadeg.p_vin)
                    {
                        if ((rod == erod.man) || (is_mnog))
                        {
                            return nums.Sklon(s, template, (int)padeg + add - 3);
                        }
                    }
                    return nums.Sklon(s, template, (int)padeg + add);
                }
            }
            return s;
        }
    }
}
