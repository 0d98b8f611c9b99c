/*
 * Builds a scrolling background of layers from settings and eases their speeds toward targets. For
 * each configured layer it creates a child object with a MovementLoopComponent, fills it with
 * generated looping entities, and sets its speed to the normal speed times that layer's
 * coefficient. SpeedUp and SpeedDown only set per-layer target speeds and a state string. Each
 * Update then nudges every layer toward its target at speedChangeSpeed per second; once no layer
 * needs another step, it snaps all layers to their targets and clears the state. Start, stop and
 * pause are forwarded to every layer.
 */
using System.Collections.Generic;
using UnityEngine;
public class MRGUIParallaxWorld
{
    MRSettings settings;
    public float currentSpeed;
    public float targetSpeed;
    GameObject rootGameObject;
    List<MovementLoopComponent> layerMoveComponents;
    MovementSettings movementSettings;
    public GameObject parallaxWorld;
    public float speedChangeSpeed;
    public bool movementStarted;
    /// <summary>
    /// One target per layer, added in the constructor, so its indexes match layerMoveComponents.
    /// </summary>
    public List<float> targetSpeedList = new List<float>();
    public string state = string.Empty;
    public MRGUIParallaxWorld(MRGui gui)
    {
        settings = gui.settings;
        layerMoveComponents = new List<MovementLoopComponent>();
        rootGameObject = new GameObject();
        rootGameObject.name = "parallaxWorld";
        rootGameObject.transform.parent = gui.gameManager.transform;
        // parallaxLayersCount drives the loop; names, row positions, frames and coefficients are
        // read at the same index, so each needs at least as many entries.
        for (int i = 0; i < settings.parallaxLayersCount.Count; i++)
        {
            var count = settings.parallaxLayersCount[i];
            var name = settings.parallaxLayersNames[i];
            var layer = new GameObject();
            layer.name = name;
            layer.transform.parent = rootGameObject.transform;
            var layerMoveComponent = layer.AddComponent<MovementLoopComponent>();
            var gameObjects = new List<GameObject>();
            var rowPos = settings.rowPositions[i];
            for (int j = 0; j < count; j++)
            {
                var loopedEntityComponent = gui.GenerateObject(name, j);
                loopedEntityComponent.SetState("default", WrapMode.Loop, false, true, true);
                loopedEntityComponent.transform.parent = layer.transform;
                gameObjects.Add(loopedEntityComponent.gameObject);
            }
            targetSpeedList.Add(0);
            // The interval grows with the layer number, e.g. an interval of 5 gives 5 for the
            // first layer and 15 for the third.
            layerMoveComponent.SetUpHoles(settings.scenarioSettings.roadTreesInterval * (i + 1), new Vector2(0.3f, 1f));
            movementSettings = settings.ParallaxWorldMovementSettings();
            // The layer's own frame is written into the movement settings before they are passed
            // to InitMovement.
            movementSettings.movementZone.frame = settings.frames[i];
            layerMoveComponent.InitMovement(gameObjects, rowPos, MovementLoopComponent.AlignmentType.Bottom, movementSettings);
            layerMoveComponent.SetSpeed(settings.scenarioSettings.normalParallaxSpeed * settings.parallaxLayersCoeffs[i]);
            layerMoveComponents.Add(layerMoveComponent);
            // The same value is assigned on each pass; with no layers it keeps its default of 0.
            speedChangeSpeed = settings.scenarioSettings.speedUpSpeed;
        }
    }
    public void StartMovement()
    {
        // movementStarted is only ever set here, so the layers are started at most once per
        // instance; UnPauseMovement relies on this guard.
        if (movementStarted)
            return;
        movementStarted = true;
        foreach (var layerMovementComponent in layerMoveComponents)
        {
            layerMovementComponent.StartMovement();
        }
    }
    public void StopMovement()
    {
        foreach (var layerMovementComponent in layerMoveComponents)
        {
            layerMovementComponent.StopMovement();
        }
    }
    public void PauseMovement()
    {
        foreach (var layerMovementComponent in layerMoveComponents)
        {
            layerMovementComponent.IsPaused = true;
        }
    }
    public void UnPauseMovement()
    {
        StartMovement();
        foreach (var layerMovementComponent in layerMoveComponents)
        {
            layerMovementComponent.IsPaused = false;
        }
    }
    public void SpeedUp()
    {
        state = "speedUp";
        var coefs = settings.parallaxLayersCoeffs;
        var coef = settings.scenarioSettings.maxParallaxSpeedCoef;
        for (int i = 0; i < layerMoveComponents.Count; i++)
        {
            // e.g. normal speed 2, layer coefficient 0.5 and max coefficient 3 give a target of 3.
            targetSpeedList[i] = settings.scenarioSettings.normalParallaxSpeed * coefs[i] * coef;
        }
    }
    public void SpeedDown(float addCoef = 1)
    {
        state = "speedDown";
        var coefs = settings.parallaxLayersCoeffs;
        for (int i = 0; i < layerMoveComponents.Count; i++)
        {
            // The default addCoef of 1 sets each target back to normal speed times the layer
            // coefficient.
            targetSpeedList[i] = settings.scenarioSettings.normalParallaxSpeed * coefs[i] * addCoef;
        }
    }
    public void Update()
    {
        if (string.IsNullOrEmpty(state))
            return;
        // Stays true only if no layer needed a step this frame, which ends the transition.
        var changed = true;
        if (state == "speedUp")
        {
            for (int i = 0; i < layerMoveComponents.Count; i++)
            {
                var t = layerMoveComponents[i];
                if (t.GetSpeed() < targetSpeedList[i])
                {
                    // A step can pass the target, e.g. speed 2.5, target 3 and a step of 1 reach
                    // 3.5; the next frame finds no layer below target, and the snap sets the speed
                    // back to 3.
                    t.SetSpeed(t.GetSpeed() + Time.deltaTime * speedChangeSpeed);
                    changed = false;
                }
            }
        }
        else if (state == "speedDown")
        {
            for (int i = 0; i < layerMoveComponents.Count; i++)
            {
                var t = layerMoveComponents[i];
                if (t.GetSpeed() > targetSpeedList[i])
                {
                    t.SetSpeed(t.GetSpeed() - Time.deltaTime * speedChangeSpeed);
                    changed = false;
                }
            }
        }
        if (!changed)
            return;
        for (int i = 0; i < layerMoveComponents.Count; i++)
        {
            layerMoveComponents[i].SetSpeed(targetSpeedList[i]);
        }
        state = string.Empty;
    }
    public GameObject AddParalaxLayer()
    {
        // The new object is neither parented to the root nor added to the layer list.
        var t = new GameObject();
        return t;
    }
}
