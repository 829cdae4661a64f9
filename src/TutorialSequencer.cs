/*
 * Builds the ordered Instruction list for a tutorial type. Only Tuto_Rotating gets instructions,
 * of types 1, 21 and 24. Any other type returns an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialSequencer : MonoBehaviour
{
	
	public List<Instruction> SetSequence(GameMaster.TutorialType nTutoType) {
		
		List<Instruction> lSequence = new List<Instruction>();
		
		switch(nTutoType) {
		case GameMaster.TutorialType.Tuto_Rotating: {
			
			// The first value is the instruction type and the six floats are its parameters,
			// passed in order to Instruction.setParam.
			addTask(lSequence, 1, 3.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);
			addTask(lSequence, 21, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);
			addTask(lSequence, 24, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);
			
		} break;
		case GameMaster.TutorialType.Tuto_Flipping: {
		} break;
		case GameMaster.TutorialType.Tuto_Camera: {
		} break;
		case GameMaster.TutorialType.Tuto_Boulder: {
		} break;
		}
		
		return lSequence;
		
	}
	
	private void addTask(List<Instruction> lSequence, int pType, float param1, float param2, float param3, float param4, float param5, float param6) {
		
		Instruction mNewInstruction = new Instruction();
		
		mNewInstruction.setParam(pType, param1, param2, param3, param4, param5, param6);
		
		lSequence.Add(mNewInstruction);
		
	}
	
}
