/*
 * A developer console that opens and closes with activeKeyCode only when Version.IsDevel is set,
 * showing a panel with a text log and an input field. Each line entered, or passed to
 * ExternalCommand, is echoed, stored in a history the arrow keys browse, and turned into a
 * SendMessage call on this GameObject. The first ';'-separated segment becomes the method name and
 * the later two-word segments become string parameters. The static instance lets other scripts ask
 * whether the console is visible and skip their own key handling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions; //For trimming text from tabs (\t,\n) 
using Game.Core;
namespace Game.Console
{
	public class Console : MonoBehaviour 
	{
	/// <summary>
	/// Set in Awake, so the last console to wake is the one other scripts see.
	/// </summary>
	public static Console instace;

	/// <summary>
	/// Reports false when no console exists, so callers need no null check.
	/// </summary>
	public static bool visible {
		get {
			if (instace == null)
				return false;
			return instace.Opened;
		}
	}

	public KeyCode activeKeyCode;
	
	public RectTransform panel;
	public Text text;
	public InputField input;
	
	private bool opened; //XOR this to open and close console
	
	/// <summary>
	/// historyIndex is -1 while not browsing. currentText keeps what was typed before browsing
	/// began, so stepping past the newest entry can restore it.
	/// </summary>
	List<string> history;
	int historyIndex;
	string currentText;

	public void Open()
	{
		opened = true;
		panel.gameObject.SetActive (true);
		
		// Gives the input field keyboard focus so typing starts at once.
		EventSystem.current.SetSelectedGameObject (input.gameObject);
	}
	
	public void Close()
	{
		opened = false;
		
		EventSystem.current.SetSelectedGameObject (null);	

		// wait 0.1s, so return key press event does not propagate to other scripts!
		Invoke ("DisablePanel", 0.1f);
	}
	
	public bool Opened
	{
		get {return opened;}
		// Open and Close run only on a real change, so setting the current value again triggers
		// neither.
		set 
		{ 
			if (opened != value) 
			{
				if (value == true)
					Open ();
				else
					Close ();
			}
		}
	}
	
	//Add String
	public void AppendText(string textToAppend)
	{
		string modifyTextForAppending = text.text;
		modifyTextForAppending += "\n";
		modifyTextForAppending += textToAppend;
		
		text.text = modifyTextForAppending;
	}

	public void AppendText(string textToAppend, Color color)
	{
		string modifyTextForAppending = text.text;
		// Wraps the line in a rich-text color tag built from the color's hex value.
		modifyTextForAppending += "\n<color=#" + SEColorUtils.RGBToHex (color) + ">" + textToAppend + "</color>";
		text.text = modifyTextForAppending;
	}

	/// <summary>
	/// Runs a command from code exactly as if it had been typed, including the echo and the history
	/// entry.
	/// </summary>
	public void ExternalCommand(string command)
	{
		AppendText(command);
		ProcessCommand(command);
	}
	
	void Awake()
	{
		instace = this;

		opened = false;
		panel.gameObject.SetActive (false);
	
		history = new List<string>();
		historyIndex = -1;

		currentText = string.Empty;
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		ProcessKeyboardInput ();
	}

	void ProcessKeyboardInput()
	{		
		if(Game.Core.Version.IsDevel && Input.GetKeyDown(activeKeyCode))
			Opened = !Opened;

		if (opened) {
			if (Input.GetKeyDown (KeyCode.Return)) {
				ProcessReturnCommand ();
			}
			
			if (Input.GetKeyDown (KeyCode.UpArrow)) {
				MoveHistoryBack ();
			}
			
			if (Input.GetKeyDown (KeyCode.DownArrow)) {
				MoveHistoryForward ();
			}
		}
	}

	void ProcessReturnCommand()
	{
		string text = input.text;
		input.text = string.Empty;
		
		// Removes every tab, newline and carriage return anywhere in the text, not only at its
		// ends.
		text = Regex.Replace(text, @"\t|\n|\r", string.Empty); //Trim text from tabs				
			
		AppendText(text);
		EventSystem.current.SetSelectedGameObject (null);		
		ProcessCommand (text);

		// wait 0.1s, so return key press event does not propagate to other scripts!
		Invoke ("ReactivateFocusOnInputField", 0.1f);
	}

	void ReactivateFocusOnInputField()
	{
		EventSystem.current.SetSelectedGameObject (input.gameObject);
	}

	void DisablePanel()
	{
		panel.gameObject.SetActive (false);
	}

	void ProcessCommand(string command)
	{
		// Every processed line goes into history, and any browsing position is reset.
		history.Add(command);
		historyIndex = -1;
		currentText = string.Empty;

		// For "drive fast;speed 10;lane 2" this gives the method name "DriveFast" and the
		// parameters speed=10 and lane=2. Segments that do not split into exactly two words are
		// ignored.
		string[] commands = command.Split (new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
		if (commands.Length == 0)
			return;

		string message = string.Empty;
		string [] messageParts = commands[0].Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
		foreach (string messageItem in messageParts)
		{
			// Upper-cases only the first character of each word and keeps the rest as typed, so
			// "set lAne" becomes "SetLAne".
			string first = "" + messageItem[0];
			message += first.ToUpper();
			message += messageItem.Substring(1);		
		}
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		for (int i = 1; i < commands.Length; i++) 
		{
			string [] parameterParts =  commands[i].Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
			if (parameterParts.Length == 2) {
				parameters.Add(parameterParts[0], parameterParts[1]);
			}
		}
		
		// Reaches the matching methods on every component of this GameObject. An unknown name is
		// silently ignored.
		gameObject.SendMessage (message, parameters, SendMessageOptions.DontRequireReceiver);
	}
	
	void MoveHistoryBack()
	{
		if (history.Count == 0) return;
		
		// The first Up press jumps to the newest entry and saves the current input. Later presses
		// move older and stop at index 0. With three entries the index goes -1, 2, 1, 0, 0.
		if (historyIndex == -1) {
			historyIndex = history.Count - 1;
			currentText = input.text;
		}
		else {
			historyIndex--;
			if (historyIndex < 0) 
				historyIndex = 0;
		}
		
		input.text = history [historyIndex];	
		input.MoveTextEnd (false);
	}
	
	void MoveHistoryForward()
	{
		// Down does nothing unless history is being browsed.
		if (historyIndex == -1) {

		} 
		else {
			historyIndex++;
			// Stepping past the newest entry ends browsing and restores the text saved when it
			// began.
			if (historyIndex == history.Count) {
				historyIndex = -1;
				input.text = currentText;
			}
			else {
				input.text = history [historyIndex];
			}
			input.MoveTextEnd (false);
		}
	}
	
	}
}
