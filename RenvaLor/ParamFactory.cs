/*
 * Builds and caches grammatical parameter objects, so most requests for the same kind and value
 * return one shared instance. Param holds just an eparam kind, and ComplexParam<T> adds a value
 * and clears the simple flag. The static constructor runs before first use and fills one array per
 * enum type, with an entry for each enum value. It also fills a list with one plain Param per
 * eparam value. String, TPos and int parameters are instead created on first request and kept in
 * per-kind dictionaries, while TwrdType and TwrdParam parameters are built fresh on every call.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenvaLor
{
    /// <summary>
    /// Parameter with no value: ToString gives only the kind name, and is_simple stays true unless
    /// a subclass clears it.
    /// </summary>
    public class Param
    {
        protected readonly eparam _eparam;
        /// <summary>
        /// Protected and writable so ComplexParam can set it to false after the base constructor
        /// has set it to true.
        /// </summary>
        protected bool _is_simple;
        public bool is_simple { get { return _is_simple; } }

        public Param(eparam _eparam)
        {
            this._eparam = _eparam;
            _is_simple = true;
        }

        public eparam param
        {
            get { return _eparam; }
        }

        public override string ToString()
        {
            return _eparam.ToString();
        }
    }

    /// <summary>
    /// Parameter that pairs an eparam kind with a value of type T; is_simple is false for every
    /// instance.
    /// </summary>
    public class ComplexParam <T> : Param
    {
        private readonly T _value;
        public ComplexParam(eparam _eparam, T value)
            : base(_eparam)
        {
            _value = value;
            _is_simple = false;
        }

        public T value 
        {
            get { return _value; }
        }

        public override string ToString()
        {
            // Renders as kind(value), so eparam.rod with an erod value v prints as rod(v); _value
            // must be non-null, since ToString is called on it.
            return _eparam.ToString() + "(" + _value.ToString() + ")";
        }
    }

    public class ParamFactory
    {
        /// <summary>
        /// Each array is indexed by the int value of its enum, so entry i holds the parameter for
        /// enum value i.
        /// </summary>
        static private ComplexParam<epadeg>[] _epadeg;
        static private ComplexParam<erod>[] _erod;
        static private ComplexParam<edegr>[] _edegr;
        static private ComplexParam<econj>[] _econj;
        static private ComplexParam<etime>[] _etime;
        static private ComplexParam<etime_en>[] _etime_en;
        static private ComplexParam<ecapital>[] _ecapital;
        static private List<Param> _simpleParams;
        /// <summary>
        /// Lazy caches keyed by the string value, one dictionary per supported string kind;
        /// Get(eparam, string) picks which one to use.
        /// </summary>
        static private Dictionary<string, ComplexParam<string>> _insertWrd;
        static private Dictionary<string, ComplexParam<string>> _changeWrd;
        static private Dictionary<string, ComplexParam<string>> _custParam;
        static private Dictionary<string, ComplexParam<string>> _origWord;
        /// <summary>
        /// Same scheme for TPos values; lookups rely on TPos equality and hashing as TPos defines
        /// them.
        /// </summary>
        static private Dictionary<TPos, ComplexParam<TPos>> _copyPadeg;
        static private Dictionary<TPos, ComplexParam<TPos>> _copyMnog;
        static private Dictionary<TPos, ComplexParam<TPos>> _copyRod;
        static private Dictionary<TPos, ComplexParam<TPos>> _swap;
        /// <summary>
        /// Keyed by luid alone; every entry has kind copyRod_luid.
        /// </summary>
        static private Dictionary<int, ComplexParam<int>> _CopyRodLuid;

        static ParamFactory()
        {
            _simpleParams = new List<Param>();
            _insertWrd = new Dictionary<string, ComplexParam<string>>();
            _changeWrd = new Dictionary<string, ComplexParam<string>>();
            _custParam = new Dictionary<string, ComplexParam<string>>();
            _origWord = new Dictionary<string, ComplexParam<string>>();
            _copyPadeg = new Dictionary<TPos, ComplexParam<TPos>>();
            _copyMnog = new Dictionary<TPos, ComplexParam<TPos>>();
            _copyRod = new Dictionary<TPos, ComplexParam<TPos>>();
            _swap = new Dictionary<TPos, ComplexParam<TPos>>();
            _CopyRodLuid = new Dictionary<int, ComplexParam<int>>();

            // Each loop stores the value (T)i in slot i, so Get(x) finds the right entry only when
            // the enum's values run 0..count-1 without gaps; with values 0, 1 and 5 the array
            // would have 3 slots, and Get of 5 would throw IndexOutOfRangeException.
            int count = enumCount(typeof(epadeg));
            _epadeg = new ComplexParam<epadeg>[count];
            for (int i = 0; i < count; i++)
            {
                _epadeg[i] = new ComplexParam<epadeg>
                                    (eparam.padeg,
                                     (epadeg)i);
            }

            count = enumCount(typeof(erod));
            _erod = new ComplexParam<erod>[count];
            for (int i = 0; i < count; i++)
            {
                _erod[i] = new ComplexParam<erod>
                                    (eparam.rod,
                                     (erod)i);
            }

            count = enumCount(typeof(edegr));
            _edegr = new ComplexParam<edegr>[count];
            for (int i = 0; i < count; i++)
            {
                _edegr[i] = new ComplexParam<edegr>
                                    (eparam.degree,
                                     (edegr)i);
            }

            count = enumCount(typeof(econj));
            _econj = new ComplexParam<econj>[count];
            for (int i = 0; i < count; i++)
            {
                _econj[i] = new ComplexParam<econj>(
                                                        eparam.conj,
                                                        (econj)i);
            }

            count = enumCount(typeof(etime));
            _etime = new ComplexParam<etime>[count];
            for (int i = 0; i < count; i++)
            {
                _etime[i] = new ComplexParam<etime>(
                                                        eparam.time,
                                                        (etime)i);
            }

            count = enumCount(typeof(etime_en));
            _etime_en = new ComplexParam<etime_en>[count];
            for (int i = 0; i < count; i++)
            {
                _etime_en[i] = new ComplexParam<etime_en>(
                                                        eparam.time_en,
                                                        (etime_en)i);
            }

            count = enumCount(typeof(ecapital));
            _ecapital = new ComplexParam<ecapital>[count];
            for (int i = 0; i < count; i++)
            {
                _ecapital[i] = new ComplexParam<ecapital>(
                                                        eparam.capitalization,
                                                        (ecapital)i);
            }

            // Runs last, after every array and dictionary exists; it only touches _simpleParams,
            // which is created at the top.
            InitSimpleParamsList();
        }

        /// <summary>
        /// Counts the declared constants of the enum through Enum.GetValues.
        /// </summary>
        private static int enumCount(Type t)
        {
            return Enum.GetValues(t).Length;
        }

        /// <summary>
        /// The enum overloads only index the prebuilt arrays: they allocate nothing and return the
        /// same instance each time for a given value.
        /// </summary>
        public static ComplexParam<ecapital> Get(ecapital capital)
        {
            return _ecapital[(int)capital];
        }

        public static ComplexParam<epadeg> Get(epadeg padeg)
        {
            return _epadeg[(int)padeg];
        }

        public static ComplexParam<erod> Get(erod rod)
        {
            return _erod[(int)rod];
        }

        public static ComplexParam<etime> Get(etime time)
        {
            return _etime[(int)time];
        }


        public static ComplexParam<etime_en> Get(etime_en time_en)
        {
            return _etime_en[(int)time_en];
        }


        public static ComplexParam<edegr> Get(edegr degree)
        {
            return _edegr[(int)degree];
        }

        public static ComplexParam<econj> Get(econj conj)
        {
            return _econj[(int)conj];
        }

        /// <summary>
        /// Adds one Param per eparam value in order, so list position i holds kind (eparam)i; kinds
        /// also served by the complex overloads still get a plain entry here.
        /// </summary>
        private static void InitSimpleParamsList()
        {
            int count = enumCount(typeof(eparam));
            for (int i = 0; i < count; i++)
                _simpleParams.Add(new Param((eparam)i));
        }

        /// <summary>
        /// Returns the shared plain Param for prm, relying on the same contiguity rule as the enum
        /// arrays.
        /// </summary>
        public static Param Get(eparam prm)
        {
            return _simpleParams[(int)prm];
        }

        /// <summary>
        /// Interns string parameters: the first call for a (prm, str) pair creates the object, and
        /// later calls return that same instance, so callers may compare results by reference.
        /// </summary>
        public static ComplexParam<string> Get(eparam prm, string str)
        {
            ComplexParam<string> val;
            Dictionary<string, ComplexParam<string>> container;

            switch (prm)
            {
                case eparam.insert_wrd:
                     container = _insertWrd;
                     break;
                case eparam.change_wrd:
                     container = _changeWrd;
                     break;
                case eparam.cust_param:
                     container = _custParam;
                     break;
                case eparam.orig_word:
                     container = _origWord;
                     break;
                default:
                    // Only insert_wrd, change_wrd, cust_param and orig_word are accepted; any
                    // other kind throws before a cache is touched.
                    throw new Exception("Неподдерживаемый тип строкового параметра!");
            }

            // A null str makes Dictionary throw ArgumentNullException here.
            bool exists = container.TryGetValue(str, out val);

            if (!exists)
            {
                val = new ComplexParam<string>(prm, str);
                container[str] = val;
            }

            return val;
        }

        /// <summary>
        /// Interns TPos parameters the same way as the string overload, for the four kinds
        /// copyPadeg, copyMnog, copyRod and swap; any other kind throws.
        /// </summary>
        public static ComplexParam<TPos> Get(eparam prm, TPos pos)
        {
            ComplexParam<TPos> val;
            Dictionary<TPos, ComplexParam<TPos>> container;

            switch (prm)
            {
                case eparam.copyPadeg:
                    container = _copyPadeg;
                    break;
                case eparam.copyMnog:
                    container = _copyMnog;
                    break;
                case eparam.copyRod:
                    container = _copyRod;
                    break;
                case eparam.swap:
                    container = _swap;
                    break;
                default:
                    throw new Exception("Неподдерживаемый тип позиционного параметра!");
            }

            bool exists = container.TryGetValue(pos, out val);

            if (!exists)
            {
                val = new ComplexParam<TPos>(prm, pos);
                container[pos] = val;
            }

            return val;
        }

        /// <summary>
        /// Interns by luid with kind copyRod_luid, so calling Get(7) twice returns one object whose
        /// ToString is copyRod_luid(7).
        /// </summary>
        public static ComplexParam<int> Get(int luid)
        {
            ComplexParam<int> val;
            bool exists = _CopyRodLuid.TryGetValue(luid, out val);
            if (!exists)
            {
                val = new ComplexParam<int>(eparam.copyRod_luid, luid);
                _CopyRodLuid[luid] = val;
            }
            return val;
        }

        /// <summary>
        /// Not cached: each call returns a new object holding the given TwrdType reference, so two
        /// calls never share an instance.
        /// </summary>
        public static ComplexParam<TwrdType> Get(eparam prm, TwrdType type)
        {
            return new ComplexParam<TwrdType>(prm, type);
        }

        /// <summary>
        /// Same as the TwrdType overload, for TwrdParam: each call returns a new, uncached object.
        /// </summary>
        public static ComplexParam<TwrdParam> Get(eparam prm, TwrdParam prms)
        {
            return new ComplexParam<TwrdParam>(prm, prms);
        }
    }
}
