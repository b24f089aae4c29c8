/*
 * Averages the frame rate over each window longer than fpsMeasuringDelta seconds, e.g. 120 frames
 * in 2.0 s gives 60, and draws it beside the save file path.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
	public  float fpsMeasuringDelta = 2.0f;
	private float  m_FPS;
	private int m_FrameCount = 0 ;
	private float timePassed;  
			
	void OnGUI()
	{
		GUI.color = new Color(1.0f, 0.5f,0.0f);
		GUI.Label(new Rect(0 , 0 , 200, 200), "FPS:" + m_FPS);
		GUI.color = new Color(1.0f, 0.0f,0.0f);
		GUI.Label(new Rect(200 , 0 , 200, 200), Application.persistentDataPath + "/save.bin");
	}

	void Start() 
	{
		timePassed = 0.0f;
	}
	
	void Update() 
	{
		m_FrameCount++;
		timePassed += Time.deltaTime;
		
		if (timePassed > fpsMeasuringDelta) 
		{
			m_FPS = m_FrameCount / timePassed;
			timePassed = 0.0f;
			m_FrameCount = 0;
		}
	}
}
