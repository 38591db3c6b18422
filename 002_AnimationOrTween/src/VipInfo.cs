/*
 * Plain data for a VIP purchase: mode, daily coin, day count, start and last-claim times as
 * strings, and whether today's claim is taken; Reset clears all of it.
 */
using UnityEngine;

//------------------------------------------
//Vip INfo
//===========================================
// 记录vip所购买的属性
//------------------------------------------
public class VipInfo
{
    public string beginTime;
    public string lastGetCoinTIme;
    public bool bGetPrizeForTorday;
    public int day;
    public int coin;
    public int Mode;// 0, 6, 8, 10

    public VipInfo()
    {
        
    }
    public void Reset()
    {
        bGetPrizeForTorday = false;
        day = 0;
        coin = 0;
        Mode = 0;
        beginTime = lastGetCoinTIme = string.Empty;
        bGetPrizeForTorday = false;
    }
}
