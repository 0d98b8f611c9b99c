/*
 * Base for one A/B test: a name, a default value and the allowed values, plus a current value that
 * can only hold an allowed value or the default.
 */
namespace ABTests
{
	using System;
	using System.Linq;
	using UnityEngine;

	public abstract class ABTest : IABTest 
	{
	    protected readonly string name;
	    protected readonly string defaultValue;
	    protected readonly string[] values;
	    protected string currentValue;

	    protected ABTest(string name, string defaultValue, string[] values)
		{
		    // Both checks throw at construction, so every test has a name and at least one value
		    // for RandomValue to pick from.
		    if (string.IsNullOrEmpty(name))
		        throw new ArgumentException(string.Format("{0}: 'name' is null or empty", GetType()));
		    if (values == null || values.Length <= 0)
		        throw new ArgumentException(string.Format("{0}: '{1}' has 0 values", GetType(), name));
		    this.name = name;
		    this.defaultValue = defaultValue;
		    // The default is the starting value even when it isn't one of the allowed values.
		    this.currentValue = defaultValue;
		    this.values = values;
		}

		public string Name {
			get {
				return name;
			}
		}

		public string DefaultValue {
			get {
				return defaultValue;
			}
		}

		public virtual string RandomValue {
		    get {
		        // Range with int arguments excludes the maximum, so the index always falls within
		        // values.
		        return values[UnityEngine.Random.Range(0, values.Length)];
		    }
		}

		public string[] Values {
			get {
				return values;
			}
		}

	    public string CurrentValue
	    {
	        get
	        {
	            return currentValue;
	        }
            set
            {
                // Any value outside values, including null, falls back to the default; for
                // example, Blue on a test allowing Gray and Yellow becomes the default.
                currentValue = values.Contains(value) ? value : DefaultValue;
            }
	    }
	}
}
