// Stand-in for ServiceStack DTO attributes and types (ServiceStack.Interfaces): routes, API docs attributes, ResponseStatus, AutoQuery DTOs.
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;

namespace ServiceStack
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RouteAttribute : Attribute
    {
        public RouteAttribute(string path) : this(path, null) { }
        public RouteAttribute(string path, string verbs) { Path = path; Verbs = verbs; }
        public string Path { get; set; }
        public string Verbs { get; set; }
        public string Summary { get; set; }
        public string Notes { get; set; }
        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class FallbackRouteAttribute : RouteAttribute
    {
        public FallbackRouteAttribute(string path) : base(path) { Priority = -1; }
        public FallbackRouteAttribute(string path, string verbs) : base(path, verbs) { Priority = -1; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApiAttribute : Attribute
    {
        public ApiAttribute() { }
        public ApiAttribute(string description) { Description = description; }
        public string Description { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TagAttribute : Attribute
    {
        public TagAttribute() { }
        public TagAttribute(string name) { Name = name; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public class ApiMemberAttribute : Attribute
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string DataType { get; set; }
        public bool IsRequired { get; set; }
        public string ParameterType { get; set; }
        public string Verb { get; set; }
        public bool ExcludeInSchema { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class ApiResponseAttribute : Attribute
    {
        public ApiResponseAttribute() { }
        public ApiResponseAttribute(HttpStatusCode statusCode) { StatusCode = (int)statusCode; }
        public ApiResponseAttribute(HttpStatusCode statusCode, string description) { StatusCode = (int)statusCode; Description = description; }
        public ApiResponseAttribute(int statusCode, string description) { StatusCode = statusCode; Description = description; }
        public int StatusCode { get; set; }
        public string Description { get; set; }
        public Type ResponseType { get; set; }
    }

    public interface IReturn { }
    public interface IReturn<T> : IReturn { }
    public interface IReturnVoid : IReturn { }

    public interface IHasResponseStatus
    {
        ResponseStatus ResponseStatus { get; set; }
    }

    [DataContract]
    public class ResponseStatus
    {
        public ResponseStatus() { }
        public ResponseStatus(string errorCode) { ErrorCode = errorCode; }
        public ResponseStatus(string errorCode, string message) { ErrorCode = errorCode; Message = message; }
        [DataMember(Order = 1)] public string ErrorCode { get; set; }
        [DataMember(Order = 2)] public string Message { get; set; }
        [DataMember(Order = 3)] public string StackTrace { get; set; }
        [DataMember(Order = 4)] public List<ResponseError> Errors { get; set; }
        [DataMember(Order = 5)] public Dictionary<string, string> Meta { get; set; }
    }

    [DataContract]
    public class ResponseError
    {
        [DataMember(Order = 1)] public string ErrorCode { get; set; }
        [DataMember(Order = 2)] public string FieldName { get; set; }
        [DataMember(Order = 3)] public string Message { get; set; }
        [DataMember(Order = 4)] public Dictionary<string, string> Meta { get; set; }
    }

    [DataContract]
    public class ErrorResponse : IHasResponseStatus
    {
        [DataMember(Order = 1)] public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>Base of AutoQuery request DTOs: paging and ordering read by AutoQueryFeature.</summary>
    public abstract class QueryBase
    {
        [DataMember(Order = 1)] public virtual int? Skip { get; set; }
        [DataMember(Order = 2)] public virtual int? Take { get; set; }
        [DataMember(Order = 3)] public virtual string OrderBy { get; set; }
        [DataMember(Order = 4)] public virtual string OrderByDesc { get; set; }
        [DataMember(Order = 5)] public virtual string Include { get; set; }
        [DataMember(Order = 6)] public virtual string Fields { get; set; }
        [DataMember(Order = 7)] public virtual Dictionary<string, string> Meta { get; set; }
    }

    public interface IQueryDb { Type TableType { get; } }

    public abstract class QueryDb<T> : QueryBase, IQueryDb, IReturn<QueryResponse<T>>
    {
        Type IQueryDb.TableType => typeof(T);
    }

    [DataContract]
    public class QueryResponse<T> : IHasResponseStatus
    {
        [DataMember(Order = 1)] public virtual int Offset { get; set; }
        [DataMember(Order = 2)] public virtual int Total { get; set; }
        [DataMember(Order = 3)] public virtual List<T> Results { get; set; }
        [DataMember(Order = 4)] public virtual Dictionary<string, string> Meta { get; set; }
        [DataMember(Order = 5)] public virtual ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>Result of an API call: the response or its error status.</summary>
    public class ApiResult<TResponse>
    {
        public ApiResult() { }
        public ApiResult(TResponse response) { Response = response; }
        public ApiResult(ResponseStatus errorStatus) { ErrorStatus = errorStatus; }
        public TResponse Response { get; set; }
        public ResponseStatus ErrorStatus { get; set; }
        public bool Succeeded => Response != null && ErrorStatus == null;
        public bool Failed => ErrorStatus != null;
    }

    public enum Format
    {
        Soap11 = 1 << 0,
        Soap12 = 1 << 1,
        Xml = 1 << 2,
        Json = 1 << 3,
        Jsv = 1 << 4,
        ProtoBuf = 1 << 5,
        Csv = 1 << 6,
        Html = 1 << 7,
        Wire = 1 << 8,
        MsgPack = 1 << 9,
        Other = 1 << 10,
    }

    /// <summary>Adds a response header (e.g. a fixed Content-Type) to every response of the request DTO or service it decorates.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class AddHeaderAttribute : RequestFilterAttribute
    {
        public AddHeaderAttribute() { }
        public AddHeaderAttribute(string name, string value) { Name = name; Value = value; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string ContentType { get; set; }

        public override void Execute(IRequest req, IResponse res, object requestDto)
        {
            if (ContentType != null) res.ContentType = ContentType;
            if (Name != null && Value != null) res.AddHeader(Name, Value);
        }
    }
}
