/*
 * Request checks for the preview service. IsAuthorized compares a key with the AccessToken app
 * setting. IsReply tests whether a Unix timestamp lies more than two hours away from the current
 * time.
 */
using System;
using System.Configuration;

namespace VELRINIX.OnlinePreview
{
    class Security
    {
        internal static bool IsAuthorized(string key)
        {
            var accessToken = ConfigurationManager.AppSettings["AccessToken"];
            // A null or empty key is rejected before the setting is compared.
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            if (string.Equals(accessToken, key, StringComparison.Ordinal))
            {
                return true;
            }
            // The setting may hold several tokens separated by commas, semicolons or spaces, so
            // "a;b c" accepts "a", "b" or "c".
            var tokens = accessToken.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var token in tokens)
            {
                if (string.Equals(token, key, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        internal static bool IsReply(long timestamp)
        {
            long x = (long)(DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970,1, 1))).TotalSeconds;//当前时间戳
            // 2*60*60 = 7200 seconds on either side of now: a timestamp 7300 s old gives true, and
            // one 100 s ahead gives false.
            if (Math.Abs(x - timestamp) > 2 * 60 * 60)
            {
                return true;
            }
            return false;
        }
    }

}
