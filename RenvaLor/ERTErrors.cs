/*
 * Holds two static error-text strings, each beginning with a colon.
 */
namespace RenvaLor
{
    public static class ERTErrors
    {
        public static string change_try = ": Попытка изменения значения!";
        public static string outofbounds = ": Выход за пределы массива!!!";
    }
}
