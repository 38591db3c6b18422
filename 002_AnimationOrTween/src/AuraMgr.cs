/*
 * Shows a fixed row of aura slots in the UI; each slot Transform carries a button, a click sound,
 * a cull sprite, an icon, a count label and an ItemInfo with its item data. Awake publishes the
 * instance in the static i and hides every slot. equipAuras fills one slot by index and shows or
 * hides it by count. StartCD runs a coroutine per matching slot that blocks clicks while the cull
 * sprite's fill climbs from 0 to 1. In single-player mode, equipping also lowers the matching
 * stored count in SingleGameInfoMaster.
 */
using UnityEngine;
using System.Collections;

public class AuraMgr : MonoBehaviour {

    public Transform[] auras;
    public static AuraMgr i;
    void Awake()
    {
        i = this;
        // Running Reset here keeps every slot hidden until equipAuras fills it.
        Reset();
    }
    public void Reset()
    {
        foreach (Transform aura in auras)
        {
            // Reset leaves UIButtonSound as it is; only equipAuras and beginCD switch it.
            aura.GetComponent<UIButtonMessage>().enabled = false;
            aura.Find("Sprite_Cull").GetComponent<UISprite>().enabled = false;
            aura.Find("ICON").GetComponent<UISprite>().enabled = false;
            aura.Find("Label_NUM").GetComponent<UILabel>().enabled = false;
        }
    }

    /// <summary>
    /// Every slot whose ItemInfo tmpl matches gets its own coroutine, so slots sharing a tmpl cool
    /// down together, and calling again mid-cooldown starts a second coroutine on the same slot.
    /// </summary>
    public void StartCD(int tmpl,float time)
    {
        foreach (Transform aura in auras)
        {
            if (aura.GetComponent<ItemInfo>().it.tmpl == tmpl)
            {
                StartCoroutine(beginCD(aura, time));
            }
        }
    }

    IEnumerator beginCD(Transform auraTran,float time)
    {
        float timer = 0;
        auraTran.GetComponent<UIButtonMessage>().enabled = false;
        auraTran.GetComponent<UIButtonSound>().enabled = false;//禁用按钮和声音
        UISprite spCull = auraTran.Find("Sprite_Cull").GetComponent<UISprite>();
        UILabel labelNum = auraTran.Find("Label_NUM").GetComponent<UILabel>();
        ItemInfo _info = auraTran.GetComponent<ItemInfo>();
        labelNum.text = _info.it.num.ToString();
        spCull.fillAmount =  timer / time;
        // The fill is elapsed time over the total: with time 2 at 60 fps it rises about 0.0083 a
        // frame and ends after about 120 frames; with time 0 the loop is skipped and clicks come
        // back on the same frame.
        while (timer < time)
        {
            timer += Time.deltaTime;
            spCull.fillAmount = timer / time;
            yield return 0;
        }
        auraTran.GetComponent<UIButtonMessage>().enabled = true;
        auraTran.GetComponent<UIButtonSound>().enabled = true;
       
        
    }

    /// <summary>
    /// index must lie inside auras; tmpl also builds the language keys "propname" + tmpl and
    /// "propdesc" + tmpl.
    /// </summary>
    public void equipAuras(int index, string iconName,int tmpl,int num)
    {

        auras[index].Find("ICON").GetComponent<UISprite>().spriteName = iconName;
        auras[index].Find("Label_NUM").GetComponent<UILabel>().text = num.ToString();
        ItemInfo itInfo = auras[index].GetComponent<ItemInfo>();
        itInfo.it.tmpl = tmpl;
        itInfo.it.num = num;

        itInfo.pd.name = DataMgr.lan.str("propname" + tmpl);
        itInfo.pd.localName = DataMgr.lan.str("propname"+tmpl);
        itInfo.pd.localDesc = DataMgr.lan.str("propdesc" + tmpl);
        itInfo.pd.tmpl = tmpl;
        itInfo.pd.type = "aura";

        // A count of zero or less hides the slot and turns off its click and sound.
        if (num > 0)
        {
            auras[index].GetComponent<UIButtonMessage>().enabled = true;
            auras[index].GetComponent<UIButtonSound>().enabled = true;
            auras[index].Find("Sprite_Cull").GetComponent<UISprite>().enabled = true;
            auras[index].Find("ICON").GetComponent<UISprite>().enabled = true;
            auras[index].Find("Label_NUM").GetComponent<UILabel>().enabled = true;
        }
        else
        {
            auras[index].GetComponent<UIButtonMessage>().enabled = false;
            auras[index].GetComponent<UIButtonSound>().enabled = false;
            auras[index].Find("Sprite_Cull").GetComponent<UISprite>().enabled = false;
            auras[index].Find("ICON").GetComponent<UISprite>().enabled = false;
            auras[index].Find("Label_NUM").GetComponent<UILabel>().enabled = false;
        }
        if (GameMaster.Instance.singleGame)
        {
            updateAuraNum(tmpl);//单机模式更新道具数量
        }
    }

    private void updateAuraNum(int tmpl)
    {
        if (GameMaster.Instance.singleGame)
        {
            SingleGameInfoMaster.AURA[] _auras = SingleGameInfoMaster.i._MyInfo.auras;
            for (int i = 0; i < _auras.Length; i++)
            {
                // Each entry with this tmpl drops by one and is floored at zero, e.g. 1 becomes 0
                // and 0 stays 0.
                if (_auras[i].tmpl == tmpl)
                {
                    _auras[i].num--;
                    if (_auras[i].num < 0)
                    {
                        _auras[i].num = 0;
                        
                    }
                        
                }
            }
        }
    }
}
