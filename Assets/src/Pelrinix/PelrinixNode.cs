/*
 * The tree that SyntaxParser builds from a rule script. A PelrinixProgram holds the filter
 * definitions and the answer and action expressions. Expressions are evaluated against the built
 * filters, keyed by name: a value is a bool, a float (Numeric), a string (String), a
 * FilterFloatVector (NumericVector) or a FilterStringVector (StringVector).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SuccessAlgoritmFilters;

namespace Pelrinix
{
	public abstract class PelrinixNode
	{
		public abstract object Evaluate(IDictionary<string, object> filters);
	}

	/// <summary>
	/// A constant: a string, a float or a bool; ids are kept as strings.
	/// </summary>
	public class PelrinixEntity : PelrinixNode
	{
		public object value;

		public PelrinixEntity(string value) { this.value = value; }
		public PelrinixEntity(float value) { this.value = value; }
		public PelrinixEntity(bool value) { this.value = value; }

		public override object Evaluate(IDictionary<string, object> filters)
		{
			return value;
		}
	}

	/// <summary>
	/// One element and the rest of the list; an element-less node ends the chain, and alone it is
	/// the empty list.
	/// </summary>
	public class PelrinixList : PelrinixNode
	{
		public object value;

		public PelrinixList() { }
		public PelrinixList(float value) { this.value = value; }
		public PelrinixList(string value) { this.value = value; }

		public PelrinixList Tail { get; set; }

		public IEnumerable<object> Items()
		{
			for (var list = this; list != null && list.value != null; list = list.Tail)
				yield return list.value;
		}

		/// <summary>
		/// A string list becomes a StringVector, any other (the empty list too) a NumericVector.
		/// </summary>
		public override object Evaluate(IDictionary<string, object> filters)
		{
			if (value is string)
				return new FilterStringVector(Items().Cast<string>());
			return new FilterFloatVector(Items().Cast<float>());
		}
	}

	/// <summary>
	/// name = kind('arg', ...); kind is tap, drop or dropLock.
	/// </summary>
	public class PelrinixFilter
	{
		public PelrinixEntity name;
		public PelrinixEntity kind;
		public PelrinixList args;

		public PelrinixFilter(PelrinixEntity name, PelrinixEntity kind, PelrinixList args)
		{
			this.name = name;
			this.kind = kind;
			this.args = args;
		}

		public PelrinixFilterType Type
		{
			get
			{
				switch ((string)kind.value)
				{
					case "tap": return PelrinixFilterType.TapFilter;
					case "drop": return PelrinixFilterType.DropFilter;
					case "dropLock": return PelrinixFilterType.DropLockFilter;
				}
				throw new PelrinixSyntaxException("Unknown filter kind " + kind.value + " for filter " + name.value);
			}
		}
	}

	public class PelrinixFilterList
	{
		public PelrinixFilter head;
		public PelrinixFilterList tail;

		public PelrinixFilterList() { }

		public PelrinixFilterList(PelrinixFilter head, PelrinixFilterList tail)
		{
			this.head = head;
			this.tail = tail;
		}

		public IEnumerable<PelrinixFilter> Filters()
		{
			for (var list = this; list != null && list.head != null; list = list.tail)
				yield return list.head;
		}
	}

	/// <summary>
	/// A section is null when its directive is missing from the script.
	/// </summary>
	public class PelrinixProgram
	{
		public PelrinixFilterList filters;
		public PelrinixNode answer;
		public PelrinixNode action;

		public PelrinixProgram(PelrinixFilterList filters, PelrinixNode answer, PelrinixNode action)
		{
			this.filters = filters;
			this.answer = answer;
			this.action = action;
		}
	}
}
