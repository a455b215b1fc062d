/*
 * Hides the award panel on enable; hiding the popup closes the machine, which grants any shown
 * prize.
 */
using UnityEngine;

public class SlotPopup : PopupBase {

	[SerializeField] private UIButton spinButton;
	[SerializeField] private GameObject AwardPanel;
	[SerializeField] private SlotMachine slotMachine;

	void OnEnable()
	{
		AwardPanel.SetActiveRecursively(false);
	}
    
	public override void Hide ()
	{
		base.Hide();
        slotMachine.OnClose();
	}
}
