using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.Utils;
using UtilExtend;

/// <summary>
/// kalimba base on unity ui ,auto genlate string button list 
/// controller by outer drivec
/// </summary>
public class Kalimba : MonoBehaviour {
	//the kalimba normal height
	private const int modelHeight = 290;
	//head off ,for visual
	private const int headOff = 36;
	//height decrement,for visual
	private const float scale = 0.9438f;
	//keyButton
	public GameObject keyButtonObj;
	//ui parent node
	public GameObject contentObj;
	//the kalimba string tune rules,string name,string freq,freq area range,string rootName
	TunerRule[] ruleArr = null;

	//default rule
	TunerRule[] defaultRule = new TunerRule[]{
		new TunerRule (0,"C4",261.6f,256,268,1,"1"), 
		new TunerRule (1, "D4", 293.6f,288,298, 1,"2"), 
		new TunerRule (2, "E4", 329.6f,320,340,1,"3"),  
		new TunerRule (3, "F4", 349.2f,341,360,1,"4"),  
		new TunerRule (4, "G4", 392.0f,361,410,1,"5"), 
		new TunerRule (5, "A4", 440.0f,420,460,1,"6"),
		new TunerRule (6, "B4", 493.9f,461,510,1f,"7"),  
		new TunerRule (7, "C5", 523.2f,511,540,1,"1_1"), 
		new TunerRule (8, "D5", 587.3f,541,620,1,"2_1"),  
		new TunerRule (9, "E5", 659.3f,621,670,1,"3_1"), 
		new TunerRule (10, "F5", 698.5f,671,740,1,"4_1"),  
		new TunerRule (11, "G5", 784.0f,741,830,1,"5_1"), 
		new TunerRule (12, "A5", 880.0f,831,930,1,"6_1"),
		new TunerRule (13, "B5", 987.8f,931,1000,1,"7_1"),
		new TunerRule (14, "C6", 1046.5f,1001,1100,1f,"1_2"),  
		new TunerRule (15, "D6", 1174.6f,1101,1240,1,"2_2"), 
		new TunerRule (16, "E6", 1318.5f,1241,1390,1,"3_2")  
	};  

	private void Awake(){
		setTunerRule (defaultRule);
	}

	// Use this for initialization
	void Start () {
	
	}

	public void setTunerInfo (TunerInfo info){
		// The tuning info is expanded into rules by PitchUtil with the argument 20.
		TunerRule[] rules = PitchUtil.initSpecialTuner (info, 20);
		setTunerRule (rules);
	}

	/// <summary>
	/// Sets the tuner rule.
	/// </summary>
	/// <param name="rules">Rules.</param>
	public void setTunerRule(TunerRule[] rules){
		// A null or empty rule set is ignored, so the previous rules and buttons stay on screen.
		if (rules != null && rules.Length > 0) {
			ruleArr = rules;
			initItemUI (ruleArr);
		}
	}

	/// <summary>
	/// Inits the item U.
	/// </summary>
	/// <param name="rules">Rules.</param>
	private void initItemUI(TunerRule[] rules){
		int count = 0;
		string resName ;
		string stringName;
		GameObject cloneGameObject;
		KeyButton keyButton;
		List<int> sizeList = new List<int>();
		if (rules == null || rules.Length == 0) {
			return;
		}
		//clear all child
		contentObj.removeAllChildren ();
		//get rule count
		count = rules.Length;
		//decide order
		sizeList = getKeyOrder (count);

		//add child
		for (int i = 0; i < count; i++) {
			// sizeList holds 1-based rule numbers in left-to-right screen order, so j picks the
			// rule for this slot.
			int j = sizeList [i] - 1;
			float s = Mathf.Pow (scale, j);  
			// Lengths shrink geometrically from 290 towards headOff as the rule index rises. With
			// 17 rules, rule 0 gets 290 and rule 16 gets 136.
			int height = (int)( modelHeight*s  + headOff*(1-s)  ) ;
			cloneGameObject = keyButtonObj.clone ();
			keyButton = cloneGameObject.GetComponent<KeyButton> ();
			resName = rules [j].resName.ToLower();
			stringName = rules [j].name;
			//string ui
			cloneGameObject.name = "StringName"+(j+1);

			//add to ui
			cloneGameObject.setParent (contentObj);
			cloneGameObject.setVisible (true);
			cloneGameObject.setContentSizeY (height);
			//set content
			keyButton.setStringName (stringName, resName);
			//init status
			keyButton.check (false);
			keyButton.setSelect (false);

		}
	}

	/// <summary>
	/// Clears the item.
	/// </summary>
	private void clearItem(){
	}

	/// <summary>
	/// Updates the name of the string.
	/// </summary>
	private void updateStringName(){
	}

	/**
	 * 
	 *  <pre>    A  B  C  D       A  B  C  D 
			 *  
			 *     10 8  6  3    <-------3 6  8  10
			 *     10 8  6  3    y        3 6  8  10
			 *  x    01 2  5  9     Axis     9 5  2  01
			 *     11 7  4  4    |v        4 4  7  11
		* </pre>
		*  
		* @return 
		* */
	private List<int> getKeyOrder(int count ) {
		int number = 0;
		List<int> myOrders = new List<int>();

		// The lowest rule goes in the centre and higher rules alternate to either side. For
		// example, 4 keys give [3,1,2,4] and 5 keys give [4,2,1,3,5].
		if(count%2==0) {
			for(int i=0;i<count;i++) {
				number = 0;
				number = count - 2*i-1;
				// Past the middle the count goes negative, so the right half counts upward from 2
				// in even steps.
				if(number<0) {
					number =  2*i-count+2;
				}
				myOrders.Add(number);
			}
		}else {
			int mid = (count- 1)/ 2;
			for(int i=0;i<count;i++) {
				number = 0;
				if (i<mid) {
					number = count - 2*i -1;
				}else if(i==mid) {
					// With an odd count, rule 1 sits exactly in the middle slot.
					number = 1;
				}else {
					number = 2*i+2-count;
				}
				myOrders.Add(number);
			}
		}
		return myOrders;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
