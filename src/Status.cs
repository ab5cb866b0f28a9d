/*
 * Colors a UI Image by connection state: the no-connection color at Start, then the server or room
 * color on each call, the last call winning.
 */
using UnityEngine;
using UnityEngine.UI;

public class Status : MonoBehaviour
{
    [SerializeField] private Color _noConnection;
    [SerializeField] private Color _serverConnected;
    [SerializeField] private Color _roomConnected;
    [SerializeField] private Image _statusImage;

    // Start is called before the first frame update
    private void Start()
    {
        // Replaces any Image set in the Inspector with this object's own.
        _statusImage = GetComponent<Image>();
        _statusImage.color = _noConnection;
    }

    public void ServerConnect()
    {
        _statusImage.color = _serverConnected;
    }

    public void RoomConnected()
    {
        _statusImage.color = _roomConnected;
    }
}
