/*
 * Cycles an NGUI label through "Loading" followed by one, two, three, then zero dots, advancing
 * every 0.3 seconds.
 */
using UnityEngine;

public class LoadingText : MonoBehaviour
{
	private float lastUpdate;
	private int numElipses = 1;

	void Update(){
		if(lastUpdate == 0 || Time.time > lastUpdate + 0.3f){
			string text = "[b]Loading";

			for(int i=0;i<numElipses;i++){
				text += ".";
			}

			this.GetComponent<UILabel>().text = text;
			numElipses = (numElipses==3)? 0 :numElipses+1;
			lastUpdate = Time.time;
		}

	}
}
