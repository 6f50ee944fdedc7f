/*
 * Tests whether a URL answers a HEAD request with status 200, without downloading the body, and
 * offers the negated test.
 */
using System.Net;

namespace PELRIMEX
{
    public static class Web
    {
        /// <summary>
        /// Checks if this is a valid readable URL to a file.
        /// </summary>
        /// <param name="fileURL">An absolute URL.</param>
        /// <returns>True if it is valid and readable.</returns>
        public static bool FileIs(string fileURL)
        {
            try
            {
                HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(fileURL);
                // HEAD asks only for headers, so the file's content is not transferred.
                wr.Method = "HEAD";
                // Only 200 counts. Error statuses make GetResponse throw a WebException, and the
                // empty catch turns it into false, as it does for malformed URLs and network
                // failures.
                using (HttpWebResponse wresp = (HttpWebResponse)wr.GetResponse())
                    return wresp.StatusCode == HttpStatusCode.OK;
            }
            catch
            { }

            return false;
        }

        /// <summary>
        /// Checks if this is an invalid or not readable URL to a file.
        /// </summary>
        /// <param name="fileURL">An absolute URL.</param>
        /// <returns>True if it is invalid or not readable.</returns>
        public static bool FileMissing(string fileURL)
        {
            // Also true when the server could not be reached, not only when the file is absent.
            return !FileIs(fileURL);
        }
    }
}
