/*
 * Picks random SwfWrapper objects in the scene and highlights them, replacing any existing
 * highlights.
 */
using Braredex.Tutorial;
using UnityEngine;

namespace Braredex.Tutorial
{
    class Testing
    {
        public void TestPointer()
        {
        }

        public void TestTap()
        {
            SwfWrapper[] objs = GameObject.FindObjectsOfType<SwfWrapper>();

            if (objs.Length > 0)
            {
                Manager.Instance.RemoveAllHighlights();

                // The integer Random.Range excludes its upper bound, so every index it returns is
                // valid.
                GameObject obj = objs[Random.Range(0, objs.Length)].gameObject;

                Manager.Instance.HighlightTap(obj);
            }
        }

        public void TestDragNDrop()
        {
            SwfWrapper[] objs = GameObject.FindObjectsOfType<SwfWrapper>();

            if (objs.Length > 1)
            {
                Manager.Instance.RemoveAllHighlights();

                int i = Random.Range(0, objs.Length);
                // Takes the next index and wraps to 0, so the two objects differ; with 3 objects,
                // i = 2 gives j = 0.
                int j = (i + 1) % objs.Length;

                Manager.Instance.HighlightDragNDrop(objs[i].gameObject, objs[j].gameObject);
            }
        }
    }
}
