/*
 * Sends one HTTP request per throwaway GameObject using Unity's WWW class and reports the outcome
 * as an HTTPResponse. CreateRequest makes the host object; POST or Get builds the WWW and starts
 * WaitForRequset, which polls each frame until the request is done or timed out, invokes the
 * callback once and destroys the host object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class HTTPRequest : MonoBehaviour
{
    /// <summary>
    /// Timeout in seconds, measured by summing Time.deltaTime, so it follows scaled game time.
    /// </summary>
    public int TIME_OUT = 10;

    /// <summary>
    /// When set, no coroutine starts: the callback never runs and the host object is not destroyed.
    /// </summary>
    public bool TEST = false;
    public System.Action FailAction;

    public static HTTPRequest CreateRequest()
    {
        GameObject go = new GameObject();
        go.name = "HTTPRequest";
        return go.AddComponent<HTTPRequest>();
    }

    /// <summary>
    /// POST
    /// </summary>
    public WWW POST(string url, byte[] data, Action<HTTPResponse> callback = null)
    {
        return POST(url, data, null, callback);
    }

    /// <summary>
    /// POST
    /// </summary>
    public WWW POST(string url, byte[] data, Dictionary<string, string> headers, Action<HTTPResponse> callback = null)
    {
        WWW www = null;
        // A null or empty URL returns null, and the callback never runs.
        if (url == string.Empty || url == null)
        {
            return www;
        }

        if (data != null)
        {
            if (headers != null)
                www = new WWW(url, data, headers);
            else
                www = new WWW(url, data);
        }
        else
        {
            // Without a body WWW issues a GET; Get relies on this branch.
            www = new WWW(url);
        }

        if (!TEST)
            StartCoroutine(WaitForRequset(www, callback));
        return www;
    }

    /// <summary>
    /// GET
    /// </summary>
    public WWW Get(string url, Action<HTTPResponse> callback = null)
    {
        return POST(url, null, null, callback);
    }

    public IEnumerator WaitForRequset(WWW www, Action<HTTPResponse> callback = null)
    {
        float timer = 0;
        bool failed = false;
        while (!www.isDone)
        {
            if (timer > TIME_OUT)
            {
                failed = true;
                break;
            }

            timer += Time.deltaTime;
            yield return null;
        }

        HTTPResponse resp = null;
        if (!failed && www.error == null)
        {
            resp = new HTTPResponse(HttpSTATUS.OK, www.text);
        }
        else
        {
            resp = new HTTPResponse(HttpSTATUS.ClientError, www.error);
        }

        if (callback != null)
            callback(resp);
        Destroy(gameObject);
    }

    HttpSTATUS ParseStatus(string status)
    {
        // Reads the second space-separated token of a status line; for example, "HTTP/1.1 404 Not
        // Found" gives 404 and ClientError.
        int statusInt = int.Parse(status.Split(' ')[1]);
        if (statusInt >= 500)
            return HttpSTATUS.ServerError;
        if (statusInt >= 400)
            return HttpSTATUS.ClientError;
        return HttpSTATUS.OK;
    }
}

public class HTTPResponse
{
    public HttpSTATUS status;
    public string massage;

    public HTTPResponse(HttpSTATUS status, string massage)
    {
        this.status = status;
        this.massage = massage;
    }
}
