/*
 * Singleton that turns the service's ErrorCode values into HTTP status codes and writes the chosen
 * status onto a listener response.
 */
using System.Collections.Generic;
using System.Net;
using NBNetworkLib;

namespace NBWcfRestLib.Files
{
    internal class ErrorCodeHelper
    {
        public static ErrorCodeHelper Instance
        {
            get { return instance; }
        }

        private ErrorCodeHelper()
        {
            // Several codes share one status: invalid params, id, offset and expiry all become
            // 400, and AlreadyExists shares 403 with Forbidden, so a client cannot tell them apart
            // by status alone.
            ErrorCodeMap = new Dictionary<ErrorCode, HttpStatusCode>()
            {
                {ErrorCode.OK,              HttpStatusCode.OK},
                {ErrorCode.InvalidParams,   HttpStatusCode.BadRequest},
                {ErrorCode.InvalidId,       HttpStatusCode.BadRequest},
                {ErrorCode.InvalidOffest,   HttpStatusCode.BadRequest},         
                {ErrorCode.Expired,         HttpStatusCode.BadRequest},
                {ErrorCode.NotFound,        HttpStatusCode.NotFound},
                {ErrorCode.AlreadyExists,   HttpStatusCode.Forbidden},
                {ErrorCode.Forbidden,       HttpStatusCode.Forbidden},
                {ErrorCode.BadRequest,      HttpStatusCode.BadRequest},
                {ErrorCode.Busy,            HttpStatusCode.ServiceUnavailable},
                {ErrorCode.BasePathNotSet,  HttpStatusCode.ServiceUnavailable},
                {ErrorCode.TargetNoEnoughFreeSpace,  HttpStatusCode.RequestEntityTooLarge},                
                {ErrorCode.Unknown,         HttpStatusCode.InternalServerError}
            };
        }

        /// <summary>
        /// Only the status code is set; a code absent from the map falls back to 500.
        /// </summary>
        public void WriteWebResponse(IListenerResponse response, ErrorCode code, string message = null)
        {
            if (ErrorCodeMap.ContainsKey(code))
            {
                response.StatusCode = ErrorCodeMap[code];
            }
            else
            {
                response.StatusCode = HttpStatusCode.InternalServerError;
            }            
        }

        /// <summary>
        /// Created by the static initializer on first use of the type, so the map is built once and
        /// afterwards only read.
        /// </summary>
        private static readonly ErrorCodeHelper instance = new ErrorCodeHelper();

        private Dictionary<ErrorCode, HttpStatusCode> ErrorCodeMap;
    }
}
