/*
 * Gives other code one entry point to the taiko guide panel. It opens and destroys the panel,
 * fills in the player's nick, role id and score, and toggles the content root. It also forwards
 * key-guide requests to the panel while storing the completion callback for CompleteKey.
 */
using UnityEngine;

public class TaikoGuideProxy : Singleton<TaikoGuideProxy> {
    private System.Action<int, int> m_CompleteKeyAction;

    public TaikoGuideProxy() {
        RegisterEvent();
    }

    private void RegisterEvent() {

    }

    public void ShowTaikoGuidePanel() {
        // The role nick and id are filled in once the panel has started.
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.TaikoGuidePanel, delegate (GameObject go) {
            TaikoGuidePanel panel = go.GetComponent<TaikoGuidePanel>();
            string nick = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Nick;
            panel.m_Role.SetRoleInfo(nick, SingletonMonoBehaviour<RoleManager>.instance.RoleId);
        });
    }

    public void SetContentRootActive(bool active) {
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.TaikoGuidePanel, delegate (GameObject go) {
            TaikoGuidePanel panel = go.GetComponent<TaikoGuidePanel>();
            panel.SetContentRootActive(active);
        });
    }

    public void SetScore(int score) {
        // Does nothing when the panel is not open.
        TaikoGuidePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<TaikoGuidePanel>(UIPath.TaikoGuidePanel);
        if(panel == null)
            return;

        panel.m_Role.SetScore(score.ToString());
    }

    public void ExitTaikoGuidePanel() {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.TaikoGuidePanel, instant: true);
    }

    /// <summary>
    /// The callback is stored even when the panel is missing, so CompleteKey can still reach it
    /// later.
    /// </summary>
    public void startGuide(int index, int keyType, int keyLong, bool guide, System.Action<int, int> completeKeyAction) {
        TaikoGuidePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<TaikoGuidePanel>(UIPath.TaikoGuidePanel);
        m_CompleteKeyAction = completeKeyAction;
        if(panel != null) {
            panel.LoadKey(index, keyType, keyLong, guide, completeKeyAction);
        }
    }

    /// <summary>
    /// Clears GuideProxy's current guide type, then passes the key index and result to the stored
    /// callback if there is one.
    /// </summary>
    private void CompleteKey(int index, int result) {
        Singleton<GuideProxy>.instance.curType = GuideType.TypeNull;
        if(m_CompleteKeyAction != null) {
            m_CompleteKeyAction(index, result);
        }
    }
}
