/*
 * Turns the bike's 2D trigger contacts into game reactions, chosen by the other object's
 * GameObject name: state changes on BikePlayerStateMachine, fuel-number scoring, or a road-end
 * crash animation with a sound. Entry contacts are ignored while the level or bike is paused; the
 * sand checks are not.
 */
using UnityEngine;

public class BikeCollisionDetector : MonoBehaviour
{
    public void OnTriggerEnter2D(Collider2D coll)
    {
        if (LevelLogic.Instance == null || LevelLogic.Instance.isPausedNow)
        {
            return;
        }
        if (BikeLogic.Instance.IsPaused)
        {
            return;
        }
        string name = coll.gameObject.name;
        SwfWrapper component;
        // Names not listed here cause no reaction.
        switch (name)
        {
            case "springboard":
                BikePlayerStateMachine.Instance.CurrentState = BikePlayerStateMachine.States.Jump;
                break;
            case "oil":
                BikePlayerStateMachine.Instance.CurrentState = BikePlayerStateMachine.States.Oil;
                break;
            case "car":
            case "car_yellow":
            case "car_police":
            case "wagon":
                BikePlayerStateMachine.Instance.CurrentState = BikePlayerStateMachine.States.Fail;
                break;
            case "fuel":
                // The fuel number decides for itself whether the pickup is right or wrong and
                // updates fuel.
                BikeFuelNumber fuelNumber = coll.gameObject.GetComponent<BikeFuelNumber>();
                fuelNumber.OnCollision();
                break;
            case "road_end":
                {
                    component = coll.gameObject.GetComponent<SwfWrapper>();
                    BikeObjectAnimator bikeObjectAnimator = new BikeObjectAnimator();
                    // Plays the sign's crash animation, then returns it to idle.
                    bikeObjectAnimator.PlayAnimationAndReturnToIdle(component.swfAnimation, "sign crash", "idle", true, coll.gameObject);
                    BikeLogic.Instance.view.BikeEffectsPlayer.PlayBikeEffect(BikeEffectsPlayer.BikeEffects.SandStart);
                    break;
                }
        }
    }

    public void OnTriggerStay2D(Collider2D coll)
    {
        // Stay re-sets Sand on every physics step while overlapping the sand, and Exit drops back
        // to Idle.
        if (coll.name != "SAND")
        {
            return;
        }
        BikePlayerStateMachine.Instance.CurrentState = BikePlayerStateMachine.States.Sand;
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.name != "SAND")
        {
            return;
        }
        BikePlayerStateMachine.Instance.CurrentState = BikePlayerStateMachine.States.Idle;
    }
}
