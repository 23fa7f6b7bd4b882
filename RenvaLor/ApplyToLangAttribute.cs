/*
 * Field attribute that tags a field with one elang value, readable through lang.
 */
using System;

namespace RenvaLor
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ApplyToLangAttribute : Attribute
    {
        public readonly elang lang;
        public ApplyToLangAttribute(elang lang)
        {
            this.lang = lang;
        }
    }
}
