// Stand-in for the Pushwoosh and push notification plug-ins: plain stand-ins; no push service
// registers here, so the token stays empty.
using UnityEngine;

public class Pushwoosh : MonoBehaviour
{
}

public class PushNotificator : MonoBehaviour
{
    public string GetToken()
    {
        return string.Empty;
    }
}
