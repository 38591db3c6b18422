// Stand-in of the carrier billing SDK (CmBillingAndroid): every purchase answers unpaid unless a test marked it paid.
using System.Collections.Generic;
using UnityEngine;

public class CmBillingAndroid
{
	static CmBillingAndroid mInstance;
	static readonly HashSet<string> mPaid = new HashSet<string>();

	public static CmBillingAndroid Instance
	{
		get { if (mInstance == null) mInstance = new CmBillingAndroid(); return mInstance; }
	}

	// For tests only: makes the billing code id answer paid.
	public static void SetPaidForTest(string billingIndex)
	{
		mPaid.Add(billingIndex);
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
		return mPaid.Contains(billingIndex);
	}

	// Answers at once by sending "billingIndex|status" to the named object: status 1 paid, 2 unpaid.
	public void DoBilling(bool useSms, bool isRepeated, string billingIndex, string cpparam, string gameObjectName, string callbackName)
	{
		GameObject receiver = GameObject.Find(gameObjectName);
		if (receiver == null) return;
		string status = mPaid.Contains(billingIndex) ? "1" : "2";
		receiver.SendMessage(callbackName, billingIndex + "|" + status, SendMessageOptions.DontRequireReceiver);
	}
}
