// Stand-in for ServiceStack HttpError, HttpResult and DtoUtils (ServiceStack/ServiceStack.Common): errors and results carrying an HTTP status.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;

namespace ServiceStack
{
    public class HttpError : Exception
    {
        public HttpError() : this(HttpStatusCode.InternalServerError, null, null) { }
        public HttpError(string message) : this(HttpStatusCode.InternalServerError, null, message) { }
        public HttpError(HttpStatusCode statusCode, string errorMessage) : this(statusCode, statusCode.ToString(), errorMessage) { }
        public HttpError(HttpStatusCode statusCode, string errorCode, string errorMessage) : this((int)statusCode, errorCode, errorMessage) { }
        public HttpError(HttpStatusCode statusCode, Exception innerException) : this((int)statusCode, statusCode.ToString(), innerException?.Message, innerException) { }
        public HttpError(object responseDto, HttpStatusCode statusCode, string errorCode, string errorMessage) : this((int)statusCode, errorCode, errorMessage) { Response = responseDto; }
        public HttpError(int statusCode, string errorCode, string errorMessage, Exception innerException = null)
            : base(errorMessage ?? errorCode, innerException)
        {
            Status = statusCode;
            ErrorCode = errorCode ?? ((HttpStatusCode)statusCode).ToString();
        }

        public int Status { get; set; }
        public HttpStatusCode StatusCode { get => (HttpStatusCode)Status; set => Status = (int)value; }
        public string ErrorCode { get; set; }
        public string StatusDescription { get; set; }
        public object Response { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        /// <summary>
        /// These factories are typed HttpError here, while the library's return Exception, so
        /// callers here can read Status or ErrorCode without a cast.
        /// </summary>
        public static HttpError NotFound(string message) => new HttpError(HttpStatusCode.NotFound, message);
        public static HttpError Unauthorized(string message) => new HttpError(HttpStatusCode.Unauthorized, message);
        public static HttpError Forbidden(string message) => new HttpError(HttpStatusCode.Forbidden, message);
        public static HttpError Conflict(string message) => new HttpError(HttpStatusCode.Conflict, message);
        public static HttpError BadRequest(string message) => new HttpError(HttpStatusCode.BadRequest, message);
        public static HttpError BadRequest(string errorCode, string message) => new HttpError(HttpStatusCode.BadRequest, errorCode, message);
        public static HttpError ServiceUnavailable(string message) => new HttpError(HttpStatusCode.ServiceUnavailable, message);
    }

    /// <summary>A service result with its own status, content type and headers.</summary>
    public class HttpResult
    {
        public HttpResult() : this(null, null, HttpStatusCode.OK) { }
        public HttpResult(object response) : this(response, null, HttpStatusCode.OK) { }
        public HttpResult(object response, string contentType) : this(response, contentType, HttpStatusCode.OK) { }
        public HttpResult(object response, HttpStatusCode statusCode) : this(response, null, statusCode) { }
        public HttpResult(HttpStatusCode statusCode, string statusDescription) : this(null, null, statusCode) { StatusDescription = statusDescription; }
        public HttpResult(object response, string contentType, HttpStatusCode statusCode)
        {
            Response = response;
            ContentType = contentType;
            StatusCode = statusCode;
        }

        public object Response { get; set; }
        public string ContentType { get; set; }
        public int Status { get; set; }
        public HttpStatusCode StatusCode { get => (HttpStatusCode)Status; set => Status = (int)value; }
        public string StatusDescription { get; set; }
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    public static class DtoUtils
    {
        /// <summary>The response type of a request DTO: its IReturn&lt;T&gt;, else the type named {Request}Response beside it.</summary>
        public static Type GetResponseType(Type requestType)
        {
            if (requestType == null) return null;
            var iface = requestType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IReturn<>));
            if (iface != null) return iface.GetGenericArguments()[0];
            var name = requestType.FullName + "Response";
            return requestType.Assembly.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => { try { return a.GetType(name); } catch { return null; } }).FirstOrDefault(t => t != null);
        }

        /// <summary>The request's response DTO carrying <paramref name="responseStatus"/>, or an ErrorResponse when that type has no ResponseStatus.</summary>
        public static object CreateResponseDto(object request, ResponseStatus responseStatus)
        {
            var responseType = GetResponseType(request?.GetType());
            var prop = responseType?.GetProperty("ResponseStatus", BindingFlags.Public | BindingFlags.Instance);
            if (prop == null || !prop.CanWrite || prop.PropertyType != typeof(ResponseStatus)
                || responseType.IsAbstract || responseType.GetConstructor(Type.EmptyTypes) == null)
                return new ErrorResponse { ResponseStatus = responseStatus };
            var dto = Activator.CreateInstance(responseType);
            prop.SetValue(dto, responseStatus);
            return dto;
        }

        public static ResponseStatus ToResponseStatus(this Exception ex, bool withStackTrace = false)
        {
            var status = new ResponseStatus(ErrorCodeOf(ex), ex.Message);
            if (ex is HttpError httpError && httpError.ResponseStatus != null)
                status = httpError.ResponseStatus;
            if (withStackTrace) status.StackTrace = ex.ToString();
            return status;
        }

        public static string ErrorCodeOf(Exception ex) => ex is HttpError h && h.ErrorCode != null ? h.ErrorCode : ex.GetType().Name;
    }
}
