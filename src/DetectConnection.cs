/*
 * Each time the component is enabled, it checks whether Photon is connected and ready and shows
 * offlineIndicator when it is not, with a warning that passes enableLogs to the logger.
 */
using AuraToolkit;
using Photon.Pun;
using UnityEngine;

[RequireComponent(typeof(GameController))]
public class DetectConnection : MonoBehaviour
{
    bool _isConnected = true;
    [Tooltip("Enabled when offline")]
    public GameObject offlineIndicator;
    public bool enableLogs;
    public void OnEnable()
    {
        ConnectionDetected();
    }

    public bool ConnectionDetected()
    {
        // The cached flag drives the indicator, so it must be set before UpdateIndicator runs.
        _isConnected = PhotonNetwork.IsConnectedAndReady;
        UpdateIndicator();
        if (!_isConnected)
        {
            Log.Warning("Current game state is expecting a connection and none exists! Make sure Offline Mode is enabled when testing scene directly!", enableLogs);
        }
        return _isConnected;
    }

    private void UpdateIndicator()
    {
        offlineIndicator.SetActive(!_isConnected);
    }
}
