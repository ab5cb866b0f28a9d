using UnityEngine;

public class UserReportingConfigureOnly : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        // Configures only once; any client that already exists is kept.
        if (Unity.Cloud.UserReporting.Plugin.UnityUserReporting.CurrentClient == null)
            Unity.Cloud.UserReporting.Plugin.UnityUserReporting.Configure();
    }
}
