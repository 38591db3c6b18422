/*
 * After a battle, returns to the garage scene: game mode 2 first settles single-game results
 * through SingleGameInfoMaster.LoadData and targets the single-game garage, while any other mode
 * shows the LOADING child and targets the multi-game garage. The chosen scene is then loaded
 * asynchronously.
 */
using UnityEngine;
using System.Collections;
using garvoTia.PreDefine;
//*------------------------------------------
//LoadingSplashForResult
//===========================================
// 完成战斗后的结算画面
//-------------------------------------------
public class LoadingSplashForResult : MonoBehaviour
{
    AsyncOperation async;
    public Transform resultRoot;

    private string tarScene = string.Empty;

    // Use this for initialization
    void Start()
    {
		if(GameServer.i.mode == 2)
		{
        	tarScene = "Garage-SingleGame";
        	SingleGameInfoMaster.i.LoadData(resultRoot);
		}
		else
		{
			resultRoot.Find("LOADING").gameObject.SetActive(true);
			tarScene = "Garage-MutiGame";
		}
        StartCoroutine(loadMainScene());
    }

    IEnumerator loadMainScene()
    {
        //加载新的主场景  
        async = Application.LoadLevelAsync(tarScene);

        yield return async;
    }
}
