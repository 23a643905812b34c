// Stand-in for the Umeng analytics SDK: it sends nothing and prints what is asked of it.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void SetLogEnabled(bool value)
        {
            Debug.Log("[Umeng] SetLogEnabled " + value);
        }
    }
}
