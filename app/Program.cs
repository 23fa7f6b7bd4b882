using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace RenvaLor
{
    /// <summary>
    /// Запуск переводчика: рабочая папка, отладочный журнал output.txt, модули из modules.cfg и главное окно.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // LogViewForm читает output.txt в кодировке 1251, пока программа в него пишет.
            FileStream log = new FileStream("output.txt", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            StreamWriter writer = new StreamWriter(log, Encoding.GetEncoding(1251));
            writer.AutoFlush = true;
            Debug.Listeners.Add(new TextWriterTraceListener(writer));
            Debug.AutoFlush = true;

            ModulesFactory.Instance.LoadConfig();
            ModulesFactory.Instance.LoadModules();

            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
