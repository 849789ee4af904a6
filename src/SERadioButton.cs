/*
 * A button that stays pressed after a touch-up, plus a group that keeps only one of its buttons
 * selected. In Awake the group subscribes to each button's OnSelected event. When one fires, the
 * group unselects every other button.
 */
using UnityEngine;
using System.Collections.Generic;

public class SERadioButton : SEButton
{	
	public delegate void OnSelectedDel(SERadioButton radioButton);
	
	public event OnSelectedDel OnSelected;
	
	private bool isSelected;
	
	public override void Initialize()
	{
		base.Initialize();
	}
	
	public void Select()
	{
		isSelected = true;
		SetupDownState();
	}
	
	public void Unselect()
	{
		isSelected = false;
		SetupUpState();
	}

	public override void OnTouchDown(SETouch touch)
	{
		SetupDownState();
	}
	
	public override void OnTouchUp(SETouch touch)
	{
		// Touching a button that is already selected selects it again and still raises OnSelected.
		Select();
		
		OnSelectedWrapper();
	}
	
	public override void OnTouchCanceled(SETouch touch)
	{
		// A selected button keeps its down state when a touch leaves it or is canceled.
		if(!isSelected)
			SetupUpState();
	}
	
	public override void OnTouchOver(SETouch touch)
	{
		SetupDownState();
	}
	
	public override void OnTouchOut(SETouch touch)
	{
		if(!isSelected)
			SetupUpState();
	}	
	
	void OnSelectedWrapper()
	{
		if(OnSelected != null)
		{
			OnSelected(this);
		}
	}
}

public class SERadioButtonsGroup : MonoBehaviour
{
	public List<SERadioButton> radioButtons = new List<SERadioButton>();
	
	void Awake()
	{
		foreach(SERadioButton button in radioButtons)
		{
			button.Initialize();
			button.OnSelected += ButtonsSelected;
		}
	}
	
	void OnDestroy()
	{
		foreach(SERadioButton button in radioButtons)
		{
			button.OnSelected -= ButtonsSelected;
		}	
	}
	
	void ButtonsSelected(SERadioButton selectedButton)
	{
		foreach(SERadioButton button in radioButtons)
		{
			if(button == selectedButton)
				continue;
			
			button.Unselect();
		}
	}
}
