/*
 * Rebuilds both team texts from TeamManager's lists: header first, then one nickname per line in
 * list order.
 */
using TMPro;
using UnityEngine;

public class TeamUI : MonoBehaviour
{
    public TextMeshProUGUI BlueList;
    public TextMeshProUGUI RedList;
    public TeamManager teamManager;
    public GameObject UIContainer;

    public void UpdateList()
    {
        // The escaped literal shows two backslashes.
        BlueList.text = "\\\\ Blue Team";
        RedList.text = "Red Team //";
        foreach (var p in teamManager.blueTeam) BlueList.text += "\n" + p.NickName;
        foreach (var p in teamManager.redTeam) RedList.text += "\n" + p.NickName;
    }
}
