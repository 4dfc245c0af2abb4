using UnityEngine;

/// <summary>
/// Instant application used to create the XML level template
/// </summary>
public class FrenzyMaker : MonoBehaviour {

    private bool[,] map;

	void Start () {
        map = new bool[8, 15];
	}
	
	void Update () {
	
	}

    void OnGUI() {
        for (int i = 0; i < 8; i++) {
            GUILayout.BeginHorizontal();
            for (int j = 0; j < 15; j++) {
                if (GUILayout.Button(map[i, j] ? "+" : string.Empty, GUILayout.Height(48), GUILayout.Width(48)))
                    map[i, j] = !map[i, j];
            }
            GUILayout.EndHorizontal();
        }
        string outputMap = string.Empty;
        for (int i = 0; i < 8; i++) {
            for (int j = 0; j < 15; j++) {
                outputMap += map[i, j] ? "1" : "0";
            }
            if (i < 7)
                outputMap += "|";
        }
        GUILayout.TextArea(outputMap);
        if (GUILayout.Button("reset"))
            map = new bool[8, 15];
    }
}
