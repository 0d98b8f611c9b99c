/*
 * Handles a numbered fuel pickup: on collision it hides its label, judges the number against the
 * even-or-odd condition captured at Init, then plays a right or wrong animation and sound and
 * reports the result to BikeFuelManager.
 */
using UnityEngine;
using Braredex.SWF;

public class BikeFuelNumber : MonoBehaviour
{
    public Braredex.SWF.AnimationPlayer animationPlayer;

    public int number;

    private CustomEntityComponent customEntity;

    private TextMesh textMesh;

    private bool currentConditionIsEven;

    public void Init(CustomEntityComponent customEntity, int number, TextMesh textMesh)
    {
        this.animationPlayer = customEntity.wrapper.swfAnimation;
        this.customEntity = customEntity;
        this.number = number;
        this.textMesh = textMesh;
        // The condition is read once here, so later changes to it do not affect this pickup.
        this.currentConditionIsEven = (BikeLogic.Instance.CurrentGameCondition == BikeLogic.GameCondition.Even);
    }

    public void SetText()
    {
        this.textMesh.text = this.number.ToString();
        this.textMesh.gameObject.SetActive(true);
    }

    public void OnCollision()
    {
        BikeObjectAnimator bikeObjectAnimator = new BikeObjectAnimator();
        this.textMesh.gameObject.SetActive(false);
        if (this.CorrectAnswer())
        {
            this.OnCorrectAnswer(bikeObjectAnimator);
        }
        else
        {
            this.OnWrongAnswer(bikeObjectAnimator);
        }
    }

    private void OnWrongAnswer(BikeObjectAnimator animator)
    {
        animator.PlayAnimationAndReturnToIdle(this.animationPlayer, "number onWrongDrop", "number idle", true, base.gameObject);
        BikeFuelManager.Instance.OnWrongAnswer();
        // Sound comes from entity state 1 for a wrong answer and state 2 for a right one.
        this.customEntity.audioPlayer.Play(this.customEntity.objectWithStates.states[1].sound, false);
    }

    private void OnCorrectAnswer(BikeObjectAnimator animator)
    {
        animator.PlayAnimationAndReturnToIdle(this.animationPlayer, "number onRightDrop", "number idle", true, base.gameObject);
        BikeFuelManager.Instance.OnCorrectAnswer();
        this.customEntity.audioPlayer.Play(this.customEntity.objectWithStates.states[2].sound, false);
    }

    private bool CorrectAnswer()
    {
        // Right when parity matches: 8 under Even, or 7 under any other condition.
        return (this.IsEven(this.number) && this.currentConditionIsEven) || (!this.IsEven(this.number) && !this.currentConditionIsEven);
    }

    private bool IsEven(int number)
    {
        // C# remainder keeps the sign, so -3 % 2 is -1 and counts as odd.
        return number % 2 == 0;
    }
}
