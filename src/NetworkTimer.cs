/*
 * Fetches text from a time server over HTTP inside a coroutine and passes it to a callback.
 * GetNetTime uses StartCoroutine, so this singleton's object must be active. On success the
 * callback receives the response body minus its first two characters; on failure it receives null.
 */
using Qarth;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace SydaTia.Game
{
    public class NetworkTimer : TMonoSingleton<NetworkTimer>
    {
        // The GAME_NETTIME_URL setting points the request at another server.
        string m_ReqUrl = Environment.GetEnvironmentVariable("GAME_NETTIME_URL") ?? "http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1";

        public void GetNetTime(Action<string> callback)
        {
            StartCoroutine(RequestTime(callback));
        }

        IEnumerator RequestTime(Action<string> callback)
        {
            UnityWebRequest www = UnityWebRequest.Get(m_ReqUrl);
            // The timeout is 3 seconds, so an unreachable server produces the null callback after
            // about three seconds.
            www.timeout = 3;
            yield return www.Send();

            if (www.isDone && !www.isNetworkError && www.responseCode == 200)
            {
                // The flag is set only on a 200 response; a failed request leaves it unchanged.
                GameMgr.s_GameInNet = true;
                string content = www.downloadHandler.text.Substring(2);
                Log.i(content);
                callback(content);
            }
            else
            {
                callback(null);
            }
            // The request is disposed on both paths, after the callback has already run.
            www.Dispose();
        }
    }
}
