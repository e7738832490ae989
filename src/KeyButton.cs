/*
 * Backs one tappable key. On Awake it finds its background, two name children and a selection flag
 * by name, and on Start it registers its own click handler. A tap flips the checked state, reports
 * the key's index and new state through the delegate set by clickImpl, and then recolors the key.
 * Owners set its index, labels, selection flag and enabled state through the public setters.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UtilExtend;

public class KeyButton : MonoBehaviour
{
	/// <summary>
	/// Static, so every button shares one sprite set, fetched from the singleton by the first
	/// button to wake.
	/// </summary>
	public static CCStaveSpriteSet spriteSet;

    #region UI资源
    private GameObject nameObj = null;
    private GameObject name1Obj = null;

    private GameObject bgImgObj = null;

    private GameObject selectedFlagObj = null;                  //用于显示选中的标志

    private GameObject subNameObj = null;                       //新加title显示
    #endregion

    #region 私有字段
    private bool isEnable = true;

    /// <summary>
    /// Defaults to 1 until an owner assigns index, and this value is what the click delegate
    /// receives.
    /// </summary>
    private int StringIndex = 1;                                //按键对应的琴弦索引

    private bool isAuto = false;
    private bool isChecked = false;
    private bool isSelected = false;            //是否选中

    private Color32 colorCheck = new Color32(119, 60, 255, 255);         //选中时的颜色
    private Color32 colorName = new Color32(51, 51, 51, 255);            //正常时音符标识颜色

    private string nameStr;

    public delegate void onStringClick(int index, bool check);
    private onStringClick stringClick;
    #endregion

    void Awake()
    {
        initRes();
        bgImgObj = this.gameObject.getChildByName("bgImg");

        nameObj = this.gameObject.getChildByName("name");
        name1Obj = this.gameObject.getChildByName("name1");

        selectedFlagObj = bgImgObj.getChildByName("SelectedFlagImg");
    }

    // Use this for initialization
    void Start()
    {
        ClickListener.Get(this.gameObject).onClick = OnClick;
    }

    private void initRes()
    {
        if (spriteSet == null)
        {
            spriteSet = Singleton<CCStaveSpriteSet>.Instance;
        }
    }

    public bool isCheck
    {
        get { return isChecked; }
    }

    public int index
    {
        get { return StringIndex; }
        set { StringIndex = value; }
    }

    //设置Click实现
    public onStringClick clickImpl
    {
        set { stringClick = value; }
    }

	public bool getIsSelected()
	{
		return isSelected;
	}

    public void OnClick(GameObject obj)
    {
        if (isEnable)
        {
            // The delegate sees the new state before the colors change, and a disabled button
            // ignores taps entirely.
            isChecked = !isChecked;
            if (stringClick != null)
            {
                stringClick(StringIndex, isChecked);
            }

            check(isChecked);
        }
    }

    public void setStringName(string name, string resName)
    {
        nameStr = name;
        // The name goes to the name1 child as text, while resName picks a solfege sprite for the
        // name child; an empty or null resName shows the transparent sprite so no earlier symbol
        // lingers.
        if (!string.IsNullOrEmpty(name))
        {
            name1Obj.setText(name, false);
        }
        else
        {
            name1Obj.setText(string.Empty, false);
        }

        if (!string.IsNullOrEmpty(resName))
        {
            Sprite nameSprite = spriteSet.getSolfegeSprite(resName);
            nameObj.setSpriteWithoutChangeSize(nameSprite);
        }
        else
        {
            nameObj.setSpriteWithoutChangeSize(spriteSet.transparent);
        }
    }


    public void setSelect(bool selected)
    {
        // Without a SelectedFlagImg child the call returns before updating isSelected, so
        // getIsSelected keeps its old value.
        if (selectedFlagObj == null)
        {
            return;
        }
        isSelected = selected;
        if (selectedFlagObj != null)
        {
            selectedFlagObj.setVisible(selected);
        }

    }

    public void setEnable(bool enable)
    {
        isEnable = enable;
        if (isEnable)
        {
            nameObj.setAlphaAll(1);
            name1Obj.setAlphaAll(1);
            bgImgObj.setAlphaAll(1);
        }
        else
        {
            nameObj.setAlphaAll(0.4f);
            name1Obj.setAlphaAll(0.4f);
            bgImgObj.setAlphaAll(0.4f);
        }
    }

    public void check(bool check)
    {
        isChecked = check;
        // The state is always stored, but colors are applied only while the component is active
        // and enabled, so a state set while hidden isn't shown until check runs again.
        if (this.isActiveAndEnabled)
        {
            if (check)
            {
                bgImgObj.setColor(colorCheck);
                nameObj.setColor(Color.white);
                name1Obj.setColorAll(Color.white);
            }
            else
            {
                bgImgObj.setColor(Color.white);
                nameObj.setColor(colorName);
                name1Obj.setColorAll(colorName);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
