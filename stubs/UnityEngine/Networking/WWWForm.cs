// Stand-in for UnityEngine.WWWForm (Unity engine, web requests): the fields of an HTML form, sent by
// UnityWebRequest.Post as an application/x-www-form-urlencoded body.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>The url-encoded body: name=value pairs joined by '&amp;'.</summary>
        internal byte[] Encode()
        {
            return Encoding.UTF8.GetBytes(string.Join("&",
                m_fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value ?? ""))));
        }
    }
}
