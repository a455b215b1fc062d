/*
 * Finishing state: Enter plays the finished animation once, and Execute calls charCtrl.Finish on
 * every update while the state stays active.
 */
using UnityEngine;
using MStateMachine;

public class FinishState : State<CharacterMachine> {
	
	public FinishState()
	{
		
	}

	public override void Execute (CharacterMachine t)
	{
        
		t.charContainer.charCtrl.Finish() ;
	}

	public override void Enter (CharacterMachine t)
	{
		t.charContainer.charAnimCtrl.CharFinished( true );
	}

	public override void Exit (CharacterMachine t)
	{
		base.Exit (t);
	}
}
