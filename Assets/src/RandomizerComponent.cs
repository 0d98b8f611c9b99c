/*
 * Shuffles the local positions of the objects under this object's parent that carry a
 * RandomizerComponent. Start collects their positions and reorders them with random sort keys. It
 * then writes each new position back to the entity data, the transform and the z-order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RandomizerComponent : BaseComponent, IScenarioParamsSetter {
    public static bool isRandomized;
    private int objectsQuantity;

    void Start ()
    {
        isRandomized = false;
        if (isRandomized)
        {
            return ;
        }

        isRandomized = true;
        ProcessRandomizing();
    }

    void ProcessRandomizing()
    {
        var randomizerComponents = transform.parent.GetComponentsInChildren<RandomizerComponent>();

        var positions = randomizerComponents
            .Select(component => { return component.gameObject.transform.localPosition; })
            .ToList();

        objectsQuantity = positions.Count;

		positions = RandomizePositions(positions);

        // Index i matches in both lists because both come from the same component array, so each
        // object takes the position that landed in its slot after the shuffle.
        for (var i = 0; i < objectsQuantity; i++)
        {
            var ec = randomizerComponents[i].gameObject.GetComponent<EntityComponent>();

		    ec.entity.position = positions[i];
			ec.transform.localPosition = positions[i];

			ec.SetZOrder(positions[i].z);
        }
    }

    List<Vector3> RandomizePositions(List<Vector3> positions)
    {
        // Each element gets one random float key, so the result is a random permutation; e.g. keys
        // 0.7, 0.2, 0.5 give the order second, third, first.
        return positions.OrderBy(c => UnityEngine.Random.value)
                        .ToList();
    }

	public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
	{

	}

    public void SetParamsFromJVars(Newtonsoft.Json.Linq.JObject jVars, string fileName, Entity item)
    {

    }
}
