/*
 * Steps through three help images, help/intro0 to help/intro2, on a UI texture and relabels the
 * next button with localized text. Going back before the first image, or forward past the last,
 * sends FromHelpToMainMenu to the parent. ResetScale stretches the texture to the full screen
 * width at the root's design height.
 */
using UnityEngine;


public class HelpController : MonoBehaviour {

	public			UIRoot		uroot;
	private			UITexture	texScript;
	/// <summary>
	/// The texture is looked up on first use and then cached.
	/// </summary>
	private			UITexture	_TexScript
	{
		get {
			if(null ==texScript)
			{
				texScript	= transform.Find("_OFFSET/Texture").GetComponent<UITexture>();
			}
			return texScript;
		}
	}

	private			int		curIndex;
	private				void	InitUITexture()
	{
		
		// The index starts at -1 and is incremented, so the first image shown is intro0.
		curIndex= -1;

		curIndex++;
		_TexScript.mainTexture = Resources.Load("help/intro"+curIndex) as Texture;
		transform.Find("_OFFSET_RIGHTBOTTOM/BTN_NEXT/Label").GetComponent<UILabel>().text= DataMgr.lan.str("NextStep");
		ResetScale();
	}

	private				void	NextStep()
	{
		if(curIndex<2)
		{
			curIndex++;
			_TexScript.mainTexture = Resources.Load("help/intro"+curIndex) as Texture;
			// The last image, index 2, turns the button label into the finish text.
			if(curIndex==2)
				transform.Find("_OFFSET_RIGHTBOTTOM/BTN_NEXT/Label").GetComponent<UILabel>().text = DataMgr.lan.str("Finish");
		}
		else {
			transform.parent.SendMessage("FromHelpToMainMenu");
		}
	}

	private				void	PreStep()
	{
		curIndex--;
		if(curIndex==-1)
		{
			transform.parent.SendMessage("FromHelpToMainMenu");
		}
		else {
			_TexScript.mainTexture = Resources.Load("help/intro"+curIndex) as Texture;
			transform.Find("_OFFSET_RIGHTBOTTOM/BTN_NEXT/Label").GetComponent<UILabel>().text= DataMgr.lan.str("NextStep");
		}
	}

		private				void	ResetScale()
		{
				float	_designHeight		=	uroot.manualHeight;
				// With a manualHeight of 640 on a 1280×720 screen, the scale is 0.889 and the
				// width is about 1137.8.
				float	_scale				=	_designHeight*1.0f/Screen.height;
				float	_floatWidth			=	Screen.width*_scale;		

			var		_orignalScale	=	_TexScript.transform.localScale;
			_orignalScale.x			=	_floatWidth;
			_orignalScale.y			=	_designHeight;
			_orignalScale.z			=	0;			
			_TexScript.transform.localScale	= _orignalScale;
		}

}
