/*
 * Makes this entity replay its default animation whenever it is tapped, whether rightly or
 * wrongly. Start takes the resource label of the first animation whose trigger is "default",
 * passes it to SetNewAnimationLabel under "onRightTap", and each tap notification whose receiver
 * is this object plays "onRightTap" towards "Default". Neither parameter setter reads anything.
 */
using System.Linq;
using Newtonsoft.Json.Linq;

public class ComponentSwitcherComponent : BaseComponent, IScenarioParamsSetter
{
    private EntityComponent entity;

    /// <summary>
    /// Stays empty when no animation has the trigger "default".
    /// </summary>
    private string defaultLabel = string.Empty;

    private void Start()
    {
        this.entity = gameObject.GetComponent<EntityComponent>();

        var anims = entity.entity.interactiveObject.animations;
        foreach (var anim in anims.Where(anim => anim.triggerAction == "default"))
        {
            this.defaultLabel = anim.resourceLabel;
            break;
        }

        this.entity.SetNewAnimationLabel("Default", "onRightTap", "onRightTap", this.defaultLabel);

        NotificationCenter.Instance.AddObserver(this, this.AfterTapAction, NotificationName.ON_WRONG_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, this.AfterTapAction, NotificationName.ON_RIGHT_TAP_ACTION);
    }

    private void AfterTapAction(Notification n)
    {
        if (this.gameObject == n.reciever.gameObject)
        {
            entity.PlayTranslateAction("onRightTap", "Default");
        }
    }

    public void SetParamsFromLua(System.Collections.Generic.Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
    }
}
