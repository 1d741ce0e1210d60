/*
 * Each GUI button press logs a random integer from min up to max minus one, and no value repeats
 * until all have been drawn; with 0 and 3, every three presses give 0, 1 and 2 in some order.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomTest : MonoBehaviour
{

    private int min = 0;
    private List<int> randomNumber = new List<int>();
    private int max = 3;

	void OnGUI (){
		if(GUI.Button(new Rect(10, 10, 150, 25), "Get random number")){
            int lmk = getRandomNumber();
			DebugLayer.SendLog("---> "+lmk ,DebugLayer.MessagePriority.LEVEL_0) ;
		}
	}
	
	int getRandomNumber(){
        int lmk;
		if(randomNumber.Count >= max - min){
			randomNumber.Clear();
		}
		while(true){
			lmk = Random.Range(min,max);
			if(!randomNumber.Contains(lmk)){
				randomNumber.Add(lmk);
				break;
			}
		}
		return lmk;
	}
}
