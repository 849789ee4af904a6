/*
 * Turns per-locale XML text resources into keyed items and applies them to text components.
 * SETextLocalization loads Locale/<locale>/Texts/Localization lazily on the first lookup, and
 * reloads whenever the SELocale component reports a different locale. Each Item element becomes an
 * SELocalizedItem of child-name to inner-text pairs. On Awake, SELocalizedText looks up its key
 * and writes the text, and any non-zero size, into whichever text components its GameObject has.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class SELocalizedItem 
{
	string key;
	string text;
	/// <summary>
	/// Stays 0 when the item has no Size child; SELocalizedText treats 0 as no size override.
	/// </summary>
	float size;
	Dictionary<string, string> data;
	XmlElement elem;
	
	public SELocalizedItem( string key, Dictionary<string, string> data, XmlElement elem)
	{
		this.key = key;
		this.data = data;
		this.elem = elem;
		
		InitData();
	}
	
	public string this[string key] 
	{
        get 
		{ 
			// Throws KeyNotFoundException for a name the item's XML did not contain; check with
			// ContainsKey first.
			return data[key]; 
		}
    }
	
	public bool ContainsKey(string key)
	{
		return data.ContainsKey(key);
	}
	
	/*
	 * Properties
	 */
	public string Key
	{
		get
		{
			return key;
		}
	}
	
	public string Text
	{
		get
		{
			return text;
		}
	}
	
	public float Size
	{
		get
		{
			return size;
		}
	}
	
	public XmlElement Elem
	{
		get
		{
			return elem;
		}
	}
	
	void InitData()
	{
		foreach(var item in data)
		{
			switch(item.Key)
			{
				case "Text":
					text = item.Value;
					break;
				case "Size":
					// float.Parse uses the current culture and throws on non-numeric text, which
					// aborts building the item.
					size = float.Parse(item.Value);
					break;
				default:
					break;
			}
		}
	}
}

public class SELocalizedText : MonoBehaviour 
{
	public string TextKey = "N/A";
	
	void Awake()
	{
		SETextLocalization textLocalization = SEApplication.GetAppComponent<SETextLocalization>();
		if(textLocalization == null)
		{
			Debug.LogWarning("Nelze nalezt aplikacni komponentu SETextLocalization");	
			return;
		}

		SELocalizedItem localizedItem = textLocalization.GetLocalizedItem(TextKey);
		if(localizedItem != null)
		{
			ApplyText(localizedItem.Text);
			if(localizedItem.Size != 0.0f)
			{
				// The size is truncated to int, so 40.7 becomes 40.
				ApplySize((int)localizedItem.Size);	
			}
		} 
		else
		{
			// A missing entry shows on screen as the bracketed key, for example [head1].
			ApplyText("[" + TextKey + "]");	
		}
	}
	
	void ApplyText(string text)
	{
		// An SETextMesh takes precedence over a plain TextMesh; a GUIText on the same object is
		// updated either way.
		SETextMesh STextMesh = gameObject.GetComponent<SETextMesh>();
		if(STextMesh != null)
		{
			STextMesh.text = text;	
			STextMesh.UpdateText();
		}
		else
		{
			TextMesh textMesh = gameObject.GetComponent<TextMesh>();
			if(textMesh)
			{
				textMesh.text = text;
			}
		}
		
		GUIText guiText = gameObject.GetComponent<GUIText>();
		if(guiText)
		{
			guiText.text = text;
		}
	}
	
	void ApplySize(int size)
	{
		SETextMesh STextMesh = gameObject.GetComponent<SETextMesh>();
		if(STextMesh != null)
		{
			STextMesh.fontSize = size;
			STextMesh.UpdateText();
		}
		else
		{
			TextMesh textMesh = gameObject.GetComponent<TextMesh>();
			if(textMesh)
			{
				textMesh.fontSize = size;
			}	
		}
		
		GUIText guiText = gameObject.GetComponent<GUIText>();
		if(guiText)
		{
			guiText.fontSize = size;
		}
	}
}

public class SETextLocalization : SEAppComponent
{
	string loadedLocale;
	Dictionary<string, SELocalizedItem> localizedItems;
	
	public SETextLocalization()
	{
	}
	
	public SELocalizedItem GetLocalizedItem(string key)
	{
		CheckLoadedLocale();
		
		// Null only when SELocale is missing and no locale has ever been loaded; a failed file
		// load leaves an empty dictionary instead.
		if(localizedItems == null)
			return null;
		
		try
		{
			SELocalizedItem localizedItem = localizedItems[key];
			return localizedItem;
		} 
		catch(KeyNotFoundException)
		{
			Debug.LogWarning("Nelze nelezt lokalizovanou polozku pro klic '" + key + "'");
			return null;
		}
	}
	
	void CheckLoadedLocale()
	{
		SELocale SLocale = SEApplication.GetAppComponent<SELocale>();
		if(SLocale == null)
		{
			Debug.LogWarning("Nelze nalezt aplikacni komponentu SELocale.");
			return;
		}
		
		if(loadedLocale != SLocale.ApplicationLocale)
		{
			LoadLocalizationForLocale(SLocale.ApplicationLocale);
		}	
	}
	
	void LoadLocalizationForLocale(string locale)
	{
		// Recorded before the load, so a missing file is not retried on every lookup until the
		// locale changes.
		loadedLocale = locale;
		localizedItems = new Dictionary<string, SELocalizedItem>();
		
		string localizationFileStr = "Locale/" + locale + "/Texts/Localization";
		TextAsset localizationFile = (Resources.Load(localizationFileStr)) as TextAsset;
		
		if(localizationFile != null) 
		{		
			XmlDocument xmlFile = new XmlDocument();
			xmlFile.LoadXml(localizationFile.text);
			InitFromXml(xmlFile);
		} 
		else 
		{	
			Debug.LogWarning("Nelze nacist lokalizacni XML soubor " + localizationFileStr);
		}
	}
	
	/* Tato metoda prochazi vsechny elementy ve stromu <Item>, tyto elementy 
	 * prevede do slovniku 
	 */
	void InitFromXml(XmlDocument xmlFile)
	{
		XmlElement root = xmlFile.DocumentElement;
			
		// //Item matches Item elements at any depth, not only children of the root.
		XmlNodeList itemNodes = root.SelectNodes("//Item");	
		foreach (XmlNode itemNode in itemNodes) 
		{
			XmlElement itemElem = itemNode as XmlElement;
			
			CreateLocalizedItemFromXmlElement(itemElem);
		}
	}
	
	/* Tato metoda nacte ze XML elementu <Item> slovnik vsech potomku,
	 * prevede elementy na Dictionary a ulozi. 
	 * 
	 * Priklad vstupniho XML elementu <Item>:
	 * 
	 * <Item key="head1">
	 * 	 <Text>1. bočák Vltava</Text>
	 * 	 <Size>40</Size>
	 * </Item>
	 * 
	 */
	void CreateLocalizedItemFromXmlElement(XmlElement elem)
	{
		string key = elem.GetAttribute("key");
		Dictionary<string, string> itemData = new Dictionary<string, string>();
		
		XmlNodeList validdataNodes = elem.SelectNodes("*"); 
		foreach(XmlNode dataNode in validdataNodes)
		{
			XmlElement dataElem = dataNode as XmlElement;
			
			// The first child with a given name wins; later duplicates are ignored.
			if(!itemData.ContainsKey(dataElem.Name))
			{
				itemData.Add(dataElem.Name, dataElem.InnerText);
			}
		}
	
		SELocalizedItem localizedItem = new SELocalizedItem(key, itemData, elem);
		// A second Item with the same key attribute makes Add throw ArgumentException, which
		// escapes through GetLocalizedItem.
		localizedItems.Add(key, localizedItem);
	}
}
