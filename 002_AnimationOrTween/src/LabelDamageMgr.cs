/*
 * Shows floating damage numbers from a pool of labels. A label whose alpha has faded to zero is
 * reused, and a new one is made only when all are still visible. Each hit places a label at the
 * target's screen position, tweens it upward and fades it out over four seconds.
 */
using UnityEngine;
using System.Collections;

public class LabelDamageMgr : MonoBehaviour {
	public Transform labelDamagePrefab;
	private ArrayList labelDamageList;
	public static LabelDamageMgr i;
	private float screenStep = 10f;
	void Awake()
	{
		i = this;
		// One percent of screen width: 1280 pixels gives 12.8.
		screenStep = Screen.width * 0.01f;
	}
	
	public Transform getFreeLabelDamage()
	{
		if(null == labelDamageList)
		{
			labelDamageList = new ArrayList();
		}
		
		foreach (Transform item in labelDamageList) {
			// A fully faded label counts as free.
			if( item.GetComponent<UILabel>().color.a <= 0)
			{
				return item;
			}
		}
		
		GameObject root = GameObject.FindGameObjectWithTag("LabelDamageRoot");
		Transform ret = Instantiate(labelDamagePrefab) as Transform;
		ret.parent = root.transform;
		ret.localPosition = Vector3.zero;
		ret.localEulerAngles = Vector3.zero;
		ret.localScale = Vector3.one*32;
		
		labelDamageList.Add(ret);
		
		return ret;
	}
	
	private Vector3 WorldToUI(Vector3 point)
	{
		Vector3 screenPos = Camera.main.WorldToScreenPoint(point);
		// The point goes from world space through the main camera's screen space into the UI
		// camera's world space.
		Vector3 uiPos = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
		uiPos.z = 0;
		return uiPos;		
	}
	
	public void PlayDamageEffect(Transform target,float dropBlood)
	{
		Transform tran = getFreeLabelDamage();
		tran.localEulerAngles = Vector3.zero;
		UILabel label = tran.GetComponent<UILabel>();
		// Shown at once, so the label is not handed out again before its fade starts.
		label.color = new Color(label.color.r, label.color.g, label.color.b, 1f);

		label.text = "-" + dropBlood.ToString("0");
		TweenPosition pos = tran.GetComponent<TweenPosition>();

		Vector3 startValue = WorldToUI(target.position);

		// The rise is 200 to 299 units and the sideways drift is -60 to 59, both as integers.
		Vector3 endValue = startValue + Vector3.up*Random.Range(200,300) + Vector3.left* Random.Range(-60,60);
		// Begin starts the tween with a random 2 to 6 second duration; its target is replaced by
		// the from and to set just after.
		TweenPosition.Begin(tran.gameObject,Random.Range(2f,6f),target.position+Vector3.up*100);
		pos.from = startValue;
		pos.to = endValue; 
		
		TweenAlpha alpha = tran.GetComponent<TweenAlpha>();
		TweenAlpha.Begin(tran.gameObject,4f, 0f);
		alpha.from = 1f;
		alpha.to = 0f;
	}
}
