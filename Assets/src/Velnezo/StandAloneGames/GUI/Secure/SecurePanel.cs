/*
 * Base for panels that show numbered buttons, one of which carries correctValue. Show stores the
 * target, scatters the buttons over the X values in buttonsPosition, re-enables them and calls the
 * SetTaskText hook. Subclasses fill buttonsPosition and call ShuffleNumbers.
 */
using Velnezo.StandAloneGames.Model;
using Braredex.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Velnezo.StandAloneGames.GUI.Secure
{
    public class SecurePanel : MonoBehaviour, IPanel<SecureData>
    {
        [SerializeField] protected Text taskText;

        protected SecureData Target;
        [SerializeField] protected List<AnimatedButtonWithNumber> buttonsWithNumbers = new List<AnimatedButtonWithNumber>();
        protected List <int> buttonsPosition = new List<int>();

        /// <summary>
        /// Nothing here changes it, so it stays 42 unless a subclass sets it.
        /// </summary>
        protected int correctValue = 42;

        protected virtual void Awake()
        {
            
        }
        
        protected virtual void OnDestroy()
        {
        }

        public virtual void Show(SecureData target)
        {
            Target = target;
            
            InitButtonsPosition();
            SetTaskText();
        }

        public virtual void Hide()
        {
            Target = null;
        }

        protected virtual void SetTaskText()
        {
            
        }

        protected virtual void ShuffleNumbers()
        {
            // The correct value always goes to the first button; only the shuffled positions hide
            // which button holds it.
            int[] numbers = GetRandomNumbers(correctValue);
            for (int i = 0; i < numbers.Length; i++)
                buttonsWithNumbers[i].SetNumber(numbers[i]);
        }

        protected void InitButtonsPosition()
        {
            // The copy needs at least as many entries as there are buttons, or ElementAt fails
            // once it runs out.
            List<int> positions = new List<int>(buttonsPosition);

            foreach (var button in buttonsWithNumbers)
            {
                int randomIndex = UnityEngine.Random.Range(0, positions.Count);
                button.transform.position = new Vector3(positions.ElementAt(randomIndex), button.transform.position.y, button.transform.position.z);
                button.Interactable = true;
                positions.RemoveAt(randomIndex);
            }
        }

        private int[] GetRandomNumbers(int correct)
        {
            int[] result = new int[buttonsWithNumbers.Count];

            // Throws when the button list is empty.
            result[0] = correct;

            // The minus sign of a negative number counts as a digit here.
            int digitsCount = correct.ToString().Length;
            int deviation = 9;

            // For 42, two digits give a range of 42 - 18 = 24 to 42 + 18 = 60. Random.Range
            // excludes the max, so decoys fall between 24 and 59.
            int minValue = correct - deviation * digitsCount;
            int maxValue = correct + deviation * digitsCount;
            int randomValue = 0;

            for (int i = 1; i < result.Length; i++)
            {
                randomValue = UnityEngine.Random.Range(minValue, maxValue);
                // Unfilled entries are 0, so 0 counts as taken. If there are more decoys than
                // distinct values in the range, this loop never ends.
                while(CheckExistValueOnArray(randomValue, result))
                    randomValue = UnityEngine.Random.Range(minValue, maxValue);

                result[i] = randomValue;
            }

            return result;
        }
         
        private bool CheckExistValueOnArray(int value, int[] array)
        {
            foreach (int i in array)
            {
                if (i == value)
                    return true;
            }

            return false;
        }
    }
}
