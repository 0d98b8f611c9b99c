/*
 * Sorts planet objects into left and right lists under a shared container that is parented to the
 * game logic's transform. AddParallax then attaches one parallax mover per side, passing it that
 * side's list together with the settings and logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpacePlanetController
{
    public List<GameObject> leftPlanets = new List<GameObject> ();
    public List<GameObject> rightPlanets = new List<GameObject> ();

    private ParallaxMovement leftParallax;
    private ParallaxMovement rightParallax;

    private SpaceShooterLogic logic;
    private Transform cachedTransform;

    public SpacePlanetController (SpaceShooterLogic logic)
    {
        GameObject container = new GameObject ("PlanetsContainer");
        cachedTransform = container.transform;
        // The container is parented to the logic object, so planets added later move with it.
        cachedTransform.parent = logic.cachedTransform;

        this.logic = logic;
    }

    public void AddParallax ()
    {
        // Two ParallaxMovement components are added to the same logic object, one per side.
        // Calling this more than once adds further pairs.
        leftParallax = logic.gameObject.AddComponent<ParallaxMovement> ();
        rightParallax = logic.gameObject.AddComponent<ParallaxMovement> ();

        leftParallax.Init (leftPlanets, logic.settings, logic);
        rightParallax.Init (rightPlanets, logic.settings, logic);
    }

    public void AddPlanet (Transform planetTransform, GameObject planet, int index)
    {
        planetTransform.parent = cachedTransform;
        // Index 1 selects the left side; any other value goes to the right.
        if ( index == 1 ) {
            leftPlanets.Add (planet);
        } else {
            rightPlanets.Add (planet);
        }
    }
}
