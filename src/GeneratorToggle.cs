/*
 * Button handlers: one runs the stage manager's test generation in place, the other two replace
 * the current scene by loading another by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GeneratorToggle : MonoBehaviour {
    public StageManager stageManager;

    public void ToggleGeneration() {
        stageManager.TestGenerate();
    }

    public void StartTestEnvironment() {
        SceneManager.LoadScene("TestGeneratorScene");
    }

    public void StartEditor() {
        SceneManager.LoadScene("BlockWorld");
    }
}
