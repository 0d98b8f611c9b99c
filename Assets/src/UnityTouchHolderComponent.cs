/*
 * Keeps this object's TouchComponent disabled from Start until a set number of drops has been
 * counted, then enables it. A drop counts when it passes the shouldDropHere check and, if
 * objectToInterract has entries, the entity id of the notification sender equals its first entry.
 * TouchComponent is enabled when the count equals the first actionNumber entry, or on the first
 * counted drop when actionNumber is empty.
 */
using System.Collections.Generic;
using KopiLua;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class UnityTouchHolderComponent : BaseComponent, IScenarioParamsSetter
{
    private UnityTouchHolderComponentSettings vars;

    private EntityComponent entityComponent;

    private int actionCounter;

    private TouchComponent touchComponent;

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        vars = ScenarioParamsConverter.ConvertJVars<UnityTouchHolderComponentSettings>(jVars) ?? new UnityTouchHolderComponentSettings();
    }

    private void OnSuccessfulDrop(Notification n)
    {
        if (vars.shouldDropHere && gameObject != n.sender.gameObject)
        {
            return;
        }

        EntityComponent dragEntity = n.sender.GetComponent<EntityComponent>();

        if (vars.objectToInterract.Count < 1 || vars.objectToInterract[0] == dragEntity.entity.id)
        {
            actionCounter++;

            // Only an exact match enables it; later drops keep counting but change nothing
            // further.
            if (vars.actionNumber.Count < 1 || actionCounter == vars.actionNumber[0])
            {
                touchComponent.enabled = true;
            }
        }
    }

    /// <summary>
    /// Failures are counted the same way, but only when isOnSuccess is false.
    /// </summary>
    private void OnFailureDrop(Notification n)
    {
        if (vars.isOnSuccess)
        {
            return;
        }

        OnSuccessfulDrop(n);
    }

    private void Start()
    {
        entityComponent = gameObject.GetComponent<EntityComponent>();
        touchComponent = gameObject.GetComponent<TouchComponent>();
        touchComponent.enabled = false;

        NotificationCenter.Instance.AddObserver(this, OnSuccessfulDrop, NotificationName.ON_SUCCESSFUL_DROP);
        NotificationCenter.Instance.AddObserver(this, OnFailureDrop, NotificationName.ON_FAILURE_DROP);
    }

    protected class UnityTouchHolderComponentSettings
    {
        public bool shouldDropHere;
        public List<int> actionNumber = new List<int>();
        public bool isOnSuccess = true;
        public List<string> objectToInterract = new List<string>();
    }
}
