/*
 * Colours this object's material by how root relates to the main player: yellow when root is that
 * player, green for a friend team, red otherwise. Until GameMaster returns a player, it only
 * retries the lookup.
 */
using UnityEngine;

public class Mark : MonoBehaviour {

    public Transform root;
    Transform mainPlayer;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (null == mainPlayer)
        {
            mainPlayer = GameMaster.Instance.getMainPlayer();
        }
        else
        {
            if (mainPlayer != root)
            {
                if (GameMaster.Instance.checkPlayerTeam(root) == PlayerTeam.Friend)
                {
                    renderer.material.SetColor("_Color", Color.green);
                }
                else
                {

                   renderer.material.SetColor("_Color", Color.red);
                }
            }
            else
            {
               renderer.material.SetColor("_Color", Color.yellow);     
            }

        }
	}
}
