/*
 * Loads plugin libraries named in a config file and files the objects created from them into
 * lookup collections held by one shared factory instance. LoadConfig must run first, because
 * LoadModules only walks the private config list it fills. For each entry, LoadModules raises the
 * loading event, calls LoadModule, and then raises the load event with the outcome. LoadModule
 * first tries to re-link an object already held from the same path. Otherwise it instantiates the
 * matching types and sorts them by interface name into a processor list, the GUI list or the
 * interface-keyed dictionary, which GetModule and FindModuleByClass then read.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Runtime.CompilerServices;
using System.Resources;
using RenvaLor;
using System.Diagnostics;

namespace RenvaLor
{
    /// <summary>
    /// Outcome passed to the load event for each config entry; loading_complete is sent once at the
    /// end of LoadModules, with empty strings for both names.
    /// </summary>
    public enum eloadstate
    {
        loaded = 0,
        not_found = 1,
        not_loaded = 2,
        loading_complete = 3
    }

    public class ModulesFactory
    {

        #region singleton

        [NonSerialized()]
        private static volatile ModulesFactory instance = null;
        [NonSerialized()]
        private static Object lockFlag = new Object();

        /// <summary>
        /// The getter creates the instance lazily under lockFlag. The setter ignores the assigned
        /// value and only clears the field, so the next get builds a new factory with empty
        /// collections and no config.
        /// </summary>
        public static ModulesFactory Instance
        {
            get
            {
                lock (lockFlag)
                {
                    if (instance == null)
                    {
                        instance = new ModulesFactory();
                    }
                }
                return instance;
            }
            set
            {
                instance = null;
            }
        }
        #endregion

        /// <summary>
        /// Keyed by the interface Type returned by GetInterface, so a later type implementing the
        /// same interface replaces the earlier entry; GetModule looks up typeof(T), so T must be
        /// that exact interface type.
        /// </summary>
        public Dictionary<Type, ModuleInfo> modules = new Dictionary<Type, ModuleInfo>();
        /// <summary>
        /// Each entry is a whole Split('|') result, so "IFoo|a.dll" becomes two fields; any fields
        /// after the second are kept but never read.
        /// </summary>
        private List<string[]> config = new List<string[]>();
        /// <summary>
        /// Entries come from IGUIModule.GetInjection, with obj and moduleInfo filled in by
        /// LoadModule after the call.
        /// </summary>
        public List<TInject> gui_modules = new List<TInject>();
        /// <summary>
        /// Chosen by the interface name string from the config, not by the found type; unlike the
        /// dictionary, these lists keep every instance added.
        /// </summary>
        public List<ModuleInfo> proccess_queue = new List<ModuleInfo>();
        public List<ModuleInfo> evar_proccess_queue = new List<ModuleInfo>();
        public List<ModuleInfo> rvar_proccess_queue = new List<ModuleInfo>();

        public delegate void OnModuleLoadEventHandler(string module_interface, string module_dll, eloadstate state, Exception e);

        public delegate void OnModuleLoadingEventHandler(string module_interface, string module_dll);

        /// <summary>
        /// Backing delegates for the events below; their add and remove are synchronized on this
        /// instance, while LoadModules invokes the delegates directly.
        /// </summary>
        OnModuleLoadEventHandler ModuleLoad;
        OnModuleLoadingEventHandler ModuleLoading;

        public event OnModuleLoadEventHandler OnModuleLoad
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ModuleLoad += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ModuleLoad -= value;
            }
        }
        public event OnModuleLoadingEventHandler OnModuleLoading
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ModuleLoading += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ModuleLoading -= value;
            }
        }

        /// <summary>
        /// Default handler that LoadModules subscribes; it writes each outcome to the debug output
        /// and adds exception details only for failure states with a non-null exception.
        /// </summary>
        public void OnModuleLoad_f(string module_interface, string module_dll, eloadstate state, Exception e)
        {
            switch (state)
            {
                case eloadstate.loaded:
                    Debug.WriteLine("Module with interface: ["+module_interface+"] from ["+module_dll+"] loaded without errors.");
                    break;
                case eloadstate.not_found:
                    Debug.WriteLine("Error! Interface: ["+module_interface+"] not found in ["+module_dll+"].");
                    break;
                case eloadstate.not_loaded:
                    Debug.WriteLine("Error! Module with interface: ["+module_interface+"] from ["+module_dll+"] not loaded.");
                    break;
                case eloadstate.loading_complete:
                    Debug.WriteLine("Loading complete!");
                    break;
            }
            if ((state == eloadstate.not_found || state == eloadstate.not_loaded) && e != null)
            {
                Debug.WriteLine("**********");
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
                Debug.WriteLine("**********");
            }
        }

        public void LoadConfig()
        {
            // Each line with a '|' is split on it. Field 0 is the interface name and field 1 is
            // the library path. Empty lines and lines without a '|' are skipped.
            using (StreamReader sr = new StreamReader(GlobalParams.modules_config_path)) 
            {            
                String line;               
                // Read lines from the file until the end of 
                // the file is reached.
                while ((line = sr.ReadLine()) != null)
                {
                    // Lines without the separator are dropped here, so every stored entry has at
                    // least two fields for LoadModules to index.
                    if (line.IndexOf('|') != -1)
                        config.Add(line.Split('|'));
                }
            }
        }

        /// <summary>
        /// Checks whether an object already held from this path implements the requested interface.
        /// If it does, the same object, not a new instance, is filed by name like a freshly created
        /// one, with the newly loaded assembly recorded, and true is returned. False lets the
        /// caller keep searching.
        /// </summary>
        private bool RestoreObject(ModuleInfo mod, string name, string fn, Assembly assembly)
        {
            // The interface is matched ignoring case, but the switch below is case-sensitive, so
            // "imstrprocessor" is found yet falls to the default dictionary branch.
            Type ty_interface = mod.obj.GetType().GetInterface(name, true);
            if (ty_interface != null)
            {
                switch (name)
                {
                case "IMStrProcessor":
                    proccess_queue.Add(new ModuleInfo(mod.obj, fn, assembly));
                    Debug.WriteLine("Restoring link and registering MStrProccessor from [" + fn + "]");
                    return true;
                case "IMStrVariantProcessor":
                    evar_proccess_queue.Add(new ModuleInfo(mod.obj, fn, assembly));
                    Debug.WriteLine("Restoring link and registering MStrVariantProccessor from [" + fn + "]");
                    return true;
                case "IRStrVariantProcessor":
                    rvar_proccess_queue.Add(new ModuleInfo(mod.obj, fn, assembly));
                    Debug.WriteLine("Restoring link and registering RStrVariantProccessor from [" + fn + "]");
                    return true;
                default:
                    modules[ty_interface] = new ModuleInfo(mod.obj, fn, assembly); 
                    Debug.WriteLine("Restoring object link: [" + ty_interface + "] from [" + fn + "]");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns not_found when no public concrete type in the library implements the interface,
        /// and loaded when an object was restored or at least one instance was created.
        /// </summary>
        private eloadstate LoadModule(string name, string fn)
        {
            Type ty_interface;
            // Считываем библиотеку
            eloadstate result = eloadstate.not_found;

            Assembly assembly;
            try 
            { 
                assembly = Assembly.LoadFrom(fn);
                // These scans run before any new instance is made, in the order dictionary, GUI,
                // plain, then the two variant lists. Adding to a collection that is being
                // enumerated is tolerated only because the method returns as soon as RestoreObject
                // succeeds, before the enumerator moves on.
                foreach (ModuleInfo mod in modules.Values)
                {
                    if (mod.module_dll == fn)
                        if (RestoreObject(mod, name, fn, assembly))
                            return eloadstate.loaded;
                }
                // A restored GUI object is filed into a processor list or the dictionary, never
                // back into gui_modules, since RestoreObject has no GUI branch.
                for (int i = 0; i < gui_modules.Count; i++)
                {
                    ModuleInfo mod = gui_modules[i].moduleInfo;
                    if (mod.module_dll == fn)
                        if (RestoreObject(mod, name, fn, assembly))
                            return eloadstate.loaded;
                }
                foreach (ModuleInfo mod in proccess_queue)
                {
                    if (mod.module_dll == fn)
                        if (RestoreObject(mod, name, fn, assembly))
                            return eloadstate.loaded;
                }
                foreach (ModuleInfo mod in evar_proccess_queue)
                {
                    if (mod.module_dll == fn)
                        if (RestoreObject(mod, name, fn, assembly))
                            return eloadstate.loaded;
                }
                foreach (ModuleInfo mod in rvar_proccess_queue)
                {
                    if (mod.module_dll == fn)
                        if (RestoreObject(mod, name, fn, assembly))
                            return eloadstate.loaded;
                }
                // Перебираем все типы нагруженной библиотеки
                foreach (Type ty in assembly.GetTypes())
                {
                    // Если тип публичный
                    if (ty.IsPublic == true && ty.IsAbstract == false)
                    {
                        // Every matching type in the library is instantiated, not only the first;
                        // in the default branch the last one wins in the dictionary.
                        ty_interface = ty.GetInterface(name, true );
                        // Если найден нужный нам интерфейс
                        if (ty_interface != null)
                        {
                            // Создаем экземпляр этного класса
                            object module = Activator.CreateInstance(assembly.GetType(ty.ToString()));
                            
                            #region GUI модуль
                            // For a database module, the object returned by Load from the
                            // configured path replaces the created one, and that object is the one
                            // tested and stored below.
                            if (module is IDatabase)
                            {
                                IDatabase idb = (IDatabase)module;
                                module = idb.Load(GlobalParams.db_path);
                            }
                            // Если этот класс определен, как Gui-модуль
                            if (module is IGUIModule)
                            {
                                // инжектим
                                IGUIModule m = (IGUIModule)module;
                                // GUI modules go only into gui_modules, whatever interface name
                                // the config gave; the processor switch is skipped for them.
                                TInject ti = m.GetInjection();
                                ti.obj = (IGUIModule)(module);
                                ti.moduleInfo = new ModuleInfo(module, fn, assembly);
                                gui_modules.Add(ti);
                            }
                            // Если класс определен, как обработчик...
                            else
                            #endregion
                            {
                                // Case-sensitive match on the config name; any other name,
                                // including unknown ones, stores the object in the dictionary
                                // under its found interface.
                                switch (name)
                                {
                                case "IMStrProcessor":
                                    proccess_queue.Add(new ModuleInfo(module, fn, assembly));
                                    Debug.WriteLine("Registering MStrProccessor from [" + fn + "]");
                                    break;
                                case "IMStrVariantProcessor":
                                    evar_proccess_queue.Add(new ModuleInfo(module, fn, assembly));
                                    Debug.WriteLine("Registering MStrVariantProcessor from [" + fn + "]");
                                    break;
                                case "IRStrVariantProcessor":
                                    rvar_proccess_queue.Add(new ModuleInfo(module, fn, assembly));
                                    Debug.WriteLine("Registering MStrVariantProcessor from [" + fn + "]");
                                    break;
                                default:
                                    modules[ty_interface] = new ModuleInfo(module, fn, assembly);
                                    break;
                                }
                            }
                            // Set once per matching type, so one match is enough for the whole
                            // library to report loaded.
                            result = eloadstate.loaded;
                        } 
                    }
                }
            }
            catch (SystemException e)
            {
                // Covers loading and reflection failures such as a missing library or a type
                // without a public parameterless constructor; rethrowing lets LoadModules report
                // not_loaded with the exception attached.
                result = eloadstate.not_loaded;
                throw e;
            }
            
            return result;
        }

        /// <summary>
        /// Load order follows config order, which decides restore matches and dictionary
        /// overwrites. A failure in one entry is caught and reported, so the remaining entries
        /// still load. Each call subscribes the default handler again.
        /// </summary>
        public void LoadModules()
        {
            OnModuleLoad += OnModuleLoad_f;
            for (int i = 0; i < config.Count; i++)
            {
                eloadstate state = eloadstate.not_loaded; 
                if (ModuleLoading != null)
                    ModuleLoading(config[i][0], config[i][1]);
                try
                {
                    state = LoadModule(config[i][0], config[i][1]);

                    // A successful return, including not_found, is reported with a null exception.
                    if (ModuleLoad != null)
                        ModuleLoad(config[i][0], config[i][1], state, null);
                }
                catch(Exception e)
                {
                    if (ModuleLoad != null) ModuleLoad(config[i][0], config[i][1], eloadstate.not_loaded, e);
                }
            }

            // Safe to invoke without a null check because the default handler was subscribed at
            // the start of this method.
            ModuleLoad("", "", eloadstate.loading_complete, null);
        }

        /// <summary>
        /// Looks only in the dictionary, not in the GUI or processor lists. A missing key is logged
        /// with the requested type and rethrown, while a failing cast throws without logging.
        /// </summary>
        public static T GetModule<T>()
        {
            try
            {
                return (T)(Instance.modules[typeof(T)].obj);
            }
            catch (KeyNotFoundException e)
            {
                Debug.WriteLine(e.Message);
                Debug.WriteLine("Key=" + typeof(T));
                Debug.WriteLine(e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// Returns the first held object assignable to T, searching the dictionary, GUI modules,
        /// then the variant and plain processor lists, or null when none match. The class
        /// constraint still allows T to be an interface, and each access to Instance takes the
        /// singleton lock.
        /// </summary>
        public static T FindModuleByClass<T>() where T: class
        {
            T result;
            result = null;
            foreach (ModuleInfo pair in ModulesFactory.Instance.modules.Values)
            {
                result = pair.obj as T;
                if (result != null) return (T)pair.obj;
            }
            for (int i = 0; i < ModulesFactory.Instance.gui_modules.Count; i++)
            {
                result = ModulesFactory.Instance.gui_modules[i].obj as T;
                if (result != null) return (T)ModulesFactory.Instance.gui_modules[i].obj;
            }

            for (int i = 0; i < ModulesFactory.Instance.evar_proccess_queue.Count; i++)
            {
                result = ModulesFactory.Instance.evar_proccess_queue[i].obj as T;
                if (result != null) return (T)ModulesFactory.Instance.evar_proccess_queue[i].obj;
            }
            for (int i = 0; i < ModulesFactory.Instance.rvar_proccess_queue.Count; i++)
            {
                result = ModulesFactory.Instance.rvar_proccess_queue[i].obj as T;
                if (result != null) return (T)ModulesFactory.Instance.rvar_proccess_queue[i].obj;
            }
            for (int i = 0; i < ModulesFactory.Instance.proccess_queue.Count; i++)
            {
                result = ModulesFactory.Instance.proccess_queue[i].obj as T;
                if (result != null) return (T)ModulesFactory.Instance.proccess_queue[i].obj;
            }
            return result;
        }
    }
}
