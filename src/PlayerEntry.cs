/*
 * One row of the lobby player list. Setting Nickname or isMaster updates the name text or host
 * icon at once. SetReady records readiness and switches the background between the ready and
 * not-ready colors.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerEntry : MonoBehaviour
{
    public TextMeshProUGUI text_nameDisplay;
    public Image ui_HostStatus;
    public Image background;
    public bool isReady;
    public string Nickname
    {
        get
        {
            return _displayed;
        }
        set
        {
            _displayed = value;
            SetText();
        }
    }
    string _displayed;
    public bool isMaster
    {
        get
        {
            return _master;
        }
        set
        {
            _master = value;
            SetMaster();
        }
    }
    bool _master;
    public Color rdy_Color;
    public Color not_Color;

    private void SetColor(bool ready)
    {
        if (ready)
        {
            background.color = rdy_Color;
        }
        else
        {
            background.color = not_Color;
        }
    }
    
    private void SetText()
    {
        // The name is shown with two leading slashes, matching the drone nameplate.
        text_nameDisplay.text = "// " + _displayed;
    }

    private void SetMaster()
    {
        ui_HostStatus.enabled = _master;
    }

    public void SetReady(bool isReady)
    {
        // TempPanelBehavior.AllReady reads this flag to decide whether the countdown starts.
        this.isReady = isReady;
        if (isReady)
        {
            background.color = rdy_Color;
        }
        else
        {
            background.color = not_Color;
        }
    }
}
