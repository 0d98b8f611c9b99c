/*
 * The operator nodes. When the left operand (or the only one) is a vector, the operator calls the
 * FilterVector method it names (eq, like, add, sum...) with the other operand, a vector or a
 * number; otherwise it works on the plain values. x.prop reads a property of the filter named x.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SuccessAlgoritmFilters;

namespace Pelrinix
{
	public abstract class PelrinixBinaryOperator : PelrinixNode
	{
		protected string vectorMethod;

		protected PelrinixBinaryOperator()
		{
		}

		protected PelrinixBinaryOperator(PelrinixNode left, PelrinixNode right)
		{
			Left = left;
			Right = right;
		}

		public PelrinixNode Left { get; set; }
		public PelrinixNode Right { get; set; }

		public override object Evaluate(IDictionary<string, object> filters)
		{
			object left = Left.Evaluate(filters);
			object right = Right.Evaluate(filters);
			if (left is IList)
				return left.GetType().GetMethod(vectorMethod, new[] { right.GetType() }).Invoke(left, new[] { right });
			return Apply(left, right);
		}

		protected abstract object Apply(object left, object right);
	}

	public class PelrinixOr : PelrinixBinaryOperator
	{
		public PelrinixOr(PelrinixNode left, PelrinixNode right) : base(left, right) { }
		protected override object Apply(object left, object right) { return (bool)left || (bool)right; }
	}

	public class PelrinixAnd : PelrinixBinaryOperator
	{
		public PelrinixAnd(PelrinixNode left, PelrinixNode right) : base(left, right) { }
		protected override object Apply(object left, object right) { return (bool)left && (bool)right; }
	}

	/// <summary>
	/// filter.property: count, recentPass, allPassed, order, values, entities, lastValue...
	/// Counts come back as numbers and entity ids as a string vector.
	/// </summary>
	public class PelrinixDot : PelrinixBinaryOperator
	{
		public PelrinixDot(PelrinixEntity filter, PelrinixEntity property) : base(filter, property) { }

		public override object Evaluate(IDictionary<string, object> filters)
		{
			return Apply(filters[(string)Left.Evaluate(filters)], Right.Evaluate(filters));
		}

		protected override object Apply(object filter, object property)
		{
			string name = (string)property == "recentPass" ? "RecentPassed" : char.ToUpper(((string)property)[0]) + ((string)property).Substring(1);
			object value = filter.GetType().GetProperty(name).GetValue(filter, null);
			if (value is uint)
				return (float)(uint)value;
			if (value is IEnumerable<string>)
				return new FilterStringVector((IEnumerable<string>)value);
			return value;
		}
	}

	/// <summary>
	/// Plain values compare through IComparable, mapping the result onto the condition's bits as
	/// FilterVector does.
	/// </summary>
	public abstract class PelrinixComparison : PelrinixBinaryOperator
	{
		private readonly ComparisonCondition condition;

		protected PelrinixComparison(ComparisonCondition condition, string vectorMethod)
		{
			this.condition = condition;
			this.vectorMethod = vectorMethod;
		}

		protected override object Apply(object left, object right)
		{
			return ((int)condition & (1 << (Math.Sign(((IComparable)left).CompareTo(right)) + 1))) != 0;
		}
	}

	public class PelrinixEquals : PelrinixComparison { public PelrinixEquals() : base(ComparisonCondition.Equals, "eq") { } }
	public class PelrinixNotEquals : PelrinixComparison { public PelrinixNotEquals() : base(ComparisonCondition.NotEquals, "ne") { } }
	public class PelrinixLess : PelrinixComparison { public PelrinixLess() : base(ComparisonCondition.Less, "lt") { } }
	public class PelrinixLessEquals : PelrinixComparison { public PelrinixLessEquals() : base(ComparisonCondition.LessEquals, "le") { } }
	public class PelrinixGreater : PelrinixComparison { public PelrinixGreater() : base(ComparisonCondition.Greater, "gt") { } }
	public class PelrinixGreaterEquals : PelrinixComparison { public PelrinixGreaterEquals() : base(ComparisonCondition.GreaterEquals, "ge") { } }
	/// <summary>
	/// A vector is like another when it is its prefix; plain values are like when equal.
	/// </summary>
	public class PelrinixLike : PelrinixComparison { public PelrinixLike() : base(ComparisonCondition.Equals, "like") { } }

	public abstract class PelrinixArithmetic : PelrinixBinaryOperator
	{
		private readonly Func<float, float, float> operation;

		protected PelrinixArithmetic(Func<float, float, float> operation, string vectorMethod)
		{
			this.operation = operation;
			this.vectorMethod = vectorMethod;
		}

		protected override object Apply(object left, object right)
		{
			return operation((float)left, (float)right);
		}
	}

	public class PelrinixPlus : PelrinixArithmetic { public PelrinixPlus() : base((a, b) => a + b, "add") { } }
	public class PelrinixMinus : PelrinixArithmetic { public PelrinixMinus() : base((a, b) => a - b, "sub") { } }
	public class PelrinixMult : PelrinixArithmetic { public PelrinixMult() : base((a, b) => a * b, "mult") { } }
	public class PelrinixDiv : PelrinixArithmetic { public PelrinixDiv() : base((a, b) => a / b, "div") { } }
	public class PelrinixMod : PelrinixArithmetic { public PelrinixMod() : base((a, b) => a % b, "mod") { } }

	public abstract class PelrinixUnaryOperator : PelrinixNode
	{
		private readonly string vectorMethod;

		protected PelrinixUnaryOperator(string vectorMethod)
		{
			this.vectorMethod = vectorMethod;
		}

		public PelrinixNode Operand { get; set; }

		public override object Evaluate(IDictionary<string, object> filters)
		{
			object operand = Operand.Evaluate(filters);
			if (operand is IList)
				return operand.GetType().GetMethod(vectorMethod, Type.EmptyTypes).Invoke(operand, null);
			return Apply(operand);
		}

		/// <summary>
		/// A single number is its own sum, difference, product and quotient.
		/// </summary>
		protected virtual object Apply(object operand)
		{
			return operand;
		}
	}

	public class PelrinixUnaryMinus : PelrinixUnaryOperator
	{
		public PelrinixUnaryMinus() : base("minus") { }
		protected override object Apply(object operand) { return -(float)operand; }
	}

	public class PelrinixNot : PelrinixUnaryOperator
	{
		public PelrinixNot(PelrinixNode operand) : base(null) { Operand = operand; }
		protected override object Apply(object operand) { return !(bool)operand; }
	}

	public class PelrinixSum : PelrinixUnaryOperator { public PelrinixSum() : base("sum") { } }
	public class PelrinixDiff : PelrinixUnaryOperator { public PelrinixDiff() : base("diff") { } }
	public class PelrinixProd : PelrinixUnaryOperator { public PelrinixProd() : base("prod") { } }
	public class PelrinixQuot : PelrinixUnaryOperator { public PelrinixQuot() : base("quot") { } }
}
