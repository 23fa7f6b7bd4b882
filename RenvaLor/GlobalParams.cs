/*
 * Holds process-wide settings as mutable static fields: folder and file names for the bases, file
 * dialog filters, and flags for variant hiding, rule test runs and debug output.
 */
namespace RenvaLor
{
    public static class GlobalParams
    {
        public static string db_path = "bases\\";
        /// <summary>
        /// Both pronoun paths are built from db_path once, when the class is initialized, so
        /// assigning db_path later does not change them.
        /// </summary>
        public static string pronouns_list = db_path + "base.pronouns_custom_list";
        public static string pronouns_templates = db_path + "base.pronouns_custom";
        public static string database = "base.bse.xml";
        /// <summary>
        /// Filters use the FileDialog "description|pattern" pair format.
        /// </summary>
        public static string SaveFDEditorFilter = "Файлы RenvaLor (*.ert)|*.ert|Оригинальный текст (*.txt)|*.txt|Оригинальный текст (*.rtf)|*.rtf|Перевод (*.txt)|*.txt|Перевод (*.rtf)|*.rtf";
        public static string OpenFDEditorFilter = "Файлы RenvaLor (*.ert)|*.ert|Оригинальный текст (*.txt)|*.txt|Оригинальный текст (*.rtf)|*.rtf";
        public static string OpenSaveFDPronounsFilter = "Файлы местоимений (*.pronouns_custom_list)|*.pronouns_custom_list";
        public static string modules_config_path = "modules.cfg";
        public static bool hide_wtrans_variants;
        public static bool hide_sents_variants;
        public static bool rules_test_mode;
        public static string current_test_name;
        /// <summary>
        /// Starts null, since it has no initializer.
        /// </summary>
        public static System.Text.StringBuilder test_out;
        public static bool write_debug = true;
        public static bool any_sent_abzac = true;
    }
}
