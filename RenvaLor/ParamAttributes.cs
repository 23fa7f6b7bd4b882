/*
 * Declares two field attributes: one tags a field with the eprog values it applies to, and its
 * single-value constructor wraps the argument in a one-element array; the other carries a single
 * copy flag.
 */
using System;

namespace RenvaLor
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ShowInEditorAttribute : Attribute
    {
        public readonly eprog[] program;
        public ShowInEditorAttribute(eprog[] program)
        {
            this.program = program;
        }
        public ShowInEditorAttribute(eprog program)
        {
            this.program = new eprog[]{program};
        }
    }


    [AttributeUsage(AttributeTargets.Field)]
    public class CopyToSecondAnalizeAttribute : Attribute
    {
        public readonly bool copy;
        public CopyToSecondAnalizeAttribute(bool copy)
        {
            this.copy = copy;
        }
    }
}
