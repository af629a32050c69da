/*
 * All public helpers go through Build, so every envelope gets the same shape: a non-null error
 * list and a server-local timestamp. Failures carry default(T) as data. The 404, 400 and 500
 * helpers only choose the status and code that Fail receives.
 */
using System;
using System.Collections.Generic;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Builds the ApiResponse envelope the /api services return: Success with data, or a failure
    /// with its HTTP status, code, message and field errors.
    /// </summary>
    public static class ApiResponseFactory
    {
        public static ApiResponse<T> Success<T>(T data, string message)
        {
            // A success always carries status 200, code "OK" and an empty error list.
            return Build<T>(true, 200, "OK", message, null, data);
        }

        public static ApiResponse<T> Fail<T>(int httpStatusCode, string code, string message, List<ApiErrorDetail> errors = null)
        {
            // Data is default(T): null for reference types, zero or false for value types.
            return Build<T>(false, httpStatusCode, code, message, errors, default(T));
        }

        public static ApiResponse<T> NotFound<T>(string message)
        {
            return Fail<T>(404, "NotFound", message);
        }

        public static ApiResponse<T> ValidationError<T>(string message, List<ApiErrorDetail> errors = null)
        {
            return Fail<T>(400, "ValidationError", message, errors);
        }

        public static ApiResponse<T> ServerError<T>(string operationMessage, List<ApiErrorDetail> errors = null)
        {
            return Fail<T>(500, "ServerError", operationMessage, errors);
        }

        private static ApiResponse<T> Build<T>(bool success, int httpStatusCode, string code, string message, List<ApiErrorDetail> errors, T data)
        {
            // A null error list becomes an empty one, so callers never need a null check.
            // ResponseTime is local server time stored as text, not UTC.
            return new ApiResponse<T>
            {
                Success = success,
                HttpStatusCode = httpStatusCode,
                Code = code,
                Message = message,
                Errors = errors ?? new List<ApiErrorDetail>(),
                Data = data,
                ResponseTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
        }
    }
}
