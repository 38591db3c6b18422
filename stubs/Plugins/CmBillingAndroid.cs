// Stand-in of the carrier billing SDK (CmBillingAndroid): every purchase answers unpaid.
using UnityEngine;

public class CmBillingAndroid
{
	static CmBillingAndroid mInstance;

	public static CmBillingAndroid Instance
	{
		get { if (mInstance == null) mInstance = new CmBillingAndroid(); return mInstance; }
	}

	public void InitializeApp()
	{
	}

	public bool IsMusicEnabled()
	{
		return true;
	}

	public void ExitWithUI()
	{
		Application.Quit();
	}

	public void ShowMoreGames()
	{
	}

	public bool GetActivateFlag(string billingIndex)
	{
		return false;
	}

	// Answers at once by sending "billingIndex|2" (2: unpaid; 1 would be paid) to the named object.
	public void DoBilling(bool useSms, bool isRepeated, string billingIndex, string cpparam, string gameObjectName, string callbackName)
	{
		GameObject receiver = GameObject.Find(gameObjectName);
		if (receiver == null) return;
		receiver.SendMessage(callbackName, billingIndex + "|2", SendMessageOptions.DontRequireReceiver);
	}
}
