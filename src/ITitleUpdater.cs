using UnityEngine;

public class ITitleUpdater : MonoBehaviour {

	// Empty default; a subclass refreshes its part of the play screen's title.
	public virtual void UpdateDisplay()
	{
	}
}
