// Stand-in of NGUI's input controls (UICheckbox, UISlider, UIPopupList): they keep their value and send their function when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;
	bool mStarted;

	// Before Start a value only sets the starting state; afterwards a change is sent to eventReceiver.
	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (!mStarted) { mChecked = value; startsChecked = value; return; }
			if (mChecked == value) return;
			mChecked = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Start()
	{
		mChecked = startsChecked;
		mStarted = true;
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}
}

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	float mValue = 1f;

	// Kept between 0 and 1; a change is sent to eventReceiver.
	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";

	string mSelectedItem;

	// A change is sent to eventReceiver.
	public string selection
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
		}
	}

	// With nothing chosen the list shows its first item.
	void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) mSelectedItem = items[0];
	}
}
