// Stand-in for U8SDK's callback receiver: it prints when it is set up.
using UnityEngine;

public static class U8SDKCallback
{
    public static void InitCallback()
    {
        Debug.Log("[U8SDK] InitCallback");
    }
}
