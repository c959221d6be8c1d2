using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace HttpUtility
{
    public class HttpHelper : MonoBehaviour
    {
        public WWW GET(string url)
        {
            WWW www = new WWW(url);
            StartCoroutine(WaitForRequest(www));
            return www;
        }

        /// <summary>
        /// ServerData
        /// </summary> 
        public IEnumerator ProcessResult(WWW www)
        {
            yield return www;
        }

        /// <summary>
        /// Data Send To Server
        /// </summary>
        public WWW POST(string url, Dictionary<string, string> post, HttpResultDelegate _ResultDelegate = null)
        {
            WWWForm form = new WWWForm();
            // Each key/value pair becomes one text field of the form body.
            foreach (KeyValuePair<string, string> post_arg in post)
            {
                form.AddField(post_arg.Key, post_arg.Value);
            }
            WWW _www = new WWW(url, form);
            StartCoroutine(WaitForRequest(_www,_ResultDelegate));
            return _www;
        }
        public IEnumerator WaitForRequest(WWW www, HttpResultDelegate _ResultDelegate = null)
        {
            yield return www;
            // The callback runs once the WWW is done, so it must check the object's error itself.
            if (_ResultDelegate != null)
            {
                _ResultDelegate(www);
            }
        }
    }
    public delegate void HttpResultDelegate(WWW www);
}
