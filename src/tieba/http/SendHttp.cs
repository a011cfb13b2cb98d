/*
 * Talks to the forum service's client endpoints. getTbsAsync fetches a tbs token using a BDUSS
 * cookie, getForumListAsync pages through the followed forums to build a name-to-id map, and
 * SignOneAsync posts a sign request for one forum from a BDUSS, forum name, id and tbs. Both POST
 * calls put their parameters in a SortedDictionary ordered by StringComparer and hand it to
 * Encrypt.encryptSign, which returns the form body with its sign field. Each call creates its own
 * HttpClient and disposes it after reading the response. MyparameterObject bundles the per-forum
 * sign arguments.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using tieba.util;
using Test1023;

namespace tieba.http
{
    public class SendHttp
    {
        /// <summary>
        /// Orders keys with culture-aware CompareTo after stripping leading underscores, so
        /// "_client_type" sorts as "client_type". That order decides both the string that is hashed
        /// and the layout of the body. Two keys that differ only in leading underscores compare
        /// equal, and SortedDictionary.Add then throws ArgumentException.
        /// </summary>
        public class StringComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                string xs = x;
                string ys = y;

                while (xs[0] == '_')
                    xs = xs.Substring(1, xs.Length - 1);

                while (ys[0] == '_')
                    ys = ys.Substring(1, ys.Length - 1);

                return xs.CompareTo(ys);
            }
        }
        public static async Task<Boolean> SignOneAsync(String BDUSS, string kw, string fid, string tbs, int index, Form1.signSuccessEventHandler signSuccessEventHandler)
        {
            string response;
            // With this comparer the keys come out as BDUSS, fid, kw, tbs, which is the order
            // encryptSign concatenates them in.
            SortedDictionary<string, string> datas = new SortedDictionary<string, string>(new SendHttp.StringComparer());

            datas.Add("BDUSS", BDUSS);
            datas.Add("kw", kw);
            datas.Add("fid", fid);
            datas.Add("tbs", tbs);
            String url = "https://c.tieba.baidu.com/c/c/forum/sign";

            string body = Encrypt.encryptSign(datas);
            HttpClient httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Add("User-Agent", "bdtb for Android 9.8.8.7");
            httpClient.DefaultRequestHeaders.Add("Host", "c.tieba.baidu.com");
            // The body goes out as StringContent exactly as encryptSign wrote it, with no further
            // encoding.
            var httpResponseMessage = await httpClient.PostAsync(url, new StringContent(body));
            response = await httpResponseMessage.Content.ReadAsStringAsync();
            httpClient.Dispose();
            JObject responseObj = (JObject)JsonConvert.DeserializeObject(response);
            // The callback gets error_msg for every parsed response, before the success check, so
            // failures are reported to it as well.
            signSuccessEventHandler?.Invoke(index, kw, responseObj["error_msg"].ToString());
            // These four error_code values all count as success, and any other code returns false.
            // If error_code or error_msg is absent, the JObject indexer yields null and ToString
            // throws.
            if (responseObj["error_code"].ToString() == "160002" || responseObj["error_code"].ToString() == "340008" || responseObj["error_code"].ToString() == "340006" || responseObj["error_code"].ToString() == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Sends the BDUSS as a cookie rather than as a form field. The returned tbs string is the
        /// value SignOneAsync takes as its tbs argument.
        /// </summary>
        public static async Task<String> getTbsAsync(string BDUSS)
        {
            var site = new Uri("https://tieba.baidu.com");
            var cookieStore = new CookieContainer();
            var handler = new HttpClientHandler() { CookieContainer = cookieStore };
            var client = new HttpClient(handler);
            client.BaseAddress = site;
            cookieStore.Add(site, new Cookie("BDUSS", BDUSS));
            var httpResponseMessage = await client.GetAsync("/dc/common/tbs");
            String TbsStr = await httpResponseMessage.Content.ReadAsStringAsync();
            client.Dispose();
            JObject tbsObj = (JObject)JsonConvert.DeserializeObject(TbsStr);
            return tbsObj["tbs"].ToString();

        }
        /// <summary>
        /// Fetches a fixed address and writes the raw body to the console; nothing is returned.
        /// </summary>
        public static async Task getAsync()
        {
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.GetAsync("https://site.example");
            Console.WriteLine(await response.Content.ReadAsStringAsync());
            client.Dispose();
        }
        /// <summary>
        /// Returns forum names mapped to forum ids, requested 200 per page until the service
        /// reports no more pages.
        /// </summary>
        public static async Task<Dictionary<string, string>> getForumListAsync(string BDUSS)
        {
            int hasMore = 1;
            int pageNo = 1;
            int pageSize = 200;
            SortedDictionary<String, String> datas = new SortedDictionary<String, String>(new StringComparer());
            Dictionary<string, string> forums = new Dictionary<string, string>();//建立字典（哈希表）
            datas.Add("BDUSS", BDUSS);
            datas.Add("_client_type", "2");
            datas.Add("page_size", pageSize.ToString());
            datas.Add("_client_version", "9.8.8.7");
            datas.Add("page_no", pageNo.ToString());
            String url = "https://c.tieba.baidu.com/c/f/forum/like";
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("User-Agent", "bdtb for Android 9.8.8.7");
            client.DefaultRequestHeaders.Add("Host", "c.tieba.baidu.com");
            while (hasMore == 1)
            {
                // The post-increment makes the first pass send page_no "1" and leave pageNo at 2,
                // so each pass asks for the next page. The body is re-signed every pass because
                // the sign depends on page_no.
                datas["page_no"] = pageNo++.ToString();
                string body = Encrypt.encryptSign(datas);
                var httpResponseMessage = await client.PostAsync(url, new StringContent(body));
                string response = await httpResponseMessage.Content.ReadAsStringAsync();
                JObject responseObj = (JObject)JsonConvert.DeserializeObject(response);
                // A nonzero error_code ends the loop early, but forums gathered from earlier pages
                // are still returned. Otherwise the loop runs while has_more is 1.
                if (responseObj["error_code"].ToString() == "0")
                {
                    hasMore = (int)responseObj["has_more"];
                    JObject forumObj = (JObject)responseObj["forum_list"];
                    JArray gconforum = (JArray)forumObj["gconforum"];
                    JArray nongconforum = (JArray)forumObj["non-gconforum"];
                    foreach (KeyValuePair<string, string> forum in getNameAndId(gconforum))
                    {
                        // A name already seen keeps its first id, so duplicates from the other
                        // array or from later pages are skipped.
                        if (!forums.ContainsKey(forum.Key))
                            forums.Add(forum.Key, forum.Value);
                    }
                    foreach (KeyValuePair<string, string> forum in getNameAndId(nongconforum))
                    {
                        if (!forums.ContainsKey(forum.Key))
                            forums.Add(forum.Key, forum.Value);
                    }

                }
                else
                {
                    break;
                }
            }

            client.Dispose();
            return forums;
        }

        /// <summary>
        /// 从关注的贴吧列表中获得贴吧名和贴吧id
        /// </summary>
        /// <param name="forums"></param>
        /// <returns></returns>
        private static Dictionary<String, String> getNameAndId(JArray forums)
        {
            Dictionary<String, String> namesAndIds = new Dictionary<String, String>();
            // An absent array reaches here as null from the indexer and cast, and adds nothing to
            // the caller's map.
            if (forums == null)
                return namesAndIds;
            for (int i = 0; i < forums.Count; i++)
            {
                // A name repeated within one array makes Add throw ArgumentException; only the
                // caller checks for duplicates across arrays and pages.
                namesAndIds.Add(forums[i]["name"].ToString(), forums[i]["id"].ToString());
            }
            return namesAndIds;
        }
    }
}

namespace Test1023
{
    /// <summary>
    /// Holds the arguments SignOneAsync takes for one forum, apart from the callback. The setters
    /// are private, so the values are fixed at construction.
    /// </summary>
    internal class MyparameterObject
    {
        public String BDUSS { get; private set; }
        public string kw { get; private set; }
        public string fid { get; private set; }
        public string tbs { get; private set; }
        public int index { get; private set; }
        public MyparameterObject(String bDUSS, string kw, string fid, string tbs, int index)
        {
            BDUSS = bDUSS;
            this.kw = kw;
            this.fid = fid;
            this.tbs = tbs;
            this.index = index;
        }
    }
}
