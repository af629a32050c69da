// Stand-in for ServiceStack.Validation: ValidationFeature runs the registered IValidator<TRequest> before the service; RegisterValidators registers an assembly's validators in Funq.
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using Funq;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.Host;
using ServiceStack.Web;

namespace ServiceStack.Validation
{
    /// <summary>Replaces the error DTO written for a failed request validation.</summary>
    public delegate object ValidationErrorResultFilter(IRequest req, ValidationResult result, object errorDto);

    public class ValidationFeature : IPlugin
    {
        public ValidationErrorResultFilter ErrorResponseFilter { get; set; }

        public void Register(IAppHost appHost)
        {
            appHost.GlobalRequestFilters.Add((req, res, dto) => Validate(appHost, req, res, dto));
        }

        /// <summary>Answers 400 with ResponseStatus.Errors (field, message, code) when the request DTO's validator fails.</summary>
        void Validate(IAppHost appHost, IRequest req, IResponse res, object dto)
        {
            if (dto == null) return;
            var validator = appHost.Container.TryResolve(typeof(IValidator<>).MakeGenericType(dto.GetType())) as IValidator;
            if (validator == null) return;
            // Every rule runs on every verb, while ServiceStack picks rule sets by the request's
            // HTTP method.
            var result = validator.Validate(dto);
            if (result.IsValid) return;

            var errors = result.Errors.Select(e => new ResponseError { ErrorCode = e.ErrorCode ?? "ValidationException", FieldName = e.PropertyName, Message = e.ErrorMessage }).ToList();
            var status = new ResponseStatus(errors[0].ErrorCode, errors[0].Message) { Errors = errors };
            object errorDto = DtoUtils.CreateResponseDto(dto, status);
            if (ErrorResponseFilter != null) errorDto = ErrorResponseFilter(req, result, errorDto);
            res.StatusCode = (int)HttpStatusCode.BadRequest;
            res.StatusDescription = status.ErrorCode;
            res.WriteToResponse(req, errorDto);
            res.EndRequest();
        }
    }

    public static class ValidationExtensions
    {
        /// <summary>Registers every concrete IValidator&lt;T&gt; of the assemblies as the validator of T.</summary>
        public static void RegisterValidators(this Container container, params Assembly[] assemblies)
        {
            foreach (var assembly in assemblies)
                foreach (var type in ServiceController.GetLoadableTypes(assembly))
                {
                    // Validators without a parameterless constructor are skipped here, while
                    // ServiceStack autowires their constructor dependencies.
                    if (type.IsAbstract || type.IsGenericTypeDefinition || type.GetConstructor(Type.EmptyTypes) == null) continue;
                    foreach (var iface in type.GetInterfaces())
                        if (iface.IsGenericType && iface.GetGenericTypeDefinition() == typeof(IValidator<>))
                        {
                            var validatorType = type;
                            container.Register(iface, c => c.CreateInstance(validatorType));
                        }
                }
        }
    }
}
