/*
 * Holds an integer and raises NumberChanged whenever it is set or randomly generated, even when
 * the value does not change.
 */
using System;
using UnityEngine;

public sealed class NumberedComponent : MonoBehaviour
{
    [SerializeField]
    private int number;

    public int Number { get { return this.number; } }

    public event Action<int> NumberChanged = delegate { };

    public void GenerateNumber(int minValue, int maxValue)
    {
        // Adding 1 makes maxValue inclusive: (1, 6) yields 1 to 6.
        this.number = UnityEngine.Random.Range(minValue, maxValue + 1);
        this.NumberChanged(this.number);
    }

    public void SetNumber(int value)
    {
        this.number = value;
        this.NumberChanged(this.number);
    }
}
