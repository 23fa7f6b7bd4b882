using System;
using System.Collections.Generic;
using System.IO;


namespace RenvaLor
{
    /// <summary>
    /// Английская морфология: основная форма слова по неправильным формам и правилам окончаний.
    /// The file base.morph holds one entry a line: form|base|types|params. A form beginning with
    /// '-' is an ending rule (the ending is replaced by base), any other form is a whole irregular
    /// form. types are etype names and params eparam names (name=value for time, time_en and
    /// degree), each separated by ','. Rules are tried in file order, so longer endings come first;
    /// a rule holds only when the dictionary knows its base as one of its types.
    /// </summary>
    public class Morph : IMorph
    {
        class TMorphForm
        {
            public string ending;
            public string word;
            public etype[] types;
            public TwrdParam prms;
        }

        Dictionary<string, TMorphForm> irregular = new Dictionary<string, TMorphForm>();
        List<TMorphForm> rules = new List<TMorphForm>();
        IDictionaryDb bse = null;

        public Morph()
        {
            bse = ModulesFactory.GetModule<IDictionaryDb>();
        }

        public string Name
        {
            get { return "Morphology"; }
        }

        public object Load(string path)
        {
            using (StreamReader f = new StreamReader(path + "base.morph"))
            {
                String ln;
                while ((ln = f.ReadLine()) != null)
                {
                    String[] toks = ln.Split('|');
                    TMorphForm m = new TMorphForm();
                    m.word = toks[1];
                    String[] types = toks[2].Split(',');
                    m.types = new etype[types.Length];
                    for (int i = 0; i < types.Length; i++)
                        m.types[i] = (etype)Enum.Parse(typeof(etype), types[i]);
                    m.prms = new TwrdParam();
                    foreach (String p in toks[3].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        String[] nv = p.Split('=');
                        eparam prm = (eparam)Enum.Parse(typeof(eparam), nv[0]);
                        switch (prm)
                        {
                            case eparam.time: m.prms.add((etime)Enum.Parse(typeof(etime), nv[1])); break;
                            case eparam.time_en: m.prms.add((etime_en)Enum.Parse(typeof(etime_en), nv[1])); break;
                            case eparam.degree: m.prms.add((edegr)Enum.Parse(typeof(edegr), nv[1])); break;
                            default: m.prms.add(prm); break;
                        }
                    }
                    m.prms.is_change = false;
                    if (toks[0].StartsWith("-"))
                    {
                        m.ending = toks[0].Substring(1);
                        rules.Add(m);
                    }
                    else irregular[toks[0]] = m;
                }
            }
            return this;
        }

        public void Save(string path)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool IsKnown(string word, etype[] types)
        {
            IDictTranslation t = bse.Find(word);
            return t != null && t.GetTranslations(types, null).Count > 0;
        }

        public string GetOrigForm(string s, out etype[] type, out TwrdParam prms, out bool found)
        {
            TMorphForm m;
            if (irregular.TryGetValue(s, out m))
            {
                type = m.types;
                prms = m.prms;
                found = true;
                return m.word;
            }
            foreach (TMorphForm r in rules)
            {
                if (s.Length <= r.ending.Length || !s.EndsWith(r.ending)) continue;
                string w = s.Substring(0, s.Length - r.ending.Length) + r.word;
                // удвоенная последняя согласная: bigger -> big, stopped -> stop
                if (!IsKnown(w, r.types) && w.Length > 2 && w[w.Length - 1] == w[w.Length - 2])
                    w = w.Remove(w.Length - 1);
                if (IsKnown(w, r.types))
                {
                    type = r.types;
                    prms = r.prms;
                    found = true;
                    return w;
                }
            }
            type = null;
            prms = null;
            found = false;
            return s;
        }
    }
}
