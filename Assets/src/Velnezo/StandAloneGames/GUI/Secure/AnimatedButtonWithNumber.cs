/*
 * Button that shows an integer and keeps it in NumberValue; without an assigned label, SetNumber
 * uses the first Text among its children.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnezo.StandAloneGames.GUI.Secure
{
    public class AnimatedButtonWithNumber : AnimatedButton
    {
        [SerializeField]
        private Text numberText;

        public int NumberValue { get; private set; }

        public void SetNumber(int number)
        {
            NumberValue = number;
            if (numberText == null)
                numberText = GetComponentInChildren<Text>();
            numberText.text = number.ToString();
        }
    }
}
