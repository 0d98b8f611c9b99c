// Stands in for LuaInterface (KopiLuaInterface, Lua 5.1): a thin facade over NLua that hands Lua numbers to C# as double, as LuaInterface did.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LuaInterface
{
    public abstract class LuaBase : IDisposable
    {
        internal abstract NLua.LuaBase Raw { get; }

        internal static object In(object o)
        {
            if (o is long) return (double)(long)o;
            if (o is NLua.LuaTable) return new LuaTable((NLua.LuaTable)o);
            if (o is NLua.LuaFunction) return new LuaFunction((NLua.LuaFunction)o);
            return o;
        }

        internal static object[] In(object[] a)
        {
            // A null result becomes an empty array, so a chunk or call that returns nothing gives
            // object[0] here, where LuaInterface's DoString and Call give null.
            return a == null ? new object[0] : a.Select(In).ToArray();
        }

        internal static object Out(object o)
        {
            return o is LuaBase ? ((LuaBase)o).Raw : o;
        }

        public void Dispose()
        {
            Raw.Dispose();
        }
    }

    public class LuaTable : LuaBase, IEnumerable
    {
        private readonly NLua.LuaTable table;

        internal LuaTable(NLua.LuaTable table) { this.table = table; }

        internal override NLua.LuaBase Raw { get { return table; } }

        public object this[object key]
        {
            get { return In(table[Out(key)]); }
            set { table[Out(key)] = Out(value); }
        }

        public ICollection Keys { get { return table.Keys.Cast<object>().Select(In).ToList(); } }

        public ICollection Values { get { return table.Values.Cast<object>().Select(In).ToList(); } }

        public IEnumerator GetEnumerator()
        {
            var e = table.GetEnumerator();
            var entries = new List<DictionaryEntry>();
            while (e.MoveNext())
            {
                entries.Add(new DictionaryEntry(In(e.Key), In(e.Value)));
            }
            return entries.GetEnumerator();
        }
    }

    public class LuaFunction : LuaBase
    {
        private readonly NLua.LuaFunction function;

        internal LuaFunction(NLua.LuaFunction function) { this.function = function; }

        internal override NLua.LuaBase Raw { get { return function; } }

        public object[] Call(params object[] args)
        {
            return In(function.Call((args ?? new object[0]).Select(Out).ToArray()));
        }
    }

    public class Lua : IDisposable
    {
        private readonly NLua.Lua lua = new NLua.Lua();

        public object[] DoString(string chunk)
        {
            return LuaBase.In(lua.DoString(chunk));
        }

        public object this[string path]
        {
            get { return LuaBase.In(lua[path]); }
            set { lua[path] = LuaBase.Out(value); }
        }

        public void Dispose()
        {
            lua.Dispose();
        }
    }
}
