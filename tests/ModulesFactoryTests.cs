using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenvaLor;
using Xunit;

namespace RenvaLor.Tests
{
    public class ModulesFactoryTests
    {
        [Fact]
        public void LoadModules_RegistersConfiguredModulesAndReportsEachState()
        {
            Modules.Load();
            File.WriteAllLines("modules.test.cfg", File.ReadAllLines("modules.cfg").Concat(new[] { "IGUIModule|RenvaLor.exe" }));
            List<string> states = new List<string>();
            ModulesFactory.Instance = null;
            GlobalParams.modules_config_path = "modules.test.cfg";
            ModulesFactory.Instance.OnModuleLoad += (i, f, st, e) => states.Add(i + "|" + f + "=" + st);
            try
            {
                ModulesFactory.Instance.LoadConfig();
                ModulesFactory.Instance.LoadModules();

                Assert.Contains("IDictionaryDb|RenvaLor.exe=loaded", states);
                Assert.Contains("IGUIModule|RenvaLor.exe=not_found", states);
                Assert.Equal("|=loading_complete", states.Last());
                Assert.DoesNotContain(states, s => s.EndsWith("=not_loaded"));
                Assert.IsType<TBasedb>(ModulesFactory.GetModule<IDictionaryDb>());
                Assert.IsType<Lexer>(ModulesFactory.GetModule<ILexer>());
                Assert.Throws<KeyNotFoundException>(() => ModulesFactory.GetModule<IGUIModule>());
            }
            finally
            {
                Modules.LoadFrom("modules.cfg");
            }
        }
    }
}
