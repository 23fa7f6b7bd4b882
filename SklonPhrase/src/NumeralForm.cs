namespace RenvaLor
{
	/// <summary>
	/// Dialog collecting 24 numeral forms, six cases for each of three genders and the plural,
	/// and turning them into a declension template: the adjective dialog with numeral captions.
	/// </summary>
	public class NumeralForm : AdjectiveForm
	{
		public NumeralForm(string[] padeg_txt, TemplateManager tm) : base(padeg_txt, tm)
		{
			this.form_etype = etype.numeral;
			this.label1.Text = "(*) В винительном падеже мужского рода и множественного числа вводите склонение так, будто числительное связано с одушевленным существительным";
			this.Name = "NumeralForm";
			this.Text = "Склонение числительного";
		}
	}
}
