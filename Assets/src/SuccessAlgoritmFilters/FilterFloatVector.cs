/*
 * A list of floats with arithmetic for filter results. Element-wise and scalar operations each
 * build a new vector and leave this one unchanged. Comparisons against a single number are handed
 * to CompareWithCondition, and the folds reduce the vector to one float. Element-wise operations
 * pass vectorMap a lambda that reads the argument vector at the index it is given.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace SuccessAlgoritmFilters
{
    public class FilterFloatVector : FilterVector<float>
    {
        public FilterFloatVector() { }
        public FilterFloatVector(int capacity) : base(capacity) { }
        public FilterFloatVector(IEnumerable<float> collection) : base(collection) { }

        public FilterFloatVector add(FilterFloatVector vector)
        {
            return new FilterFloatVector(vectorMap(vector, (float value, int index) => value + vector[index]));
        }
        public FilterFloatVector sub(FilterFloatVector vector)
        {
            return new FilterFloatVector(vectorMap(vector, (float value, int index) => value - vector[index]));
        }
        public FilterFloatVector mult(FilterFloatVector vector)
        {
            return new FilterFloatVector(vectorMap(vector, (float value, int index) => value * vector[index]));
        }
        public FilterFloatVector div(FilterFloatVector vector)
        {
            // Float division by a zero element gives infinity or NaN instead of throwing, and mod
            // by zero gives NaN.
            return new FilterFloatVector(vectorMap(vector, (float value, int index) => value / vector[index]));
        }
        public FilterFloatVector mod(FilterFloatVector vector)
        {
            return new FilterFloatVector(vectorMap(vector, (float value, int index) => value % vector[index]));
        }

        public FilterFloatVector minus()
        {
            return new FilterFloatVector(this.Select((float value) => -value));
        }
        public FilterFloatVector add(float number)
        {
            return new FilterFloatVector(this.Select((float value) => value + number));
        }
        public FilterFloatVector sub(float number)
        {
            return new FilterFloatVector(this.Select((float value) => value - number));
        }
        public FilterFloatVector mult(float number)
        {
            return new FilterFloatVector(this.Select((float value) => value * number));
        }
        public FilterFloatVector div(float number)
        {
            // A zero divisor gives infinity or NaN for each element, not an exception.
            return new FilterFloatVector(this.Select((float value) => value / number));
        }
        public FilterFloatVector mod(float number)
        {
            return new FilterFloatVector(this.Select((float value) => value % number));
        }

        /// <summary>
        /// Each comparison passes the number and a condition to CompareWithCondition, which decides
        /// how the elements are tested against it.
        /// </summary>
        public bool eq(float value)
        {
            return CompareWithCondition(value, ComparisonCondition.Equals);
        }
        public bool ne(float value)
        {
            return CompareWithCondition(value, ComparisonCondition.NotEquals);
        }
        public bool lt(float value)
        {
            return CompareWithCondition(value, ComparisonCondition.Less);
        }
        public bool gt(float value)
        {
            return CompareWithCondition(value, ComparisonCondition.Greater);
        }
        public bool le(float value)
        {
            return CompareWithCondition(value, ComparisonCondition.LessEquals);
        }
        public bool ge(float value)
        {
            return CompareWithCondition(value, ComparisonCondition.GreaterEquals);
        }

        public float sum()
        {
            // An empty vector sums to 0, and prod below returns 1 when the vector is empty.
            return this.Aggregate(0f, (float acc, float x) => acc + x);
        }
        public float prod()
        {
            return this.Aggregate(1f, (float acc, float x) => acc * x);
        }
        /// <summary>
        /// Subtracts from the first element, left to right: [10, 3, 2] gives 10 - 3 - 2 = 5. A
        /// single element returns itself, and an empty vector returns 0.
        /// </summary>
        public float diff()
        {
            float acc = 0f;

            if (Count > 0)
            {
                acc = this[0];
                if (Count > 1)
                {
                    // GetRange copies the elements after the first, so the fold starts from
                    // this[0] as its seed.
                    acc = base.GetRange(1, Count - 1).Aggregate(acc, (float acc0, float x) => (acc0 - x));
                }
            }

            return acc;
        }
        /// <summary>
        /// Divides left to right and skips zero divisors: [12, 0, 3] gives 12 / 3 = 4. Only later
        /// elements are checked, so a leading 0 stays the result, and an empty vector returns 1.
        /// </summary>
        public float quot()
        {
            float acc = 1f;

            if (Count > 0)
            {
                acc = this[0];
                if (Count > 1)
                {
                    acc = base.GetRange(1, Count - 1).Aggregate(acc, (float acc0, float x) => (x != 0f ? acc0 / x : acc0));
                }
            }

            return acc;
        }
    }
}
