/*
 * Shows one chat message, trimmed and hard-wrapped into lines of at most _maxCharsInLine
 * characters.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HUDChatMessage : MonoBehaviour {
	
	public Text _textComp;
	public Image _backgroundImage;
	public int _maxCharsInLine = 15;
	
	void Awake(){
	}

	/// <summary>
	/// Example with the limit 15: a 40-character trimmed text splits into pieces of 15, 15 and 10
	/// joined by newlines; text of 15 or fewer characters is shown trimmed but unchanged.
	/// </summary>
	public void SetText(string text){
		string trimmedString = text.Trim();
        string manipulatedMsg = string.Empty;
        if(trimmedString.Length > _maxCharsInLine){
            int counter = 1;
            List<string> msgStrings = SplitString(trimmedString,_maxCharsInLine);
            foreach (string currentStr in msgStrings) {
                if(counter < msgStrings.Count){
                    manipulatedMsg += currentStr + System.Environment.NewLine;
                }
                else{
                    manipulatedMsg += currentStr;
                }
                counter++;
            }
        }
        if(manipulatedMsg != string.Empty){
            _textComp.text = manipulatedMsg;
        }
        else{
				_textComp.text = trimmedString;
		}
  }

	/// <summary>
	/// Cuts x into consecutive chunks of maxLength characters, the last one possibly shorter; an
	/// empty string yields an empty list, and maxLength must be positive for the loop to advance.
	/// </summary>
	public List<string> SplitString(string x,int maxLength){
		List<string> stringList = new List<string>();
		for(int i = 0; i < x.Length ;i+=maxLength){
			if (i+maxLength < x.Length){
				stringList.Add(x.Substring(i,maxLength));
			}
			else{
				stringList.Add(x.Substring(i));
			}
		}
		return stringList;
	}
	
}
