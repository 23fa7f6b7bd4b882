using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

namespace RenvaLor
{
public class TemplateManager: ICloneable // Класс для работы с шаблонами слов
{

#region ПОСТАВЩИК
	private string[][] _temps;
	private int tl;
	
	// получение длины шаблонного слова
	public int template_len(int n) {
		// Returns -1 for the "not found" index from find.
		if (n == -1) return -1; else return _temps[n][0].Length;
	}
	
	// индексатор (в принципе, только для чтения нужен)
	public string this[int ind1, int ind2] { // получение информации из бд
		// в ind1 - записывается номер записи из бд, в ind2 - накой-го слова(каждое слово индексируется по определенному правилу)
		get { // геттер
			return _temps[ind1][ind2];
		}
	}
#endregion
	
#region КОНСТРУКТОРЫ
	// поверхностная копия
	public object Clone()
	{
		return this.MemberwiseClone();
	}
	// конструктор с двумя параметрами
	// c2 = TempManager(fn, template_length)
	public TemplateManager(string fn, int template_length)
	{
		LoadTemplates(fn); // загрузка в _temps
		tl = template_length; // инициализация tl
	}
#endregion
	
#region ГЕНЕРАТОРЫ ШАБЛОНОВ
	public int AddTemplate(string[] w) { // добавление шаблонного слово в длл-м _temps
		int i = -1;
		int j;
		bool is_same = true;
		// Only the first tl words are compared, so two templates equal there count as a duplicate
		// even if later words differ. Word arrays must hold at least tl entries.
		for (i = 0; i < _temps.Length; i++) { // проверка на существование такого шаблона
			is_same = true;
			for (j = 0; j < tl; j++) {
				if (w[j] != _temps[i][j]) {
					is_same = false;
					break;
				}
			}
			// если шаблон в базе есть - возращаем индекс его
			if (is_same) return i;
		}
		// пересоздание массива
		string[][] new_temps = new string[_temps.Length + 1][];
		for (i = 0; i < _temps.Length; i++)
		{
			new_temps[i] = _temps[i];
		}
		// добавление в последнюю строку нового шаблонного слова
		new_temps[_temps.Length] = w;
		// замена массива _temps
		_temps = new_temps;
		return _temps.Length - 1;
	}
	public int find(string s) { // нахождение шаблонного слова для слова с конца
		for (int i = 0; i < _temps.Length; ++i) {
			// Returns the first template in file order whose word 0 ends the word, so earlier
			// entries take priority.
			if (s.EndsWith(_temps[i][0]))
			return i;
		}
		return -1;
	}
	public List<int> fullfind(string s) { // нахождение всех шаблонных слов для слова
	
		List<int> k = new List<int>();
		for (int i = 0; i < _temps.Length; i++) {
		if (s.EndsWith(_temps[i][0])) k.Add(i);
		
		}
		return k;
	}
	public static string[] GenTemplate(etype type, string[] w) { // генератор (один из вариантов)
		int i, j, wrds_cnt;
		switch(type) {
		case etype.noun: wrds_cnt = 12; 		break;
		case etype.pronoun: wrds_cnt = 24;		break;
		case etype.verb: wrds_cnt = 24; 		break;
		case etype.adjective:  wrds_cnt = 24; 		break;
		case etype.numeral:
			return w;
		default: wrds_cnt = -1;
			Debug.WriteLine("Некорректное использование TTemplateMan.GenTemplate - неподдерживаемый тип (неизвестно кол-во слов)!");
		break;
		}
		// Walks the letters of word 0 and cuts every word at the first position where a word is
		// shorter or differs. For example, "stol" and "stola" share "stol", so they become "" and
		// "a".
		for (i = 0; i < w[0].Length; i ++) {	// итератор по буквам нулевого слова
			for (j = 1; j < wrds_cnt; j++) {	// итератор по словам
				if (i >= w[j].Length) { 		// если нормальная длина слова не найдена, то сокращаем все шаблонные слово до i  // последней буквы для сравнения
					Gen(w, i, 0, wrds_cnt);
					return w; }
				if (w[j][i] != w[0][i]) { 		// если обнаружена "разница" в слове, то сокращаем все шаблонные слова до i // последней непохожей буквы
					Gen(w, i, 0, wrds_cnt);
					return w; }
			}
		}
		// No word differed and none ran short, so each word keeps only its last letter. For
		// example, with every word equal to "abc", each becomes "c".
		Gen(w, w[0].Length-1, 0, wrds_cnt);			// иначе - сокращаем все шаблонные слова до длины всех слов за вычетом 1
		return w;
	}

	private static void Gen(string[] w, int stop, int addw, int wrds_cnt) { // универсальный генератор
		for (int i = 0; i < (wrds_cnt+addw); i++) w[i] = w[i].Substring(stop, w[i].Length-stop);
		return;
	}
#endregion
	
#region ФУНКЦИИ ПОСТАВЩИКА
	public string Sklon(string s, int template, int n) { // склонение слова по шаблону
		// Removes the ending of word 0 and appends ending n. For example, "stol" with endings ""
		// and "a" gives "stola" for n = 1.
		if (template == -1) return s; else return s.Substring(0, (s.Length - _temps[template][0].Length)) + _temps[template][n];
	}
#endregion
	
#region ФАЙЛОВЫЕ ФУНКЦИИ
	public void LoadTemplates(string fn) { // запись шаблонов в _temps из файла
		using (StreamReader s = new StreamReader(fn)) {
			string ss;
			ss = s.ReadLine();
			// The first line gives the template count, and each further line fills the next slot.
			// Extra lines beyond the count overflow the array.
			_temps = new string[int.Parse(ss)][];
			if (_temps.Length == 0) return;
			for (int i = 0; (ss = s.ReadLine()) != null; i ++)
			{
				// Each line holds the words of one template, separated by '|'.
				_temps[i] = ss.Split('|');
			}
		}
		return;
	}
	public void SaveTemplates(string fn) { // запись шаблонов из _temps в файл
		using (StreamWriter s = new StreamWriter(fn)) {
			s.WriteLine(_temps.Length);
			for (int i = 0; i < _temps.Length; i ++) {
				for (int j = 0; j < tl; j++) {
					s.Write(_temps[i][j]);
					// Writes exactly tl words per line, matching the layout LoadTemplates reads
					// back.
					if (j != tl-1) s.Write('|');
				}
				s.WriteLine();
			}
		}
		return;
	}	
#endregion
}	

}
