/*
 * Lays out a string on the TextMesh of the same GameObject, inside a box of fixedWidth and
 * optionally fixedHeight, measured from the renderer bounds. UpdateText picks the font size,
 * optionally scaled for screen DPI. By mode it then sets the text as is, wraps words greedily, or
 * shrinks the font one step at a time until it fits. Each trial assigns the text and reads the
 * bounds back. Lines that do not fit the height in wrap mode pass to chainedText, which is laid
 * out in turn; the other paths clear it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SETextMesh : MonoBehaviour {
	
	public enum SETextMode
	{
		None,
		FixedWidth,
		FixedWidthAndHeight
	};
	
	public enum SELineMode
	{
		WrapLines,
		ResizeToFit,
		WrapLinesAndResizeToFit
	};
	
	public string text;
	
	public int fontSize = 70;

	public int sourceDpi = 92;
	public bool dpiDynamicFont = false;
	
	public SETextMode textMode = SETextMode.FixedWidth;
	public float fixedWidth;
	public float fixedHeight;
	public SELineMode lineMode = SELineMode.WrapLines;
	public SETextMesh chainedText;
	
	/// <summary>
	/// Captured once, when the TextMesh is first found. DPI scaling always multiplies this value,
	/// so repeated UpdateText calls do not compound.
	/// </summary>
	float originalTextMeshCharacterSize;
	int currentFontSize;
	TextMesh textMesh;
	
	/// <summary>
	/// Text that did not fit the height, joined with spaces, destined for chainedText.
	/// </summary>
	string overflowText;
	
	public void Start()
	{
		// UpdateText needs textMesh, so Start, Update and OnDrawGizmos each fetch it lazily;
		// gizmos can be drawn in the editor without Start having run.
		if(textMesh == null)
		{
			textMesh = GetComponent<TextMesh>(); 
			if(textMesh != null)
			{
				originalTextMeshCharacterSize = textMesh.characterSize;				
			}
		}
		
		UpdateText();
	}
	
	public void Update()
	{
		if(textMesh == null)
		{
			textMesh = GetComponent<TextMesh>(); 
			if(textMesh != null)
			{
				originalTextMeshCharacterSize = textMesh.characterSize;				
			}
		}
	}
	
	void OnDrawGizmos() 
	{
		if(textMode == SETextMode.None)
		   	return;
		
		if(textMesh == null)
		{
			textMesh = GetComponent<TextMesh>(); 
			if(textMesh != null)
			{
				originalTextMeshCharacterSize = textMesh.characterSize;				
			}
		}
		
		if(textMesh == null)
			return;

		Vector3 textSize = textMesh.GetComponent<Renderer>().bounds.size;
		Vector3 areaSize = new Vector3(fixedWidth, textSize.y, 1.0f);
		if(textMode == SETextMode.FixedWidthAndHeight)
		{
			areaSize.y = fixedHeight;
		}
		
		Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 0.5f);
		Gizmos.DrawCube(GetGizmoCenter(textMesh.anchor, areaSize), areaSize);
	}

	public void UpdateText()
	{
		currentFontSize = fontSize;
		
		if(textMesh != null)
		{
			float deviceDpi = Screen.dpi;

			// prepocitani dynamickeho fontu podle dpi
			if(dpiDynamicFont && deviceDpi > 0)
			{
				// Skipped when Screen.dpi is 0 or less. Example: sourceDpi 92 on a 326 dpi screen
				// gives a scale of about 0.282. characterSize shrinks to 0.282 of the original and
				// fontSize 70 becomes 248, so their product stays near the original.
				float dynamicScale = sourceDpi/deviceDpi;

				textMesh.characterSize = originalTextMeshCharacterSize * dynamicScale;

				currentFontSize = (int)(fontSize / dynamicScale);
			}

			// aplikace fontSize nastavene prehrana v inspektoru
			textMesh.fontSize = currentFontSize;
		}

		switch(textMode)
		{
			case SETextMode.None:
				if(textMesh != null)
				{
					textMesh.fontSize = currentFontSize;
					textMesh.text = text;
				}
				
				overflowText = string.Empty;
				
				if(chainedText != null)
				{
					chainedText.text = overflowText;
					chainedText.UpdateText();
				}
				
				break;
			case SETextMode.FixedWidth:
			
				if(lineMode == SELineMode.WrapLines)
				{
					WrapLines(false);
				} else if(lineMode == SELineMode.ResizeToFit)
				{
					ResizeToFit();
				} 
				else
				{
					// WrapLinesAndResizeToFit is handled only for FixedWidthAndHeight; here the
					// mesh keeps its previous text.
					Debug.LogWarning("SETextMesh: v rezimu FixedWidth nelze pouzit lineMode: " + lineMode);
				}
			
				break;
			case SETextMode.FixedWidthAndHeight:
				
				if(lineMode == SELineMode.WrapLines)
				{
					WrapLines(true);
				} else if(lineMode == SELineMode.ResizeToFit)
				{
					// ResizeToFit checks only the width, even in this mode.
					ResizeToFit();
				} else if(lineMode == SELineMode.WrapLinesAndResizeToFit)
				{
					WrapLinesAndResizeToFit();
				}
			
				break;
		}
	}
	
	Vector3 GetGizmoCenter(TextAnchor anchor, Vector3 areaSize)
	{
		// Moves from the anchor point to the box centre; MiddleCenter needs no shift. For example,
		// UpperLeft shifts right by half the width and down by half the height.
		float pivotX = areaSize.x / 2;
		float pivotY = areaSize.y / 2;		
		
		Vector3 gCenterPos = transform.position;
		
		switch(anchor)
		{
			case TextAnchor.UpperLeft:
				gCenterPos.x += pivotX;
				gCenterPos.y -= pivotY;
				break;
			case TextAnchor.UpperCenter:
				gCenterPos.y -= pivotY;
				break;
			case TextAnchor.UpperRight:
				gCenterPos.x -= pivotX;
				gCenterPos.y -= pivotY;
				break;
			case TextAnchor.MiddleLeft:
				gCenterPos.x += pivotX;
				break;
			case TextAnchor.MiddleRight:
				gCenterPos.x -= pivotX;
				break;
			case TextAnchor.LowerLeft:
				gCenterPos.x += pivotX;
				gCenterPos.y += pivotY;
				break;
			case TextAnchor.LowerCenter:
				gCenterPos.y += pivotY;
				break;
			case TextAnchor.LowerRight:
				gCenterPos.x -= pivotX;
				gCenterPos.y += pivotY;
				break;
		}
		
		return gCenterPos;
	}
	
	void WrapLines(bool overflowEnabled)
	{
		if(textMesh == null)
			return;
			
		string[] words = text.Split(' ');
		List<string> lines = new List<string>();
		
		textMesh.text = string.Empty;
		string lineText = string.Empty;
		
		for(int i = 0; i < words.Length; i++)
		{	
			string word = words[i];
			string testLine = lineText + " " + word;
			if(lineText == string.Empty)
			{
				testLine = word;
			}
	
			textMesh.text = testLine;
			
			Vector3 textSize = textMesh.GetComponent<Renderer>().bounds.size;	
			// Example: if "aa bb" fits but "aa bb cc" does not, "aa bb" becomes a line, i steps
			// back and cc starts the next line. A single word wider than the box still gets a line
			// of its own.
			if(textSize.x > fixedWidth)
			{
				// Testovany radek je prilis dlouhy. Pokud radek je prazdny, prenese se pouze tato 
				// prilis dlouhe slovo na dalsi radek. Pokud obsahuje jiz slova, ukonci se testovany 
				// radek a slovo si znovu vezme na dalsi iteraci do testovaneho radku
				if(lineText == string.Empty)
				{
					lineText = word;
				}
				else
				{
					i--;
				}

				lines.Add(lineText);
				lineText = string.Empty;
			} 
			else
			{
				lineText = testLine;
			}
		}
		
		if(lineText != string.Empty)
		{
			lines.Add(lineText);	
		}

		if(overflowEnabled)
		{
			// This local string is the displayed text; the field text stays the unchanged source.
			string text = string.Empty;
			bool done = true;
			overflowText = string.Empty;
			for(int i = 0; i < lines.Count; i++)	
			{
				if(done) {
					string oldText = text;
					if(text != string.Empty)
					{
						text += "\n";
					}
					text += lines[i];
					
					textMesh.text = text;
					Vector3 textSize = textMesh.GetComponent<Renderer>().bounds.size;	
					// The line that crossed the height is removed again and, via i--, lands first
					// in overflowText. If even the first line is too high, it is kept and overflow
					// starts after it.
					if(textSize.y > fixedHeight)
					{
						// Testovany radek je prilis dlouhy. Pokud radek je prazdny, prenese se pouze tato 
						// prilis dlouhe slovo na dalsi radek. Pokud obsahuje jiz slova, ukonci se testovany 
						// radek a slovo si znovu vezme na dalsi iteraci do testovaneho radku
						if(oldText == string.Empty)
						{
							oldText = text;
						}
						else
						{
							i--;
						}
						
						done = false;
						textMesh.text = oldText;
					} 
				} else {
					if(overflowText != string.Empty)
					{
						overflowText += " ";
					}
					// Overflow lines are joined with spaces, so the chained mesh re-wraps them to
					// its own width.
					overflowText += lines[i];
				}
			}

			if(chainedText != null)
			{
				chainedText.text = overflowText;
				chainedText.UpdateText();
			}
		}
		else
		{
			string text = string.Empty;
			for(int i=0; i < lines.Count; i++)
			{	
				text += lines[i];
				if(i != lines.Count-1)
				{
					text += "\n";
				}
			}
			
			textMesh.text = text;
			
			overflowText = string.Empty;
			if(chainedText != null)
			{
				chainedText.text = overflowText;
				chainedText.UpdateText();
			}
		}
	}
	
	void ResizeToFit()
	{
		if(textMesh == null)
			return;
		
		textMesh.text = text;
		
		int size = currentFontSize;
		textMesh.fontSize = size;
		Vector3 textSize = textMesh.GetComponent<Renderer>().bounds.size;	
		// Shrinks one point per measurement, down to 1; only the width is tested and no wrapping
		// is done.
		while(textSize.x > fixedWidth && size > 1)
		{
			size--;
			textMesh.fontSize = size;
			textSize = textMesh.GetComponent<Renderer>().bounds.size;	
		}
		
		overflowText = string.Empty;
		
		if(chainedText != null)
		{
			chainedText.text = overflowText;
			chainedText.UpdateText();
		}
	}
	
	void WrapLinesAndResizeToFit()
	{	
		if(textMesh == null)
			return;
		
		int size = currentFontSize;
		textMesh.fontSize = size;
		
		WrapLines(false);

		Vector3 textSize = textMesh.GetComponent<Renderer>().bounds.size;	
		// Re-wraps at each smaller size because line breaks change as the font shrinks; stops at
		// size 1 even if the text still overflows.
		while(textSize.y > fixedHeight && size > 1)
		{
			size--;
			textMesh.fontSize = size;
			
			WrapLines(false);
			
			textSize = textMesh.GetComponent<Renderer>().bounds.size;	
		}
		
		overflowText = string.Empty;
		
		if(chainedText != null)
		{
			chainedText.text = overflowText;
			chainedText.UpdateText();
		}
	}
}
