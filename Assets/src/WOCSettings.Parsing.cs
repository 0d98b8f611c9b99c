/*
 * Copies list values onto x, y, z in order: [5, 2] sets x to 5 and y to 2 and keeps z; null
 * changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class WOCSettings {

    private static void TryParseNewPosition(List<float> values, ref Vector3 position) {
        if (values == null)
            return;
        if (values.Count > 0)
            position.x = values[0];
        if (values.Count > 1)
            position.y = values[1];
        if (values.Count > 2)
            position.z = values[2];
    }
}
