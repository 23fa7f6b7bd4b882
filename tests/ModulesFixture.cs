using System;
using System.IO;
using RenvaLor;
using Xunit;

// Все тесты работают с одним ModulesFactory (синглтон), поэтому идут по очереди.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenvaLor.Tests
{
    /// <summary>
    /// Загружает модули из modules.cfg в папке сборки, как это делает Program.
    /// </summary>
    public static class Modules
    {
        static bool loaded;

        public static void Load()
        {
            if (loaded) return;
            LoadFrom("modules.cfg");
        }

        public static void LoadFrom(string config)
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            ModulesFactory.Instance = null;
            GlobalParams.modules_config_path = config;
            ModulesFactory.Instance.LoadConfig();
            ModulesFactory.Instance.LoadModules();
            loaded = config == "modules.cfg";
        }
    }
}
