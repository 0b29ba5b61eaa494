// Stand-in for Facebook.Unity (Facebook SDK for Unity): the SDK answers as it would for a player
// who is not signed in. Init completes; sign-in comes back cancelled; Graph API calls and feed
// shares come back with an error.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { POST = 1 }

    /// <summary>The answer to an SDK call.</summary>
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    /// <summary>The signed-in player's token; there is none while nobody is signed in.</summary>
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }
    }

    /// <summary>One answer of the stand-in SDK.</summary>
    internal class Result : ILoginResult, IGraphResult
    {
        public Result(string error, bool cancelled, string rawResult)
        {
            Error = error;
            Cancelled = cancelled;
            RawResult = rawResult;
        }

        public string Error { get; private set; }

        public bool Cancelled { get; private set; }

        public string RawResult { get; private set; }

        public override string ToString()
        {
            return string.Format("Result(Error={0}, Cancelled={1}, RawResult={2})", Error, Cancelled, RawResult);
        }

        /// <summary>What the SDK answers to a call that needs a signed-in player.</summary>
        public static Result NotSignedIn()
        {
            return new Result("not signed in", false, "{\"error\":\"not signed in\"}");
        }
    }

    /// <summary>Entry point of the SDK.</summary>
    public static class FB
    {
        /// <summary>Empty: the stand-in has no app settings.</summary>
        public static string AppId
        {
            get { return string.Empty; }
        }

        public static bool IsInitialized { get; private set; }

        /// <summary>Always false: nobody can sign in through the stand-in.</summary>
        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>The sign-in dialog is closed without signing in: the result is cancelled.</summary>
        public static void LogInWithReadPermissions(List<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AnswerCancelledLogin(callback);
        }

        public static void LogInWithPublishPermissions(List<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AnswerCancelledLogin(callback);
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            if (callback != null)
            {
                callback(Result.NotSignedIn());
            }
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, FacebookDelegate<IResult> callback)
        {
            if (callback != null)
            {
                callback(Result.NotSignedIn());
            }
        }

        private static void AnswerCancelledLogin(FacebookDelegate<ILoginResult> callback)
        {
            if (callback != null)
            {
                callback(new Result(null, true, "{\"cancelled\":true}"));
            }
        }
    }
}
