/*
 * Checks how ModulesFactory reads a module config and reports each module's load state. LoadStates
 * writes the given lines to modules.test.cfg, resets the singleton, subscribes to OnModuleLoad and
 * loads, collecting strings of the form interface|file=state. Both tests rebuild the standard set
 * from modules.cfg in finally, so later tests get the usual modules.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenvaLor;
using Xunit;

namespace RenvaLor.Tests
{
    public class ModulesFactoryTests
    {
        // Loads the given config lines as the program does and returns each reported state.
        static List<string> LoadStates(IEnumerable<string> lines)
        {
            File.WriteAllLines("modules.test.cfg", lines);
            List<string> states = new List<string>();
            // The singleton is reset before the handler is attached, so the handler sits on the
            // factory that does the loading.
            ModulesFactory.Instance = null;
            GlobalParams.modules_config_path = "modules.test.cfg";
            ModulesFactory.Instance.OnModuleLoad += (i, f, st, e) => states.Add(i + "|" + f + "=" + st);
            ModulesFactory.Instance.LoadConfig();
            ModulesFactory.Instance.LoadModules();
            return states;
        }

        [Fact]
        public void LoadModules_RegistersConfiguredModulesAndReportsEachState()
        {
            Modules.Load();
            try
            {
                // The extra line names IGUIModule in RenvaLor.exe. The expected not_found shows
                // that no module for it is found there, while the listed modules load and the last
                // report is loading_complete with empty names.
                List<string> states = LoadStates(File.ReadAllLines("modules.cfg").Concat(new[] { "IGUIModule|RenvaLor.exe" }));

                Assert.Contains("IDictionaryDb|RenvaLor.exe=loaded", states);
                Assert.Contains("IGUIModule|RenvaLor.exe=not_found", states);
                Assert.Equal("|=loading_complete", states.Last());
                Assert.DoesNotContain(states, s => s.EndsWith("=not_loaded"));
                Assert.IsType<TBasedb>(ModulesFactory.GetModule<IDictionaryDb>());
                Assert.IsType<Lexer>(ModulesFactory.GetModule<ILexer>());
                // GetModule throws KeyNotFoundException for an interface with no loaded module.
                Assert.Throws<KeyNotFoundException>(() => ModulesFactory.GetModule<IGUIModule>());
            }
            finally
            {
                Modules.LoadFrom("modules.cfg");
            }
        }

        [Fact]
        public void LoadModules_ConstructorFailureReported_NextModulesLoaded()
        {
            // Morph's constructor asks for the dictionary, which is not loaded yet.
            Modules.Load();
            // Morph is listed first and fails. The expected states show that the failure is
            // reported as not_loaded and the dictionary after it still loads.
            try
            {
                Assert.Equal(new[] { "IMorph|RenvaLor.exe=not_loaded", "IDictionaryDb|RenvaLor.exe=loaded", "|=loading_complete" },
                    LoadStates(new[] { "IMorph|RenvaLor.exe", "IDictionaryDb|RenvaLor.exe" }));
            }
            finally
            {
                Modules.LoadFrom("modules.cfg");
            }
        }
    }
}
