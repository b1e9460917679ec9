/*
 * Closes the application when the prompt's yes button is pressed.
 */
using UnityEngine;
using RRCore;

namespace LORVINEX {
public class UINemesisQuitPrompt : UIBase
{
	public void OnYesBtn()
	{
		Application.Quit();
	}
} }
