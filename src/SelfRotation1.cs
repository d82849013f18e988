using UnityEngine;

public class SelfRotation1 : MonoBehaviour 
{
	/// <summary>
	/// Degrees per second around z, scaled by frame time.
	/// </summary>
	public int Speed;							//速度
	// Update is called once per frame
	void Update () 
	{
		//代码=>不断改变物体的角度旋转
		gameObject.transform.Rotate(new Vector3(0,0,1), Speed * Time.deltaTime);		
	}
}
