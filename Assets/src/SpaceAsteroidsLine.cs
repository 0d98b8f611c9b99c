/*
 * Exposes a border 15 units above the line's content yMax, which shots are measured against.
 */
using UnityEngine;

public class SpaceAsteroidsLine : BaseComponent {
	private SwfWrapper wrapper;
	
	public float TopBorder {
		get { return Wrapper.ContentRect.yMax + 15f; }
	}

	private SwfWrapper Wrapper {
        get { return wrapper ?? (wrapper = GetComponent<SwfWrapper>()); }
	}
}
