/*
 * Switches a menu between an attributes panel and a skills panel, starting on attributes. The tab
 * of the panel on screen is disabled so it can't be pressed again, and the other tab is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttrSkillsSection : MonoBehaviour {

    public Image mAttributesPanel;
    public Image mSkillsPanel;
    public Button mAttributesTab;
    public Button mSkillsTab;
	
	// Use this for initialization
	void Start ()
    {
        ShowAttributesTab();
	}
	
    public void ShowSkillsTab()
    {
        mAttributesTab.enabled = true;
        mAttributesPanel.gameObject.SetActive(false);
        mSkillsTab.enabled = false;
        mSkillsPanel.gameObject.SetActive(true);
    }

    public void ShowAttributesTab()
    {
        mSkillsTab.enabled = true;
        mSkillsPanel.gameObject.SetActive(false);
        mAttributesTab.enabled = false;
        mAttributesPanel.gameObject.SetActive(true);
    }
}
