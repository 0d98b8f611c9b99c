/*
 * Turns this entity's text into a small adding machine driven by taps: a tapped entity's text that
 * is a digit is appended or applied, while "+" or "-" arms an operator. Start parses the starting
 * value from this entity's own text, and every tap handled with non-empty text rewrites the
 * display through the SwfWrapper.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class CalculatorComponent : BaseComponent, IScenarioParamsSetter
{
    private CalculatorComponentSettings vars;
    protected class CalculatorComponentSettings
    {
        public bool isOnSuccess = true;
        public int maxDigits = 2;
    }

    SwfWrapper wrapper;
    EntityComponent entity;

    int accumulatedNumber;
    /// <summary>
    /// -1000 means no operator is pending and also marks tap text that is not a number; 0 means
    /// plus and 1 minus.
    /// </summary>
    int currentOperator = -1000;

    /// <summary>
    /// Set once an operator is applied, so the next tap first resets the value to 0.
    /// </summary>
    bool needClear;

    public void SetParamsFromLua(System.Collections.Generic.Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
    }

    public void SetParamsFromJVars(Newtonsoft.Json.Linq.JObject jVars, string fileName, Entity item)
    {
        vars = ScenarioParamsConverter.ConvertJVars<CalculatorComponentSettings>(jVars) ?? new CalculatorComponentSettings();
    }

    void ChangeText(string senderText)
    {
        if (needClear)
        {
            accumulatedNumber = 0;
            needClear = false;
        }

        if (string.IsNullOrEmpty(senderText))
        {
            return;
        }

        int number = -1000;

        if (!int.TryParse(senderText, out number))
        {
            number = -1000;
        }

        // Digit cap: with maxDigits 2 and 12 shown, a further digit is ignored; a value of 0
        // always accepts a digit.
        if (number != -1000 && currentOperator == -1000 && accumulatedNumber > 0 && accumulatedNumber.ToString().Length >= vars.maxDigits)
        {
            return;
        }

        if (number != -1000)
        {
            if (currentOperator == -1000)
            {
                if (accumulatedNumber > 0)
                {
                    // For example 1 followed by 2 gives 12.
                    accumulatedNumber = (accumulatedNumber * 10) + number;
                }
                else
                {
                    accumulatedNumber = number;
                }
            }
            else
            {
                // For example 12, "+", 5 shows 17, and the next tap starts from 0.
                if (currentOperator == 0)
                {
                    accumulatedNumber += number;
                }
                else if (currentOperator == 1)
                {
                    accumulatedNumber -= number;
                }

                currentOperator = -1000;
                needClear = true;
            }
        }
        else if (senderText == "+")
        {
            currentOperator = 0;
        }
        else if (senderText == "-")
        {
            currentOperator = 1;
        }

        wrapper.SetText(accumulatedNumber.ToString());
    }

    void OnWrongTap(Notification n)
    {
        // Wrong taps are treated like right ones only when isOnSuccess is false.
        if (vars.isOnSuccess)
        {
            return;
        }
        OnRightTap(n);
    }

    void OnRightTap(Notification n)
    {
        EntityComponent ec = n.reciever.GetComponent<EntityComponent>();
        if (ec != null)
        {
            ChangeText(ec.entity.text);
        }
    }

    void Start()
    {
        entity = gameObject.GetComponent<EntityComponent>();
        // int.Parse throws if this entity's text is not a whole number.
        accumulatedNumber = int.Parse(entity.entity.text);
        wrapper = gameObject.GetComponent<SwfWrapper>();

        NotificationCenter.Instance.AddObserver(this, OnWrongTap, NotificationName.ON_WRONG_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnRightTap, NotificationName.ON_RIGHT_TAP_ACTION);
    }
}
