/*
 * Stores whether the tutorial is on in PlayerPrefs as the strings On or Off. The constructor loads
 * the saved value, and the setter writes it back on every assignment. ResetTutorial removes the
 * saved key and turns the tutorial on again.
 */
using UnityEngine;

namespace Velnezo.StandAloneGames.MainLogic
{
    public class StandaloneTutorialManager : IStandaloneTutorial
    {
        private const string TUTORIAL_KEY = "standaloneTutorial";
        private const string ON_VALUE = "On";
        private const string OFF_VALUE = "Off";

        public StandaloneTutorialManager()
        {
            // Для случая когда имеем пользовательское значение
            string playerPrefsValue = PlayerPrefs.GetString(TUTORIAL_KEY);
            if (playerPrefsValue != null)
            {
                // A stored value other than exactly On or Off leaves the field at its initializer,
                // true, which C# applies before this constructor body runs.
                if (playerPrefsValue.Equals(ON_VALUE))
                {
                    isTutorialOn = true;
                }
                else if (playerPrefsValue.Equals(OFF_VALUE))
                {
                    isTutorialOn = false;
                }
            }
        }
        
        public bool IsTutorialOn
        {
            get { return isTutorialOn; }
            set
            {
                isTutorialOn = value;

                var sendData = OFF_VALUE;
                if (isTutorialOn)
                {
                    sendData = ON_VALUE;
                }

                // The setter writes even when the value is unchanged; ResetTutorial bypasses it,
                // so after a reset nothing is stored until the next assignment.
                PlayerPrefs.SetString(TUTORIAL_KEY, sendData);
            }
        }

        private bool isTutorialOn = true;

        public void ResetTutorial()
        {
            // Для случая когда имеем пользовательское значение
            if (PlayerPrefs.HasKey(TUTORIAL_KEY))
            {
                PlayerPrefs.DeleteKey(TUTORIAL_KEY);
            }
            isTutorialOn = true;
        }
    }
}
