/*
 * Base for menu screens. `init` activates the object, shows its panels through UIManager, and logs
 * a screen view to Fabric Answers and Google Analytics when a screen ID is set. Subclasses such as
 * ControlScreen reset their own state first and then call it.
 */
using UnityEngine;

public class MenuBase : MonoBehaviour {
    [SerializeField]
    protected PanelAnimator[] animUI;   // ui panels
    [SerializeField]
    private string screenAnalyticsID;

    public virtual void init()
    {
        gameObject.SetActive(true);
        UIManager.ShowPanels(animUI);
        if (!string.IsNullOrEmpty(screenAnalyticsID))
        {
            Fabric.Answers.Answers.LogContentView(screenAnalyticsID);
            // google analytics
            GoogleAnalytics.Client.SendScreenHit(screenAnalyticsID);
        }
    }
}
