// Stand-in for the Unity engine: UnityEngine.UI.InputField. Setting text (null reads as "") applies the
// content type's character validation and characterLimit, fires onValueChanged when the text changes and
// shows it in textComponent (masked for passwords; the placeholder is enabled only when the text is empty).
// Selecting the field (a click, EventSystem.SetSelectedGameObject) focuses it at once; while focused,
// Return or keypad Enter ends the edit (a MultiLineNewline field takes a "\n" instead) and Escape restores the
// text it had when focused and ends the edit; ending the edit (also by deselecting or DeactivateInputField)
// fires onEndEdit with the text. Typed characters come only through the text setter (the host's typing).
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler
	{
		public enum ContentType
		{
			Standard = 0,
			Autocorrected = 1,
			IntegerNumber = 2,
			DecimalNumber = 3,
			Alphanumeric = 4,
			Name = 5,
			EmailAddress = 6,
			Password = 7,
			Pin = 8,
			Custom = 9
		}

		public enum InputType
		{
			Standard = 0,
			AutoCorrect = 1,
			Password = 2
		}

		public enum LineType
		{
			SingleLine = 0,
			MultiLineSubmit = 1,
			MultiLineNewline = 2
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField] Text m_TextComponent;
		[SerializeField] Graphic m_Placeholder;
		[SerializeField] ContentType m_ContentType = ContentType.Standard;
		[SerializeField] InputType m_InputType = InputType.Standard;
		[SerializeField] char m_AsteriskChar = '*';
		[SerializeField] LineType m_LineType = LineType.SingleLine;
		[SerializeField] int m_CharacterLimit = 0;
		[SerializeField] bool m_ReadOnly = false;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] protected string m_Text = string.Empty;

		[NonSerialized] bool m_AllowInput;
		[NonSerialized] bool m_WasCanceled;
		[NonSerialized] string m_OriginalText = string.Empty;
		[NonSerialized] int m_CaretPosition;
		[NonSerialized] int m_CaretSelectPosition;

		protected InputField()
		{
		}

		public string text
		{
			get { return m_Text; }
			set
			{
				if (text == value)
					return;
				if (value == null)
					value = string.Empty;
				value = value.Replace("\0", string.Empty);
				if (m_LineType == LineType.SingleLine)
					value = value.Replace("\n", string.Empty).Replace("\t", string.Empty);
				string validated = value;
				if (m_ContentType == ContentType.IntegerNumber || m_ContentType == ContentType.DecimalNumber || m_ContentType == ContentType.Pin)
				{
					StringBuilder sb = new StringBuilder();
					foreach (char c in value)
					{
						char ch = Validate(sb.ToString(), sb.Length, c);
						if (ch != 0)
							sb.Append(ch);
					}
					validated = sb.ToString();
				}
				if (m_CharacterLimit > 0 && validated.Length > m_CharacterLimit)
					validated = validated.Substring(0, m_CharacterLimit);
				if (validated == m_Text)
					return;
				m_Text = validated;
				m_CaretPosition = Mathf.Clamp(m_CaretPosition, 0, m_Text.Length);
				m_CaretSelectPosition = Mathf.Clamp(m_CaretSelectPosition, 0, m_Text.Length);
				m_OnValueChanged.Invoke(m_Text);
				UpdateLabel();
			}
		}

		// The character validation of the numeric content types (Unity's rules for typed characters).
		char Validate(string current, int pos, char ch)
		{
			if (m_ContentType == ContentType.Pin)
				return ch >= '0' && ch <= '9' ? ch : '\0';
			if (ch >= '0' && ch <= '9')
				return ch;
			if (ch == '-' && pos == 0 && !current.Contains("-"))
				return ch;
			if (ch == '.' && m_ContentType == ContentType.DecimalNumber && !current.Contains("."))
				return ch;
			return '\0';
		}

		public Text textComponent
		{
			get { return m_TextComponent; }
			set
			{
				m_TextComponent = value;
				UpdateLabel();
			}
		}

		public ContentType contentType
		{
			get { return m_ContentType; }
			set
			{
				m_ContentType = value;
				m_InputType = value == ContentType.Password ? InputType.Password : value == ContentType.Autocorrected ? InputType.AutoCorrect : InputType.Standard;
				if (value != ContentType.Standard && value != ContentType.Custom && value != ContentType.Autocorrected && value != ContentType.Password)
					m_LineType = LineType.SingleLine;
				UpdateLabel();
			}
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public void MoveTextEnd(bool shift)
		{
			int position = m_Text.Length;
			if (shift)
				m_CaretSelectPosition = position;
			else
				m_CaretPosition = m_CaretSelectPosition = position;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_Text == null)
				m_Text = string.Empty;
			UpdateLabel();
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}

		// Shows the text in the text component (asterisks for a password) and the placeholder when empty.
		void UpdateLabel()
		{
			bool isEmpty = string.IsNullOrEmpty(m_Text);
			if (m_Placeholder != null)
				m_Placeholder.enabled = isEmpty;
			if (m_TextComponent != null)
				m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
		}

		// Focuses the field at once (Unity does it on the next frame); it then ends its edit on Return.
		public void ActivateInputField()
		{
			if (m_AllowInput || !IsActive() || !IsInteractable())
				return;
			m_AllowInput = true;
			m_OriginalText = m_Text;
			m_WasCanceled = false;
			m_CaretPosition = 0;
			m_CaretSelectPosition = m_Text.Length;
			UpdateLabel();
		}

		// Ends the edit: restores the text if it was canceled, and fires onEndEdit with the text.
		public void DeactivateInputField()
		{
			if (!m_AllowInput)
				return;
			m_AllowInput = false;
			if (m_WasCanceled)
				text = m_OriginalText;
			m_CaretPosition = m_CaretSelectPosition = 0;
			UpdateLabel();
			m_OnEndEdit.Invoke(m_Text);
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			ActivateInputField();
		}

		// The keys a focused field reacts to, read from Input each frame.
		void Update()
		{
			if (!m_AllowInput)
				return;
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				m_WasCanceled = true;
				DeactivateInputField();
				return;
			}
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
			{
				if (m_LineType == LineType.MultiLineNewline)
				{
					if (!m_ReadOnly)
					{
						text = m_Text + "\n";
						MoveTextEnd(false);
					}
				}
				else
					DeactivateInputField();
			}
		}
	}
}
