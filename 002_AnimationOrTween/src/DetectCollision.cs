/*
 * Makes enemy or friendly rigidbodies kinematic while they touch this object and non-kinematic
 * again when contact ends, so the collision does not push them. Both handlers return early unless
 * both sides have a rigidbody. Start sets hitHealthLosted to hitedHealthLosted × rate, which is 4
 * with the defaults.
 */
using UnityEngine;
public class DetectCollision : MonoBehaviour {

	public float hitHealthLosted;

	public float hitedHealthLosted = 5.0f;
	public float rate=0.8f;
	// Use this for initialization
	void Start () {
		hitHealthLosted = hitedHealthLosted * rate;

	}

	void OnCollisionEnter(Collision collisionInfo)
	{
		if(null == collisionInfo.rigidbody || null ==this.rigidbody)
		{
			return;
		}
		GameObject _gameObject = collisionInfo.gameObject;
		PlayerTeam myTeam = GameMaster.Instance.checkPlayerTeam(_gameObject.transform);

		if ( myTeam == PlayerTeam.Enemy || myTeam == PlayerTeam.Friend)
		{
			if(_gameObject.rigidbody)
				_gameObject.rigidbody.isKinematic = true;
		}
	}
	
	void OnCollisionExit(Collision collisionInfo)
	{
		if(null == collisionInfo.rigidbody || null ==this.rigidbody)
		{
			return;
		}
		GameObject _gameObject = collisionInfo.gameObject;
		PlayerTeam myTeam = GameMaster.Instance.checkPlayerTeam(_gameObject.transform);
		
		if ( myTeam == PlayerTeam.Enemy || myTeam == PlayerTeam.Friend)
		{
			if(_gameObject.rigidbody)
				_gameObject.rigidbody.isKinematic = false;
		}
	}
}
