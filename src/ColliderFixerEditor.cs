/*
 * Inspector for ColliderFixer with a threshold slider limited to 0.05 to 0.5 and a button that
 * calls ReAlignVerts.
 */
using UnityEngine;
using UnityEditor;

[CustomEditor(typeof(ColliderFixer))]
public class ColliderFixerEditor : Editor {
	
	ColliderFixer fixer;

    void OnEnable() {
        fixer = (ColliderFixer)target;
    }

	public override void OnInspectorGUI() {
		fixer.threshold = EditorGUILayout.Slider("Threshold", fixer.threshold, .05f, .5f);
		if (GUILayout.Button("Straighten Collider")) {
			fixer.ReAlignVerts();
		}
	}

}
