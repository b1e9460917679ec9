/*
 * Defines continue and fast-unlock button handlers whose bodies are empty.
 */
namespace LORVINEX
{
using UnityEngine;

public class UIEpSummary : UIBase
{
    public void OnContinueButton()
    {
    }

    public void OnFastUnlock()
    {
    }
}
}
