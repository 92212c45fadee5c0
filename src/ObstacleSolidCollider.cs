/*
 * At Awake, finds the IObstacle component on the linked object; obstacleScript is null if it has
 * none.
 */
using UnityEngine;

public class ObstacleSolidCollider : MonoBehaviour {

	public GameObject gameObjectWithScript;
	public IObstacle obstacleScript;

	void Awake()
	{
		obstacleScript = gameObjectWithScript.GetComponent(typeof(IObstacle)) as IObstacle;
	}

}
