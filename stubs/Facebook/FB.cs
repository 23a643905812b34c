// Stand-in for the Facebook SDK's login (Facebook.Unity): no network; the sign-in answers at once with a
// local player named after this machine's user.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult
    {
        AccessToken AccessToken { get; }
        string UserName { get; }
    }

    public class AccessToken
    {
        public string UserId { get; private set; }

        internal AccessToken(string userId)
        {
            UserId = userId;
        }
    }

    public static class FB
    {
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Debug.Log("[Facebook] LogInWithReadPermissions " + string.Join(", ", permissions ?? new string[0]));
            if (callback != null)
            {
                callback(new LoginResult());
            }
        }

        class LoginResult : ILoginResult
        {
            public AccessToken AccessToken { get; } = new AccessToken("local-" + Environment.UserName);
            public string UserName { get; } = Environment.UserName;
        }
    }
}
