using UnityEngine;

public class MainMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	void OnGUI() {
		// Quit shows only in Exe builds, 10 pixels from the left and 40 from the bottom.
		if(Main.m_Platform == Main.Platform.Exe) {
			if(GUI.Button(new Rect(10, Screen.height - 40, 80, 30), "Quit")) {
				
				Application.Quit();
			}
		}
	}
}
