/*
 * Declares an authenticated ServiceStack service class that holds one private constant, 20, named
 * PageCount.
 */
using ServiceStack;
using ServiceStack.Data;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

using System.Security.Cryptography;
using System.Net.Http;
using SmartAccLibrary;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects requests without an authenticated session before any handler in this
    /// class runs.
    /// </summary>
    [Authenticate]
    public class CustomerOtherReceiptsSimpleService : Service
    {
        /// <summary>
        /// Fixed at compile time.
        /// </summary>
        private const int PageCount = 20;
    }
}
