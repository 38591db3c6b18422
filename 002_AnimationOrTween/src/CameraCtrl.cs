/*
 * Moves the camera around a ring of preset positions and refreshes a selection panel for the ship
 * at the current slot. NexWarShip and PreWarSip step curIndex forward or back with wrap-around,
 * tween this object from the previous slot to the new one, record lastIndex, then call
 * UpdateStatus. UpdateStatus copies purchase flags from the player's mesh list onto each slot's
 * WarShipInfo and shows the lock overlay for an unbought ship. It copies a bought ship's stats
 * into GameServer.i.plyTmpl and fills the stat bars and stage progress labels.
 */
using UnityEngine;
public class CameraCtrl : MonoBehaviour
{
    public Transform _STATUS;//status

    public Transform[] _POSS;
    public int curIndex = 0, lastIndex = 0;
    public PlayerTmpl curSelect;
    public GameObject _LOCK;
    void Start()
    {

    }
    void NexWarShip()
    {
        curIndex++;
        // Wraps past the last slot. With four positions, index 3 becomes 4 and is reset to 0.
        if (curIndex > _POSS.Length - 1) curIndex = 0;
        // Tweens from the slot held in lastIndex to the new slot over 2 seconds.
        TweenTransform.Begin(this.gameObject, 2, _POSS[lastIndex], _POSS[curIndex]);
        this.GetComponent<TweenTransform>().enabled = true;
        // Updated only after the tween starts, so the next step tweens from the slot just reached.
        lastIndex = curIndex;
        UpdateStatus();
    }
    public WarShipInfo GetCurSelectedZJ()
    {
        return _POSS[curIndex].GetComponent<WarShipInfo>();
    }
    void PreWarSip()
    {
        curIndex--;
        if (curIndex < 0) curIndex = _POSS.Length - 1;
        TweenTransform.Begin(this.gameObject, 2, _POSS[lastIndex], _POSS[curIndex]);
        Debuger.LogError("PreWarSip\t\t" + lastIndex + "\t-->\t\t" + curIndex);
        this.GetComponent<TweenTransform>().enabled = true;
        lastIndex = curIndex;
        UpdateStatus();
    }
    public void UpdateStatus()
    {
        MeshInfo[] _arrMyBuyMeshInfo = SingleGameInfoMaster.i._MyInfo.meshList.meshs;
        foreach (Transform t_pos in _POSS)
        {
            WarShipInfo t_Info = t_pos.GetComponent<WarShipInfo>();
            // A slot with no matching entry keeps its current bBuyed value. If several entries
            // share a tmpl, the last one wins.
            for (int i = 0; i < _arrMyBuyMeshInfo.Length; i++)
            {
                if (t_Info.mPlayerTmpl.tmpl == _arrMyBuyMeshInfo[i].tmpl)
                {
                    t_Info.mPlayerTmpl.bBuyed = _arrMyBuyMeshInfo[i].bBuyed;
                }
            }
        }

        WarShipInfo tmp_curSelectInfo = _POSS[curIndex].GetComponent<WarShipInfo>();
        curSelect = tmp_curSelectInfo.mPlayerTmpl;

        _LOCK.SetActive(!curSelect.bBuyed);

        _LOCK.transform.Find("LabelMSG").GetComponent<UILabel>().text = tmp_curSelectInfo.money + ":" + curSelect.tmpl;
        // Only a bought ship replaces the game-server template, so selecting an unbought ship
        // leaves the previous choice in place.
        if (curSelect.bBuyed)
        {
            GameServer.i.plyTmpl.meshID = curSelect.meshID;
            GameServer.i.plyTmpl.skinID = curSelect.skinID;
            GameServer.i.plyTmpl.tmpl = curSelect.tmpl;
            GameServer.i.plyTmpl.health = curSelect.health;
            GameServer.i.plyTmpl.maxHealth = curSelect.maxHealth;
            GameServer.i.plyTmpl.damage = curSelect.damage;
            GameServer.i.plyTmpl.armor = curSelect.armor;
        }
        _STATUS.parent.Find("Label_Name").GetComponent<UILabel>().text = DataMgr.lan.str("propname" + curSelect.meshID);
        // Each stat is divided by a fixed maximum: damage 80, armor 30, speed 10, health 150.
        // Damage 40 gives fillAmount 0.5 and the text "50%". Values above the maximum give a fill
        // above 1 and more than 100%.
        _STATUS.Find("status1/Progress_v").GetComponent<UISprite>().fillAmount = curSelect.damage * 1f / 80f;
        _STATUS.Find("status1/Label_AttValue").GetComponent<UILabel>().text = (curSelect.damage * 1f / 80f * 100).ToString("0") + "%";

        _STATUS.Find("status2/Progress_v").GetComponent<UISprite>().fillAmount = curSelect.armor * 1f / 30f;
        _STATUS.Find("status2/Label_AttValue").GetComponent<UILabel>().text = (curSelect.armor * 1f / 30f * 100).ToString("0") + "%";

        _STATUS.Find("status3/Progress_v").GetComponent<UISprite>().fillAmount = curSelect.speed * 1f / 10f;
        _STATUS.Find("status3/Label_AttValue").GetComponent<UILabel>().text = (curSelect.speed * 1f / 10f * 100).ToString("0") + "%";

        _STATUS.Find("status4/Progress_v").GetComponent<UISprite>().fillAmount = curSelect.health * 1f / 150f;
        _STATUS.Find("status4/Label_AttValue").GetComponent<UILabel>().text = (curSelect.health * 1f / 150f * 100).ToString("0") + "%";

        Transform t_LIST_STAGE = GameObject.Find("Order 1 SingleGame").transform.Find("SubMenu_1/_OFFSET_SUBMENU1/STAGELIST/_OFFSET_STAGELIST/LIST_STAGE");

        // There are six stage buttons: 1 to 3 sit under LEFT and 4 to 6 under RIGHT. Each label
        // shows the saved level out of 12. Level 6 shows "50%", and a missing key reads as 0,
        // which shows "0%".
        for (int i = 1; i <= 6; i++)
        {
            if (i <= 3)
            {
                t_LIST_STAGE.Find("LEFT/BTN_STATE" + i + "/Label").GetComponent<UILabel>().text = ((PlayerPrefs.GetInt("BTN_STATE" + i + "_Level") * 1f) * 100f / 12f).ToString("0") + "%";
            }
            else
            {
                t_LIST_STAGE.Find("RIGHT/BTN_STATE" + i + "/Label").GetComponent<UILabel>().text = ((PlayerPrefs.GetInt("BTN_STATE" + i + "_Level") * 1f) * 100f / 12f).ToString("0") + "%";
            }
        }
    }
}
