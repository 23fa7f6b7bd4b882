/*
 * Field attribute that tags a field with an array of etype values, stored unchanged.
 */
using System;

namespace RenvaLor
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ApplyToTypeAttribute : Attribute
    {
        public readonly etype[] type;
        public ApplyToTypeAttribute(etype[] type)
        {
            this.type = type;
        }
    }
}
