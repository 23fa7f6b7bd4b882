namespace RenvaLor
{
    /// <summary>
    /// Picks the kind of a linked word; on OK the choice is left in new_lwtype.
    /// </summary>
    public class LinkedWordLWTypeSelectorForm : EnumSelectorForm
    {
        public elwtype new_lwtype;

        public LinkedWordLWTypeSelectorForm(elwtype t)
            : base("Вид связанного слова:", "Выбор вида слова", ERTNames.GetAllEnumNames<elwtype>(), (int)t)
        {
        }

        protected override void Choose(int index)
        {
            new_lwtype = (elwtype)index;
        }
    }
}
