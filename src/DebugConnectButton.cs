/*
 * Checks the debug nickname and room-name fields against length ranges and moves selection to a
 * failing field, or to this object's Button when both pass. It reports the result through
 * settingsValid. SubmitEntry logs the entries and raises entrySubmit. When enabled, IfEditorSubmit
 * runs both steps automatically in the Editor.
 */
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;


public class DebugConnectButton : MonoBehaviour
{
    private const string LogPrefix = "~connect";
    public bool autoConnectInEditor;
    /// <summary>
    /// x is the minimum length and y the maximum, both inclusive.
    /// </summary>
    public Vector2Int nameCharLimit;
    public Vector2Int roomCharLimit;

    [FormerlySerializedAs("SettingsValid")]
    public UnityEvent<bool> settingsValid;

    public UnityEvent entrySubmit;
    public TMP_InputField tmpInputNickname;
    public TMP_InputField tmpInputRoomName;

    public void OnEnable()
    {
        Debug.Log(LogPrefix + "Fast-Connect Launched");
    }
    
    public void OnDisable()
    {
        Debug.Log(LogPrefix + "Fast-Connect Closed");
    }

    public void ValidateEntry()
    {
        // Example: limits (3, 12) accept 3 to 12 characters, and 13 fails.
        var nicknameValid = tmpInputNickname.text.Length >= nameCharLimit.x &&
                            !(tmpInputNickname.text.Length > nameCharLimit.y);

        var roomNameValid = tmpInputRoomName.text.Length >= roomCharLimit.x &&
                            !(tmpInputRoomName.text.Length > roomCharLimit.y);

        if (!nicknameValid)
            tmpInputNickname.Select();

        // When both fields fail, the room field is selected last and keeps the focus.
        if (!roomNameValid)
            tmpInputRoomName.Select();

        if (nicknameValid & roomNameValid)
            GetComponent<Button>().Select();

        settingsValid.Invoke(nicknameValid & roomNameValid);
    }

    public void SubmitEntry()
    {
        Debug.Log(LogPrefix + 
                  $"Nickname: {tmpInputNickname.text}\n" +
                  $"Room Name: {tmpInputRoomName.text}");

        entrySubmit.Invoke();
    }

    public void IfEditorSubmit()
    {
        if (!autoConnectInEditor)
            return;

        if (!Application.isEditor)
            return;

        Debug.Log(LogPrefix + "Automatically connecting in Editor Mode");
        // ArenaNetworkSetup.OnJoinedRoom replaces the "~#" marker with the actor number.
        // SubmitEntry below runs whatever the validation result.
        tmpInputNickname.text = "Player~#";
        ValidateEntry();
        SubmitEntry();
    }
}
