/*
 * A List of comparable values that adds whole-vector comparisons. The comparisons are ordered by
 * length first and then element by element. A prefix test and an element-wise check against one
 * value are also provided. Every comparison maps a three-way result onto a bit and tests it
 * against a ComparisonCondition mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SuccessAlgoritmFilters
{
    public class FilterVector<T> : List<T> where T : IComparable
    {
        public FilterVector ()
        {
        }

        public FilterVector (int capacity) : base(capacity)
        {
        }

        public FilterVector (IEnumerable<T> collection) : base(collection)
        {
        }

        public virtual bool eq (FilterVector<T> vector)
        {
            return CompareWithCondition (vector, ComparisonCondition.Equals);
        }

        public virtual bool ne (FilterVector<T> vector)
        {
            return CompareWithCondition (vector, ComparisonCondition.NotEquals);
        }

        public virtual bool lt (FilterVector<T> vector)
        {
            return CompareWithCondition (vector, ComparisonCondition.Less);
        }

        public virtual bool gt (FilterVector<T> vector)
        {
            return CompareWithCondition (vector, ComparisonCondition.Greater);
        }

        public virtual bool le (FilterVector<T> vector)
        {
            return CompareWithCondition (vector, ComparisonCondition.LessEquals);
        }

        public virtual bool ge (FilterVector<T> vector)
        {
            return CompareWithCondition (vector, ComparisonCondition.GreaterEquals);
        }

        /// <summary>
        /// True when this vector is a prefix of the argument; an empty vector is always like any
        /// vector, and a longer one never is.
        /// </summary>
        public virtual bool like (FilterVector<T> vector)
        {
            bool passed = false;

            if (Count <= vector.Count)
            {
                passed = true;

                for (int i = 0; i < Count && passed; ++i)
                {
                    passed = this[i].Equals (vector[i]);
                }
            }

            return passed;
        }

        /// <summary>
        /// Projects this vector only when both lengths are equal, otherwise returns an empty list.
        /// </summary>
        protected IEnumerable<T> vectorMap (FilterVector<T> vector, Func<T, int, T> func)
        {
            return vector.Count == Count ? this.Select (func) : new List<T> ();
        }

        /// <summary>
        /// Length decides first, so [5] is less than [1, 2]; only equal lengths are compared
        /// element by element, e.g. [1, 2] against [1, 3] yields -1.
        /// </summary>
        protected int CompareTo (FilterVector<T> other)
        {
            int comparisonResult = Count.CompareTo (other.Count);

            for (int i = 0; i < Count && comparisonResult == 0; ++i)
            {
                comparisonResult = Math.Sign (this[i].CompareTo (other[i]));
            }

            return comparisonResult;
        }

        protected bool CompareWithCondition (FilterVector<T> other, ComparisonCondition condition)
        {
			// A result of -1, 0 or 1 becomes bit 0, 1 or 2, and the condition's integer value is
			// tested as a mask of those bits.
			return (((int)condition) & (1 << (CompareTo (other) + 1))) != 0;
		}

		/// <summary>
		/// Every element must meet the condition against the single value; an empty vector passes.
		/// </summary>
		protected bool CompareWithCondition(T value, ComparisonCondition condition)
		{
			bool passed = true;

		for (int i = 0; i < Count && passed; ++i)
			{
				passed = (((int)condition) & (1 << (this[i].CompareTo(value) + 1))) != 0;
			}

			return passed;
		}
    }
}
