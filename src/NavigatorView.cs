using UnityEngine;

/// <summary>
/// Base view that stores data given by its owner; subclasses override SetData to populate their
/// display.
/// </summary>
public class NavigatorView : MonoBehaviour {
	private object _data;

	public object data{
		get {return _data;}
	}
	
    /// <summary>
    /// override this for init view ex: textInfo.text = data.ToString()
    /// </summary>
    /// <param name="value"></param>
	public virtual void  SetData(object value){
        _data = value;
	}
}
