/*
 * Shows a dialog for entering a gift code, where the input filter keeps only ASCII letters and
 * digits. When OK is clicked, the text is lowercased, written back to the field, and passed to
 * Action_Conform.
 */
using UnityEngine;
using System;

//设置CdkGift
public class CdkGift : BaseDialogPanel 
{	
	public UIInput m_Declaration;	
	public GameObject m_OK;

    public static event Action<string> Action_Conform;
	
	protected override void Awake()
	{        
		base.Awake();
		
		// The filter is appended to any existing validator instead of replacing it.
		m_Declaration.onValidate = m_Declaration.onValidate + OnValidateLen;
		
		m_Declaration.transform.Find("Label").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("CdkDesc");

		UIEventListener.Get(m_OK).onClick += delegate(GameObject go)
    	{         
			m_Declaration.value = m_Declaration.value.ToLower();
			Action_Conform(m_Declaration.value);
       	};
    }
		
	/// <summary>
	/// Typing "Ab-3" keeps A, b and 3; the dash returns '\0', which makes the input drop that
	/// character.
	/// </summary>
	public char OnValidateLen(string text, int charIndex, char addedChar)
    {
		int iCount = Util.GetStringByteCount(text); 
		int AddCount = Util.GetStringByteCount(addedChar.ToString());
		if(addedChar >= '0' && addedChar <= '9')
			return addedChar;
		if(addedChar >= 'a' && addedChar <= 'z')
			return addedChar;
		if(addedChar >= 'A' && addedChar <= 'Z')
			return addedChar;

		return '\0';
    }
	
	public void clearChar()
	{
		m_Declaration.value = string.Empty;
	}
	
	/////////////////////////////////////////////////////////////////	
	
	void Start()
	{
	}

	void Update()
	{
	}
}
