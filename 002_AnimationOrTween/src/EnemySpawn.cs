using UnityEngine;

public class EnemySpawn : MonoBehaviour {

	int count ;	
	int aliveEnemys ;

	int maxEnemys = 2;
	int tarNum = 1;
	void Start () {

		// Disables itself at start, so Update runs only if it is enabled later.
		this.enabled = false;//don't need now

	}
	
	// Update is called once per frame
	void Update () {

		if(count >= tarNum)
		{
			this.enabled = false;
			return;
		}

		// aliveEnemys is never changed here, so each frame adds to count until tarNum is reached.
		if(aliveEnemys < maxEnemys)
		{
			count ++ ;			
			}

		}
}
