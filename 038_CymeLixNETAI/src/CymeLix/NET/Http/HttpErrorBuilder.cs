/*
 * Converts the outcome of a web call into the native Error struct. FromException hands any
 * WebException that carries an HttpWebResponse on to FromResponse, so a 404 thrown as an exception
 * and a 404 read directly give the same Error.
 */
using System;
using System.IO;
using System.Net;
using static CymeLix.NET.NativeLayer.AINativeWrapper;

namespace CymeLix.NET.Http
{
    /// <summary>
    /// Turns an HTTP answer, or its absence, into the native layer's Error.
    /// </summary>
    public static class HttpErrorBuilder
    {
        public static Error FromResponse(HttpWebResponse response)
        {
            int statusCode = (int)response.StatusCode;
            // Only a 2xx status is NoError. A 204 gives NoError, while a 301 or a 503 gives
            // HttpClient, and a 503 also sets ServerBusy.
            return new Error
            {
                Type = statusCode >= 200 && statusCode < 300 ? ErrorType.NoError : ErrorType.HttpClient,
                HttpStatusCode = statusCode,
                Description = response.StatusDescription,
                ResponseHeader = new RESPONSEHEADER
                {
                    ApiDeprecated = response.Headers["X-Api-Deprecated"] == "1" ? 1 : 0,
                    ServerBusy = response.StatusCode == HttpStatusCode.ServiceUnavailable ? 1 : 0,
                },
            };
        }

        public static Error FromException(Exception exception)
        {
            if (exception is WebException webException && webException.Response is HttpWebResponse response)
            {
                return FromResponse(response);
            }

            // Without a response, HttpStatusCode stays 0 and both header flags stay cleared.
            return new Error
            {
                Type = exception is WebException || exception is IOException ? ErrorType.HttpClient : ErrorType.Unknown,
                Description = exception.Message,
            };
        }
    }
}
