/*
 * All strings here come from reflection over custom attributes on enum fields. GetParamHumanString
 * joins GetParamName's name and language tag with a bracketed value for kinds that carry one.
 * GetEnumName and GetAllEnumNames work for any enum, while GetParamDescr and IsShowParamInEditor
 * read an eparam field's description and editor list.
 */
using System;
using System.Text;

namespace RenvaLor
{
    /// <summary>
    /// Display names for parameters, read from attributes on enum fields. Each lookup indexes [0],
    /// so a field missing the attribute throws IndexOutOfRangeException.
    /// </summary>
    public sealed class ERTNames
    {
        /// <summary>
        /// Example: a padeg parameter whose field is marked russian yields its name, then " [Ru]",
        /// then " [" plus the case name plus "]"; kinds without a value give only the name.
        /// </summary>
        public static string GetParamHumanString(Param p)
        {
            StringBuilder s = new StringBuilder();
            s.Append(GetParamName(p));

            // The cast must match the kind: a plain Param with a value-bearing kind throws
            // InvalidCastException.
            switch (p.param)
            {

                case eparam.capitalization:
                    s.Append(" [");
                    s.Append(GetEnumName<ecapital>(((ComplexParam<ecapital>)p).value));
                    s.Append("]");
                    break;

                case eparam.padeg:
                    s.Append(" [");
                    s.Append(GetEnumName<epadeg>(((ComplexParam<epadeg>)p).value));
                    s.Append("]");
                    break;

                case eparam.rod:
                    s.Append(" [");
                    s.Append(GetEnumName<erod>(((ComplexParam<erod>)p).value));
                    s.Append("]");
                    break;

                case eparam.degree:
                    s.Append(" [");
                    s.Append(GetEnumName<edegr>(((ComplexParam<edegr>)p).value));
                    s.Append("]");
                    break;

                case eparam.time:
                    s.Append(" [");
                    s.Append(GetEnumName<etime>(((ComplexParam<etime>)p).value));
                    s.Append("]");
                    break;

                case eparam.time_en:
                    s.Append(" [");
                    // Written as the raw enum value, not its display name.
                    s.Append(((ComplexParam<etime_en>)p).value);
                    s.Append("]");
                    break;

                // These kinds, like every kind not listed, add nothing after the name.
                case eparam.ing_form:
                    break;

                case eparam.delete:
                    break;
            }

            return s.ToString();
        }

        public static string GetEnumName<T>(T p)
        {
            // p.ToString() must name a declared member. For a value with no member of its own it
            // yields a number, GetField returns null, and a NullReferenceException follows.
            return ((EnumNameAttribute)(typeof(T).GetField(p.ToString())).GetCustomAttributes(typeof(EnumNameAttribute), true)[0]).name;
        }

        public static string[] GetAllEnumNames<T>()
        {
            // GetValues orders members by value, so res[i] is the display name of the i-th member
            // in that order.
            T[] arrs=(T[])Enum.GetValues(typeof(T));

            string[] res=new string[arrs.Length];

            for (int i = 0; i < arrs.Length; i++)
                res[i] = GetEnumName(arrs[i]);

            return res;
        }

        public static string GetParamName(eparam p)
        {
            string s = ((EnumNameAttribute)(typeof(eparam).GetField(p.ToString())).GetCustomAttributes(typeof(EnumNameAttribute), true)[0]).name;

            // Any language other than english and russian adds no suffix.
            switch (((ApplyToLangAttribute)(typeof(eparam).GetField(p.ToString())).GetCustomAttributes(typeof(ApplyToLangAttribute), true)[0]).lang)
            {
                // Example: a field marked english gets " [En]" appended to its name.
                case elang.english:
                    s += " [En]";
                    break;

                case elang.russian:
                    s += " [Ru]";
                    break;
            }

            return s;
        }

        public static string GetParamName(Param p)
        {
            return GetParamName(p.param);
        }

        public static string GetParamDescr(eparam p)
        {
            // Needs an EnumDescription attribute on the field, read the same way as the name.
            return ((EnumDescriptionAttribute)(typeof(eparam).GetField(p.ToString())).GetCustomAttributes(typeof(EnumDescriptionAttribute), true)[0]).description;
        }

        /// <summary>
        /// A first entry of any or none decides the result; otherwise the program must appear in
        /// the list.
        /// </summary>
        public static bool IsShowParamInEditor(eprog program, eparam prm)
        {
            // A caller asking for eprog.any sees every parameter, and the attribute is not read at
            // all.
            if (program == eprog.any) return true;

            // An empty program list throws IndexOutOfRangeException at progs[0].
            eprog[] progs = ((ShowInEditorAttribute)(typeof(eparam).GetField(prm.ToString())).GetCustomAttributes(typeof(ShowInEditorAttribute), true)[0]).program;
            if (progs[0] == eprog.any) return true;
            else if (progs[0] == eprog.none) return false;

            for (int i = 0; i < progs.Length; i++)
                if (program == progs[i]) return true;

            return false;
        }
    }

}
