/*
 * Declares the enumerations that describe words, grammar, tenses and modes for the translator,
 * plus two field attributes that attach Russian display names and descriptions to enum members.
 * eparam is the centre of the file: each of its members also carries a target language (elang),
 * the word classes it fits (etype), the editors that list it (eprog) and a second-pass flag, so
 * eparam depends on the other enums declared here. Every enum value is implicit, counted from zero
 * in declaration order. The attribute metadata does nothing on its own and can only be read back
 * through reflection on each enum field.
 */
using System;

namespace RenvaLor
{
	/// <summary>
	/// Human-readable name for an enum member, shown in the rule editors; limited to fields, so it
	/// applies only to enum members and fields.
	/// </summary>
	[global::System.AttributeUsage(global::System.AttributeTargets.Field)]
	public class EnumNameAttribute : global::System.Attribute
	{
		/// <summary>
		/// Set only by the constructor and readonly afterwards. AllowMultiple keeps its default of
		/// false, so a field carries at most one EnumName.
		/// </summary>
		public readonly string name;

		/// <summary>
		/// Attribute arguments must be compile-time constants, so every name below is a string
		/// literal fixed at build time. For example, [EnumNameAttribute("мужской")] on erod.man
		/// gives name equal to that literal when read back through reflection.
		/// </summary>
		public EnumNameAttribute(string name)
		{
			// Stores the argument exactly as given, with no check or trimming, so a null argument
			// is kept as null.
			this.name = name;
		}
	}

	/// <summary>
	/// Longer explanation for an enum member, shown next to its EnumName.
	/// </summary>
	[global::System.AttributeUsage(global::System.AttributeTargets.Field)]
	public class EnumDescriptionAttribute : global::System.Attribute
	{
		/// <summary>
		/// Like EnumName, it is readonly after construction and limited to one per field. eparam is
		/// the only enum here whose members carry it.
		/// </summary>
		public readonly string description;

		/// <summary>
		/// Stores the text unchanged. The texts supplied range from a short phrase to a full
		/// sentence with examples.
		/// </summary>
		public EnumDescriptionAttribute(string description)
		{
			this.description = description;
		}
	}

	/// <summary>
	/// Блоки для перевода.
	/// </summary>
	public enum eblock
	{
		/// <summary>
		/// Declared from the largest unit to the smallest, so the values run text = 0, paragraph =
		/// 1, sentence = 2, word = 3, and a numeric comparison orders blocks by size.
		/// </summary>
		text,
		paragraph,
		sentence,
		word
	}

	/// <summary>
	/// Режим сервера. Блок или установки.
	/// </summary>
	public enum ebmode
	{
		/// <summary>
		/// block is value 0, so an unset ebmode field reads as block rather than set_param.
		/// </summary>
		block,
		set_param
	}

	/// <summary>
	/// Тип капитализации перевода.
	/// </summary>
	public enum ecapital
	{
		/// <summary>
		/// plain is value 0 and therefore what default(ecapital) yields. The four members carry a
		/// display name but no description.
		/// </summary>
		[EnumNameAttribute("строчные буквы")]
		plain,
		[EnumNameAttribute("с заглавной буквы")]
		capital,
		[EnumNameAttribute("прописные буквы")]
		all_capital,
		[EnumNameAttribute("чередование строчных и заглавных")]
		mixed
	}

	/// <summary>
	/// Тип спряжения для глагола.
	/// <p>
	/// Верхний регистр - русские спряжения.
	/// </p>
	///	<p>
	///	Нижний регистр - английские спряжения.
	///	</p>
	/// </summary>
	public enum econj
	{
		/// <summary>
		/// ec_unknown is value 0, so a verb whose person was never set reads as unknown rather than
		/// as first person.
		/// </summary>
		ec_unknown,
		/// <summary>
		/// ec_i through ec_they are the six forms without a past suffix, values 1 to 6.
		/// </summary>
		ec_i,
		ec_you,
		ec_he_she_it,
		ec_we,
		ec_you_mnog,
		ec_they,
		/// <summary>
		/// The past forms merge persons, as ec_i_he_past and ec_we_they_past show, which leaves
		/// four past values (7 to 10) against six non-past ones.
		/// </summary>
		ec_i_he_past,
		ec_she_past,
		ec_it_past,
		ec_we_they_past
	}

	/// <summary>
	/// Степень для прилагательных.
	/// </summary>
	public enum edegr
	{
		/// <summary>
		/// ed_normal is value 0, the default degree; ed_comp and ed_exc follow as 1 and 2.
		/// </summary>
		[EnumNameAttribute("положительная")]
		ed_normal,
		[EnumNameAttribute("сравнительная")]
		ed_comp,
		[EnumNameAttribute("превосходная")]
		ed_exc
	}

	/// <summary>
	/// Язык.
	/// </summary>
	public enum elang
	{
		/// <summary>
		/// any is value 0, so default(elang) names no particular language. eparam members tagged
		/// any are the ones not limited to russian or english.
		/// </summary>
		[EnumNameAttribute("")]
		any,
		[EnumNameAttribute("Ru")]
		russian,
		[EnumNameAttribute("En")]
		english
	}

	/// <summary>
	/// Действие при обработке неправильных слов.
	/// </summary>
	public enum elwaction
	{
		/// <summary>
		/// Two actions only; replace_trans is value 0 and is therefore the default.
		/// </summary>
		[EnumNameAttribute("Заменить перевод основного слова")]
		replace_trans,
		[EnumNameAttribute("Объединить слова как фразу")]
		join_words
	}

	/// <summary>
	/// Тип неправильного слова.
	/// </summary>
	public enum elwtype
	{
		/// <summary>
		/// Three kinds with values 0 to 2; static_word is the default.
		/// </summary>
		[EnumNameAttribute("Неизменяемое")]
		static_word,
		[EnumNameAttribute("Изменяемое")]
		dinamic_word,
		[EnumNameAttribute("Регулярное выражение")]
		regex_word
	}

	/// <summary>
	/// Падежи для существительных.
	/// </summary>
	public enum epadeg
	{
		/// <summary>
		/// Six cases in a fixed order from p_im = 0 to p_pad = 5. An ordinal can serve as an index:
		/// p_vin, for example, is 3.
		/// </summary>
		[EnumNameAttribute("именительный")]
		p_im,
		[EnumNameAttribute("родительный")]
		p_rod,
		[EnumNameAttribute("дательный")]
		p_dat,
		[EnumNameAttribute("винительный")]
		p_vin,
		[EnumNameAttribute("творительный")]
		p_tvor,
		[EnumNameAttribute("предложный")]
		p_pad
	}

	/// <summary>
	/// Параметры переведенных слов.
	/// </summary>
	public enum eparam
	{
		/// <summary>
		/// ApplyToType with etype.unknown marks a parameter that is not tied to any word class.
		/// </summary>
		[EnumNameAttribute("ничего"), EnumDescriptionAttribute("Пустой параметр.")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.none), CopyToSecondAnalizeAttribute(false)]
		none,
		/// <summary>
		/// Marks words added by a rule; it is carried into the second pass, so they are still
		/// recognised there.
		/// </summary>
		[EnumNameAttribute("вставленное слово"), EnumDescriptionAttribute("Слово было вставлено правилом")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.none), CopyToSecondAnalizeAttribute(true)]
		inserted,
		/// <summary>
		/// As with none and inserted, each member carries six attributes: a name and a description,
		/// then ApplyToLang, an ApplyToType array of etype values, ShowInEditor with either one
		/// eprog or an eprog array, and CopyToSecondAnalize as a boolean.
		/// </summary>
		[EnumNameAttribute("первое слово"), EnumDescriptionAttribute("Первое слово предложения")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.none), CopyToSecondAnalizeAttribute(true)]
		first_word,
		/// <summary>
		/// abbrev and not_single_abbrev have identical language, type, editor and second-pass
		/// settings and differ only in name and description.
		/// </summary>
		[EnumNameAttribute("аббревиатура"), EnumDescriptionAttribute("Слово является аббревиатурой (сокращением). Примеры: Mr. или Mrs.")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(true)]
		abbrev,
		/// <summary>
		/// Lets a capitalised word follow the abbreviation without the abbreviation being taken as
		/// the end of the sentence.
		/// </summary>
		[EnumNameAttribute("сокращенное обращение"), EnumDescriptionAttribute("Параметр необходим для некоторых аббревиатур, например, Mr. или Mrs. для того, чтобы показать, что после этих аббревиатур может идти слово с заглавной буквы и при этом аббревиатура не будет считаться концом предложения.")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(true)]
		not_single_abbrev,
		/// <summary>
		/// hidden is listed in every editor through eprog.any, but unlike the two abbreviation
		/// flags its CopyToSecondAnalize flag is false.
		/// </summary>
		[EnumNameAttribute("скрытое"), EnumDescriptionAttribute("Слово является скрытым и не будет отображаться в сгенерированном русском предложении.")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		hidden,
		/// <summary>
		/// podl accepts noun, pronoun and verb, while skaz just below accepts verb only. Both
		/// appear only in ed_trans and the two idmedit editors.
		/// </summary>
		[EnumNameAttribute("подлежащее"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.noun, etype.pronoun, etype.verb }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		podl,
		[EnumNameAttribute("сказуемое"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		skaz,
		/// <summary>
		/// dep_main and dep_dep share the same settings, noun and pronoun in every editor, and
		/// differ only in name.
		/// </summary>
		[EnumNameAttribute("главное"), EnumDescriptionAttribute("Главное слово словосочетания.")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.noun, etype.pronoun }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		dep_main,
		[EnumNameAttribute("зависимое"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.noun, etype.pronoun }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		dep_dep,
		/// <summary>
		/// mnog covers verbs and nouns but not pronouns, adjectives or numerals, which rod below
		/// does take.
		/// </summary>
		[EnumNameAttribute("множ. число"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.verb, etype.noun }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		mnog,
		/// <summary>
		/// Case applies only to Russian words, since English nouns are not declined by case.
		/// </summary>
		[EnumNameAttribute("падеж"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.russian), ApplyToTypeAttribute(new etype[] { etype.adjective, etype.noun, etype.pronoun, etype.numeral }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		padeg,
		/// <summary>
		/// rod is open to any language, whereas padeg above is Russian-only; both take the same
		/// four word classes.
		/// </summary>
		[EnumNameAttribute("род"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.adjective, etype.noun, etype.pronoun, etype.numeral }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		rod,
		[EnumNameAttribute("время"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.russian), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		time,
		/// <summary>
		/// ing_form is one of six English-only members, with modal_verb, auxverb, time_en, statal
		/// and dynamic. It is the only one of them that also fits adjectives and nouns.
		/// </summary>
		[EnumNameAttribute("ing-форма"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.english), ApplyToTypeAttribute(new etype[] { etype.adjective, etype.verb, etype.noun }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		ing_form,
		/// <summary>
		/// delete has the same settings as insert_wrd, change_wrd, swap, del_type and del_param
		/// below: it applies to any word class, is offered in ed_trans and both idmedit editors,
		/// and has a false second-pass flag.
		/// </summary>
		[EnumNameAttribute("удалить слово"), EnumDescriptionAttribute("Слово с этим параметром будет удалено из предложения.")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		delete,
		/// <summary>
		/// This is one of ten members with CopyToSecondAnalize(true): inserted, first_word, abbrev,
		/// not_single_abbrev, capitalization, copyMnog, degree, infinitive, start_sub_sent and
		/// passive_voice.
		/// </summary>
		[EnumNameAttribute("вид капитализации"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(true)]
		capitalization,
		/// <summary>
		/// Offered only in the two idmedit editors, not in ed_trans.
		/// </summary>
		[EnumNameAttribute("скопировать падеж"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.russian), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		copyPadeg,
		/// <summary>
		/// copyRod and copyRod_luid take the same four word classes, but copyRod_luid is hidden
		/// from every editor. copyMnog differs from copyRod and copyPadeg by having
		/// CopyToSecondAnalize(true).
		/// </summary>
		[EnumNameAttribute("скопировать род"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.noun, etype.pronoun, etype.numeral, etype.adjective }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		copyRod,
		[EnumNameAttribute("скопировать множ. число"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(true)]
		copyMnog,
		/// <summary>
		/// Has an internal identifier in place of a readable name and is hidden from every editor.
		/// </summary>
		[EnumNameAttribute("prm_copyRod_luid"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.noun, etype.pronoun, etype.numeral, etype.adjective }), ShowInEditorAttribute(eprog.none), CopyToSecondAnalizeAttribute(false)]
		copyRod_luid,
		/// <summary>
		/// eparam.conj and etype.conj are separate values of different enums with different labels,
		/// спряжение here and союз there.
		/// </summary>
		[EnumNameAttribute("спряжение"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.russian), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		conj,
		/// <summary>
		/// degree applies to adjectives and numerals in every editor and is carried into the second
		/// pass.
		/// </summary>
		[EnumNameAttribute("степень сравнения"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.adjective, etype.numeral }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(true)]
		degree,
		/// <summary>
		/// sov is Russian-only and limited to verbs, while infinitive just below is open to any
		/// language and has a true second-pass flag.
		/// </summary>
		[EnumNameAttribute("совершенный вид"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.russian), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		sov,
		[EnumNameAttribute("инфинитив"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(true)]
		infinitive,
		/// <summary>
		/// custom_pronoun fits pronouns only. Its label points to a special database, and it is
		/// listed only in ed_trans and the two idmedit editors.
		/// </summary>
		[EnumNameAttribute("собственное мест. (спец. база!)"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.pronoun }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		custom_pronoun,
		/// <summary>
		/// start_sub_sent applies to any word class and is one of the editing-list members with a
		/// true second-pass flag.
		/// </summary>
		[EnumNameAttribute("начало доп. предложения"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(true)]
		start_sub_sent,
		[EnumNameAttribute("поменять местами"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		swap,
		/// <summary>
		/// verb_transitive and verb_intransitive are separate members with identical settings:
		/// verbs only, any language, every editor.
		/// </summary>
		[EnumNameAttribute("переходный глагол"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		verb_transitive,
		[EnumNameAttribute("непереходный глагол"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		verb_intransitive,
		[EnumNameAttribute("вставить слово"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		insert_wrd,
		/// <summary>
		/// passive_voice is verb-only and, unlike the other verb flags around it, has
		/// CopyToSecondAnalize(true).
		/// </summary>
		[EnumNameAttribute("страдательный залог"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(true)]
		passive_voice,
		[EnumNameAttribute("удалить тип(ы)"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		del_type,
		/// <summary>
		/// pad_predl is Russian-only like padeg and takes the same four word classes. It is listed
		/// only in ed_trans and the two idmedit editors, while padeg is listed in every editor.
		/// </summary>
		[EnumNameAttribute("падеж опр. предлогом"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.russian), ApplyToTypeAttribute(new etype[] { etype.noun, etype.pronoun, etype.adjective, etype.numeral }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		pad_predl,
		[EnumNameAttribute("заменить слово другим"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		change_wrd,
		/// <summary>
		/// soul applies to nouns and pronouns in every editor.
		/// </summary>
		[EnumNameAttribute("одушевленное"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.noun, etype.pronoun }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		soul,
		/// <summary>
		/// unchanged applies to any word class and is listed in every editor.
		/// </summary>
		[EnumNameAttribute("неизменяемое"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		unchanged,
		[EnumNameAttribute("удалить параметр(ы)"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		del_param,
		/// <summary>
		/// Every listed parameter must be present; not offered in idmedit_set.
		/// </summary>
		[EnumNameAttribute("группа параметров (И)"), EnumDescriptionAttribute("Все параметры, указанные в выборе, должны быть у переводимого слова.")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change }), CopyToSecondAnalizeAttribute(false)]
		paramsAndList,
		/// <summary>
		/// At least one listed parameter must be present; not offered in idmedit_set.
		/// </summary>
		[EnumNameAttribute("группа параметров (ИЛИ)"), EnumDescriptionAttribute("Один из параметров, указанных в выборе, должен быть у переводимого слова.")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change }), CopyToSecondAnalizeAttribute(false)]
		paramsOrList,
		/// <summary>
		/// The word must belong to every listed class, unlike is_oneoftype, where one matching
		/// class is enough.
		/// </summary>
		[EnumNameAttribute("наличие типа (типов)"), EnumDescriptionAttribute("Переводимое слово должно принадлежать всем указанным типам.")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		is_type,
		[EnumNameAttribute("наличие одного из типов"), EnumDescriptionAttribute("Переводимое слово должно принадлежать одному из указанных типов.")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		is_oneoftype,
		/// <summary>
		/// indic_pron and inter_pron have identical settings: pronouns only, any language, every
		/// editor.
		/// </summary>
		[EnumNameAttribute("указательное местоимение"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.pronoun }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		indic_pron,
		[EnumNameAttribute("вопросительное местоимение"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.pronoun }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		inter_pron,
		/// <summary>
		/// modal_verb and auxverb are both English-only, verb-only flags listed in every editor.
		/// </summary>
		[EnumNameAttribute("модальный глагол"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.english), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		modal_verb,
		[EnumNameAttribute("вспом. глагол"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.english), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		auxverb,
		/// <summary>
		/// cust_param applies to any word class and language and is listed in every editor.
		/// </summary>
		[EnumNameAttribute("собственный параметр"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		cust_param,
		/// <summary>
		/// orig_word and dontcopy_params below have the same settings: any word class, three
		/// editors, and a false second-pass flag.
		/// </summary>
		[EnumNameAttribute("исходное слово"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		orig_word,
		[EnumNameAttribute("не копировать параметры"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		dontcopy_params,
		/// <summary>
		/// cardinal_num and ordinal_num take the same four word classes, numeral, adjective, noun
		/// and pronoun, and are listed in every editor.
		/// </summary>
		[EnumNameAttribute("количественное числительное"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.numeral, etype.adjective, etype.noun, etype.pronoun }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		cardinal_num,
		[EnumNameAttribute("порядковое числительное"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.numeral, etype.adjective, etype.noun, etype.pronoun }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		ordinal_num,
		/// <summary>
		/// Holds an etime_en value for English verbs; the Russian counterpart is time, which holds
		/// an etime value.
		/// </summary>
		[EnumNameAttribute("английское время"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.english), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		time_en,
		/// <summary>
		/// negate applies to verbs in any language and is listed only in ed_trans and the two
		/// idmedit editors.
		/// </summary>
		[EnumNameAttribute("отрицание"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(new eprog[] { eprog.ed_trans, eprog.idmedit_change, eprog.idmedit_set }), CopyToSecondAnalizeAttribute(false)]
		negate,
		/// <summary>
		/// statal and dynamic are paired English-only verb flags with identical settings.
		/// </summary>
		[EnumNameAttribute("статальный глагол"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.english), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		statal,
		[EnumNameAttribute("динамический глагол"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.english), ApplyToTypeAttribute(new etype[] { etype.verb }), ShowInEditorAttribute(eprog.any), CopyToSecondAnalizeAttribute(false)]
		dynamic,
		/// <summary>
		/// Written with a capital P because the lowercase form is the C# keyword protected, which
		/// would need an @ prefix as a member name. Protected and the three members after it all
		/// use ShowInEditor(eprog.none).
		/// </summary>
		[EnumNameAttribute("защищенное слово"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.none), CopyToSecondAnalizeAttribute(false)]
		Protected,
		[EnumNameAttribute("повторяющееся действие"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.none), CopyToSecondAnalizeAttribute(false)]
		iterative,
		[EnumNameAttribute("единственный перевод частицы"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.none), CopyToSecondAnalizeAttribute(false)]
		PRM_PARTICLE_UNIQUE_TRANS,
		/// <summary>
		/// ByVariant is the last member. Appending new members after it keeps every existing
		/// implicit value, while inserting one earlier shifts the value of every member that
		/// follows.
		/// </summary>
		[EnumNameAttribute("правило по варианту"), EnumDescriptionAttribute("")]
		[ApplyToLangAttribute(elang.any), ApplyToTypeAttribute(new etype[] { etype.unknown }), ShowInEditorAttribute(eprog.none), CopyToSecondAnalizeAttribute(false)]
		ByVariant
	}

	/// <summary>
	/// Программа, где действие будет распостраняться.
	/// </summary>
	public enum eprog
	{
		/// <summary>
		/// any is value 0 and none is 1. ShowInEditor receives eprog.any for members listed
		/// everywhere, eprog.none for members listed nowhere, and otherwise an explicit array of
		/// editors.
		/// </summary>
		any,
		none,
		dbedit,
		idmedit_change,
		idmedit_set,
		/// <summary>
		/// ed_trans is value 5. The trailing comma after it is legal C# and adds no member.
		/// </summary>
		ed_trans,
	}

	/// <summary>
	/// Роды.
	/// </summary>
	public enum erod
	{
		/// <summary>
		/// unknown is value 0, so a gender never set reads as unknown; man, woman and thing follow
		/// as 1 to 3.
		/// </summary>
		[EnumNameAttribute("неизвестно")]
		unknown,
		[EnumNameAttribute("мужской")]
		man,
		[EnumNameAttribute("женский")]
		woman,
		[EnumNameAttribute("средний")]
		thing
	}

	/// <summary>
	/// Тип слова в тексте для перевода.
	/// </summary>
	public enum eswtype
	{
		/// <summary>
		/// separator is value 0, the default. eswtype.abbrev and eparam.abbrev are separate values
		/// of separate enums despite sharing a name.
		/// </summary>
		separator,
		word,
		sokr,
		abzac,
		abbrev
	}

	/// <summary>
	/// Тип передаваемого текста для перевода.
	/// </summary>
	public enum etextmode
	{
		/// <summary>
		/// text is value 0, so an unset etextmode field reads as plain text rather than rtf or xml.
		/// </summary>
		text,
		rtf,
		xml
	}

	/// <summary>
	/// Время для переводимых глаголов.
	/// </summary>
	public enum etime
	{
		/// <summary>
		/// none is value 0, so a verb with no tense set reads as none rather than past.
		/// </summary>
		[EnumNameAttribute("никакое")]
		none,
		[EnumNameAttribute("прошедшее")]
		past,
		[EnumNameAttribute("настоящее")]
		present,
		[EnumNameAttribute("будущее")]
		future
	}

	/// <summary>
	/// Типы времен.
	/// </summary>
	public enum etime_en
	{
		/// <summary>
		/// The first nine members form a grid of tense times three plus aspect: present, past and
		/// future start at 0, 3 and 6, and indef, cont and perf add 0 to 2, so past_cont = 1 * 3 +
		/// 1 = 4. The three perfect-continuous forms follow at 9 to 11, so that formula does not
		/// extend to them.
		/// </summary>
		present_indef,
		present_cont,
		present_perf,
		past_indef,
		past_cont,
		past_perf,
		future_indef,
		future_cont,
		future_perf,
		present_perf_cont,
		past_perf_cont,
		future_perf_cont,
	}

	/// <summary>
	/// Типы слов для определения групп.
	/// </summary>
	public enum etype
	{
		/// <summary>
		/// symb, not unknown, is value 0, so default(etype) is symb and unknown is 1.
		/// </summary>
		[EnumNameAttribute("символ")]
		symb,
		[EnumNameAttribute("неизвестно")]
		unknown,
		[EnumNameAttribute("глагол")]
		verb,
		[EnumNameAttribute("существительное")]
		noun,
		[EnumNameAttribute("прилагательное")]
		adjective,
		[EnumNameAttribute("местоимение")]
		pronoun,
		[EnumNameAttribute("артикль")]
		artickle,
		[EnumNameAttribute("наречие")]
		adverb,
		[EnumNameAttribute("фраза")]
		phrase,
		[EnumNameAttribute("частица")]
		particle,
		[EnumNameAttribute("союз")]
		conj,
		[EnumNameAttribute("предлог")]
		prep,
		[EnumNameAttribute("числительное")]
		numeral,
		/// <summary>
		/// participle1 is the only participle member, labelled причастие.
		/// </summary>
		[EnumNameAttribute("причастие")]
		participle1,
		[EnumNameAttribute("глагол-местоимение")]
		VBS_PRON,
		[EnumNameAttribute("прочее")]
		et_misc,
		/// <summary>
		/// VARIANT and REPLACE close the list at values 16 and 17. Their labels name a rule variant
		/// and a rule replacement rather than a part of speech.
		/// </summary>
		[EnumNameAttribute("вариант правила")]
		VARIANT,
		[EnumNameAttribute("замена правила")]
		REPLACE
	}
}
