// Stand-in for the HttpClient helper library (HttpClients, ResultResponse): a real form POST through
// System.Net.Http, and JSON to a dictionary through LitJson.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using LitJson;
using UnityEngine;

namespace HttpClient
{
    public class HttpClients
    {
        static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        /// <summary>An application/x-www-form-urlencoded POST; a failed request gives an empty body.</summary>
        public ResultResponse OpenPostUrl(string url, Dictionary<string, string> headers, Dictionary<string, string> data)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = new FormUrlEncodedContent(data ?? new Dictionary<string, string>());
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using (HttpResponseMessage response = client.Send(request))
                {
                    return new ResultResponse(response.Content.ReadAsByteArrayAsync().Result);
                }
            }
            catch (Exception e)
            {
                Debug.Log("[HttpClient] POST " + url + " failed: " + e.Message);
                return new ResultResponse(new byte[0]);
            }
        }

        /// <summary>The members of a JSON object, each value as text (a JSON null stays null).</summary>
        public Dictionary<string, string> JsonToDict(string json)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            JsonData data = JsonMapper.ToObject(json);
            foreach (string key in data.Keys)
            {
                JsonData value = data[key];
                dict[key] = value == null ? null : value.ToString();
            }
            return dict;
        }
    }

    public class ResultResponse
    {
        readonly byte[] body;

        internal ResultResponse(byte[] body)
        {
            this.body = body;
        }

        public string GetContent(string encoding)
        {
            return Encoding.GetEncoding(encoding).GetString(body);
        }
    }
}
