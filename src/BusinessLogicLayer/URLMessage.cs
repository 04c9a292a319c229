/*
 * Looks up query parameters by name, with a default, from either the current web request or a
 * supplied query string.
 */
using System.Collections.Specialized;
using System.Web;

namespace BusinessLogicLayer
{
    public class URLMessage
    {
        private NameValueCollection objParams;

        public URLMessage()
        {
            // Needs a current HTTP request, so this constructor only works while one is being
            // handled.
            objParams = HttpContext.Current.Request.QueryString;
        }

        public URLMessage(string strQuery)
        {
            objParams = HttpUtility.ParseQueryString(strQuery);
        }

        public string GetParam(string strName, string strDefault)
        {
            // Only a missing name (null) falls back to strDefault; a parameter given with an empty
            // value returns an empty string.
            return objParams[strName] ?? strDefault;
        }
    }
}
