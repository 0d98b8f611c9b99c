/*
 * Numeric quiz panel: a button showing correctValue runs the target's success action, and any
 * other number runs its failure action. Awake records each button's starting X and wires its
 * click. Show puts numbers on the buttons, then shuffles their positions so the correct one, which
 * is always on the first button, lands in a random slot.
 */
using System.Linq;
using Weldano.View.Tween;
using UnityEngine;

namespace Velnezo.StandAloneGames.GUI.Secure
{
    public class CalculatePanel : SecurePanel
    {
        protected override void Awake()
        {
            base.Awake();

            foreach (AnimatedButtonWithNumber button in buttonsWithNumbers)
            {
                // The cast drops the fraction, so 120.7 is stored as 120.
                buttonsPosition.Add((int) button.transform.localPosition.x);
                button.SetOnClick(OnNumberButtonClicked);
            }
        }

        public override void Show(SecureData target)
        {
            base.Show(target);
            
            ShuffleNumbers();
            ShuffleButtons();
        }

        public override void Hide()
        {
            base.Hide();

            foreach (AnimatedButtonWithNumber guiButton in buttonsWithNumbers)
            {
                Tweener.StopTween(guiButton.transform, true);
            }
        }

        private void ShuffleButtons()
        {
            // Each slot is removed once it is used, so the buttons get a permutation of the
            // recorded X values.
            var positions = new System.Collections.Generic.List<int>(buttonsPosition);
            foreach (AnimatedButtonWithNumber button in buttonsWithNumbers)
            {
                int randomIndex = Random.Range(0, positions.Count);
                button.transform.localPosition = new Vector3(positions.ElementAt(randomIndex), button.transform.localPosition.y, button.transform.localPosition.z);
                positions.RemoveAt(randomIndex);
            }
        }

        private void OnNumberButtonClicked(GameObject sender, System.EventArgs args)
        {
            var numberButton = sender.GetComponent<AnimatedButtonWithNumber>();
            if (numberButton == null)
            {
                Debug.LogError("numberedComponent is null");
                return;
            }

            // Hide sets Target to null, so a click after hiding stops here.
            if (Target == null)
            {
                Debug.LogError("Target is null");
                return;
            }

            if (numberButton.NumberValue == correctValue)
            {
                Target.OnSuccessAction.InvokeSelf();
                return;
            }

            Target.OnFailedAction.InvokeSelf();
        }
    }
}
