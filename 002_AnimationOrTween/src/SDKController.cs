/*
 * Routes platform actions such as init, exit, more games and purchases through a static channel
 * chosen by isTno, mostly by calling methods on the current Android activity. Init must run before
 * any jaro call, and Awake must have stored the instance i before result coroutines start. A
 * purchase records selectedTmpl, clears bCanBuy and hands the request to the channel. Coins and a
 * message then come from either the delayed PayResult poll or OnBillingResult, and both set
 * bCanBuy back to true.
 */
using UnityEngine;
using System.Collections;

public class SDKController : MonoBehaviour
{
	/// <summary>
	/// Handles to the Android UnityPlayer class and its currentActivity; they stay null until Init
	/// runs.
	/// </summary>
	private static AndroidJavaClass jarc;
	private static AndroidJavaObject jaro ;
	/// <summary>
	/// Template of the pending purchase, read later by the coin formulas in SendJarFeeIsTno3,
	/// FeeSmsSdk and OnBillingResult.
	/// </summary>
	private static int selectedTmpl;
	private static SDKController i;
	/// <summary>
	/// Channel selector; it starts at 5, but Init sets it to 3.
	/// </summary>
	public static int isTno = 5;
	/// <summary>
	/// Cleared when a recharge starts and set again when a result arrives; exposed read-only as
	/// _BCANBUY.
	/// </summary>
	private static bool bCanBuy = true;
	public static bool _BCANBUY
	{
		get
		{
			return bCanBuy;
		}
	}	
	void Awake()
	{
		i = this;
	}	
	public static void Init()
	{
		// Init always selects channel 3, whose branch does nothing beyond fetching the activity.
		isTno = 3;
		bCanBuy = true;
		jarc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jaro = jarc.GetStatic<AndroidJavaObject>("currentActivity");
		if (isTno == 1)
		{
			CmBillingAndroid.Instance.InitializeApp();
			if (!CmBillingAndroid.Instance.IsMusicEnabled())
			{
				AudioListener.volume = 0;
			}
		}
		else if (isTno == 3)
		{
		} 
		else if (isTno == 4)
		{
			jaro.Call("initSDK");
		}
		else if (isTno == 7)
		{
			jaro.Call("initPay", new object[]{""});
		}
	}
	
	public  static void ExitGame() 
	{
		// Channel 1 handles its own exit, so only the other channels log out of an online server
		// first.
		if (GameServer.i.online && isTno != 1)
		{
			GameServer.i.logout();
		}
		if (isTno == 1)
		{
			CmBillingAndroid.Instance.ExitWithUI();
		}
		else if (isTno == 3)
		{
			Debug.Log("TEST_____ExitGame________" + (null == jaro ));
			jaro.Call("ExitGame");
		}
		else
		{
			Application.Quit();
		}
	}
	public  static void GetMore() 
	{
		if (isTno == 1)
		{
			CmBillingAndroid.Instance.ShowMoreGames();
		}
		else if (isTno == 3)
		{
			Debug.Log("TEST_______MoreGame______" + (null == jaro ));
			jaro.Call("MoreGame");
		}
		else
		{
			Application.OpenURL("http://wapgame.189.cn/hd/yx?CAF=20110041");
		}
	}
	//购买道具的请求
	public static void RequestBuy(int tmpl, bool money, int num = 1)
	{
		GameServer.i.requestShopBuy(tmpl, true, num);
	}	
	//充值
	public static void RechargeBuy(int tmpl, string shopname, int money)
	{
		// The template is stored before the call because SendJarFeeIsTno3 reads it to work out the
		// coin amount.
		selectedTmpl = tmpl;
		Debug.Log("CALL SendJarFeeIsTno3___" + bCanBuy);
		if (selectedTmpl == 4101)
		{
			SendJarFeeIsTno3(shopname, 0.1f);
		}
		else
		{
			SendJarFeeIsTno3(shopname, money * 1.0f);
		}

		// Cleared after the call, so the result coroutine started three seconds out is what sets
		// it back.
		bCanBuy = false;
	}




	static void SendJarFeeIsTno3( string itemName, float price) 
	{
		// Coins are the template's last two digits times 100: template 4025 gives 2500, while 4101
		// is fixed at 10.
		int payCoin = (selectedTmpl % 100) * 100;
		if (selectedTmpl == 4101)
		{
			payCoin = 10;
		}
		
		string[] sendMsg = new string[2];
		sendMsg[0] = itemName;
		sendMsg[1] = price.ToString();
		jaro.Call("PayFor",  sendMsg);
		
		i.BeginDelay(payCoin); 
	}


void BeginDelay( int coin )
{
		i.StartCoroutine(Delay10Seconds(coin));
}
	
	IEnumerator Delay10Seconds(int coin)
	{
		yield return new WaitForSeconds(3.0f);
		
		// After three seconds the activity's PayResult is read once; only 1 counts as success, and
		// any other value reports failure.
		int payResult = jaro.Call<int>("PayResult");

		if (payResult == 1 )
		{
			SingleGameInfoMaster.i.AddCoin( coin );
			SingleEventController.i.ShowBuyMsg("ZJIANCHNSG_1");
		}
		else
		{
			SingleEventController.i.ShowBuyMsg("ZJIANCHNSG_2");
		}
		
		bCanBuy = true;
	}


	
	
	static void FeeSmsSdk(int money, string ntype) 
	{
		Debug.LogError("TEST CALL FeeSmsSdk\t\tMONEY:\t"+ money + "\t\tNTYPE: " + ntype);
		// The coin amount is fixed for some templates and is otherwise money times 100; the delay
		// starts before Pay is called.
		if (selectedTmpl == 4106)
		{
			i.BeginDelay(600);
		}
		else if (selectedTmpl == 4110 || selectedTmpl == 4111)
		{
			i.BeginDelay(1200);
		}else if(selectedTmpl == 4008){
            i.BeginDelay(1000);
        }
		else
		{
			i.BeginDelay(money * 100);
		}
		jaro.Call("Pay", new string[]{money.ToString(), ntype});
	}
	static void SendXHOffLinePay(string sid, string feecode, string exp)
	{
		Debug.LogError(sid + "\t\t" + feecode + "\t\t" + exp + "\t\t\t" + isTno);
		jaro.Call("Pay", new string[]{sid, feecode, exp});
		
	}
	static void GetPayResult()
	{
		string aa = jaro.Get<string>("PayResult");
	}
	static void Recharge(int selected, string shopname, int money)
	{
		
		Debug.LogError("TEST\t\tRecharge:\t"+ shopname + "\t\t" + money+ "\t\t" + isTno);
		
		int payCoin = 0;
		string BillingIdx = string.Empty;
		// Each supported amount picks a billing id and coins equal to money times 100. Other
		// amounts leave payCoin at 0, and amount 10 outside channel 1 leaves both empty.
		switch (money)
		{
			case 2:
				if (isTno == 1) 
				{BillingIdx = "001";payCoin = 200;}
				else 
				{BillingIdx = "000069125001";payCoin = 200;}
			break;
			case 4:
				BillingIdx = "000069125002";payCoin = 400;
			break;
			case 6:
				BillingIdx = "000069125003";payCoin = 600;
			break;
			case 10:
				if (isTno == 1) 
				{BillingIdx = "002";payCoin = 1000;}
				else  {}
			break;
			case 25:
				BillingIdx = "000069125009";payCoin = 2500;
			break;
			case 30:
				if (isTno == 1) 
				{BillingIdx = "003";payCoin = 3000;}
				else  {BillingIdx = "000069125010";payCoin = 3000;}
			break;
			case 50:
				payCoin = 5000;BillingIdx = "000069125011";
			break;
			case 80:
				payCoin = 8000;BillingIdx = "000069125012";
			break;
			case 100:
				payCoin = 10000;BillingIdx = "000069125013";
			break;
		}
		
		string sid = string.Empty;
		
		// Channel 1 needs a non-zero payCoin and uses only the last three characters of the
		// billing id.
		if (isTno == 1 && payCoin > 0)
		{
			// Order ids join the template, a timestamp and random digits, and are registered with
			// the server through SendSmsBuyReq before paying.
			sid = selected.ToString() + System.DateTime.Now.ToString("ddHHmmss") + GetRandomStr(4);
			string shortBillingIdx = BillingIdx.Substring(BillingIdx.Length - 3);
			SendSmsBuyReq(selected, sid);
			CmBillingAndroid.Instance.DoBilling(true, true, shortBillingIdx, sid, "Main Camera", "OnBillingResult");
		}
		else if (isTno == 2)    //UNI  通)
		{
			Debug.LogError(isTno + "\t\t\t2");
			sid = selected.ToString() + System.DateTime.Now.ToString("yyMMddHHmmss") + GetRandomStr(14);
			Debuger.Log(sid);
			SendSmsBuyReq(selected, sid);
			SendUniFee(sid, shopname, money);
		}
		else if (isTno == 4)    //91
		{
			Debug.LogError(isTno + "\t\t\t4");
			sid = selected.ToString() + System.DateTime.Now.ToString("ddHHmmss") + GetRandomStr(6);
			Debuger.Log(sid);
			SendSmsBuyReq(selected, sid);
			Fee91Sdk(sid, money);
		}
		else if (isTno == 5)  //ZJ  阿里支付宝 
		{
			bool bZhifubao = true;
			if (bZhifubao)
			{
				if (money == 2)
					BillingIdx = "020";
				else if (money == 4)
					BillingIdx = "040";
				else if (money == 6)
					BillingIdx = "060";
			}
			else
			{
				if (money == 6)
					BillingIdx = "01";
				else if (money == 8)
					BillingIdx = "02";
				else if (money == 10)
					BillingIdx = "03";
			}
			Debug.LogError("TEST BEFORE CALL FeeSmsSdk\tISTO:\t" + isTno + "\t\tMONEY: " + money);
			FeeSmsSdk(money, "1");
			Debug.LogError("TEST AFTER CALL FeeSmsSdk\tISTO:\t" + isTno + "\t\tMONEY: " + money);
		}
		else if (isTno == 3)   //ZJ电信版
		{
			// Channel 3 pays directly with the amount as the price; unlike the other channels, no
			// order id is sent to the server.
			SendJarFeeIsTno3( shopname , money);
		}
		else if (isTno == 9) //MM
		{
			Debug.LogError(isTno + "\t\t\t9");
			sid = selected.ToString() + System.DateTime.Now.ToString("ddHHmmss") + GetRandomStr(14);
			SendSmsBuyReq(selected, sid);
			MmFeeOrder(sid, money);
    }	
		
	}
	static string GetRandomStr(int digit)
	{
		System.Random random = new System.Random();
		string Num = "123456789" ;
		string randomNum = string.Empty;
		
		for (int i = 1; i <= digit; i++)
		{
			// Each character is drawn from the digit string, so the result never contains a zero.
			randomNum += Num.Substring(random.Next(0, Num.Length - 1), 1);
		}
		
		return randomNum;
		
	}
	static void SendSmsBuyReq(int money, string id)
	{
		if (!GameServer.i.online)
		{
			return;
		}
		GameServer.i.moneySmsRelive(money, id);
	}
	static void SendUniFee(string sid, string name, int money)
	{
		jaro.Call("UniPayFee", new string[]{sid, name, money.ToString()});
	}
	static void Fee91Sdk(string sid, int money)
	{
		jaro.Call("TestNdUniPayForCoin", new string[]{sid, money.ToString()});
	}
	static void SendJarKYSJ(string sid, int selectid, int fee)
	{
		jaro.Call("startPay", new string[]{sid, selectid.ToString(), fee.ToString()});
	}

	static void SendJarFee(string sid, string fee, bool issms)
	{
		if (issms)
		{
			jaro.Call("SmsPay", new string[]{sid, fee});
		}
		else
		{
			jaro.Call("Pay", new string[]{sid, fee});
		}
	}
	static void MmFeeOrder(string sid, int money)
	{
		jaro.Call("MMOrder", new string[]{money.ToString(), sid});
	}
	
 void OnBillingResult(string result)
	{
		
		// Expects a '|'-separated result whose second field is the status: "1" means success, and
		// "2" and "3" show different failure messages. A string without '|' is ignored and leaves
		// bCanBuy cleared.
		string[] results = result.Split('|');
		if (results.Length > 1)
		{
			bool issuccess = "1" == results[1];
			if (issuccess)  //支付成功
			{
				int payCoin = 0;
				if (isTno == 1)
				{
					// Channel 1 coins are the last two template digits times 100, plus bonuses:
					// 4010 gives 1000+200=1200, and 4030 gives 3000+1000=4000.
					int payMoney = selectedTmpl % 100;
					payCoin = payMoney * 100; 
					if (selectedTmpl == 4002)
					{
						payCoin = payCoin;
					}
					else if (selectedTmpl == 4010)
					{
						payCoin += 200;
					}
					else if (selectedTmpl == 4030)
					{
						payCoin += 1000;
					}
					SingleGameInfoMaster.i.AddCoin( payCoin );
				}
				else if (isTno == 5) //ZJ
				{
					// The hundreds digit picks the product kind: template 4025 gives 0 and adds
					// 2500 coins, while 4106 gives 1 and sets VIP mode 6.
					int consType = (selectedTmpl/100) % 10;
					if (consType == 0)   //金币
					{
						int payMoney = selectedTmpl % 100;

						payCoin = payMoney * 100; 
						SingleGameInfoMaster.i.AddCoin( payCoin );

					}
					else if (consType == 1)  //VIP
					{
						SingleGameInfoMaster.i.SetVIPMode(selectedTmpl % 100);
					}
					
				}
				SingleEventController.i.ShowBuyMsg("ZJIANCHNSG_1");
			}
			else
			{
				if ("2" == results[1])
				{
					SingleEventController.i.ShowBuyMsg("ZJIANCHNSG_2");
				}
				else if ("3" == results[1]) //其他失败
				{
					SingleEventController.i.ShowBuyMsg("ZJIANCHNSG_3");
				}
			}
			// Any parsed result, success or failure, allows the next purchase.
			bCanBuy = true;
		}
	}

	
}
