/*
 * Shows how many tournament levels remain. 0.2 s after enabling, it computes totalLevels minus
 * (Theme_LastUnlokedLevel - 1), for example 10 - (4 - 1) = 7, and uses the plural text key above 1
 * and the singular key otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTournamentTextSetter : MonoBehaviour {

    public Text txtLevel;

    void OnEnable()
    {
        Invoke("SetText", 0.2f);
    }

    void SetText()
    {
        if (Singleton<TournamentManager>.Instance.GetCurrentRunningLevelTournamentName() != string.Empty)
        {
            int totallevels = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels - (UserProfile.Theme_LastUnlokedLevel - 1);
            if (totallevels > 1)
            {
                txtLevel.setFormattedTextWithID("txtEvent_LevelLeft_2", new TextFormation("###", totallevels.ToString()));
            }
            else
            {
                txtLevel.setFormattedTextWithID("txtEvent_LevelLeft", new TextFormation("###", totallevels.ToString()));
            }
        }
    }
}
